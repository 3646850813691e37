/*
 * Drives one entry in the daily dungeon list. Setting keeps the dungeon row, loads its list image
 * from the dungeon texture bundle and fills the step, Ki and level-limit labels. A click runs
 * MsgClickItem, which turns the button off and then does one of three things: shows a level
 * notice, asks for confirmation when CheckDungeonLast returns false, or goes straight to
 * NetSend_DungeonInOK. That method blocks entry while the card count is at or above the maximum.
 * Otherwise it sends the entry request and, on success, resets shared dataLocal state before
 * switching the layout to the dungeon.
 */
using Dorvaria.Japan;
using System;
using System.Collections;
using UnityEngine;

public class ctrlDailyDungeon_Item : sslControlUnit
{
    [SerializeField] private UITexture background;
    [SerializeField] private UILabel input_Ki;
    [SerializeField] private UILabel input_Step;
    [SerializeField] private GameObject root_Limits;
    [SerializeField] private UILabel input_limit_lv;

    /// <summary>
    /// Set by Setting and read by every click handler; while it is null, MsgClickItem only
    /// re-allows input.
    /// </summary>
    private CT_DungeonInfos.Row dungeonInfo = null;

    public override IEnumerator Restore(Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        base.Awake();

        // 유효성 체크.
        if (null == background ||
            null == input_Ki ||
            null == input_Step ||
            null == root_Limits ||
            null == input_limit_lv)
        {
            Debug.LogError("DailyDungeon_Item is not Valid");
        }

    }

    public IEnumerator Setting(CT_DungeonInfos.Row data, int step)
    {
        // Stored before the null check, so passing null also clears a row from an earlier call.
        this.dungeonInfo = data;

        if (null == dungeonInfo)
            yield break;

        // If the material cannot be found after loading, the coroutine stops and leaves all labels
        // unchanged.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.DungeonListImage));
        Material matDungeon = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonInfo.DungeonListImage);
        if (null == matDungeon)
            yield break;

        // 배경 불러오기.
        background.material = matDungeon;
        // The material's own texture is copied too, so the widget draws the loaded image.
        background.mainTexture = matDungeon.mainTexture;

        // step is zero-based here: step 0 is shown as 1.
        input_Step.text = string.Format(Localization.Get("ctrlDailyDungeon_Item3"), step + 1);
        input_Ki.text = string.Format(Localization.Get("ctrlDailyDungeon_Item0"), data.SpendKi);

        // The limit block shows only when the required level is above the character's level; limit
        // 20 with level 20 hides it.
        if (data.LimitLevel > DB_Character.O.Level.Value)
        {
            root_Limits.SetActive(true);
            input_limit_lv.text = string.Format(Localization.Get("ctrlDailyDungeon_Item4"), data.LimitLevel);
        }
        else
        {
            root_Limits.SetActive(false);
        }
    }

    IEnumerator ShowLevelLimitNotice(int limitLv)
    {
        // Input is locked with the network visual for as long as the notice is up, and unlocked
        // only after the NoticeDialog coroutine finishes.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
        yield return StartCoroutine(
            sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
            string.Format(Localization.Get("ctrlDailyDungeon_Item1"), dungeonInfo.LimitLevel),
            Localization.Get("common0"),
            null,
            Localization.Get("common8"),
            SSL.eNpcPopupT.NpcPopup_Khali));

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
    }

    // 다이얼로그 박스에서 클릭 했을 때 실행 하는 함수.
    public void MsgClickItem()
    {
        sslProcess.I.Sound.Play_Sound(100, null);

        // The button stays off on the entry path; each early-return branch below turns it back on
        // or re-allows clicks itself.
        base.ButtonDisable();

        if (null == dungeonInfo)
        {
            // 버튼을 원위치 시키려면 해줘야함.
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            return;
        }

        // Same comparison as in Setting, so the entry is refused exactly when the limit block is
        // shown.
        if (dungeonInfo.LimitLevel > DB_Character.O.Level.Value)
        {
            // The notice runs as its own coroutine, so the button is enabled again at once rather
            // than after the dialog closes.
            StartCoroutine(ShowLevelLimitNotice((int)dungeonInfo.LimitLevel));

            base.ButtonEnable();
            // 버튼을 원위치 시키려면 해줘야함.
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            return;
        }

        // 해당 던전이 직전 던전인지 체크.
        if (DB_Dungeon.I.CheckDungeonLast((int)dungeonInfo.DungeonID, Table.Enumerations.DungeonType.DayDungeon) == false)
        {
            // OK continues into NetSend_DungeonInOK, and Cancel only re-allows input.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
                Localization.Get("ctrlDailyDungeon_Item2"),
                Localization.Get("common0"),
                Localization.Get("common1"),
                NetSend_DungeonInOK,
                Cancel_DungeonIn,
                Localization.Get("common8"),
                SSL.eNpcPopupT.NpcPopup_Khali,
                false));

            base.ButtonEnable();
            return;
        }

        NetSend_DungeonInOK();
    }

    // 취소 버튼일 때.
    public void Cancel_DungeonIn()
    {
        // 버튼을 원위치 시키려면 해줘야함.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    // 확인 버튼일 때 실행하는 함수.
    public void NetSend_DungeonInOK()
    {
        // 최대 카드 수량보다 더 많은 카드를 보유중이면 던전 입장을 차단함.
        if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
        {
            // 내가 보유중인 카드슬롯 확장 아이템이 남아있는 경우.
            if (SSLUtil.GetRestSlotExtendItemCount() > 0)
            {
                // Reached when Cards.Count >= MaxCard, e.g. 100 cards with a maximum of 100; spare
                // slot-extend items lead to the use popup, otherwise to the extend popup.
                sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
                base.ButtonEnable();
                return;
            }

            // 상점에서 카드슬롯을 확장시키게 유도함.
            sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
            base.ButtonEnable();
            return;
        }

        // Local state below changes only inside the success callback.
        RM.InWeekDailyDungeon((int)dungeonInfo.DungeonID).RequestSuccess(rm =>
        {
            // The current dungeon and all outcome flags are set on the shared dataLocal before
            // Layout.Change, so they are in place when the switch begins.
            sslProcess.I.dataLocal.current_Dungeon = dungeonInfo;

            sslProcess.I.dataLocal.AdventureIntroSkip = false;
            sslProcess.I.dataLocal.IsClear = false;

            sslProcess.I.dataLocal.IsOut = false;
            sslProcess.I.dataLocal.IsWinLose = false;
            sslProcess.I.dataLocal.IsReturnStage = false;

            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
        }, true);
    }
}
