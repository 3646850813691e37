/*
 * Opens the image guide popup for a layout and loads that layout's guide images into it once the
 * dialog appears.
 */
using UnityEngine;
using System.Collections.Generic;
using Dorvaria.Japan;
public class GuidePopupManager : MonoBehaviour
{
	/// <summary>
	/// Read inside the dialog callback, so a later click overwrites the list the callback sees.
	/// </summary>
	private List<string> imageList;

	public void MsgClickGuidePopup(SSL.eLayOutInst layout)
	{
		sslProcess.I.Sound.Play_Sound(100);
		
		imageList = CT_GuideImageInfos.I.GetImageList(layout);
		// The callback gets the new dialog's ID, looks the popup up by it and starts loading the
		// images as a coroutine on this component.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ImagePopup, (openguidepop) =>
		{
			unitDImagePopup guidePopup = sslProcess.I.Layer.GetDialogAgent().Find(openguidepop) as unitDImagePopup;
			if(guidePopup != null && imageList != null)
			{
				StartCoroutine(guidePopup.SetLossyImage(SSL.ePathT.Tex2DBack, imageList));
			}
		}, true));
	}
}
