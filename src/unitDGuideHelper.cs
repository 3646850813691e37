/*
 * Shows a guide helper dialog with a hand animation. Initialize waits for InitializeSync, which
 * loads the prefab named prefMatineeHandRName from the matinee bundle and adds an instance under
 * rootMatinee. When that instance carries a ctrlRenderQueuePack, it is handed the background
 * sprite. Closing, also bound to the Android back button, reopens the guide popup for the current
 * layout and then hides this dialog.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class unitDGuideHelper : sslDialogUnit
{
	[SerializeField]
	private string					prefMatineeHandRName;
	[SerializeField]
	private GameObject				rootMatinee = null;
	[SerializeField]
	private UISprite				backGround = null;
	private GameObject				instPrefMatinee = null;
	
	public override void GotoTop() { base.GotoTop(); }
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		
		yield return StartCoroutine(InitializeSync());
		
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
		
		yield return null;
	}
	
	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		
		yield return StartCoroutine(base.Shutdown());
	}

	private IEnumerator InitializeSync()
	{
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, prefMatineeHandRName));
		GameObject matineeHandR = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, prefMatineeHandRName);
		
		if (matineeHandR != null)
		{
			instPrefMatinee = AddChild(rootMatinee, matineeHandR);
			
			if (instPrefMatinee != null)
			{
				ctrlRenderQueuePack rqPack = instPrefMatinee.GetComponent<ctrlRenderQueuePack>();
				
				if (rqPack != null)
				{
					rqPack.SetWidget(backGround);
				}
			}
		}
		
		yield return null;
	}

	public void MsgClickClose()
	{
		sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
		Hide();
	}
}
