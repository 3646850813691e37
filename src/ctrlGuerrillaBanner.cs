/*
 * Drives a guerrilla banner. Restore hides the banner texture, caches the current guerrilla row
 * and, only when that row exists, a not-yet-cleared dungeon for it, then disables the control
 * before the base restore runs. A click plays a sound, then checks the running time. Outside that
 * time it shows a notice. Otherwise it asks for confirmation, and accepting switches to the
 * Adventure layout in guerrilla mode. ClickAllow is the shared callback that gives click input
 * back through the input manager.
 */
using Dorvaria.Japan;
using Mosframe;
using System.Collections;
using System.Collections.Generic;
using Table;
using UnityEngine;

/// <summary>
/// 게릴라 배너 컨트롤러 
/// </summary>
public class ctrlGuerrillaBanner : sslControlUnit
{
    public UITexture texBanner;
    public BoxCollider boxCollider;
    private List<GameObject> InstObjs = new List<GameObject>();
    private CT_LandmarkInfos.Row guerrillaInfo;
    private CT_DungeonInfos.Row dungeonInfo;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        texBanner.gameObject.SetActive(false);
        guerrillaInfo = GuerrillaStatic.GetGuerrileInfo();
        // The conditional keeps dungeonInfo null when there is no guerrilla row, so
        // GetNotClearDungeonInfo is never handed null.
        dungeonInfo = guerrillaInfo == null ? null : GuerrillaStatic.GetNotClearDungeonInfo(guerrillaInfo);

        ControlDisable();

        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        // Destruction and clearing happen only when the list holds objects.
        if (InstObjs.Count != 0)
        {
            for (int i = 0; i < InstObjs.Count; ++i)
            {
                // Passing true to DestroyImmediate lets Unity destroy asset objects as well as
                // scene instances.
                DestroyImmediate(InstObjs[i], true);
            }

            InstObjs.Clear();
            InstObjs = null;
        }

        yield return StartCoroutine(base.Release());
    }

    public void MsgClick()
    {
        sslProcess.I.Sound.Play_Sound(111);

        if (!GuerrillaStatic.IsRunningTime(guerrillaInfo))
        {
            // ClickAllow is the notice's callback, so closing it restores click input.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(GuerrillaStatic.errorText, Localization.Get("common0"), ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            return;

        }

        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("ctrlBannerItem001"), Localization.Get("common0"), Localization.Get("common1"), DungeonInOK, ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
    }

    private void DungeonInOK()
    {
        // Return-stage data is cleared and the guerrilla flag is set before Layout.Change, so they
        // are already in place when the Adventure layout starts.
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.dataLocal.isOpenGuerrilla = true;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure, false);
    }

    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }
}
