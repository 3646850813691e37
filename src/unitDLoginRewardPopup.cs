/*
 * Shows a 28-day login-reward dialog: a featured card built from the last reward entry, plus one
 * slot per day with a stamp on each day already attended. Awake finds the child controls by fixed
 * paths and builds RewardList. Initialize then runs InitControls, which loads the reward row and
 * preloads each needed atlas or card material into dicAtlas and dicMaterial. InitMainReward and
 * InitDailyReward then fill the UI, and the daily slots read their assets from those dictionaries.
 * SetAttendingEffect and MsgClickClose share preventClick, so the dialog cannot close while the
 * newest stamp animates. On close, the caller registered through SetLoginReward is notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class unitDLoginRewardPopup : sslDialogUnit
{
    /// <summary>
    /// Number of day slots. Awake looks up exactly this many Reward_NN children, and InitControls
    /// and InitDailyReward read RewardList entries 0 to 27, so the reward row must hold at least
    /// this many entries.
    /// </summary>
    private const int LoginReward_MAX = 28; // 로그인 최대 보상 횟수

    /// 일수 라벨 컨트롤
    [SerializeField] private UILabel lblAttendingDay;

    /// <summary>
    /// Target and method name stored by SetLoginReward; MsgClickClose sends the message only when
    /// both are set.
    /// </summary>
    private GameObject reportCaller;
    private string reportFunc = string.Empty;
    /// <summary>
    /// True while SetAttendingEffect runs. MsgClickClose returns early while it is set, and a
    /// second effect call exits immediately.
    /// </summary>
    private bool preventClick = false; // 연출 처리 중 입력을 막기 위한 조치

    // Content
    private Dictionary<string, UIAtlas> dicAtlas;
    /// <summary>
    /// Keyed by card IconThumbnail name, filled once per distinct name in InitControls.
    /// </summary>
    private Dictionary<string, Material> dicMaterial;
    /// <summary>
    /// Row from DB_LoginReward: RewardList gives the per-day entries, and Reward gives the
    /// attended-day count used for the label and stamps.
    /// </summary>
    private DB_LoginReward.Row LoginRewardInfo;

    // MainReward
    private UITexture tex_Reward;
    private ctrlNumber num_Cost;
    private UILabel lbl_Name;
    private UISprite spr_Rank;
    private ctrlNumber num_ATK;
    private ctrlNumber num_HP;
    private ctrlNumber num_Level;
    private UISprite spr_Season;    // 시즌테마

    // RewardList
    private List<Rewards> RewardList;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        // Content must be filled before the back button is wired. If InitControls hides early, the
        // back action is still registered.
        yield return StartCoroutine(InitControls());

        AndroidManager.I.SetBackButtonAction(MsgClickClose);

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Undoes the back-button registration made in Initialize.
        AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

        // The prefab must contain every path looked up here. A missing child makes FindChild
        // return null, and the chained GetComponent call then throws.
        Transform tMainReward = transform.FindChild("dlg_root/dlg_anchor/anchor_Left/MainReward");
        tex_Reward = tMainReward.FindChild("tex_Reward").GetComponent<UITexture>();
        num_Cost = tMainReward.FindChild("num_Cost").GetComponent<ctrlNumber>();
        lbl_Name = tMainReward.FindChild("lbl_Name").GetComponent<UILabel>();
        spr_Rank = tMainReward.FindChild("spr_Rank").GetComponent<UISprite>();
        num_ATK = tMainReward.FindChild("num_ATK").GetComponent<ctrlNumber>();
        num_HP = tMainReward.FindChild("num_HP").GetComponent<ctrlNumber>();
        num_Level = tMainReward.FindChild("num_Level").GetComponent<ctrlNumber>();
        spr_Season = tMainReward.FindChild("spr_Season").GetComponent<UISprite>();

        // All four number controls share the same number atlas from the layer's bundle.
        num_Cost.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        num_ATK.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        num_HP.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        num_Level.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);

        lblAttendingDay = transform.FindChild("dlg_root/dlg_anchor/anchor_Right/lbl_AttendingDay").GetComponent<UILabel>();

        RewardList = new List<Rewards>();

        for (int i = 1; i <= LoginReward_MAX; i++)
        {
            Transform t;
            // {0:00} pads to two digits: i=1 gives "Reward_01", and i=28 gives "Reward_28".
            string path = string.Format("dlg_root/dlg_anchor/anchor_Right/Reward_Info/Reward_{0:00}", i);
            t = transform.FindChild(path);

            Rewards Data = new Rewards();
            Data.go_Reward = t.gameObject;
            Data.lbl_Days = t.FindChild("lbl_Days").GetComponent<UILabel>();
            Data.spr_Thumbnail = t.FindChild("spr_Thumbnail").GetComponent<UISprite>();
            Data.tex_Thumbnail = t.FindChild("tex_Thumbnail").GetComponent<UITexture>();
            Data.go_Stamp = t.FindChild("spr_Stamp").gameObject;
            Data.lbl_Name = t.FindChild("lbl_Name").GetComponent<UILabel>();

            RewardList.Add(Data);
        }
    }

    private IEnumerator InitControls()
    {
        // With no reward row the dialog hides and nothing else is filled.
        LoginRewardInfo = DB_LoginReward.GetLoginReward();
        if( null == LoginRewardInfo )
        {
            Hide();
            yield break;
        }

        dicAtlas = new Dictionary<string, UIAtlas>();
        dicMaterial = new Dictionary<string, Material>();

        // Reused for every entry. For cards a failed TryParse leaves it at 0, so card id 0 is
        // looked up.
        long index = 0;
        UIAtlas atlas = null;
        Material mat = null;

        for( int i = 0; i < LoginReward_MAX; i++ )
        {
            // 유닛 아틀라스 준비
            DB_LoginReward.Row.ITEM_INFO item = LoginRewardInfo.RewardList[i];
            // Characters and items both resolve through DB_Data.GetDataID into CT_ItemInfos and
            // use sprite atlases. Cards instead parse ItemName as a numeric id and use a material.
            if (item.ItemType.Equals("character", StringComparison.OrdinalIgnoreCase) ||
                item.ItemType.Equals("item", StringComparison.OrdinalIgnoreCase))
            {
                index = DB_Data.GetDataID(item.ItemType, item.ItemName);
                CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[index];
                // The ContainsKey check keeps each bundle to one load; Dictionary.Add would also
                // throw on a duplicate key.
                if (false == dicAtlas.ContainsKey(iteminfo.Atlas))
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, iteminfo.Atlas, true));
                    atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, iteminfo.Atlas, true);

                    dicAtlas.Add(iteminfo.Atlas, atlas);
                }
            }
            else if( item.ItemType.Equals("card", StringComparison.OrdinalIgnoreCase) )
            {
                long.TryParse(item.ItemName, out index);
                CT_CardInfos.Row cardinfo = CT_CardInfos.I[index];
                if (false == dicMaterial.ContainsKey(cardinfo.IconThumbnail))
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true));
                    mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true);
                    dicMaterial.Add(cardinfo.IconThumbnail, mat);
                }
            }
        }

        // Runs after the preload loop, because InitDailyReward only assigns assets already present
        // in the dictionaries.
        yield return StartCoroutine(InitMainReward());
        yield return StartCoroutine(InitDailyReward());

        // Shows the raw attended-day count, unclamped, so 30 prints "30" while only 28 stamps
        // exist.
        lblAttendingDay.text = string.Format( "{0}", LoginRewardInfo.Reward );
        
        // 기존에 스탬프 이펙트가 플레이되었던 일수를 확인하여 스탬프 표시
        SetAddendingStamps((int)LoginRewardInfo.Reward);

        yield return null;
    }

    private IEnumerator InitMainReward()
    {
        // Mainreward는 RewardList 데이터 중 마지막 보상 데이터를 사용
        long index = 0;
        // The featured reward is the last entry: with 28 entries this is index 27. Its ItemName is
        // parsed as a card id whatever its ItemType is.
        int last = LoginRewardInfo.RewardList.Count - 1;
        long.TryParse(LoginRewardInfo.RewardList[last].ItemName, out index);
        CT_CardInfos.Row cardinfo = CT_CardInfos.I[index];

        // Uses the card's NormalImage, the full picture, rather than the IconThumbnail preloaded
        // for daily slots.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.NormalImage, true));
        Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.NormalImage, true);
        if( null != mat )
        {
            tex_Reward.material = mat;
            tex_Reward.mainTexture = mat.mainTexture;
        }

        lbl_Name.text = cardinfo.Name;

        // Yields the fixed name "Image_Rank03_E" for every featured card.
        string spritename = string.Format("Image_Rank{0:00}_{1}", 3, "E");
        spr_Rank.spriteName = spritename;

        CT_SeasonCardInfos.Row seasoninfo = null;
        // The season row is read only when DB_CardMultiple reports a season card for this id.
        // Otherwise the icon is cleared so no earlier sprite remains.
        if (null != DB_CardMultiple.GetSeasonCard((int)index))
        {
            seasoninfo = CT_SeasonCardInfos.I[index];
        }

        if (null != seasoninfo)
        {
            spr_Season.spriteName = seasoninfo.SeasonIcon;
        }
        else
        {
            spr_Season.spriteName = string.Empty;
        }

        // Level-1 stats, matching the level number fixed to 1 below.
        CT_CardStatInfos.Data stat = CT_CardStatInfos.I.GetData((int)cardinfo.CardID, 1);
        num_Cost.InputNumber = (int)cardinfo.Cost;
        num_Level.InputNumber = 1;
        num_ATK.InputNumber = (int)stat.ATK;
        num_HP.InputNumber = (int)stat.HP;

        yield return null;
    }

    private IEnumerator InitDailyReward()
    {
        long index = 0;

        for (int i = 0; i < LoginReward_MAX; i++)
        {
            DB_LoginReward.Row.ITEM_INFO item = LoginRewardInfo.RewardList[i];
            // Rewards is a struct, so this is a copy, but its fields are component references, so
            // UI changes go through to the same objects.
            Rewards Reward = RewardList[i];

            // 일수
            Reward.lbl_Days.text = string.Format("{0}", string.Format(Localization.Get("unitDCardInfoPopup008"), item.ItemKey)); // 일수 설정
            
            // 보상 정보 설정 (캐릭터, 아이템, 카드)
            if (item.ItemType.Equals("character", StringComparison.OrdinalIgnoreCase))
            {
                index = DB_Data.GetDataID(item.ItemType, item.ItemName);
                CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[index];
                
                if (null != iteminfo && false == string.IsNullOrEmpty(iteminfo.Normal))
                {
                    if (dicAtlas.ContainsKey(iteminfo.Atlas))
                    {
                        RewardList[i].spr_Thumbnail.atlas = dicAtlas[iteminfo.Atlas];
                        RewardList[i].spr_Thumbnail.spriteName = iteminfo.Thumbnail;
                    }

                    // {0:##,###0} groups thousands: 1500 becomes "1,500" and 0 becomes "0"; the
                    // name goes on the next line.
                    RewardList[i].lbl_Name.text = string.Format( "{0:##,###0}\n{1}", item.ItemCnt, iteminfo.Name);
                }

                // Character and item slots show the sprite, so the texture is hidden; the card
                // branch hides the sprite instead.
                RewardList[i].tex_Thumbnail.gameObject.SetActive(false);
            }
            else if( item.ItemType.CompareTo("item") == 0 )
            {
                index = DB_Data.GetDataID(item.ItemType, item.ItemName);
                CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[index];

                if (null != iteminfo && false == string.IsNullOrEmpty(iteminfo.Normal))
                {
                    if (dicAtlas.ContainsKey(iteminfo.Atlas))
                    {
                        RewardList[i].spr_Thumbnail.atlas = dicAtlas[iteminfo.Atlas];
                        RewardList[i].spr_Thumbnail.spriteName = iteminfo.Thumbnail;
                    }

                    // Item text comes from the localized PE0753 format with name then count.
                    RewardList[i].lbl_Name.text = string.Format(Localization.Get("PE0753"), iteminfo.Name, item.ItemCnt);
                }

                RewardList[i].tex_Thumbnail.gameObject.SetActive(false);
            }
            else if( item.ItemType.CompareTo("card") == 0 )
            {
                // Parsed the same way as in InitControls so the IconThumbnail key matches the
                // preloaded material.
                long.TryParse(item.ItemName, out index);
                CT_CardInfos.Row cardinfo = CT_CardInfos.I[index];

                if (null != cardinfo && false == string.IsNullOrEmpty(cardinfo.IconThumbnail))
                {
                    if (dicMaterial.ContainsKey(cardinfo.IconThumbnail))
                    {
                        RewardList[i].tex_Thumbnail.material = dicMaterial[cardinfo.IconThumbnail];
                        RewardList[i].tex_Thumbnail.mainTexture = dicMaterial[cardinfo.IconThumbnail].mainTexture;
                    }
                    // Card text comes from the localized PE0752 format with name then count.
                    RewardList[i].lbl_Name.text = string.Format(Localization.Get("PE0752"), cardinfo.Name, item.ItemCnt);
                }

                RewardList[i].spr_Thumbnail.gameObject.SetActive(false);
            }
        }

        yield return null;
    }

    private void SetAddendingStamps( int addendingCount )
    {
        // 이전에 획득한 것은 즉시 적용
        addendingCount = Mathf.Min(addendingCount, LoginReward_MAX);
        // After clamping, a count of 35 stamps all 28 slots instead of indexing past RewardList.
        for (int i = 0; i < addendingCount; ++i)
        {
            RewardList[i].go_Stamp.SetActive(true);
        }

        // 마지막 아이템의 효과 연출
        if (addendingCount > 0)
            StartCoroutine(SetAttendingEffect(addendingCount - 1));
    }

    private IEnumerator SetAttendingEffect(int index)
    {
        // 이미 이펙트가 처리중인데 다시 호출되었다는 것은 어뷰징 문제이다 리턴
        if (preventClick)
            yield break;

        preventClick = true;

        float delay = 0;
        Rewards Reward;

        // 스탬스 찍히는것 애니메이션 조건
        Reward = RewardList[index];
        // Any of the three tweens may be absent from the stamp; each is enabled only if present.
        TweenAlpha ta = Reward.go_Stamp.GetComponent<TweenAlpha>();
        Reward = RewardList[index];
        TweenPosition tp = Reward.go_Stamp.GetComponent<TweenPosition>();
        TweenScale ts = RewardList[index].go_Stamp.GetComponent<TweenScale>();
        
        if (null != ta)
        {
            sslProcess.I.Sound.Play_Sound(210);

            ta.enabled = true;
            // Only the alpha tween's duration is waited on; the position and scale tweens are
            // started but not awaited.
            delay = ta.duration;
        }
        if (null != tp)
        {
            tp.enabled = true;
        }
        if (null != ts)
        {
            ts.enabled = true;
        }

        // Without an alpha tween, delay stays 0, the second sound is skipped and preventClick
        // clears in the same frame.
        if (0 < delay)
        {
            yield return new WaitForSeconds(delay);
            sslProcess.I.Sound.Play_Sound(213);
        }

        preventClick = false;
    }

    /// 로그인 보상 플래그 전달
    public void SetLoginReward(GameObject caller, string func)
    {
        reportCaller = caller;
        reportFunc = func;
    }

    /// 창 닫기 SendMessage용
    public void MsgClickClose()
    {
        if (preventClick)
        {
            // While the stamp effect runs, clicks are re-enabled but the dialog stays open.
            sslProcess.I.GetInput.SetClickAllowAll();
            return;
        }

        // 연결된 오브젝트가 있으면 확인 응답을 보냄
        if (null != reportCaller && false == string.IsNullOrEmpty(reportFunc))
        {
            // Sent with no argument, before the dialog hides.
            reportCaller.SendMessage(reportFunc);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
        Hide();
    }

    /// <summary>
    /// Control references for one day slot, filled once in Awake.
    /// </summary>
    public struct Rewards
    {
        public GameObject go_Reward;
        public UILabel lbl_Days;
        public UISprite spr_Thumbnail;
        public UITexture tex_Thumbnail;
        public GameObject go_Stamp;
        public UILabel lbl_Name;
    }
}
