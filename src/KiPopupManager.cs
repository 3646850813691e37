/*
 * Sends the player to the shop's potion section when they have no potions left; otherwise it opens
 * the Ki charge popup.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using SSL;
public class KiPopupManager : MonoBehaviour
{
	public void OpenKiFlowPopup()
	{
		// A count of 0 or less counts as having none.
		if(0 >= SSLUtil.GetRestPosionCount())
		{
			StartCoroutine(OpenShopPopup());
		}
		else
		{
			StartCoroutine(OpenChargeKiPopup());
		}
	}
	
	private IEnumerator OpenShopPopup()
	{
		// Dialogs are locked with the network loading visual while the popup opens, and unlocked
		// after it is shown.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup, null, true));
		System.Guid dialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDShopPopup;
		if(null != shopPopup)
			yield return StartCoroutine(shopPopup.SetItemToTop(Table.Enumerations.ShopType.Potion));
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);

		// After unlocking, the shop path also re-allows clicks for the event-dialog input key; the
		// charge path does not.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	
	private IEnumerator OpenChargeKiPopup()
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ChargeKiPopup, null, true));
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
	}
}
