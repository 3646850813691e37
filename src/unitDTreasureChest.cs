/*
 * Runs a treasure-chest reward dialog. Initialize builds a hidden reward card and a hidden
 * "getting" effect. The caller then hands over the drops through SetStart, which shows the
 * remaining-use count, merges multiple drops into a thumbnail grid and starts the chest animation.
 * After a fixed 1.5 s the card reveal sequence runs, and it ends either by sliding in the drop
 * list or by showing the single last drop on the card or item texture. A card click only closes
 * the dialog once the text animation has made it touchable. Shutdown releases the card and
 * destroys the spawned effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

/// <summary>
/// 보물상자 보상 팝업
/// </summary>
public class unitDTreasureChest : sslDialogUnit
{

    /// <summary>
    /// Parent of the reward card and item texture. RunGetLuckySequence tweens it with its own
    /// TweenPosition, TweenScale and TweenRotation, which Awake caches.
    /// </summary>
    [SerializeField]
    private GameObject rewardRoot;
    /// <summary>
    /// Must carry an Animation with a clip named "start", which SetStartCoroutine rewinds and
    /// plays.
    /// </summary>
    [SerializeField]
    private GameObject chestRoot;
    /// <summary>
    /// Holds the TweenPosition that GetTextChange uses to slide the "get" text in, across and into
    /// its small corner spot.
    /// </summary>
    [SerializeField]
    private GameObject textRoot;

    [SerializeField]
    private GameObject rootEffectsChest;
    [SerializeField]
    private GameObject rootEffectGet;
    [SerializeField]
    private GameObject rootCard;

    /// <summary>
    /// Indexed by the int value of eInstType, so element 0 is chestFx_1, 1 is chestFx_2 and 2 is
    /// gettingFx. All three must be present, or AddEffect indexes past the end.
    /// </summary>
    [SerializeField]
    private GameObject[] effectPrefabs;
    [SerializeField]
    private GameObject cardPrefab;

    private Animation animChest;

    [SerializeField]
    private UITexture inputItemTexture;
    [SerializeField]
    private GameObject textGetItem;
    [SerializeField]
    private GameObject textGetCard;
    [SerializeField]
    private UILabel lblRewardInfo;

    private TweenPosition tpItemCard;
    private TweenScale tsItemCard;
    private TweenRotation trItemCard;
    private TweenPosition tpGetText;
    private ctrlCard inputCard;
    private TweenScale tsSprChestAnim;
    /// <summary>
    /// Applied to the card instance in Initialize. The default zero scale would shrink the card to
    /// nothing, so the inspector value must be non-zero.
    /// </summary>
    [SerializeField]
    private Vector3 cardScale = Vector3.zero;

    [SerializeField]
    private UISprite sprTreasureChest;
    [SerializeField]
    private UILabel lblRestCount;

    /// <summary>
    /// One spawned effect instance per eInstType. AddEffect uses Dictionary.Add, so a second add of
    /// the same type would throw; that is why SetStartCoroutine checks ContainsKey first.
    /// </summary>
    private  Dictionary<eInstType, GameObject> _dicInstObjects = new Dictionary<eInstType, GameObject>();

    /// <summary>
    /// Method name sent with SendMessage to the caller when the player closes the dialog; an empty
    /// name means nothing is sent.
    /// </summary>
    string _callCloseFunc = string.Empty;


    /// <summary>
    /// Card path: it rises from y -200 to 400 in 0.4 s, then settles at the centre, pulled forward
    /// to z -150, in 0.3 s.
    /// </summary>
    Vector3 strItemCardP = new Vector3(0f, -200f, 0f);
    Vector3 midItemCardP = new Vector3(0f, 400f, -100f);
    Vector3 endItemCardP = new Vector3(0f, 0f, -150f);

    /// <summary>
    /// The card grows from 30% to full size and spins from 360 to 0 degrees about y, both over 0.5
    /// s.
    /// </summary>
    Vector3 strItemCardS = new Vector3(0.3f, 0.3f, 0.3f);
    Vector3 endItemCardS = new Vector3(1f, 1f, 1f);

    Vector3 strItemCardR = new Vector3(0f, 360f, 0f);
    Vector3 endItemCardR = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// The "get" text enters from x 900, pauses at the centre and leaves to x -900. It is then
    /// re-shown at half scale, sliding from x -777 to -72 at y 283.
    /// </summary>
    Vector3 strGetTextP = new Vector3(900f, 0f, -160f);
    Vector3 midGetTextP = new Vector3(0f, 0f, -160f);
    Vector3 endGetTextP = new Vector3(-900f, 0f, -160f);

    Vector3 strGetTextSmallP = new Vector3(-777f, 283f, -160f);
    Vector3 endGetTextSmallP = new Vector3(-72f, 283f, -160f);

    Vector3 strGetTextS = new Vector3(1f, 1f, 1f);
    Vector3 endGetTextS = new Vector3(0.5f, 0.5f, 0.5f);

    bool isAutoSkip;
    /// <summary>
    /// Set only at the end of GetTextChange; until then MsgClickTreasureChest ignores clicks.
    /// </summary>
    bool isTouchable;

    GameObject _caller;
    unitDInventoryPopup _invenDlg;
    /// <summary>
    /// Holds its own copy of the list given to SetStart. SetDropData consumes it from the end.
    /// </summary>
    List<UpdateCheckData> _dropList = new List<UpdateCheckData>();

    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GameObject prefThumbnail;

    [SerializeField]
    private GameObject layer_droplist;

    /// <summary>
    /// Drops merged by id for the multi-drop grid, filled by CollectDataDropList. Each value's
    /// Count is the sum of all drops that mapped to that id.
    /// </summary>
    Dictionary<long, DropData> itemCounting = new Dictionary<long, DropData>();
    /// <summary>
    /// Thumbnail objects created by SetDataDropList, in dictionary enumeration order.
    /// ActiveDropList uses that order for its staggered tweens.
    /// </summary>
    List<GameObject> goItemList = new List<GameObject>();

    [SerializeField]
    private UIWidget chestEffectRootWidget;
    [SerializeField]
    private UIWidget cardGetEffectRootWidget;
    [SerializeField]
    private int chectSoundIndex = 0; 
    [SerializeField]
    private int gettingSoundIndex = 0;

    /// <summary>
    /// One merged grid entry. Id is the dictionary key, Count is the running total, and InfoR is
    /// the table row passed to the thumbnail; it is a card, item or collect-coin row depending on
    /// the drop type.
    /// </summary>
    private class DropData
    {
        public long Id;
        public int Count;
        public CT_Base.Row InfoR;
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    /// <summary>
    /// The bottom pause and back-lock flags are set first. Shutdown clears the back lock, and
    /// MsgClickTreasureChest lifts the pause.
    /// </summary>
    public override IEnumerator Initialize()
    {
        sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
        Dorvaria.Japan.AndroidManager.I.IsBackLockException = true;
        #region 보상출력
        GameObject InstCard = NGUITools.AddChild(rootCard, cardPrefab);   
       
        if (null != InstCard)
        {
            // The instance's UIPanels are shifted by the depth of the panel above rootCard, so
            // they draw over it. For example, a parent depth 10 and a child depth 2 give 12.
            InstCard.transform.localScale = cardScale;

            UIPanel rootParentsPanel = rootCard.transform.parent.gameObject.GetComponent<UIPanel>();

            if (null != rootParentsPanel)
            {
                UIPanel[] childrensPanel = InstCard.GetComponentsInChildren<UIPanel>();



                foreach (var panel in childrensPanel)
                {
                    panel.depth += rootParentsPanel.depth;
                }
            }
            

            ctrlCard layerCard = InstCard.gameObject.GetComponent<ctrlCard>();
            if (null != layerCard)
            {
                // Card clicks are routed to MsgClickTreasureChest on this object.
                layerCard.RegistryClickEvent(gameObject, "MsgClickTreasureChest");
            }

            inputCard = InstCard.GetComponent<ctrlCard>();
            if (null != inputCard)
            {
                // The card's Restore coroutine finishes before the card is hidden below.
                yield return StartCoroutine(inputCard.Restore());
               
            }
            
        }

        inputItemTexture.gameObject.SetActive(false);

        yield return null;

        if (null != inputCard)
        {
            // The getting effect and both "get" texts are tied to the same widget under
            // rootEffectGet, so they share its draw order. The effect starts inactive until
            // RunGetLuckySequence turns it on.
            UIWidget cardTop = rootEffectGet.GetComponent<UIWidget>();

            if (null != cardTop)
            {
                AddEffect(eInstType.gettingFx, rootEffectGet, false, cardTop);
                textGetItem.GetComponent<ctrlRenderQueue_Mesh>().SetWidget(cardTop);
                textGetCard.GetComponent<ctrlRenderQueue_Mesh>().SetWidget(cardTop);
            }

            inputCard.gameObject.SetActive(false);
        }

        #endregion
        rewardRoot.SetActive(false);
        textGetItem.SetActive(false);
        textGetCard.SetActive(false);

        // Parks the drop list far off to the right. RunGetLuckySequence moves it back to the
        // origin only when there is more than one drop.
        layer_droplist.transform.localPosition = new Vector3(1800f, 0f, 0f);
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // The card and effects are cleaned up and awaited before the back lock is released and
        // frameStack is dropped.
        yield return StartCoroutine(ClearPopup());
        
        Dorvaria.Japan.AndroidManager.I.IsBackLockException = false;

        sslProcess.I.Resources.DropStack(frameStack);
        yield return null;
    }

    protected override void Awake()
    {
        base.Awake();
        // If any serialized reference is missing, or either sound index is still 0, setup stops
        // here. The animation and tween fields then stay null and the labels keep their authored
        // state.
        if ((null == rewardRoot)
            || (null == chestRoot)
            || (null == textRoot)
            || (null == rootEffectsChest)
            || (null == rootEffectGet)
            || (null == rootCard)
            || (null == effectPrefabs) || (0 >= effectPrefabs.Length)
            || (null == cardPrefab)
            || (null == inputItemTexture)
            || (null == textGetItem)
            || (null == textGetCard)
            || (null == lblRewardInfo)
            || (null == sprTreasureChest)
            || (null == lblRestCount)
            || (null == chestEffectRootWidget)
            || (null == cardGetEffectRootWidget)
            || (0 == chectSoundIndex)   //!< 소리 1이 유효한 소리. 보물상자 소리
            || (0 == gettingSoundIndex) //!< 소리 1이 유효한 소리. 보상받기 소리
            )
        {
            return;
        }

        animChest = chestRoot.GetComponent<Animation>();
        tpItemCard = rewardRoot.GetComponent<TweenPosition>();
        tsItemCard = rewardRoot.GetComponent<TweenScale>();
        trItemCard = rewardRoot.GetComponent<TweenRotation>();
        tpGetText = textRoot.GetComponent<TweenPosition>();

        // Both labels start empty and hidden. RunGetLuckySequence and SetDropData fill and show
        // them later.
        lblRewardInfo.text = string.Empty;
        lblRewardInfo.gameObject.SetActive(false);

        lblRestCount.text = string.Empty;
        lblRestCount.gameObject.SetActive(false);
    }
    private IEnumerator ClearPopup()
    {
        #region 보상 비우기
        if (null != inputCard)
        {
            // The card is activated before its Release runs, because Initialize and
            // RunGetLuckySequence may have left it hidden.
            inputCard.gameObject.SetActive(true);
            yield return StartCoroutine(inputCard.Release());
            Destroy(inputCard.gameObject);
            inputCard = null;
        }
        #endregion

        #region 특수효과 오브젝트 비우기
        if (null != _dicInstObjects)
        {
            // Destroys every spawned chest and getting effect, then empties the map.
            foreach (GameObject obj in _dicInstObjects.Values)
            {
                Destroy(obj);
            }
            _dicInstObjects.Clear();
            _dicInstObjects      = null;
        }
        #endregion
    }

    /// <summary>
    /// The values double as indexes into effectPrefabs, so their order must match the inspector
    /// array.
    /// </summary>
    enum eInstType
    {
        chestFx_1   = 0,
        chestFx_2   = 1,
        gettingFx   = 2,
    }

    /// <summary>
    /// Spawns effectPrefabs[(int)instType] under rootObj and records it by type. When a widget is
    /// given, every ctrlRenderQueuePack on the instance root receives it. The instance is then left
    /// active or inactive according to activate.
    /// </summary>
    void AddEffect(eInstType instType, GameObject rootObj, bool activate, UIWidget widget)
    {
        GameObject InstEffect = NGUITools.AddChild(rootObj, effectPrefabs[(int)instType]);
        if (null != InstEffect)
        {
            _dicInstObjects.Add(instType, InstEffect);

            if (null != widget)
            {
                ctrlRenderQueuePack[] pack = InstEffect.GetComponents<ctrlRenderQueuePack>();
                if (null != pack)
                {
                    foreach (var panel in pack)
                    {
                        panel.SetWidget(widget);
                    }
                }
            }
            InstEffect.SetActive(activate);
        }
    }

    /// <summary>
    /// Waits for the atlas bundle named by the item row, then sets the chest sprite's atlas and
    /// sprite name. It stops early when the sprite or the item row is missing.
    /// </summary>
    private IEnumerator SetTreaureChestThumbnail(int selectedItemID)
    {
        if (null == sprTreasureChest)
        {
            yield break;
        }

        // Cached here so SetStartCoroutine can replay the chest's scale tween. It stays null if
        // this coroutine exits early or has not yet reached this line.
        tsSprChestAnim = sprTreasureChest.GetComponent<TweenScale>();

        CT_ItemInfos.Row itemInfosR = CT_ItemInfos.I[selectedItemID];

        if (null == itemInfosR)
        {
            yield break;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, itemInfosR.Atlas, true));

        sprTreasureChest.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, itemInfosR.Atlas, true);
        sprTreasureChest.spriteName = itemInfosR.Thumbnail;
    }

    /// <summary>
    /// Entry point the caller uses after the dialog is shown. The caller is expected to carry a
    /// unitDInventoryPopup, because its RestMultiUseCount is read below.
    /// </summary>
    public void SetStart(List<UpdateCheckData> dropList, GameObject caller, string closeReport, int selectedItemID)
    {
        _caller         = caller;
        _callCloseFunc  = closeReport;

        if(null != caller)
        {
            _invenDlg = caller.GetComponent<unitDInventoryPopup>();
        }

        _dropList.Clear();
        // The incoming list is copied, so SetDropData removing entries does not touch the caller's
        // list.
        _dropList.AddRange(dropList);

        // Started without being awaited, so the chest sprite may switch to the selected item's art
        // while the opening animation is already running.
        StartCoroutine(SetTreaureChestThumbnail(selectedItemID));

        // A count of 0 or more is shown as, for example, "x 3". A negative count leaves the label
        // as Awake left it.
        if (0 <= _invenDlg.RestMultiUseCount)
        {
            lblRestCount.text = string.Format("x {0}", _invenDlg.RestMultiUseCount);
            lblRestCount.gameObject.SetActive(true);
        }

        // Must run before SetStartCoroutine, so the grid thumbnails exist by the time
        // ActiveDropList tweens them.
        CollectDataDropList();
        StartCoroutine(SetStartCoroutine());
    }

    IEnumerator SetStartCoroutine()
    {
        // The guards keep a repeated start from adding the same effect type twice, which
        // Dictionary.Add would reject.
        if (false == _dicInstObjects.ContainsKey(eInstType.chestFx_1))
        {
            AddEffect(eInstType.chestFx_1, rootEffectsChest, true, chestEffectRootWidget);
        }

        if (false == _dicInstObjects.ContainsKey(eInstType.chestFx_2))
        {
            AddEffect(eInstType.chestFx_2, rootEffectsChest, true, chestEffectRootWidget);
        }

        if (null != tsSprChestAnim)
        {
            tsSprChestAnim.enabled = true;
            tsSprChestAnim.ResetToBeginning();
        }

        sslProcess.I.Sound.Play_Sound(chectSoundIndex);

        animChest.Rewind("start");
        animChest.Play("start");

        // Gives the chest "start" animation 1.5 s before the reward reveal begins.
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(RunGetLuckySequence());
    }

    IEnumerator RunGetLuckySequence()
    {
        // Clicks stay blocked until GetTextChange finishes, about 2.5 s after it is started below.
        isAutoSkip = false;
        isTouchable = false;

        sslProcess.I.Sound.Play_Sound(gettingSoundIndex);

        inputItemTexture.gameObject.SetActive(false);
        inputCard.gameObject.SetActive(false);

        rewardRoot.SetActive(true);
        lblRewardInfo.text = string.Empty;
        lblRewardInfo.gameObject.SetActive(false);
        
        if (0 <= _invenDlg.RestMultiUseCount)
        {
            lblRestCount.text = string.Format("x {0}", _invenDlg.RestMultiUseCount);
            lblRestCount.gameObject.SetActive(true);
        }

        // The text is reset to full scale at its right-hand start point, because the previous run
        // may have left it at half scale in the corner.
        tpGetText.transform.localScale = strGetTextS;
        tpGetText.transform.localPosition = strGetTextP;

        // All three card tweens start together. Scale and rotation run 0.5 s, while the position
        // tween only covers the first leg within the following 0.4 s wait.
        tpItemCard.from = strItemCardP;
        tpItemCard.to = midItemCardP;
        tpItemCard.duration = 0.4f;
        tpItemCard.enabled = true;
        tpItemCard.ResetToBeginning();

        tsItemCard.from = strItemCardS;
        tsItemCard.to = endItemCardS;
        tsItemCard.duration = 0.5f;
        tsItemCard.enabled = true;
        tsItemCard.ResetToBeginning();

        trItemCard.from = strItemCardR;
        trItemCard.to = endItemCardR;
        trItemCard.duration = 0.5f;
        trItemCard.enabled = true;
        trItemCard.ResetToBeginning();

        yield return new WaitForSeconds(0.4f);

        // Second leg: after reaching the top, the card drops to the centre and moves toward the
        // camera.
        tpItemCard.from = midItemCardP;
        tpItemCard.to = endItemCardP;
        tpItemCard.duration = 0.3f;
        tpItemCard.enabled = true;
        tpItemCard.ResetToBeginning();

        // The effect and text appear 0.2 s into the 0.3 s settle, while the card is still moving.
        yield return new WaitForSeconds(0.2f);

        SetActivation(eInstType.gettingFx, true);

        textGetItem.SetActive(true);
        StartCoroutine(GetTextChange());

        yield return new WaitForSeconds(0.25f);

        // More than one drop shows the merged grid, and a single drop shows its own reward. With
        // multiple drops the card and item texture stay hidden, since SetDropData is not run.
        if (_dropList.Count > 1)
        {
            // Moves panelPriority entries other than the first and last off to x 1800 before the
            // drop list slides in.
            for (int i = 1; i < panelPriority.Length - 1; i++)
            {
                panelPriority[i].transform.localPosition = new Vector3(1800f, 0f, 0f);
            }

            layer_droplist.transform.localPosition = new Vector3(0f, 0f, 0f);
            ActiveDropList();
        }
        else
        {
            StartCoroutine(SetDropData());
        }
    }
    #region 드랍이력 출력
    /// <summary>
    /// Only builds the grid when there is more than one drop. Each drop type adds to one
    /// itemCounting entry keyed by an id.
    /// </summary>
    void CollectDataDropList()
    {
        if (_dropList.Count > 1)
        {
            for (int i = 0; i < _dropList.Count; i++)
            {
                switch (_dropList[i].UpdateCheckType)
                {
                    case SSL.UpdateCheckType.Card:
                        // Card drops use ValueInt2 as the card id and count one per drop. Three
                        // drops of the same card become one entry with Count 3.
                        if (!itemCounting.ContainsKey(_dropList[i].ValueInt2))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = _dropList[i].ValueInt2;
                            ddd.Count = 1;
                            ddd.InfoR = CT_CardInfos.I[ddd.Id];
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[_dropList[i].ValueInt2].Count += 1;
                        }
                        continue;
                    case SSL.UpdateCheckType.Item:
                        // Item drops use ValueInt1 as the id and ValueInt2 as the amount. Amounts
                        // 2 and 5 for the same item give Count 7.
                        if (!itemCounting.ContainsKey(_dropList[i].ValueInt1))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = _dropList[i].ValueInt1;
                            ddd.Count = _dropList[i].ValueInt2;
                            ddd.InfoR = CT_ItemInfos.I[ddd.Id];
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[_dropList[i].ValueInt1].Count += _dropList[i].ValueInt2;
                        }
                        continue;
                    // This and the following currency-like cases map to one fixed item row each
                    // and add ValueInt1, cast to int, to that row's entry. A missing row skips the
                    // drop.
                    case SSL.UpdateCheckType.Cash:
                        //cash
                        CT_ItemInfos.Row cashItemR = CT_ItemInfos.I[1150001];

                        if(null == cashItemR)
                        {
                            continue;
                        }

                        if (!itemCounting.ContainsKey(cashItemR.ItemlID))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = cashItemR.ItemlID;
                            ddd.Count = (int)_dropList[i].ValueInt1;
                            ddd.InfoR = cashItemR;
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[cashItemR.ItemlID].Count += (int)_dropList[i].ValueInt1;
                        }
                        continue;
                    case SSL.UpdateCheckType.Exp:
                        //exp
                        CT_ItemInfos.Row expItemR = CT_ItemInfos.I[1190001];

                        if (null == expItemR)
                        {
                            continue;
                        }

                        if (!itemCounting.ContainsKey(expItemR.ItemlID))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = expItemR.ItemlID;
                            ddd.Count = (int)_dropList[i].ValueInt1;
                            ddd.InfoR = expItemR;
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[expItemR.ItemlID].Count += (int)_dropList[i].ValueInt1;
                        }
                        continue;
                    case SSL.UpdateCheckType.Karma:
                        //hp
                        CT_ItemInfos.Row karmaItemR = CT_ItemInfos.I[1160001];

                        if (null == karmaItemR)
                        {
                            continue;
                        }

                        if (!itemCounting.ContainsKey(karmaItemR.ItemlID))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = karmaItemR.ItemlID;
                            ddd.Count = (int)_dropList[i].ValueInt1;
                            ddd.InfoR = karmaItemR;
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[karmaItemR.ItemlID].Count += (int)_dropList[i].ValueInt1;
                        }
                        continue;
                    case SSL.UpdateCheckType.Fame:
                        //heart
                        CT_ItemInfos.Row fameItemR = CT_ItemInfos.I[1180001];

                        if(null == fameItemR)
                        {
                            continue;
                        }

                        if (!itemCounting.ContainsKey(fameItemR.ItemlID))
                        {
                            DropData ddd = new DropData();
                            ddd.Id = fameItemR.ItemlID;
                            ddd.Count = (int)_dropList[i].ValueInt1;
                            ddd.InfoR = fameItemR;
                            itemCounting.Add(ddd.Id, ddd);
                        }
                        else
                        {
                            itemCounting[fameItemR.ItemlID].Count += (int)_dropList[i].ValueInt1;
                        }
                        continue;
                    // The coin id comes from the currently active season. With no active season or
                    // no matching coin info, the drop is left out of the grid.
                    case SSL.UpdateCheckType.CollectCoin:
                        {
                            DB_Season.Row collectCoinSeason = DB_Season.I.GetActiveEvent<DB_Season.Row>();

                            if (null != collectCoinSeason)
                            {
                                CT_CollectCoinInfos.Row collectCoinInfo = CT_CollectCoinInfos.I[collectCoinSeason.Attribute.CoinID];

                                if (null != collectCoinInfo)
                                {
                                    if (false == itemCounting.ContainsKey(collectCoinInfo.CollectCoinID))
                                    {
                                        DropData ddd = new DropData();
                                        ddd.Id = collectCoinInfo.CollectCoinID;
                                        ddd.Count = (int)_dropList[i].ValueInt1;
                                        ddd.InfoR = collectCoinInfo;
                                        itemCounting.Add(ddd.Id, ddd);
                                    }
                                    else
                                    {
                                        itemCounting[collectCoinInfo.CollectCoinID].Count += (int)_dropList[i].ValueInt1;
                                    }
                                }
                            }
                            continue;
                        }
                }
            }

            // Thumbnails are built only once, after every drop has been merged, so each id yields
            // exactly one grid cell.
            SetDataDropList();
        }
    }

    /// <summary>
    /// Creates one thumbnail per merged entry. Each one loads its data in its own coroutine, and
    /// the grid is laid out once at the end.
    /// </summary>
    void SetDataDropList()
    {
        foreach (var key in itemCounting.Keys)
        {
            GameObject goItem = NGUITools.AddChild(grid.gameObject, prefThumbnail);
            goItemList.Add(goItem);

            ctrlThumbnailItem ctrlItem = goItem.GetComponent<ctrlThumbnailItem>();

            StartCoroutine(ctrlItem.SetThumbnailData(itemCounting[key].InfoR, itemCounting[key].Count, SSL.eThumbnailType.None));
        }

        grid.Reposition();
    }

    /// <summary>
    /// Moves each thumbnail 1000 units right of its grid slot, then tweens it back over 0.5 s. A
    /// 0.1 s delay per index staggers them, so item 2 starts at 0.2 s and lands at 0.7 s.
    /// </summary>
    void ActiveDropList()
    {
        Vector3 strPos;
        Vector3 adjPos = new Vector3(1000f, 0f, 0f);
        for (int i = 0; i < goItemList.Count; i++)
        {
            // The grid slot from Reposition is read before the shift, so it can serve as the tween
            // target.
            strPos = goItemList[i].transform.localPosition;
            goItemList[i].transform.localPosition = (strPos + adjPos);

            var oTP = goItemList[i].GetComponent<TweenPosition>();
            oTP.from = goItemList[i].transform.localPosition;
            oTP.to = strPos;
            oTP.delay = i * 0.1f;
            oTP.duration = 0.5f;
            oTP.ResetToBeginning();
            oTP.enabled = true;
        }
    }
    #endregion

    /// <summary>
    /// Does nothing when the effect type was never spawned. For example, gettingFx is not spawned
    /// if Initialize produced no card.
    /// </summary>
    void SetActivation(eInstType instType, bool bSet)
    {
        if (false == _dicInstObjects.ContainsKey(instType))
        {
            return;
        }

        _dicInstObjects[instType].SetActive(bSet);
    }

    IEnumerator GetTextChange()
    {
        // First leg uses the tween's existing duration: the text slides from the right to the
        // centre and holds until the 1 s wait ends.
        tpGetText.from = strGetTextP;
        tpGetText.to = midGetTextP;
        tpGetText.enabled = true;
        tpGetText.ResetToBeginning();

        yield return new WaitForSeconds(1f);

        tpGetText.from = midGetTextP;
        tpGetText.to = endGetTextP;
        tpGetText.enabled = true;
        tpGetText.ResetToBeginning();

        yield return new WaitForSeconds(0.5f);

        // After exiting left, the text is halved and re-enters as a small banner in the upper-left
        // area.
        tpGetText.transform.localScale = endGetTextS;

        tpGetText.from = strGetTextSmallP;
        tpGetText.to = endGetTextSmallP;
        tpGetText.enabled = true;
        tpGetText.ResetToBeginning();

        yield return new WaitForSeconds(1f);

        // Enables MsgClickTreasureChest after the final 1 s wait.
        isTouchable = true;
    }

    /// <summary>
    /// Shows only the last drop in _dropList and then removes it. Card drops fill the card view,
    /// and other types load an item material into inputItemTexture and set the label.
    /// </summary>
    IEnumerator SetDropData()
    {
        if ((null == _dropList) || (0 >= _dropList.Count))
        {
            yield break;
        }

        // Reads from the end, so each run consumes one entry from the back of the list.
        int dropIndex = (_dropList.Count - 1);

        if (_dropList.Count <= dropIndex)
        {
            yield break;
        }

        UpdateCheckData dropData = _dropList[dropIndex];
        
        if (null != dropData)
        {
            // The inventory lookup uses ValueInt1 and the account MID. If nothing is found, the
            // card stays hidden and the label is emptied.
            if (SSL.UpdateCheckType.Card == dropData.UpdateCheckType)
            {
                //카드정보로딩
                InventoryData cardData = RO_Card.GetInventory(dropData.ValueInt1, DB_Account.I.MID);

                if (null != cardData)
                {
                    inputCard.gameObject.SetActive(true);
                    yield return StartCoroutine(inputCard.CardSetting(cardData, null, string.Empty));
                }

                lblRewardInfo.text = (null != cardData) ? cardData.GetName : string.Empty;

                lblRewardInfo.gameObject.SetActive(true);
            }
            else if (SSL.UpdateCheckType.Item == dropData.UpdateCheckType)
            {
                CT_ItemInfos.Row itemR = CT_ItemInfos.I[dropData.ValueInt1];

                if (null != itemR)
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemR.Normal, true));
                    UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemR.Normal, true);
                    if (null != matItem)
                    {
                        inputItemTexture.gameObject.SetActive(true);
                        inputItemTexture.material = matItem;
                        inputItemTexture.mainTexture = matItem.mainTexture;
                    }

                    // Normal items show the name and amount, such as "name x3". Otherwise
                    // ValueInt2 is read as seconds and shown in the largest whole unit.
                    if (Table.Enumerations.DurationType.Normal == itemR.DurationType)
                    {
                        lblRewardInfo.text = string.Format("{0} x{1}", itemR.Name, dropData.ValueInt2);
                    }
                    else
                    {
                        string strDuration = string.Empty;
                        // Worked example: 90000 s is 1 day 1 hour, so days is chosen with Days 1.
                        // 7200 s gives hours with Hours 2. 300 s gives Minutes 5.
                        System.TimeSpan ts = new System.TimeSpan(0, 0, dropData.ValueInt2);
                        if (1 <= ts.TotalDays)
                        {
                            strDuration = string.Format(Localization.Get("PE0822"), ts.Days);
                        }
                        else if (1 <= ts.TotalHours)
                        {
                            strDuration = string.Format(Localization.Get("PE0823"), ts.Hours);
                        }
                        else
                        {
                            strDuration = string.Format(Localization.Get("PE0824"), ts.Minutes);
                        }

                        lblRewardInfo.text = string.Format("{0} {1}", itemR.Name, strDuration); 
                    }
                    lblRewardInfo.gameObject.SetActive(true);
                }
            }
            else if(SSL.UpdateCheckType.Exp == dropData.UpdateCheckType)
            {
                // Exp, Karma, Cash and Fame each use a fixed item row for their artwork and name,
                // and show ValueInt1 as the amount.
                CT_ItemInfos.Row itemR = CT_ItemInfos.I[1190001];

                if (null != itemR)
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemR.Normal, true));
                    UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemR.Normal, true);
                    if (null != matItem)
                    {
                        inputItemTexture.gameObject.SetActive(true);
                        inputItemTexture.material = matItem;
                        inputItemTexture.mainTexture = matItem.mainTexture;
                    }

                    lblRewardInfo.text = string.Format("{0} {1}", itemR.Name, dropData.ValueInt1);
                    lblRewardInfo.gameObject.SetActive(true);
                }
            }
            else if (SSL.UpdateCheckType.Karma == dropData.UpdateCheckType)
            {
                CT_ItemInfos.Row itemR = CT_ItemInfos.I[1160001];

                if (null != itemR)
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemR.Normal, true));
                    UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemR.Normal, true);
                    if (null != matItem)
                    {
                        inputItemTexture.gameObject.SetActive(true);
                        inputItemTexture.material = matItem;
                        inputItemTexture.mainTexture = matItem.mainTexture;
                    }

                    lblRewardInfo.text = string.Format("{0} {1}", itemR.Name, dropData.ValueInt1);
                    lblRewardInfo.gameObject.SetActive(true);
                }
            }
            else if (SSL.UpdateCheckType.Cash == dropData.UpdateCheckType)
            {
                CT_ItemInfos.Row itemR = CT_ItemInfos.I[1150001];

                if (null != itemR)
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemR.Normal, true));
                    UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemR.Normal, true);
                    if (null != matItem)
                    {
                        inputItemTexture.gameObject.SetActive(true);
                        inputItemTexture.material = matItem;
                        inputItemTexture.mainTexture = matItem.mainTexture;
                    }

                    lblRewardInfo.text = string.Format("{0} {1}", itemR.Name, dropData.ValueInt1);
                    lblRewardInfo.gameObject.SetActive(true);
                }
            }
            else if (SSL.UpdateCheckType.Fame == dropData.UpdateCheckType)
            {
                CT_ItemInfos.Row itemR = CT_ItemInfos.I[1180001];

                if (null != itemR)
                {
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemR.Normal, true));
                    UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemR.Normal, true);
                    if (null != matItem)
                    {
                        inputItemTexture.gameObject.SetActive(true);
                        inputItemTexture.material = matItem;
                        inputItemTexture.mainTexture = matItem.mainTexture;
                    }

                    lblRewardInfo.text = string.Format("{0} {1}", itemR.Name, dropData.ValueInt1);
                    lblRewardInfo.gameObject.SetActive(true);
                }
            }
            else if (SSL.UpdateCheckType.CollectCoin == dropData.UpdateCheckType)
            {
                // The coin artwork and name come from the active season's coin info. Without
                // either one, nothing is shown.
                DB_Season.Row collectCoinSeason = DB_Season.I.GetActiveEvent<DB_Season.Row>();

                if (null != collectCoinSeason)
                {
                    CT_CollectCoinInfos.Row collectCoinInfo = CT_CollectCoinInfos.I[collectCoinSeason.Attribute.CoinID];

                    if (null != collectCoinInfo)
                    {
                        yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, collectCoinInfo.CollectionItem, true));

                        UnityEngine.Material matItem = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, collectCoinInfo.CollectionItem, true);
                        if (null != matItem)
                        {
                            inputItemTexture.gameObject.SetActive(true);
                            inputItemTexture.material = matItem;
                            inputItemTexture.mainTexture = matItem.mainTexture;
                        }

                        lblRewardInfo.text = string.Format("{0} x{1}", collectCoinInfo.Name, dropData.ValueInt1);
                        lblRewardInfo.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Runs even when the entry's type matched no branch above, so the entry is always
        // consumed.
        _dropList.RemoveAt(dropIndex);
    }

    /// <summary>
    /// Card click handler registered in Initialize. Before isTouchable is set, clicks do nothing.
    /// </summary>
    public void MsgClickTreasureChest()
    {
        if (true == isTouchable)
        {
            if (null != _caller && false == string.IsNullOrEmpty(_callCloseFunc))
            {
                // The caller's close method runs before the bottom pause is lifted and the dialog
                // hides.
                _caller.SendMessage(_callCloseFunc);
            }

            sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
            Hide();
        }
    }
}
