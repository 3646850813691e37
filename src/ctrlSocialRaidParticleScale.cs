/*
 * Scales the particle start sizes of each child particle system over time. ReadyStatus records
 * each child's original startSize. Begin multiplies those originals by a factor that moves
 * linearly from fromScale to toScale, then sets IsComplete so WaitComplete can return. ReadyStatus
 * must run first, because Begin reads the recorded sizes by child index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ctrlSocialRaidParticleScale : MonoBehaviour {

    public GameObject _paticleObject;
    public bool IsComplete { get; set; }
    public void ReadyStatus(GameObject particleObject)
    {
        _paticleObject = particleObject;
        backupSize = new float[gameObject.transform.childCount];
        for (int i = 0; i < gameObject.transform.childCount; i++)
            backupSize[i] = gameObject.transform.GetChild(i).GetComponent<ParticleSystem>().startSize;
    }

    float[] backupSize;
    public IEnumerator Begin(float fromScale, float toScale, double duration)
    {
        IsComplete = false;
        // Elapsed time comes from the system clock, not from Unity time, so time scale has no
        // effect. For example, scaling from 1 to 2 over 1 s gives sizes 1.5 times the originals
        // after 0.5 s. A duration of zero or less skips the loop and completes at once.
        double curDuration = 0;
        while (curDuration < duration)
        {
            DateTime oldTime = DateTime.Now;
            yield return null;
            TimeSpan time = DateTime.Now - oldTime;
            curDuration += time.TotalSeconds;
            // The clamp makes the last frame land exactly on toScale.
            curDuration = Math.Min(duration, curDuration);
            float delta = (float)((toScale - fromScale) * (curDuration / duration));
            for (int i = 0; i < gameObject.transform.childCount; i++)
                gameObject.transform.GetChild(i).GetComponent<ParticleSystem>().startSize = backupSize[i] * (fromScale + delta);
        }
        IsComplete = true;
    }


    public IEnumerator WaitComplete()
    {
        while (!IsComplete)
            yield return null;
    }

}
