/*
 * A banner whose click plays sound 111. OutPostPopup shows the image popup and stops if the
 * agent's last dialog ID is Guid.Empty. Otherwise, when that dialog is a unitDImagePopup, it loads
 * bg_Outpost into it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlOutpostBanner : sslControlUnit
{
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
    }

    // OnClickイベント ここから-------------------------
    public void MsgClick()
    {
        //サウンド再生--------------------------------
        sslProcess.I.Sound.Play_Sound(111);
    }

    IEnumerator OutPostPopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ImagePopup, null, true));
        var guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        // The popup is found through the last shown ID, since Show is given no callback.
        if (guideDialogID == System.Guid.Empty)
        {
            yield break;
        }
        var GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;
        if (GuidePopup != null)
        {
            var imageList = new List<string>();
            imageList.Add("bg_Outpost");
            yield return StartCoroutine(GuidePopup.SetLossyImage(SSL.ePathT.Tex2DBack, imageList));
        }
        yield return null;
    }
    // OnClickイベント ここまで-------------------------
}
