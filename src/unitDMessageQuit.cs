/*
 * Plain dialog unit whose lifecycle overrides only forward to sslDialogUnit; Initialize waits one
 * extra frame after base setup.
 */
using UnityEngine;
using System.Collections;

public class unitDMessageQuit : sslDialogUnit {

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }
}
