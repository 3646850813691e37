/*
 * Dialog unit adding no behavior: each override only forwards to the base class's matching step.
 */
using UnityEngine;
using System.Collections;

public class unitDResolutionPopup : sslDialogUnit
{
	public override	void	GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{

		yield return StartCoroutine(base.Initialize());
	}

	public override IEnumerator Shutdown()
	{

		yield return StartCoroutine(base.Shutdown());
	}

}
