/*
 * After a one-second wait, moves this object along the given path with iTween, which on arrival
 * sends OnMovePahtComplete, with this object as the argument, to the object's grandparent.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL.Battle;
using UnityEngine;

public class ctrlSocialRaidMemberAttackItem : sslControlUnit {

    public IEnumerator RunAttackMode(Vector3[] path, float delay)
    {
        yield return new WaitForSeconds(1);

        iTween.MoveTo(gameObject, iTween.Hash("path", path, "delay", delay, "speed", 5, "easetype", iTween.EaseType.easeInSine,
 "oncompletetarget", gameObject.transform.parent.parent.gameObject, "oncomplete", "OnMovePahtComplete", "oncompleteparams", gameObject));

        yield return null;
    }
}
