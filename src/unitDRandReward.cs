/*
 * Runs a lucky-box reward dialog after a dungeon clear, with four cards, a dice roll and up to
 * three paid or free draws. Initialize loads the effect bundles and builds four card objects.
 * SetRandReward then binds up to four lucky-box rows to those cards and builds a weighted draw
 * pool from them. A start press, priced by the reward table for the current rewardCount, draws
 * from the pool and sends the choice to the server. On success it rolls the dice to the matching
 * card, which RewardItemSelect enlarges, decorates and counts. SetState maps rewardCount to guide
 * text and buttons, and Shutdown destroys every card and effect that was created.
 */
using UnityEngine;
using Mosframe;
using Mosframe.Linq;
using Dorvaria.Japan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Card slots are indexed 0 to 3 across InstList, twpRewardCard, twsRewardCard and twpCardNormal.
/// The dice face for a card is its slot index plus one.
/// </summary>
public class unitDRandReward : sslDialogUnit
{
  public GameObject rootLayer;
  public GameObject prefRewardItem;
  public GameObject rewardText;
  public GameObject layerBtnContinue;
  public GameObject prefDialogCard;

  public UILabel input_TextGuide;
  public UILabel input_Price;
  public UISprite rqPackOffset;

  public GameObject btnDice;
  public ctrlRandReward_AnimDice scriptDice;
  public GameObject btnClose;
  public GameObject icon_Money;
  public GameObject icon_Cash;
  public GameObject btn_Next;

  /// <summary>
  /// Set by SetRandReward; MsgClickClose closes the dialog only when this is DungeonClear.
  /// </summary>
  private SSL.LuckyBoxLogType _type;

  /// <summary>
  /// _diceStartNum stays 1. _diceEndNum is set to the drawn card's rewardList key once the server
  /// accepts the choice, so the dice animates from 1 to that face.
  /// </summary>
  private int _diceStartNum = 1;
  private int _diceEndNum = 0;
  /// <summary>
  /// Number of completed draws. It is the Amount key for the price lookup and the count sent to the
  /// server, and reaching 3 ends the dialog.
  /// </summary>
  private int rewardCount = 0;

  /// <summary>
  /// Holds the item of the last card created in InitializeSync. Its rqPackOffset is the
  /// render-queue reference for the reward effect and the reward text.
  /// </summary>
  private ctrlRandReward_Item _rewardItem;
  public string pfMatiRewardEffectName = string.Empty;
  public string pfMatiRewardGlowName = string.Empty;
  public string pfMatiRewardGetCardName = string.Empty;

  /// <summary>
  /// Card objects owned by this dialog; Shutdown releases and destroys them.
  /// </summary>
  private List<GameObject> InstList = new List<GameObject>();
  private List<GameObject> EffInstList = new List<GameObject>();
  /// <summary>
  /// Maps a row's OderNum to its dice face. Dictionary.Add throws if two shown rows share an
  /// OderNum.
  /// </summary>
  private Dictionary<int, int> DiceDic = new Dictionary<int, int>();
  private Dorvaria.Japan.CT_DungeonInfos.Row currDungeonInfoR;

  #region カードアニメーションデータ

  /// <summary>
  /// Sized for exactly four cards; slot i holds the tweens of InstList[i].
  /// </summary>
  TweenPosition[] twpRewardCard = new TweenPosition[4];
  TweenScale[] twsRewardCard = new TweenScale[4];

  // カードスポーン
  Vector3 twpCardSpawn = new Vector3(-770, 0, 0);
  // カードTweenPositionノーマル時
  List<Vector3> twpCardNormal = new List<Vector3>();

  /// <summary>
  /// Resting slot positions, 200 units apart from x -500 to 100; InitializeSync adds them to
  /// twpCardNormal in slot order.
  /// </summary>
  Vector3 twpCard0Nomal = new Vector3(-500, 0, 0);
  Vector3 twpCard1Nomal = new Vector3(-300, 0, 0);
  Vector3 twpCard2Nomal = new Vector3(-100, 0, 0);
  Vector3 twpCard3Nomal = new Vector3(100, 0, 0);

  // カードTweenPositionセンターポディション時
  Vector3 twpCardCenter = new Vector3(0, 0, -10);

  // カードtweenScale用
  Vector3 twsCardNomal = new Vector3(1, 1, 1);
  /// <summary>
  /// A selected card scales to 1.5 while it sits at twpCardCenter.
  /// </summary>
  Vector3 twsCardBig = new Vector3(1.5f, 1.5f, 1.5f);

  // カード選択時のアイテム名スポーン
  Vector3 twpRewardTextSpawn = new Vector3(-900, 250, 0);
  /// <summary>
  /// The reward text slides across the screen at y 250, from x -900 to 900.
  /// </summary>
  Vector3 twpRewardTextEnd = new Vector3(900, 250, 0);
  #endregion

  public override void GotoTop()
  {
    base.GotoTop();
  }

  /// <summary>
  /// The effect bundles must be loaded before InitializeAsync reads them. InitializeSync must
  /// finish first because InitializeAsync uses the _rewardItem it sets. InitializeAsync is started
  /// without being awaited.
  /// </summary>
  public override IEnumerator Initialize()
  {
    yield return StartCoroutine(base.Initialize());

    yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, pfMatiRewardEffectName, true));
    yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, pfMatiRewardGlowName, true));
    yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, pfMatiRewardGetCardName, true));
    yield return StartCoroutine(InitializeSync());
    StartCoroutine(InitializeAsync());
    // During a playing tutorial, the tutorial popup is brought back to the top so it stays above
    // this dialog.
    if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
    {
      //報酬回収中のポップアップクラスを呼ぶ
      var tutorialPopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TutorialPopup);
      if (null != tutorialPopup)
      {
        tutorialPopup.GotoTop();
      }
    }
    // The Android back button acts like the close button; Shutdown removes this mapping.
    AndroidManager.I.SetBackButtonAction(MsgClickClose);
    yield return null;
  }

  /// <summary>
  /// Each card's Release is awaited before the card is destroyed. Effect instances are destroyed
  /// next, and the back-button action is removed before the base shutdown runs.
  /// </summary>
  public override IEnumerator Shutdown()
  {
    if (InstList.Count != 0)
    {
      for (var i = 0; i < InstList.Count; ++i)
      {
        var randRewardItem = InstList[i].GetComponent<ctrlRandReward_Item>();
        if (randRewardItem != null)
        {
          yield return StartCoroutine(randRewardItem.Release());
        }
        DestroyImmediate(InstList[i], true);
      }
      InstList.Clear();
    }

    if (EffInstList.Count != 0)
    {
      for (var i = 0; i < EffInstList.Count; ++i)
      {
        DestroyImmediate(EffInstList[i], true);
      }
      EffInstList.Clear();
    }

    AndroidManager.I.RemoveBackButtonAction();
    yield return StartCoroutine(base.Shutdown());
  }

  #region ステート

  private enum RewardState
  {
    None = 0,
    RewardComplete,
    RewardEnd
  }

  /// <summary>
  /// Each state sets the guide text and button visibility. Every state ends by re-allowing dialog
  /// clicks, which releases the input lock held while a draw or confirm popup runs.
  /// </summary>
  private void SetState(RewardState state)
  {
    switch (state)
    {
      case RewardState.None:
        input_TextGuide.text = Localization.Get("unitDRandReward0");
        layerBtnContinue.SetActive(false);
        btnClose.SetActive(false);
        break;
      case RewardState.RewardComplete:
        input_TextGuide.text = Localization.Get("unitDRandReward1");
        // Called after RewardItemSelect has incremented rewardCount, so the label shows the price
        // of the next draw.
        SetLuckRewardValue(rewardCount);
        layerBtnContinue.SetActive(true);

        btnDice.SetActive(false);
        btnClose.SetActive(true);
        CheckExistNextStage();
        break;
      case RewardState.RewardEnd:
        input_TextGuide.text = Localization.Get("unitDRandReward2");
        layerBtnContinue.SetActive(false);
        break;
    }

    // 押下不能の画面ロックを解除
    ClickAllowDialog();

    // RewardComplete is reached only with rewardCount 1 or 2, so the count check always holds
    // there. The tutorial wait signal is sent after the dungeon list request succeeds.
    if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying &&
      state == RewardState.RewardComplete && 2 >= rewardCount &&
      sslProcess.I.Tutorial.IsWaiting())
    {
      RM.GetDungeonList().RequestSuccess(rm =>
       {
         StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
       });
    }
  }
  #endregion

  /// <summary>
  /// Shows the Next button only when the current dungeon's NextDungeon key finds a dungeon row.
  /// </summary>
  private void CheckExistNextStage()
  {
    Dorvaria.Japan.CT_DungeonInfos.Row nextDungeonInfoR = CT_DungeonInfos.I[sslProcess.I.dataLocal.current_Dungeon.NextDungeon];
    if (null == nextDungeonInfoR)
    {
      btn_Next.SetActive(false);
      return;
    }
    btn_Next.SetActive(true);
  }

  /// <summary>
  /// Creates the four cards at the spawn point x -770 and caches each card's position and scale
  /// tweens by slot.
  /// </summary>
  private IEnumerator InitializeSync()
  {
    for (var i = 0; i < 4; ++i)
    {
      GameObject rewardItemObj = AddChild(rootLayer, prefRewardItem);
      if (rewardItemObj != null)
      {
        rewardItemObj.transform.localPosition = twpCardSpawn;

        _rewardItem = rewardItemObj.GetComponent<ctrlRandReward_Item>();

        twpRewardCard[i] = rewardItemObj.GetComponent<TweenPosition>();
        twsRewardCard[i] = rewardItemObj.GetComponent<TweenScale>();

        InstList.Add(rewardItemObj);
      }
    }

    twpCardNormal.Add(twpCard0Nomal);
    twpCardNormal.Add(twpCard1Nomal);
    twpCardNormal.Add(twpCard2Nomal);
    twpCardNormal.Add(twpCard3Nomal);

    // Starts in the None state: initial guide text, with the continue layer and close button
    // hidden.
    SetState(RewardState.None);
    yield return null;
  }

  /// <summary>
  /// Instantiates the reward effect under rootLayer and sorts its render queue against the last
  /// card's offset; the instance is tracked for Shutdown.
  /// </summary>
  private IEnumerator InitializeAsync()
  {
    GameObject prefMatineeEffect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, pfMatiRewardEffectName);
    if (prefMatineeEffect != null)
    {
      GameObject matineeRewardEff = NGUITools.AddChild(rootLayer, prefMatineeEffect);
      if (matineeRewardEff != null)
      {
        EffInstList.Add(matineeRewardEff);
        ctrlRenderQueuePack RQPack = matineeRewardEff.GetComponent<ctrlRenderQueuePack>();
        if (RQPack != null)
        {
          RQPack.SetWidget(_rewardItem.rqPackOffset);
        }
      }
    }

    yield return null;
  }

  /// <summary>
  /// Finds the reward rows by the dungeon's RewardID, then the lucky-box rows by the first reward
  /// row's RefID. It shuffles them by a random Guid key and keeps up to four.
  /// </summary>
  public IEnumerator SetRandReward(Dorvaria.Japan.CT_DungeonInfos.Row dungeonInfosR, SSL.LuckyBoxLogType type, int refID)
  {
    _type = type;
    currDungeonInfoR = dungeonInfosR;
    //ダンジョンクリア報酬のID確認
    List<Dorvaria.Japan.CT_RewardInfos.Row> rewardInfo = CT_RewardInfos.I.Finds<Dorvaria.Japan.CT_RewardInfos.Row>("RewardlID", currDungeonInfoR.RewardID);
    if (null == rewardInfo)
    {
      xDebug.LogError("rewardInfo=null, RewardID=" + currDungeonInfoR.RewardID);
    }
    List<Dorvaria.Japan.CT_LuckyBoxInfos.Row> luckyBoxInfo = CT_LuckyBoxInfos.I.Finds<Dorvaria.Japan.CT_LuckyBoxInfos.Row>("LuckyBoxID", rewardInfo[0].RefID);

    var listLuckyBox = (from a in luckyBoxInfo
                        select new { LuckyBox = a, OrderKey = System.Guid.NewGuid() }).OrderBy(p => p.OrderKey).Take(4).ToList();

    // With no saved list, the chosen idx values are stored comma-joined, e.g. "12,7,30,4", so
    // reopening the dialog for this dungeon shows the same cards. With a saved list, the rows are
    // rebuilt from it in saved order without reshuffling.
    string localRewardList = LocalDataManager.I.GetDungeonRewardList(DB_Dungeon.I.InDungeon.Idx);
    if (localRewardList == string.Empty)
    {
      StringBuilder builder = new StringBuilder();
      for (var i = 0; i < listLuckyBox.Count; i++)
      {
        if (i > 0) builder.Append(',');
        builder.Append(listLuckyBox[i].LuckyBox.idx.Value);
      }
      LocalDataManager.I.SetDungeonRewardList(DB_Dungeon.I.InDungeon.Idx, builder.ToString());
    }
    else
    {
      luckyBoxInfo.Clear();
      var idxs = localRewardList.Split(',');
      foreach (var idx in idxs)
      {
        luckyBoxInfo.Add(CT_LuckyBoxInfos.I.Find<Dorvaria.Japan.CT_LuckyBoxInfos.Row>("idx", idx));
      }

      // The restored list keeps its saved order; OrderKey is not used for sorting here.
      listLuckyBox = (from a in luckyBoxInfo
                      select new { LuckyBox = a, OrderKey = System.Guid.NewGuid() }).Take(4).ToList();
    }

    if (null == luckyBoxInfo)
    {
      xDebug.LogError("luckyBoxInfo=null, LuckyBoxID=" + rewardInfo[0].RefID);
    }

    RewardOrderNums = new List<int>();

    // For each card: bind its row to slot i and await that, record dice face i+1 by OderNum, and
    // add the row ProbWeight times to tempLuckyBoxList. With weights 5, 3, 1 and 1, the pool has
    // 10 entries and the first card has a 5 in 10 chance.
    for (var i = 0; i < listLuckyBox.Count; ++i)
    {
      ctrlRandReward_Item rewardItem = InstList[i].GetComponent<ctrlRandReward_Item>();
      if (rewardItem != null)
      {
        yield return StartCoroutine(rewardItem.SetRandRewardItem(gameObject, listLuckyBox[i].LuckyBox, i));
      }

      DiceDic.Add((int)listLuckyBox[i].LuckyBox.OderNum, i + 1);
      RewardOrderNums.Add((int)listLuckyBox[i].LuckyBox.OderNum);
      rewardList.Add(i + 1, listLuckyBox[i].LuckyBox);
      for (int j = 0; j < listLuckyBox[i].LuckyBox.ProbWeight; j++)
      {
        tempLuckyBoxList.Add(listLuckyBox[i].LuckyBox);
      }
    }

    // The deal animation runs in parallel; SetRandReward does not wait for it.
    StartCoroutine(CardActive());
    yield return null;
  }

  private List<int> RewardOrderNums = new List<int>();
  /// <summary>
  /// Weighted draw pool: each row appears once per unit of ProbWeight, so a uniform pick over it is
  /// weighted.
  /// </summary>
  private List<CT_LuckyBoxInfos.Row> tempLuckyBoxList = new List<CT_LuckyBoxInfos.Row>();
  /// <summary>
  /// Maps each dice face (slot index plus one) to the row bound to that card.
  /// </summary>
  private Dictionary<int, CT_LuckyBoxInfos.Row> rewardList = new Dictionary<int, CT_LuckyBoxInfos.Row>();

  /// <summary>
  /// Resets all cards to the spawn point and slides them to their slots. The delays run 0 to 0.3 s
  /// from slot 3 down to slot 0, so the rightmost card moves first. After one second every card is
  /// marked loaded.
  /// </summary>
  public IEnumerator CardActive()
  {
    sslProcess.I.Sound.Play_Sound(303);
    for (var i = 0; i < InstList.Count; ++i)
    {
      InstList[i].SetActive(true);

      twpRewardCard[i].from = twpCardSpawn;

      twpRewardCard[i].enabled = true;
      twpRewardCard[i].ResetToBeginning();
    }

    twpRewardCard[3].to = twpCard3Nomal;
    twpRewardCard[3].delay = 0;

    twpRewardCard[2].to = twpCard2Nomal;
    twpRewardCard[2].delay = 0.1f;

    twpRewardCard[1].to = twpCard1Nomal;
    twpRewardCard[1].delay = 0.2f;

    twpRewardCard[0].to = twpCard0Nomal;
    twpRewardCard[0].delay = 0.3f;

    yield return new WaitForSeconds(1.0f);

    for (var i = 0; i < 4; ++i)
    {
      ctrlRandReward_Item item = InstList[i].GetComponent<ctrlRandReward_Item>();
      if (item != null)
      {
        item.SetLoadState(ctrlRandReward_Item.LoadState.Complete);
      }
    }
  }

  /// <summary>
  /// Rolls the dice from 1 to _diceEndNum over one second, waits two seconds, then highlights slot
  /// _diceEndNum-1. For example, face 3 selects slot 2 at x -100.
  /// </summary>
  private IEnumerator DiceDirection()
  {
    sslProcess.I.Sound.Play_Sound(305);

    ctrlRandReward_AnimDice obj = scriptDice.GetComponent<ctrlRandReward_AnimDice>();
    if (obj != null)
    {
      obj.AnimationDice(_diceStartNum, _diceEndNum, 1.0f);
    }

    yield return new WaitForSeconds(2.0f);

    StartCoroutine(RewardItemSelect(_diceEndNum - 1));

    yield return new WaitForSeconds(2.0f);
  }

  /// <summary>
  /// Raises the depth of the card's panels by one so it draws over its neighbours, and lowers them
  /// again at the end. The card moves to the centre at 1.5 scale. At 0.2 s the effect and text
  /// play, at 1.4 s it returns, at 1.6 s the glow attaches, and at 2.1 s the draw is counted.
  /// </summary>
  private IEnumerator RewardItemSelect(int cardIndex)
  {
    UIPanel[] panel = InstList[cardIndex].GetComponentsInChildren<UIPanel>();
    for (int i = 0; i < panel.Length; i++)
    {
      panel[i].depth = panel[i].depth + 1;
    }

    twpRewardCard[cardIndex].from = twpCardNormal[cardIndex];
    twpRewardCard[cardIndex].to = twpCardCenter;

    twpRewardCard[cardIndex].enabled = true;
    twpRewardCard[cardIndex].delay = 0;
    twpRewardCard[cardIndex].ResetToBeginning();

    twsRewardCard[cardIndex].from = twsCardNomal;
    twsRewardCard[cardIndex].to = twsCardBig;

    twsRewardCard[cardIndex].enabled = true;
    twsRewardCard[cardIndex].ResetToBeginning();

    yield return new WaitForSeconds(0.2f);

    EffectRewardCardActive();
    RewardTextActive();

    yield return new WaitForSeconds(1.2f);

    twpRewardCard[cardIndex].from = twpCardCenter;
    twpRewardCard[cardIndex].to = twpCardNormal[cardIndex];

    twpRewardCard[cardIndex].enabled = true;
    twpRewardCard[cardIndex].delay = 0;
    twpRewardCard[cardIndex].ResetToBeginning();

    twsRewardCard[cardIndex].from = twsCardBig;
    twsRewardCard[cardIndex].to = twsCardNomal;

    twsRewardCard[cardIndex].enabled = true;
    twsRewardCard[cardIndex].ResetToBeginning();

    yield return new WaitForSeconds(0.2f);

    EffectGlow(cardIndex);

    yield return new WaitForSeconds(0.5f);

    for (int i = 0; i < panel.Length; i++)
    {
      panel[i].depth = panel[i].depth - 1;
    }

    // The third completed draw switches to RewardEnd; earlier draws go to RewardComplete, which
    // shows the next price.
    rewardCount++;
    if (rewardCount >= 3)
    {
      SetState(RewardState.RewardEnd);
    }
    else
    {
      SetState(RewardState.RewardComplete);
    }
  }

  /// <summary>
  /// The glow is parented to the chosen card and stays until Shutdown, so each drawn card remains
  /// marked.
  /// </summary>
  private void EffectGlow(int cardIndex)
  {
    GameObject prefMatineeEffect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, pfMatiRewardGlowName);
    if (prefMatineeEffect != null)
    {
      GameObject matineeRewardEff = NGUITools.AddChild(InstList[cardIndex].gameObject, prefMatineeEffect);
      if (matineeRewardEff != null)
      {
        EffInstList.Add(matineeRewardEff);
        ctrlRenderQueuePack RQPack = matineeRewardEff.GetComponent<ctrlRenderQueuePack>();
        if (RQPack != null)
        {
          RQPack.SetWidget(rqPackOffset);
        }
      }
    }
  }

  /// <summary>
  /// The get-card effect sits under rootLayer and is destroyed after two seconds. Its render queue
  /// follows slot 0's card offset.
  /// </summary>
  private void EffectRewardCardActive()
  {
    sslProcess.I.Sound.Play_Sound(211);

    float time = 2.0f;

    GameObject prefMatineeEffect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, pfMatiRewardGetCardName);
    if (prefMatineeEffect != null)
    {
      GameObject matineeRewardEff = NGUITools.AddChild(rootLayer, prefMatineeEffect);
      if (matineeRewardEff != null)
      {
        EffInstList.Add(matineeRewardEff);
        ctrlRenderQueuePack RQPack = matineeRewardEff.GetComponent<ctrlRenderQueuePack>();
        if (RQPack != null)
        {
          RQPack.SetWidget(InstList[0].GetComponent<ctrlRandReward_Item>().rqPackOffset);
        }
        Destroy(matineeRewardEff, time);
      }
    }
  }

  /// <summary>
  /// Sorts the text mesh against the reference card's render queue, then replays the slide from the
  /// left edge to the right edge.
  /// </summary>
  private void RewardTextActive()
  {
    rewardText.SetActive(true);

    ctrlRenderQueue_Mesh RQPackMesh = rewardText.GetComponent<ctrlRenderQueue_Mesh>();
    if (RQPackMesh != null)
    {
      RQPackMesh.SetWidget(_rewardItem.rqPackOffset);
    }

    TweenPosition TWP = rewardText.GetComponent<TweenPosition>();
    if (TWP != null)
    {
      TWP.from = twpRewardTextSpawn;
      TWP.to = twpRewardTextEnd;

      TWP.enabled = true;
      TWP.ResetToBeginning();
    }
  }

  /// <summary>
  /// Looks up the price row by the current landmark's WorldID and Amount equal to count. Karma
  /// priced 0 shows the free label and other Karma prices show the formatted price with the money
  /// icon. Cash shows the formatted price with the cash icon. With no row, the label and icons are
  /// left unchanged.
  /// </summary>
  private void SetLuckRewardValue(int count)
  {
    Dorvaria.Japan.CT_LuckyRewardInfos.Row data =
      CT_LuckyRewardInfos.I.Find<Dorvaria.Japan.CT_LuckyRewardInfos.Row>(
        new[] { "WorldID", "Amount" }, new object[] { sslProcess.I.dataLocal.current_LandMark.WorldID, count });
    if (null != data)
    {
      if (data.BuyType == Table.Enumerations.RewardType.Karma)
      {
        if (data.Price == 0)
        {
          input_Price.text = Localization.Get("unitDRandReward01");
        }
        else
        {
          input_Price.text = string.Format(Localization.Get("unitDRandReward6"), data.Price);
        }
        icon_Money.SetActive(true);
        icon_Cash.SetActive(false);
      }
      else if (data.BuyType == Table.Enumerations.RewardType.Cash)
      {
        input_Price.text = string.Format(Localization.Get("unitDRandReward7"), data.Price);
        icon_Money.SetActive(false);
        icon_Cash.SetActive(true);
      }
    }
  }

  public void MsgBtnStart()
  {
    NetSend_LuckyBox();
    btnDice.SetActive(false);
  }

  /// <summary>
  /// Picks a uniform index over the weighted pool; Random.Range with int arguments excludes the
  /// upper bound. It then finds the dice face whose row has the drawn OderNum.
  /// </summary>
  private void NetSend_LuckyBox()
  {
    int num = UnityEngine.Random.Range(0, tempLuckyBoxList.Count);
    var OrderNum = (int)tempLuckyBoxList[num].OderNum;
    int diceNum = -1;
    foreach (var key in rewardList.Keys)
    {
      if (rewardList[key].OderNum == OrderNum)
      {
        diceNum = key;
      }
    }

    // Local state changes only after the server accepts the choice. Every pool entry of the drawn
    // row is removed, so that card cannot be drawn again. With weights 5, 3, 1 and 1, drawing the
    // first card leaves 5 entries.
    RM.SelectDungeonReward(rewardCount, OrderNum).RequestSuccess(rm =>
    {
      _diceEndNum = diceNum;
      RewardOrderNums.Remove(OrderNum);
      // Deleting the saved card list means a later reopen reshuffles the cards.
      LocalDataManager.I.DelDungeonRewardList(DB_Dungeon.I.InDungeon.Idx);
      tempLuckyBoxList.RemoveAll(data => data.OderNum == OrderNum);
      StartCoroutine(DiceDirection());
    });
  }

  /// <summary>
  /// Uses the price for the current rewardCount. A free Karma draw starts at once. A priced Karma
  /// draw asks for confirmation and then calls MsgBtnStart. A Cash draw asks for confirmation and
  /// then calls CheckBuy. Cancelling in either popup only re-allows clicks.
  /// </summary>
  public void MsgClickKarmaUseStart()
  {
    sslProcess.I.Sound.Play_Sound(100);

    Dorvaria.Japan.CT_LuckyRewardInfos.Row data =
      CT_LuckyRewardInfos.I.Find<Dorvaria.Japan.CT_LuckyRewardInfos.Row>(
      new[] { "WorldID", "Amount" }, new object[] { sslProcess.I.dataLocal.current_LandMark.WorldID, rewardCount });
    if (null != data)
    {
      if (data.BuyType == Table.Enumerations.RewardType.Karma)
      {
        if (data.Price == 0)
        {
          MsgBtnStart();
        }
        else
        {
          string popupText = Localization.Get("unitDRandReward3");
          StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(popupText, Localization.Get("PE0451"), Localization.Get("PE0041"), MsgBtnStart, ClickAllowDialog, Localization.Get("common20"), SSL.eNpcPopupT.NpcPopup_Tina, false));
        }
      }
      else if (data.BuyType == Table.Enumerations.RewardType.Cash)
      {
        string popupText = string.Format(Localization.Get("unitDRandReward8"), data.Price);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(popupText, Localization.Get("PE0451"), Localization.Get("PE0041"), CheckBuy, ClickAllowDialog, Localization.Get("common20"), SSL.eNpcPopupT.NpcPopup_Tina, false));
      }
    }
  }

  /// <summary>
  /// Compares the price with the player's balance. For Cash, Cash and Dina are summed: price 100
  /// with Cash 60 and Dina 50 gives 110, which is enough. On a shortfall a notice offers the
  /// matching shop instead of drawing.
  /// </summary>
  public void CheckBuy()
  {
    Dorvaria.Japan.CT_LuckyRewardInfos.Row data =
        CT_LuckyRewardInfos.I.Find<Dorvaria.Japan.CT_LuckyRewardInfos.Row>(
        new[] { "WorldID", "Amount" }, new object[] { sslProcess.I.dataLocal.current_LandMark.WorldID, rewardCount });
    if (null != data)
    {
      if (data.BuyType == Table.Enumerations.RewardType.Karma)
      {
        var charaData = DB_Character.O.GetCharacterRefMainData();
        if (data.Price > charaData.Karma)
        {
          StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDRandReward4"), Localization.Get("common0"), OpenShopKarma, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Kami));
          return;
        }
        MsgBtnStart();
      }
      else if (data.BuyType == Table.Enumerations.RewardType.Cash)
      {
        var charaData = DB_Character.O.GetCharacterRefMainData();
        if (data.Price > charaData.Cash + charaData.Dina)
        {
          StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDRandReward5"), Localization.Get("common0"), OpenShopCash, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Kami));
          return;
        }
        MsgBtnStart();
      }
    }
  }

  public void OpenShopKarma()
  {
    StartCoroutine(ShowShopPopup(Table.Enumerations.BuyType.Karma));
  }

  public void OpenShopCash()
  {
    StartCoroutine(ShowShopPopup(Table.Enumerations.BuyType.Cash));
  }

  /// <summary>
  /// Shows the shop under a network loading lock. Every exit path unlocks it, and the Cash case
  /// moves the Dina section to the top before enabling the popup.
  /// </summary>
  private IEnumerator ShowShopPopup(Table.Enumerations.BuyType buyType)
  {
    yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));

    yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup));
    sslProcess.I.GetInput.SetClickAllowAll();
    var shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
    if (Guid.Empty == shopPopupID)
    {
      sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
      yield break;
    }

    var shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
    if (null == shopPopup)
    {
      sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
      yield break;
    }

    if (buyType == Table.Enumerations.BuyType.Cash)
    {
      shopPopup.SetDinaToTop();
    }

    shopPopup.DialogEnable();
    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
  }

  /// <summary>
  /// Closes only after a DungeonClear dialog has completed at least one draw; otherwise only the
  /// sound plays.
  /// </summary>
  public void MsgClickClose()
  {
    sslProcess.I.Sound.Play_Sound(101);
    if (_type == SSL.LuckyBoxLogType.DungeonClear && rewardCount > 0)
    {
      DialogDisable();
      Hide();
      SendClosingReport();
    }
  }

  /// <summary>
  /// Target object and method name that SendClosingReport notifies when the dialog closes.
  /// </summary>
  private GameObject _closeTimeEventTarget;
  private string _closeTimeEventFunc = string.Empty;
  public void SetCloseTimeEvent(GameObject targetObject, string targetFunc)
  {
    _closeTimeEventTarget = targetObject;
    _closeTimeEventFunc = targetFunc;
  }
  private void RemoveCloseTimeEvent()
  {
    _closeTimeEventTarget = null;
    _closeTimeEventFunc = string.Empty;
  }
  /// <summary>
  /// One-shot notification: the target receives this dialog's GameObject through SendMessage, and
  /// the registration is then cleared.
  /// </summary>
  private void SendClosingReport()
  {
    if (null == _closeTimeEventTarget || string.IsNullOrEmpty(_closeTimeEventFunc))
    {
      return;
    }
    _closeTimeEventTarget.SendMessage(_closeTimeEventFunc, gameObject);
    RemoveCloseTimeEvent();
  }

  public void ClickAllowDialog()
  {
    sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
  }

  /// <summary>
  /// Refreshes the dungeon list first. If the card count is at its maximum, it offers an expansion
  /// item or a slot extension instead of entering. Otherwise it re-enters the same dungeon, resets
  /// the run flags, reinitializes the dungeon layout if it is current, drops a pending
  /// layout-change popup, pauses auto exploration and hides this dialog.
  /// </summary>
  public void ClickRetryStage()
  {
    //ダンジョンリストを取得
    RM.GetDungeonList().RequestSuccess(rm =>
    {
      //カード枚数が最大数に達している場合は入場せず拡張を案内
      if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
      {
        //有効な拡張パック確認
        if (RO_Item.GetItemCount(Table.Enumerations.MaterialType.Expansion) > 0)
        {
          sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();  //拡張パック使用ポップアップオープン
        }
        else
        {
          sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
        }
      }
      else
      {
        //ダンジョン入場
        RM.InDungeon(sslProcess.I.dataLocal.current_LandMark.DungeonType, (int)sslProcess.I.dataLocal.current_Dungeon.DungeonID, 0).RequestSuccess(rm2 =>
        {
          sslProcess.I.dataLocal.AdventureIntroSkip = false;
          sslProcess.I.dataLocal.IsClear = false;
          sslProcess.I.dataLocal.IsOut = false;
          sslProcess.I.dataLocal.IsWinLose = false;
          sslProcess.I.dataLocal.IsReturnStage = false;
          sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

          var currentLayout = sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
          if (null != currentLayout)
          {
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            StartCoroutine(currentLayout.ReInitialize());
            sslProcess.I.GetInput.SetClickAllowAll();
            AchievementManager.I.CheckNotice();
          }
          sslProcess.I.SuddenDialog.RemoveDialog(new SSL.SuddenPopupData(SSL.eSuddenPopup.ChangeLayoutInst, 0));
          AutoExplorationManager.I.AutoPause();
          this.Hide();
        });
      }
    });
  }

  /// <summary>
  /// Same flow as ClickRetryStage, except that current_LandMark and current_Dungeon are first moved
  /// to the next dungeon after a level check. If no next row exists, the current dungeon is
  /// re-entered.
  /// </summary>
  public void ClickNextStage()
  {
    //ダンジョンリストを取得
    RM.GetDungeonList().RequestSuccess(rm =>
    {
      //カード枚数が最大数に達している場合は入場せず拡張を案内
      if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
      {
        //有効な拡張パック確認
        if (RO_Item.GetItemCount(Table.Enumerations.MaterialType.Expansion) > 0)
        {
          sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();  //拡張パック使用ポップアップオープン
        }
        else
        {
          sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
        }
      }
      else
      {
        int dungeonId = (int)sslProcess.I.dataLocal.current_Dungeon.NextDungeon;
        Dorvaria.Japan.CT_DungeonInfos.Row data = CT_DungeonInfos.I[dungeonId];
        if (null != data)
        {
          if (!IsEntryLevelDungeons(data))
          {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("ctrlAdventure_LandmarkItem0"), data.LimitLevel),
              Localization.Get("PE0451"), ClickAllowDialog, null, SSL.eNpcPopupT.NpcPopup_Tina));
            return;
          }

          sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[(long)data.LandMarkID];
          sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[data.DungeonID];
        }

        //ダンジョン入場
        RM.InDungeon(sslProcess.I.dataLocal.current_LandMark.DungeonType, (int)sslProcess.I.dataLocal.current_Dungeon.DungeonID, 0).RequestSuccess(rm2 =>
        {
          //スキップフラグの初期化
          sslProcess.I.dataLocal.AdventureIntroSkip = false;
          sslProcess.I.dataLocal.IsClear = false;   //ダンジョンクリアフラグ初期化
          sslProcess.I.dataLocal.IsOut = false;     //ダンジョン脱出フラグ初期化
          sslProcess.I.dataLocal.IsWinLose = false; //敗北時の戻りフラグ初期化
          sslProcess.I.dataLocal.IsReturnStage = false; //リトライ時の戻りフラグ初期化
          sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None; //リトライ時の戻りステージ初期化

          var currentLayout = sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
          if (null != currentLayout)
          {
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            StartCoroutine(currentLayout.ReInitialize());
            sslProcess.I.GetInput.SetClickAllowAll();
            AchievementManager.I.CheckNotice();
          }
          sslProcess.I.SuddenDialog.RemoveDialog(new SSL.SuddenPopupData(SSL.eSuddenPopup.ChangeLayoutInst, 0));
          AutoExplorationManager.I.AutoPause();
          this.Hide();
        });
      }
    });
  }

  /// <summary>
  /// Returns false only when the row's LimitLevel exceeds the character's level; a null row counts
  /// as enterable. For example, limit 20 with level 18 returns false.
  /// </summary>
  private bool IsEntryLevelDungeons(Dorvaria.Japan.CT_DungeonInfos.Row data)
  {
    if (null != data)
    {
      if (data.LimitLevel > DB_Character.O.Level.Value) return false;
    }
    return true;
  }
}
