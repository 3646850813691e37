/*
 * Drives one row of the collection list, which is shown either collapsed or expanded. Restore
 * instantiates two ctrlRewardGrid children, and Awake requires the serialized references to be
 * set. CollectionItemSetting fills the row from a CT_CollectionInfos row plus the window's
 * per-collection progress, and loads cards and rewards into the grids only when the row is
 * expanded. Clicks are passed back to the owning layoutCollection, which decides which row expands
 * or collapses. The reward button sends two chained requests before marking the collection
 * complete, and Release destroys the grids that Restore created.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using Table;
using LitJson;
using SSL;

public class ctrlCollectionList_Item : sslControlUnit
{
  #region VARIABLES
  [SerializeField] UILabel lblRegion;     // 콜랩스, 익스팬드
  [SerializeField] UILabel lblDate;     // 콜랩스, 익스팬드
  [SerializeField] UILabel lblNumber;     // 콜랩스, 익스팬드
  [SerializeField] UILabel lblTitle;    // 콜랩스, 익스팬드
  [SerializeField] UILabel lblProgress;   // 콜랩스, 익스팬드
  [SerializeField] UILabel lblSummary;    // 콜랩스
  [SerializeField] UILabel lblExtend;   // 익스팬드
  [SerializeField] UILabel lblSeason;   // 익스팬드
  [SerializeField] UITexture sprThumbnail;  // 콜랩스, 익스팬드
  [SerializeField] UISprite sprFocus;   // 익스팬드
  [SerializeField] UISprite sprContentBack; // 익스팬드
  [SerializeField] UISlider sliProgress;  // 콜랩스, 익스팬드
  [SerializeField] UIScrollView uiScrollView;
  [SerializeField] GameObject Summary;    // 현재 콜렉션의 정보를 보여줌
  [SerializeField] GameObject Extend;   // 익스팬드시 시즌표시/찾은 장수,백분위,카드그리드/보상버튼 표시
  [SerializeField] GameObject Season;   // 익스팬드시 실제 시즌을 표시
  [SerializeField] GameObject RewardBtn;    // 보상 버튼 Ctrl
  [SerializeField] GameObject layerReward;  // BG나누는 레이어
  [SerializeField] GameObject rootCollectCard;
  [SerializeField] GameObject rootRewardGrid;
  [SerializeField] string prefCollectCardGridName = string.Empty;
  ctrlRewardGrid CardGrid;
  ctrlRewardGrid RewardGrid;
  layoutCollection parentWindow;
  /// <summary>
  /// Stays null when the window has no entry for this collection. MsgRewardClick reads it, but this
  /// class enables the reward button only from a non-null dataConfig whose Status is HasReward.
  /// </summary>
  CollectionData dataConfig;      // CharacterCollection에서 받아오는 데이터
  CT_CollectionInfos.Row dataLocal;   // 이건 Static TABLE 에서 참고해오는 데이터
  /// <summary>
  /// Holds every grid instance created in Restore so that Release can release and destroy each one.
  /// </summary>
  List<GameObject> InstList = new List<GameObject>();
  bool _extend;         // 익스팬드: true, 콜랩스: false
  /// <summary>
  /// Set only by Awake, and only when all the checked references are present; CollectionItemSetting
  /// returns at once while it is false.
  /// </summary>
  bool isValid = false;     // 변수 체크
  public UIDragScrollItemView _scriptIndex;
  #endregion

  #region TERMINATORS
  public override IEnumerator Restore(System.Action SetFunction = null)
  {
    // The card grid and the reward grid are both instantiated from the prefab named by
    // prefCollectCardGridName. If that prefab is not found, neither grid is created and CardGrid
    // and RewardGrid stay unassigned.
    GameObject collectCardObj = sslProcess.I.Resources.GetResPrefabControl(prefCollectCardGridName);
    GameObject rewardObj = sslProcess.I.Resources.GetResPrefabControl(prefCollectCardGridName);

    if (null != collectCardObj && null != rewardObj)
    {
      GameObject CG = NGUITools.AddChild(rootCollectCard, collectCardObj);
      if (null != CG)
      {
        InstList.Add(CG);
        CardGrid = CG.GetComponent<ctrlRewardGrid>();
      }

      GameObject RG = NGUITools.AddChild(rootRewardGrid, rewardObj);
      if (null != RG)
      {
        InstList.Add(RG);
        RewardGrid = RG.GetComponent<ctrlRewardGrid>();
      }
    }

    sprFocus.gameObject.SetActive(false);
    Season.gameObject.SetActive(false);
    Summary.gameObject.SetActive(true);
    Extend.gameObject.SetActive(false);

    yield return StartCoroutine(base.Restore(SetFunction));
  }

  public override IEnumerator Release()
  {
    if (InstList.Count > 0)
    {
      Extend.gameObject.SetActive(true);

      // Each instance's grid is released before its object is destroyed, and the list is then
      // cleared so a later Restore starts empty.
      for (int i = 0; i < InstList.Count; i++)
      {
        ctrlRewardGrid rewardGrid = InstList[i].GetComponent<ctrlRewardGrid>();
        if (null != rewardGrid)
        {
          rewardGrid.ControlEnable();
          yield return StartCoroutine(rewardGrid.Release());
        }

        DestroyImmediate(InstList[i], true);
      }

      InstList.Clear();
    }

    yield return StartCoroutine(base.Release());
  }

  protected override void Awake()
  {
    base.Awake();

    if (lblRegion != null &&
        lblDate != null &&
        lblNumber != null &&
        lblTitle != null &&
        lblProgress != null &&
        lblSummary != null &&
        lblExtend != null &&
        lblSeason != null &&
        sprThumbnail != null &&
        sprFocus != null &&
        sprContentBack != null &&
        sliProgress != null &&
        uiScrollView != null &&
        Summary != null &&
        Extend != null &&
        Season != null &&
        RewardBtn != null &&
        layerReward != null &&
        !string.IsNullOrEmpty(prefCollectCardGridName) &&
        rootCollectCard != null &&
        rootRewardGrid != null)
      isValid = true;
    // Valid한 변수가 있는지 체크함.
    else
      Debug.LogError("ctrlCollectionList_Item in not Valid");
  }

  #endregion

  #region COROUTINE FUNCTIONS
  public IEnumerator CollectionItemSetting(layoutCollection window, CT_CollectionInfos.Row origin, bool extend)
  {
    if (!isValid)
      yield break;

    // Clear Grid
    CardGrid.ItemClear();
    // Both grids are emptied before filling, so cards and rewards from an earlier call do not
    // remain.
    RewardGrid.ItemClear();

    parentWindow = window;
    dataLocal = origin;
    _extend = extend;

    // 기본 셋팅 : Extend, Collapse - 반대의 경우에는 오브젝트를 비활성화
    Summary.SetActive(extend ? false : true);
    Extend.SetActive(extend ? true : false);

    if (dataLocal != null)
    {
      // Static data를 사용하여 아이템의 생성
      if (dataLocal.CollectionID == 1)
      {
        // [시즌 확장판]
        Season.gameObject.SetActive(true);
        // Only collection ID 1 shows the season line, formatted with its SeasonNumber; every other
        // ID hides it.
        lblSeason.text = string.Format(Localization.Get("ctrlCollectionList_Item1"), dataLocal.SeasonNumber);
      }
      else
        Season.gameObject.SetActive(false);

      lblRegion.text = dataLocal.SubTitle;
      lblDate.text = dataLocal.UpdateDate;
      // The displayed number comes from the row's list index, not from the table: ItemIndex 4
      // becomes "005".
      lblNumber.text = string.Format("{0:000}", (_scriptIndex.ItemIndex + 1));
      lblTitle.text = dataLocal.Name;

      // Stays empty when the window has no progress entry for this collection, so the row shows 0
      // owned cards.
      List<int> CollectionCards = new List<int>();

      // 캐릭터의 컬렉션 정보 가져오기
      if (window.Collection.ContainsKey((int)dataLocal.CollectionID))
      {
        // 보상여부 셋팅
        dataConfig = window.Collection[(int)dataLocal.CollectionID];
        if (dataConfig != null)
        {
          CollectionCards = dataConfig.cardID;
          SetRewardBtnStatus(dataConfig.Status);
        }
      }
      else
        SetRewardBtnStatus(CollectionStatus.None);

      // Progress is owned cards over CollectionNum: 3 owned of 12 shows 3/12 and sets the slider
      // to 0.25. A CollectionNum of 0 skips the division and leaves the slider unchanged.
      lblProgress.text = string.Format("{0}/{1}", CollectionCards.Count, dataLocal.CollectionNum);
      if (dataLocal.CollectionNum != 0)
        sliProgress.value = (CollectionCards.Count / (float)dataLocal.CollectionNum);

      // 분류 리스트의 카드가 가지고 있는 [첫번째 카드]의 썸네일을 대신 출력함.
      List<CT_CollectionListInfos.Row> cardList = CT_CollectionListInfos.I.Finds<CT_CollectionListInfos.Row>("CollectionID", dataLocal.CollectionID);

      // The row thumbnail is the icon of the first card listed for this collection; with no listed
      // cards, the previous thumbnail stays.
      if (cardList.Count > 0)
      {
        CT_CardInfos.Row cardinfo = CT_CardInfos.I[cardList[0].CardID];
        if (null != cardinfo)
        {
          yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardinfo.IconThumbnail, true));

          var mat = GetBundleAsset<Material>(ePathT.CardPng, cardinfo.IconThumbnail, true);
          if (null != mat)
          {
            sprThumbnail.material = mat;
            sprThumbnail.mainTexture = mat.mainTexture;
          }
          else
          {
            Debug.LogError("CardThumbnail is not Exist! > " + cardinfo.IconThumbnail);
          }
        }
        else
        {
          sprThumbnail.material = null;
          sprThumbnail.mainTexture = null;
          Debug.LogError("CardInfo is not Exist! > " + cardList[0].CardID);
        }
      }


      // Collapse
      if (!extend)
      {
        // Collapsed rows show at most 17 characters of the description, so a 20-character text
        // becomes its first 17 characters followed by "...".
        if (dataLocal.Description.ToString().Length > 17)
        {
          lblSummary.text = String.Format("{0}...", dataLocal.Description.ToString().Substring(0, 17));
        }
        else
        {
          lblSummary.text = dataLocal.Description;
        }
      }
      // Extend
      else
      {
        lblExtend.text = dataLocal.Description;

        // The reward layer moves down in 126-unit steps by card count: up to 5 cards keeps it at
        // 0, 6 to 10 cards moves it to -126, and 11 or more to -252.
        if (cardList.Count > 10)
        {
          layerReward.transform.localPosition = new Vector3(0, -252, 0);
        }
        else if (cardList.Count > 5)
        {
          layerReward.transform.localPosition = new Vector3(0, -126, 0);
        }
        else
        {
          layerReward.transform.localPosition = new Vector3(0, 0, 0);
        }

        // 포함된 모든 카드를 그리드에 생성
        for (int i = 0; i < cardList.Count; i++)
        {
          // Cards are added one at a time, each waited for. A card is flagged as owned when its ID
          // is among the character's collected card IDs.
          yield return StartCoroutine(CardGrid.ItemAddCard((int)cardList[i].CardID, CollectionCards.Contains((int)cardList[i].CardID) == true, uiScrollView));
        }

        // 보상들 그리드 / 카드 그리드 붙임.
        List<CT_RewardInfos.Row> rewardItems = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", dataLocal.RewardlID);
        // The rewards are all rows that share the collection's RewardlID, added in the order Finds
        // returns them.
        for (int i = 0; i < rewardItems.Count; i++)
        {
          yield return StartCoroutine(RewardGrid.ItemAdd(rewardItems[i], true, uiScrollView));
        }
      }
    }
  }
  #endregion

  #region MESSAGE EVENTS
  private void SetRewardBtnStatus(CollectionStatus isReward)
  {
    UIButton Btn = RewardBtn.GetComponent<UIButton>();

    // Only HasReward enables the button; None, Ing and Complete all disable it.
    switch (isReward)
    {
    case CollectionStatus.None:
    case CollectionStatus.Ing:
    case CollectionStatus.Complete:
      Btn.isEnabled = false;
      break;
    case CollectionStatus.HasReward:
      Btn.isEnabled = true;
      break;
    }
  }

  public void MsgClickInfo()
  {
    sslProcess.I.Sound.Play_Sound(208);

    // 자신이 출력된 window에 전통을 하여, window에서 다른 item에 전통하는 방식
    if (parentWindow != null)
    {
      // The row does not change its own state here; the parent window handles expanding this row
      // or collapsing the expanded one.
      if (_extend == false)
      {
        StartCoroutine(parentWindow.ItemExtend(dataLocal, _scriptIndex));
      }
      else
      {
        StartCoroutine(parentWindow.ItemCollapse());
      }
    }
  }
  public void MsgUserClick() { }
  public void MsgRewardClick()
  {
    // 배칭 소리
    sslProcess.I.Sound.Play_Sound(302);

    // The second request starts only from the first request's success callback. The stored status
    // change and the completion UI follow only the second request's success.
    Dorvaria.Japan.RM.SetCollection(dataConfig.CollectionID).RequestSuccess((rm) =>
    {
      Dorvaria.Japan.RM.GetClearCollectionLog(dataConfig.CollectionID.ToString()).RequestSuccess((rm2) =>
      {
        parentWindow.Collection[dataConfig.CollectionID].Status = CollectionStatus.Complete;
        CollectionComplete();
      });
    });
  }

  public void CollectionComplete()
  {
    SetRewardBtnStatus(CollectionStatus.Complete);

    // The dialog receives ClickAllow as its callback, which turns click input back on through
    // SetClickAllow with KEY_EVENT.
    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
      Localization.Get("ctrlCollectionList_Item0"),
      Localization.Get("common0"),
      ClickAllow,
      Localization.Get("PE0580"),
      eNpcPopupT.NpcPopup_Seulgi));

    AchievementManager.I.CheckNotice();
  }

  #endregion

  #region PRIVATE FUNCTIONS
  // CollectionComplete에서 추가되는 Input이므로 뽑아놓음
  public void ClickAllow()
  {
    sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
  }
  #endregion
}
