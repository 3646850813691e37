/*
 * Runs three notice areas in one dialog unit: a top ticker of timed server notices, a bottom
 * ticker that slides in and scrolls one queued message at a time, and a sequence of image popups
 * that can be hidden for the rest of the day. The top ticker runs in its own coroutine over
 * list_Top, which CheckTopNotice fills. InitBottom fetches the bottom tween and label and must run
 * before isNoticeOption is set true, because that setter starts the coroutines that use them. Raid
 * and card messages and server tips share qu_BottomData and take priority over local tips, which
 * bTipDeley holds back. Clicking the bottom bar acts on _currBottomData, either joining a social
 * raid through a chain of server requests or opening card info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using static Table.Enumerations;

public class unitDNoticeDispaly : sslDialogUnit {
    /// <summary>
    /// Selects what OnClickBottom does for the current bottom message; NONE, the default, makes a
    /// click do nothing.
    /// </summary>
    public enum eAction {
        NONE = 0,
        SOCIAL_RAID,
        GACHA,
        END
    }

    /// <summary>
    /// Only the RM_GetMessage constructor sets Type and the indices, so tips and server notices
    /// keep Type NONE and are not clickable.
    /// </summary>
    public class BottomData {
        public string Msg = string.Empty;
        public eAction Type;
        public long EventIdx;
        public long RoomIdx;
        public long CardId;

        public BottomData(Dorvaria.Japan.CT_TipInfos.Row row) {
            this.Msg = row.Description;
        }

        public BottomData(DB_BottomNotification.Row row) {
            this.Msg = row.Content;
        }

        public BottomData(RM_GetMessage.Row row) {
            // A "card" message has ${CARDNAME} replaced with the card's name: content "Got
            // ${CARDNAME}!" for a card named X becomes "Got X!". Any other name leaves Msg empty
            // and Type NONE, but the indices below are still copied.
            switch (row.Name) {
                case "social":
                    this.Msg = row.Content;
                    this.Type = eAction.SOCIAL_RAID;
                    break;
                case "card":
                    CT_CardInfos.Row card = CT_CardInfos.I[row.Attribute.CardId];
                    this.Msg = row.Content.Replace("${CARDNAME}", card.Name);
                    this.Type = eAction.GACHA;
                    break;
            }

            this.EventIdx = row.Attribute.EventIdx;
            this.RoomIdx = row.Attribute.RoomIdx;
            this.CardId = row.Attribute.CardId;
        }
    }

    /// <summary>
    /// Holds one popup notice row together with the material whose texture was loaded from that
    /// row's Content.
    /// </summary>
    public class PopupData {
        public DB_PopupNotification.Row Row = null;
        public Material Mat = null;

        public PopupData(DB_PopupNotification.Row row, Material mat) {
            this.Row = row;
            this.Mat = mat;
        }
    }

    /// <summary>
    /// Seconds to wait after each top notice pass, and between checks while no notice is due.
    /// </summary>
    public float deley_TopNotice = 0f;
    public GameObject go_TopRoot = null;
    /// <summary>
    /// tween 외부에서 컨트롤 하기 위한 root
    /// </summary>
    public GameObject go_Top = null;
    public UILabel lbl_Top = null;
    public TweenPosition twp_Top = null;
    /// <summary>
    /// Rows are merged by Idx and never removed, and each row's Next field is moved forward
    /// whenever the row is shown.
    /// </summary>
    private List<DB_Notification.Row> list_Top = new List<DB_Notification.Row>();

    public GameObject go_BottomRoot = null;
    /// <summary>
    /// Local positions between which twp_Ticker slides the bottom bar in and out.
    /// </summary>
    public Vector3 pos_Hide = Vector3.zero;
    public Vector3 pos_Show = Vector3.zero;
    /// <summary>
    /// bottom할때 덜 지루해지라고 아주 가끔씩 나오는 꿀팁. 
    /// </summary>
    public float deley_Bottom = 0f;
    /// <summary>
    /// Seconds after notices are switched on before the first local tip may show; also part of
    /// fTotalDeley.
    /// </summary>
    public float deley_Tip = 0f;
    public TweenPosition twp_Ticker = null;
    /// <summary>
    /// 동적으로 아이템을 가져오기 위한 변수
    /// </summary>
    public GameObject[] go_BottomList = null;
    public GameObject go_Bottom = null;
    public UIScrollList sl_RaidBanner = null;
    /// <summary>
    /// 하단목록에 생성할 최대 인덱스
    /// </summary>
    private int cnt_Bottom = 0;
    private TweenPosition twp_Bottom = null;
    private UILabel lbl_Bottom = null;
    private BottomData _currBottomData = null;
    /// <summary>
    /// Length of time tips are held back after one is shown: deley_Tip plus both tween durations,
    /// so 5 + 8 + 0.5 gives 13.5 seconds.
    /// </summary>
    private float fTotalDeley = 0.0f;
    /// <summary>
    /// While true, ActiveBottom keeps waiting for a queued message instead of falling back to a
    /// tip; SetTipDeley clears it through Invoke.
    /// </summary>
    private bool bTipDeley = false;
    /// <summary>
    /// When false, each bottom coroutine stops at its next check and parks the ticker at pos_Hide.
    /// </summary>
    private bool _isNoticeOption = true;
    /// <summary>
    /// Messages waiting to be shown ahead of tips; filled by AddBottomNotice, EnQueueServerTip and
    /// the CheckRateMassage callback.
    /// </summary>
    private Queue<BottomData> qu_BottomData = new Queue<BottomData>();
    private List<BottomData> list_BottomData = new List<BottomData>();
    private List<DB_BottomNotification.Row> list_ServerTip = new List<DB_BottomNotification.Row>();
    private Queue<BottomData> qu_TipInfo = new Queue<BottomData>();
    /// <summary>
    /// Tracks whether the ticker is in its hidden position, so SetTweenPos can skip a slide that is
    /// already done. It starts true.
    /// </summary>
    private bool _isHideBottom = true;
    private List<eLayOutInst> list_EnableLayout = new List<eLayOutInst>();

    public GameObject _goPopup = null;
    public UITexture _texPopup = null;
    private Queue<PopupData> _quPopupData = new Queue<PopupData>();
    private Action _callBack = null;
    /// <summary>
    /// Builds the comma-separated value saved at the end of a popup session: today's date first,
    /// then the popup ids hidden for today.
    /// </summary>
    private StringBuilder _sbToday = new StringBuilder();
    private PopupData _currPopupData = null;

    #region System
    public override void GotoTop() {
        base.GotoTop();
    }

    #region Init, Shutdown
    public override IEnumerator Initialize() {
        yield return base.StartCoroutine(base.Initialize());
    }

    public override IEnumerator Shutdown() {
        yield return base.StartCoroutine(base.Shutdown());
    }
    #endregion

    protected override void Awake() {
    }
    #endregion

    #region DayNotice
    #region Top
    /// <summary>
    /// Each call starts its own looping coroutine over list_Top.
    /// </summary>
    public void InitTopNotice() {
        base.StartCoroutine(this.UpdateTopNotice());
    }

    /// <summary>
    /// Adds rows that are new by Idx, then sorts by Rank ascending and, within equal rank, by Idx
    /// descending. For rows (rank 1, idx 3), (rank 1, idx 7), (rank 0, idx 2) the order becomes 2,
    /// 7, 3.
    /// </summary>
    public void CheckTopNotice() {
        foreach (KeyValuePair<long, object> pair in DB_TopNotification.I) {
            DB_TopNotification.Row row = pair.Value as DB_TopNotification.Row;
            if (!this.list_Top.Exists(value => { return value.Idx == row.Idx; })) {
                this.list_Top.Add(row);
            }
        }

        if (this.list_Top.Count > 0) {
            this.list_Top.Sort((r1, r2) => {
                return r1.Attribute.Rank.CompareTo(r2.Attribute.Rank) != 0
                    ? r1.Attribute.Rank.CompareTo(r2.Attribute.Rank)
                    : r1.Idx.CompareTo(r2.Idx) * -1;
            });
        }
    }

    /// <summary>
    /// unitDInit을 통해서 Initialize를 거치니까.
    /// </summary>
    private IEnumerator UpdateTopNotice() {
        // Polls once per fixed update until a notice exists, then hands over to ActiveTopNotice,
        // which only returns when a chosen notice has empty text.
        while(true) {
            if (this.list_Top.Count > 0) {
                yield return base.StartCoroutine(this.ActiveTopNotice());
            }
            else {
                yield return new WaitForFixedUpdate();
            }
        }
    }

    private IEnumerator ActiveTopNotice() {
        while (true) {
            // When no notice is due, it waits deley_TopNotice seconds and checks again.
            if (!this.SetMessgeTopNotice()) {
                yield return new WaitForSeconds(this.deley_TopNotice);
                continue;
            }

            this.go_Top.SetActive(true);

            // An empty Content hides the ticker and ends this pass; UpdateTopNotice then starts a
            // new pass.
            if (string.IsNullOrEmpty(this.lbl_Top.text)) {
                this.ResetTopNoitce();
                yield break;
            }

            // Gives the label a frame to take the new text before its width is used for the
            // tween's end point.
            yield return new WaitForFixedUpdate();

            this.RollingTopNotice();

            yield return new WaitForSeconds(this.twp_Top.duration);

            this.ResetTopNoitce();

            yield return new WaitForSeconds(this.deley_TopNotice);
        }
    }

    /// <summary>
    /// Takes the first due row in sorted order, so a lower Rank wins. It pushes that row's Next to
    /// server time plus LoopTime, so a row with LoopTime 600 shown at 12:00:00 is not due again
    /// before 12:10:00.
    /// </summary>
    private bool SetMessgeTopNotice() {
        for (int i = 0; i < list_Top.Count; i++) {
            if (this.CheckTopNotice(i)) {
                this.lbl_Top.text = list_Top[i].Content;
                list_Top[i].Next = DB_Result.I.ServerTime.AddSeconds(list_Top[i].Attribute.LoopTime);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A row is due when its section has started, its Next time has passed and its section has not
    /// ended; each boundary counts as due.
    /// </summary>
    private bool CheckTopNotice(int index) {
        if (list_Top[index].SectionStartTime > DB_Result.I.ServerTime) {
            return false;
        }

        if (list_Top[index].Next > DB_Result.I.ServerTime) {
            return false;
        }

        if (list_Top[index].SectionEndTime < DB_Result.I.ServerTime) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Scrolls from x = 490 to x = -(490 + width), so the text enters from the right and fully
    /// leaves on the left. A label 300 wide ends at -790.
    /// </summary>
    private void RollingTopNotice() {
        this.twp_Top.from = new Vector3(490, 0, 0);
        this.twp_Top.to = new Vector3(-(490 + this.lbl_Top.width), 0, 0);

        this.twp_Top.ResetToBeginning();
        this.twp_Top.enabled = true;
    }

    private void ResetTopNoitce() {
        this.lbl_Top.text = string.Empty;

        this.go_Top.SetActive(false);
    }
    #endregion

    #region Bottom
    /// <summary>
    /// Calling this again adds the layouts again and appends every server tip a second time,
    /// because SortServerTip does not clear list_ServerTip.
    /// </summary>
    public void InitBottom() {
        this.twp_Bottom = this.go_Bottom.GetComponentInChildren<TweenPosition>();
        this.lbl_Bottom = this.go_Bottom.GetComponentInChildren<UILabel>();

        this.fTotalDeley = deley_Tip + twp_Bottom.duration + twp_Ticker.duration;

        list_EnableLayout.Add(eLayOutInst.Arena);
        list_EnableLayout.Add(eLayOutInst.Friends);
        list_EnableLayout.Add(eLayOutInst.Messenger);
        list_EnableLayout.Add(eLayOutInst.Collection);
        list_EnableLayout.Add(eLayOutInst.Shop);
        list_EnableLayout.Add(eLayOutInst.Main);
        list_EnableLayout.Add(eLayOutInst.Achievement);

        SortServerTip();
    }
    public void LoadTipInfo() {
        List<BottomData> list = new List<BottomData>();
        foreach(KeyValuePair<long, object> pair in CT_TipInfos.I) {
            CT_TipInfos.Row row = pair.Value as CT_TipInfos.Row;
            if(CheckDailyType(row)) {
                list.Add(new BottomData(row));
            }
        }

        // Each tip gets a random key of -1, 0 or 1, since the integer Range excludes its upper
        // bound. OrderBy keeps ties in their first order, so this groups tips into three randomly
        // chosen bands rather than fully shuffling them.
        this.qu_TipInfo = new Queue<BottomData>(list.OrderBy(r=>UnityEngine.Random.Range(-1,2)));
    }
    /// <summary>
    /// A tip qualifies when it is marked Allday or matches today's weekday in server time.
    /// </summary>
    private bool CheckDailyType(CT_TipInfos.Row row) {
        return row.DailyType == WorldOpen.Allday || row.DailyType == GetDailyType();
    }

    private WorldOpen GetDailyType() {
        DateTime time = DB_Result.I.ServerTime;

        switch (time.DayOfWeek) {
            case DayOfWeek.Sunday: return WorldOpen.Sunday;
            case DayOfWeek.Monday: return WorldOpen.Monday;
            case DayOfWeek.Tuesday: return WorldOpen.Tuesday;
            case DayOfWeek.Wednesday: return WorldOpen.Wednesday;
            case DayOfWeek.Thursday: return WorldOpen.Thursday;
            case DayOfWeek.Friday: return WorldOpen.Friday;
            case DayOfWeek.Saturday: return WorldOpen.Saturday;
            default: return WorldOpen.None;
        }
    }

    /// <summary>
    /// The newest message goes to the front of the list and the back of the queue. cnt_Bottom is
    /// capped by go_BottomList, so 5 messages with 3 slots give 3.
    /// </summary>
    public void AddBottomNotice(RM_GetMessage.Row row) {
        this.list_BottomData.Insert(0, new BottomData(row));
        this.cnt_Bottom = Mathf.Min(this.list_BottomData.Count, this.go_BottomList.Length);
        this.qu_BottomData.Enqueue(list_BottomData[0]);
    }

    /// <summary>
    /// Keeps only the message with the lowest RoomIdx and clears the queue and the list. This also
    /// drops queued server tips and card messages. The message is queued again only if the raid
    /// request reports State 1, so until the response arrives nothing is queued.
    /// </summary>
    public void CheckRateMassage() {
        if (this.list_BottomData.Count <= 0) {
            return;
        }

        list_BottomData.Sort((l, r) => {
            return l.RoomIdx.CompareTo(r.RoomIdx);
        });

        this._currBottomData = this.list_BottomData[0];
        this.qu_BottomData.Clear();
        this.list_BottomData.Clear();

        RM.GetRaid("social", this._currBottomData.RoomIdx).RequestSuccess(rm => {
            RM_GetRaid.Row row = ((RM_GetRaid)rm).GetValueByIndex(0) as RM_GetRaid.Row;
            if (row != null) {
                if (row.State.Value == 1) {
                    this.qu_BottomData.Enqueue(this._currBottomData);
                    this.list_BottomData.Insert(0, this._currBottomData);
                }
            }
        }, true);
    }
    /// <summary>
    /// Appends every server tip and sorts them with the same rank-then-descending-Idx rule used for
    /// top notices.
    /// </summary>
    private void SortServerTip() {
        foreach (KeyValuePair<long, object> pair in DB_BottomNotification.I) {
            DB_BottomNotification.Row row = pair.Value as DB_BottomNotification.Row;
            list_ServerTip.Add(row);
        }

        if (list_ServerTip.Count > 1) {
            list_ServerTip.Sort((r1, r2) => {
                return r1.Attribute.Rank.CompareTo(r2.Attribute.Rank) != 0
                    ? r1.Attribute.Rank.CompareTo(r2.Attribute.Rank)
                    : r1.Idx.CompareTo(r2.Idx) * -1;
            });
        }
    }

    #region Update
    /// <summary>
    /// unitDInit을 통해서 Initialize를 거치니까.
    /// </summary>
    private IEnumerator EnQueueServerTip() {
        // With no server tips, this coroutine ends and only raid, card and local messages are
        // shown.
        if (list_ServerTip == null) {
            yield break;
        }

        if (list_ServerTip.Count <= 0) {
            yield break;
        }

        int index = 0;

        while (true) {
            // Each tip waits its own LoopTime before being queued, then waits for the scroll and
            // slide durations. For that reason the gap between two queued tips is the next tip's
            // LoopTime plus both durations.
            yield return new WaitForSeconds(list_ServerTip[index].Attribute.LoopTime);
            if (!_isNoticeOption) {
                this.ResetBottom();
                twp_Ticker.transform.localPosition = pos_Hide;
                yield break;
            }

            // Server tips cycle in sorted order, wrapping to the first after the last.
            qu_BottomData.Enqueue(new BottomData(list_ServerTip[index]));
            index ++;

            if (index >= list_ServerTip.Count) {
                index = 0;
            }

            yield return new WaitForSeconds(twp_Bottom.duration);
            yield return new WaitForSeconds(twp_Ticker.duration);
        }
    }

    /// <summary>
    /// unitDInit을 통해서 Initialize를 거치니까.
    /// </summary>
    private IEnumerator UpdateBottom() {
        // Checks for a locked dialog or a disallowed layout only between cycles, so a cycle
        // already running finishes even if the layout changes.
        while(true) {
            if (!_isNoticeOption) {
                this.ResetBottom();
                twp_Ticker.transform.localPosition = pos_Hide;
                yield break;
            }

            if (this.CheckDisableBottom()) {
                yield return new WaitForFixedUpdate();
            }
            else {
                yield return base.StartCoroutine(this.ActiveBottom());
            }
        }
    }

    private IEnumerator ActiveBottom() {
        while (true) {
            // Repeats the deley_Bottom wait until a message is queued or the tip hold has ended.
            yield return new WaitForSeconds(this.deley_Bottom);

            if (!_isNoticeOption) {
                this.ResetBottom();
                twp_Ticker.transform.localPosition = pos_Hide;
                yield break;
            }

            if (this.qu_BottomData.Count > 0 || !this.bTipDeley)
                break;
        }

        // Slides in only if hidden, fills the label, waits a frame so the width is current,
        // scrolls, clears the text, then slides out.
        yield return base.StartCoroutine(this.HideBottom(false));

        this.SetMessgeBottom();

        yield return new WaitForFixedUpdate();

        this.RollingBottom();

        yield return new WaitForSeconds(this.twp_Bottom.duration);

        this.ResetBottom();

        yield return base.StartCoroutine(this.HideBottom(true));
    }

    /// <summary>
    /// Lets other code test a given layout against the allowed list; true means the bottom bar is
    /// not allowed there.
    /// </summary>
    public bool CheckDisableBottom(eLayOutInst type) {
        if (!list_EnableLayout.Contains(type)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The bottom bar is paused while the dialog agent is locked or the current layout is not in
    /// list_EnableLayout.
    /// </summary>
    private bool CheckDisableBottom() {
        if (sslProcess.I.Layer.GetDialogAgent().IsLock()) {
            return true;
        }

        if (!this.list_EnableLayout.Contains(sslProcess.I.Layer.GetLayoutType())) {
            return true;
        }

        return false;
    }
    #endregion

    #region Function
    public bool isNoticeOption
    {
        // Setting false only stores the flag, and the loops stop at their next check. Each true
        // assignment starts another UpdateBottom and EnQueueServerTip pair and holds tips back for
        // deley_Tip seconds.
        set 
        {
            _isNoticeOption = value;

            if (_isNoticeOption)
            {
                base.StartCoroutine(this.UpdateBottom());
                base.StartCoroutine(this.EnQueueServerTip());
                bTipDeley = true;
                Invoke("SetTipDeley", deley_Tip);
            }
        }
    }

    /// <summary>
    /// Always waits the slide duration, even when SetTweenPos started no slide because the bar was
    /// already in place.
    /// </summary>
    private IEnumerator HideBottom(bool hide) {
        this.SetTweenPos(hide);
        _isHideBottom = hide;
        yield return new WaitForSeconds(this.twp_Ticker.duration);
    }

    /// <summary>
    /// A slide starts only when the requested state differs from _isHideBottom.
    /// </summary>
    private void SetTweenPos(bool hide) {
        if (hide && !_isHideBottom) {
            twp_Ticker.from = pos_Show;
            twp_Ticker.to = pos_Hide;

            this.twp_Ticker.ResetToBeginning();
            this.twp_Ticker.enabled = true;
        }
        else if (!hide && _isHideBottom) {
            twp_Ticker.from = pos_Hide;
            twp_Ticker.to = pos_Show;

            this.twp_Ticker.ResetToBeginning();
            this.twp_Ticker.enabled = true;
        }
    }

    /// <summary>
    /// Queued messages come first; otherwise tips are reloaded when the tip queue runs out. Dequeue
    /// throws InvalidOperationException on an empty queue, so at least one tip row must match
    /// today. Showing a tip holds the next tip back for fTotalDeley seconds.
    /// </summary>
    private void SetMessgeBottom() {
        if (this.qu_BottomData.Count > 0) {
            this._currBottomData = this.qu_BottomData.Dequeue();
        }
        else {
            if (this.qu_TipInfo.Count == 0) {
                LoadTipInfo();
            }

            this._currBottomData = this.qu_TipInfo.Dequeue();

            this.bTipDeley = true;
            Invoke("SetTipDeley", fTotalDeley);
        }

        this.lbl_Bottom.text = this._currBottomData.Msg;
    }

    /// <summary>
    /// Invoked by name from isNoticeOption and SetMessgeBottom, so renaming it silently stops the
    /// tip hold from ending.
    /// </summary>
    public void SetTipDeley() {
        this.bTipDeley = false;
    }

    /// <summary>
    /// Scrolls from 0 to -(400 + width), so a label 200 wide ends at -600.
    /// </summary>
    private void RollingBottom() {
        this.twp_Bottom.from = Vector3.zero;
        this.twp_Bottom.to = new Vector3(-(400 + this.lbl_Bottom.width), 0, 0);
        this.twp_Bottom.ResetToBeginning();
        this.twp_Bottom.enabled = true;
    }

    private void ResetBottom() {
        this.lbl_Bottom.text = string.Empty;
    }

    #region SocialRaidJoinFunc
    private RaidRoomData _Roomdata = null;

    /// <summary>
    /// Looks up the room by the current message's RoomIdx; the dictionary indexer throws
    /// KeyNotFoundException if the room is absent. The enter item id is parsed as a long from the
    /// active event's cost name. The enter dialog opens only if the member-info response leaves an
    /// entry for the room's RaidIDX in DB_OpenedSocialRaid.
    /// </summary>
    private void JoinSocialRaid() {
        Dictionary<long, RaidRoomData> raidRoomData = DB_Raid.GetRaidRoomData();

        if (raidRoomData == null) {
            return;
        } 

        if (raidRoomData.Count <= 0) {
            return;
        }

        this._Roomdata = raidRoomData[this._currBottomData.RoomIdx];

        DB_RaidInfo.Row raidRow = DB_RaidInfo.I.GetActiveEvent<DB_RaidInfo.Row>();
        CT_ItemInfos.Row enterItem = CT_ItemInfos.I[long.Parse(raidRow.Attribute.Cost.ENTER.Name)];
        if (enterItem != null) {
            this.enterItemId = (int)enterItem.ItemlID;
        }
        /// 이벤트에 보이는 레이드가 아닐 수 있다.
        RM.GetOpenedRaidMemberInfo("social", raidRow.Idx, this._Roomdata.RaidIDX).RequestSuccess(rm => {
            ///참여할 수 있는 유저면
            if (DB_OpenedSocialRaid.I[this._Roomdata.RaidIDX] != null) {
                base.StartCoroutine(this.OpenEnterDialog());
            }
        }, true);
    }

    
    private int enterItemId = 0;
    /// <summary>
    /// The wording depends on the raid type and on whether the item id exceeds 10000. If the item
    /// is held, a confirm dialog leads to NetSend_ItemUse; otherwise a notice leads to the shop.
    /// </summary>
    private IEnumerator OpenEnterDialog() {
        /// 솔로는 던전 입니다.
        string dungeonType = this._Roomdata.RaidType != RaidType.Social ? Localization.Get("ctrlBattleList_RaidItem01") : Localization.Get("PE0107");
        CT_ItemInfos.Row item = CT_ItemInfos.I[enterItemId];

        string postposition = item.ItemlID > 10000 ? Localization.Get("ctrlBattleList_RaidItem02") : Localization.Get("ctrlBattleList_RaidItem03");

        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();

        if (RO_Item.GetItemFromID(enterItemId) != null) {
            //조사(은/는)
            string msg = string.Format(Localization.Get("ctrlBattleList_RaidItem04"), dungeonType, item.Name, postposition, RO_Item.GetItemFromID(enterItemId).GetItemData().ItemCount);
            yield return base.StartCoroutine(agent.ConfirmDialog(msg, Localization.Get("common0"), Localization.Get("common1"), NetSend_ItemUse, sslProcess.I.GetInput.SetClickAllowAll, item.Name, SSL.eNpcPopupT.NpcPopup_Miyu));

        }
        else {
            yield return base.StartCoroutine(agent.NoticeDialog(item.Name + postposition + Localization.Get("ctrlBattleList_RaidItem05"),
                Localization.Get("PE0451"), OpenShopPopup, null, SSL.eNpcPopupT.NpcPopup_Tina));
        }
        yield return null;
    }

    /// <summary>
    /// Checks the item row again and checks that at least one item is held before joining. A
    /// missing row shows a notice; a count of zero shows a notice that opens the shop.
    /// </summary>
    public void NetSend_ItemUse() {
        CT_ItemInfos.Row item = CT_ItemInfos.I[enterItemId];

        if (item == null)
        {
            base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDInventoryPopup10"),
                Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, 
                Localization.Get("PE0451"), SSL.eNpcPopupT.NpcPopup_Mei));
            return;
        }

        if (RO_Item.GetItemFromID(enterItemId) == null || RO_Item.GetItemFromID(enterItemId).GetItemData().ItemCount <= 0)
        {
            base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlBattleList_RaidItem5"),
                Localization.Get("common0"), OpenShopPopup, Localization.Get("PE0451"), SSL.eNpcPopupT.NpcPopup_Mei));
            return;
        }

        RequestRaidMemebers(this._Roomdata);
    }

    private void OpenShopPopup()
    {
        base.StartCoroutine(this.OpenShop());
    }

    /// <summary>
    /// Any failure to show or find the shop popup releases the network lock and restores input. On
    /// success the social raid items are moved to the top before the popup is enabled.
    /// </summary>
    private IEnumerator OpenShop()
    {
        yield return base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));

        yield return base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ShopPopup, null, true));

        Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        if (Guid.Empty == shopPopupID)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;

        if (null == shopPopup)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        yield return StartCoroutine(shopPopup.SetItemToTop(ShopType.SocialRaid));

        shopPopup.DialogEnable();
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    public void NetSend_RaidJoin() {
        RequestRaidMemebers(this._Roomdata);
    }

    /// <summary>
    /// A missing raid info row shows a notice and restores input. Otherwise the season mix cards
    /// are gathered and the battle loading lock is taken, which InRaid releases only on failure.
    /// </summary>
    private void RequestRaidMemebers(RaidRoomData room) {
        DB_RaidInfo.Row raidInfo = DB_RaidInfo.I[room.RaidID];

        if (raidInfo == null || raidInfo.Attribute == null) {
            base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDMessageSocialKey1"), 
                Localization.Get("common0"),
                null, Localization.Get("common8"), eNpcPopupT.NpcPopup_Kami));
            sslProcess.I.GetInput.SetClickAllowAll();
            return;
        }

        DB_CardMultiple.Row mixCard = DB_CardMultiple.GetSeasonCards("season");
        List<int> mixCardArr = RO_Deck.GetMixCardList(mixCard.Attribute.Cards);

        base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle, true));
        InRaid(room.RaidIDX, mixCardArr.ToArray());
    }

    /// <summary>
    /// Requests the raid server first, then the join. A null join request or a nonzero result code
    /// releases the battle lock. Success stores the raid row and switches to the social raid
    /// encounter layout.
    /// </summary>
    private void InRaid(long raidId, int[] mixCardArr) {
        RM.GetRaidServer().RequestSuccess(rm1 => {
            RM_Base rm2 = RM.InRaid("social", raidId, mixCardArr);
            if (rm2 != null) {
                rm2.Request(raid => {
                    int result = raid.Method.ResultCode;
                    if (0 != result) {
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Battle);
                        return;
                    }

                    DB_Raid.Row raidRow = DB_Raid.InRaid[DB_Raid.InRaidIdx] as DB_Raid.Row;
                    SSL.Battle.RaidStaticData.SetRaidDate(raidRow, false);

                    sslProcess.I.Layer.Change(eLayOutInst.SocialRaidEncounter, false);
                });
            }
            else {
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Battle);
            }
        }, true);
    }
    #endregion

    private void ShowCardInfo() {
        // The popup is filled from the callback once it exists, using the card id copied from the
        // clicked message.
        sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardInfoPopup, delegate(Guid guid) {
            unitDCardInfoPopup scrt = sslProcess.I.Layer.GetDialogAgent().Find(guid).GetComponent<unitDCardInfoPopup>();
            if (scrt != null) {
                scrt.Setting_BasicInfo((int)this._currBottomData.CardId, 1);
            }
        }, true);
    }
    #endregion

    #region Layout
    private void ChangeLayoutBattleList() {
    }
    #endregion

    #region NGUI Action
    public void OnClickExpansion() {
    }

    /// <summary>
    /// 이 메서드는 마스터클래스에서 일괄적으로 관리함.
    /// unitDRootUI_Middle.AttachEvent
    /// </summary>
    public void OnClickBottom() {
        // Only raid and card messages react to a click; tips and server notices have Type NONE.
        if (_currBottomData != null) {
            switch (_currBottomData.Type) {
                case eAction.SOCIAL_RAID:
                    this.JoinSocialRaid();
                    break;
                case eAction.GACHA:
                    this.ShowCardInfo();
                    break;
            }
        }
    }

    public void OnClickBottomList(GameObject go) {
    }

    /// <summary>
    /// Only slides the bar out; the next ActiveBottom cycle slides it back in because _isHideBottom
    /// is then true.
    /// </summary>
    public void OnClickBottomClose() {
        StartCoroutine(this.HideBottom(true));
    }

    /// <summary>
    /// Texture loading runs alongside the rest of this method, and the first popup appears only
    /// after every texture has loaded. Both tickers are hidden until the last popup is dismissed.
    /// </summary>
    public void InitPopup(Action callBack) {
        _callBack = callBack;

        StartCoroutine(this.LoadingTexture());

        _goPopup.SetActive(true);
        string today = DB_Result.I.ServerTime.ToShortDateString();
        _sbToday.Append(today);
        _sbToday.Append(',');

        // Ids already hidden today are carried over so saving the list keeps them.
        List<string> saved = LocalDataManager.I.IsPopupNoticeToday().Split(',').ToList();
        // Ids are carried over only if the saved value is from today. Saved "D,4,7," with today D
        // gives "D,4,7,"; on another day E the builder holds only "E,".
        if (saved.Contains(today)) {
            foreach (string id in saved) {
                if (!string.IsNullOrEmpty(id) && id != today) {
                    _sbToday.Append(id);
                    _sbToday.Append(',');
                }
            }
        }

        SetTopPuase(true);
        SetBottomPuase(true);
    }

    private IEnumerator LoadingTexture() {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));

        List<string> list = LocalDataManager.I.IsPopupNoticeToday().Split(',').ToList();

        foreach (KeyValuePair<long, object> pair in DB_PopupNotification.I) {
            DB_PopupNotification.Row row = pair.Value as DB_PopupNotification.Row;
            // A popup is skipped only when the saved value has both today's date and the popup's
            // Idx. Each loaded popup gets its own material, whose texture is loaded from the row's
            // Content.
            if (!list.Contains(DB_Result.I.ServerTime.ToShortDateString()) || !list.Contains(row.Idx.ToString())) {
                Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));

                yield return StartCoroutine(NetworkManager.I.SetMaterial(_texPopup.gameObject, mat, row.Content));
                _quPopupData.Enqueue(new PopupData(row, mat));
            }
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

        // With nothing queued, Dequeue throws InvalidOperationException. CheckPopupOpen returns
        // true exactly when some row passes the filter above.
        SetNext();

        yield return null;
    }

    private void SetNext() {
        _currPopupData = _quPopupData.Dequeue();

        _texPopup.mainTexture = _currPopupData.Mat.mainTexture;
        _texPopup.material = _currPopupData.Mat;
    }

    /// <summary>
    /// Returns false when there are no popup rows. When the saved value has today's date, it
    /// returns true only if some row's Idx is not yet saved; otherwise it returns true.
    /// </summary>
    public static bool CheckPopupOpen() {
        if (DB_PopupNotification.I == null) {
            return false;
        }

        if (DB_PopupNotification.I.Count <= 0) {
            return false;
        }

        List<string> list = LocalDataManager.I.IsPopupNoticeToday().Split(',').ToList();

        if (list.Contains(DB_Result.I.ServerTime.ToShortDateString())) {
            foreach (KeyValuePair<long, object> pair in DB_PopupNotification.I) {
                DB_PopupNotification.Row row = pair.Value as DB_PopupNotification.Row;
                if (!list.Contains(row.Idx.ToString())) {
                    return true;
                }
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Records the current popup as hidden for today. On the last popup the builder is saved as is,
    /// so hiding 4 and then 7 after "D," saves "D,4,7".
    /// </summary>
    public void OnclickPopupToday() {
        _sbToday.Append(_currPopupData.Row.Idx.ToString());

        if (_quPopupData.Count > 0) {
            _sbToday.Append(',');
            SetNext();
        }
        else {
            LocalDataManager.I.SetPopupNoticeToday(_sbToday.ToString());
            _goPopup.SetActive(false);

            SetTopPuase(false);
            SetBottomPuase(false);
            if (_callBack != null) _callBack();
        }
    }
    
    /// <summary>
    /// Closing does not record the current id, but the last close still saves the builder, so
    /// earlier hide choices persist: hiding 4 and then closing 7 saves "D,4,".
    /// </summary>
    public void OnclickPopupClose() {
        if (_quPopupData.Count > 0) {
            SetNext();
        }
        else {
            LocalDataManager.I.SetPopupNoticeToday(_sbToday.ToString());
            _goPopup.SetActive(false);

            SetTopPuase(false);
            SetBottomPuase(false);
            if (_callBack != null) _callBack();
        }
    }
    #endregion

    /// <summary>
    /// Hides the top ticker's root object while paused and shows it again when resumed.
    /// </summary>
    public void SetTopPuase(bool puase) {
        this.go_TopRoot.SetActive(!puase);
    }

    public void SetBottomPuase(bool puase) {
        this.go_BottomRoot.SetActive(!puase);
    }
    #endregion
    #endregion
}
