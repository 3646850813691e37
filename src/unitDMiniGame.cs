/*
 * Runs a six-slot pick-a-card mini game. InitData picks a random row from the macro defense table,
 * draws up to five cards at random from its lucky box plus one reward entry, and shuffles them
 * into the slots. It names each slot object Win or Lose before loading that slot's thumbnail from
 * an asset bundle. MsgClickItem reads that name: a Win sends the reward request and shows a
 * notice, while each Lose increments count and disables the clicked button. checkCount shows the
 * tally against a limit of three and, on reaching it, hides the game and offers a return to the
 * main layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe.Linq;
using UnityEngine;

using Dorvaria.Japan;
using SSL;
using Table;

public class unitDMiniGame : sslDialogUnit
{
    [SerializeField]        private UILabel         remainCount;
    [SerializeField]        private GameObject      itemList;

    /// <summary>
    /// Also the number of slot objects Awake looks up, named item1 to item6.
    /// </summary>
    const Int32             ItemCount_MAX   = 6;       // 아이템 리스트 최대치.
    const String            WIN = "Win";
    const String            LOSE = "Lose";

    struct                  ItemObject
    {
        public GameObject   go_Reward;
        public GameObject   go_Item;
        public UISprite     spr_Thumbnail;
        public UITexture    tex_Thumbnail;
        public UIButtonManaged button;
    }

    /// <summary>
    /// Number of losing picks so far; checkCount ends the game when it reaches three.
    /// </summary>
    private Int32                   count = 0;
    private List<ItemObject>        ItemList;
    private Int32                   MiniGameIdx;
    /// <summary>
    /// Holds the drawn cards plus the single winning reward before they are shuffled; five cards
    /// and one reward fill exactly the six slots.
    /// </summary>
    private List<MiniItem>          ItemDataList = new List<MiniItem>();
    class                           MiniItem
    {
        public Int32                itemID;
        public Table.Enumerations.RewardType itemType;
        public bool                 isReward;

        public MiniItem(int _itemID, Table.Enumerations.RewardType _itemType, bool _isReward)
        {
            itemID = _itemID;
            itemType = _itemType;
            isReward = _isReward;
        }
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        StartCoroutine(InitData());
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

        ItemList = new List<ItemObject>();

        // The lookups below are not null-checked, so each path dlg_root/itemList/item1 to item6
        // must exist with Thumbnail_01, button and item_01/item children.
        for (int i = 1; i <= ItemCount_MAX; i++)
        {
            string path = string.Format("dlg_root/itemList/item{0}", i);
            Transform child = transform.FindChild(path);

            ItemObject item = new ItemObject();

            item.go_Reward      = child.gameObject;
            item.tex_Thumbnail  = child.FindChild("Thumbnail_01").GetComponent<UITexture>();
            item.button         = child.FindChild("button").GetComponent<UIButtonManaged>();
            item.go_Item        = child.FindChild("item_01").gameObject;
            item.spr_Thumbnail  = item.go_Item.transform.FindChild("item").GetComponent<UISprite>();

            ItemList.Add(item);
        }
    }

    IEnumerator InitData()
    {
        // Shows the starting tally before anything is loaded.
        checkCount();

        // The slot list stays hidden while thumbnails load and is shown only after every slot has
        // been filled.
        itemList.SetActive(false);

        // 미니 게임 테이블 정보 
        int randIndex = UnityEngine.Random.Range(1, Dorvaria.Japan.CT_MacroDefenseInfos.I.Count);
        // Kept for the reward request sent when the winning slot is picked.
        MiniGameIdx = randIndex;

        var macroInfo = Dorvaria.Japan.CT_MacroDefenseInfos.I[randIndex];
        if (macroInfo == null)
        {
            Debug.LogError("매크로 정보가 없어유");
            Hide();
            yield break;
        }

        // 마그네틱 보드에 표시될 카드 테이블
        var cardList = Dorvaria.Japan.CT_LuckyBoxInfos.I.Finds<Dorvaria.Japan.CT_LuckyBoxInfos.Row>("LuckyBoxID", macroInfo.CardLuckyBoxID);
        if (cardList.Count == 0)
        {
            Debug.LogError("카드 리스트가 없어유");
            Hide();
            yield break;
        }

        // Shuffles by pairing each card row with a fresh Guid and sorting by it, then keeps the
        // first five; a lucky box with fewer than five rows yields all of them.
        var listLuckyBox = cardList.Select(a => new { LuckyBox = a, OrderKey = Guid.NewGuid() }).OrderBy(p => p.OrderKey).Take(5).ToList();

        foreach (var data in listLuckyBox)
        {
            ItemDataList.Add(new MiniItem((int)data.LuckyBox.RewardItemID, data.LuckyBox.RewardType, false));
        }

        // 미니 게임 승리후 즉시 보상
        var rewardData = Dorvaria.Japan.CT_RewardInfos.I.Find<Dorvaria.Japan.CT_RewardInfos.Row>("RewardlID", macroInfo.ItemRewardID);
        // The reward entry is the only MiniItem with isReward set, so exactly one slot gets the
        // Win name.
        ItemDataList.Add(new MiniItem((int)rewardData.RefID, rewardData.RewardType, true));
        // Shuffles again so the winning slot's position is random; with five cards plus this
        // reward, i runs from 0 to 5 and matches the six slot objects.
        var randItemList = ItemDataList.Select(a => new { Item = a, OrderKey = Guid.NewGuid() }).OrderBy(p => p.OrderKey).ToList();

        for (int i = 0; i < randItemList.Count; i++)
        {
            MiniItem data = randItemList[i].Item;

            // 당첨 화면 처리
            if (data.isReward)
            {
                // The slot object's name is the win/lose marker that MsgClickItem compares
                // against.
                ItemList[i].go_Reward.name = WIN;
            }
            else
            {
                ItemList[i].go_Reward.name = LOSE;
            }

            // Cards show a texture thumbnail and hide the item sprite; every other reward type
            // hides the texture and shows an atlas sprite instead. Each bundle is loaded and
            // awaited before its asset is read, and a missing asset just leaves the slot's image
            // unset.
            switch (data.itemType)
            {
                case Table.Enumerations.RewardType.Card:
                    {
                        ItemList[i].go_Item.SetActive(false);

                        var cardInfoR = Dorvaria.Japan.CT_CardInfos.I[data.itemID];
                        yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfoR.IconThumbnail, true));
                        Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfoR.IconThumbnail, true);

                        if (mat != null)
                        {
                            ItemList[i].tex_Thumbnail.material = mat;
                            ItemList[i].tex_Thumbnail.mainTexture = mat.mainTexture;
                        }
                    }
                    break;
                default:
                    {
                        ItemList[i].tex_Thumbnail.gameObject.SetActive(false);

                        var itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[data.itemID];
                        yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, itemInfoR.Atlas, true));
                        UIAtlas atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, itemInfoR.Atlas, true);

                        if (atlas != null)
                        {
                            ItemList[i].spr_Thumbnail.atlas = atlas;
                            ItemList[i].spr_Thumbnail.spriteName = itemInfoR.Thumbnail;
                        }
                    }
                    break;
            }
        }

        itemList.SetActive(true);

        yield return null;
    }

    public void close()
    {
        Hide();

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    public void MsgClickItem(GameObject sender)
    {
        if (sender.name.Equals(WIN))
        {
            // Hiding the game and showing the notice happen only in the success callback of the
            // reward request for MiniGameIdx.
            RM.SetRewardMiniGame(MiniGameIdx).RequestSuccess((rm) =>
            {
                Hide();

                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                                 Localization.Get("PE0964"),
                                 Localization.Get("common0")
                                 , null,
                                 Localization.Get("common8"),
                                 eNpcPopupT.NpcPopup_Tina));

                // Clicks are allowed everywhere again once the reward notice is up.
                sslProcess.I.GetInput.SetClickAllowAll();
            }, true);
        }
        else
        {
            // Each losing pick counts toward the limit of three; the third one triggers the end
            // dialog inside checkCount.
            count = count + 1;
            checkCount();

            // 버튼 비활성
            GameObject btn = sender.transform.FindChild("button").gameObject;
            disableButton(btn);        
        }

    }

    private void checkCount()
    {
        // Example: after two losing picks the label reads the localized prefix followed by 2 / 3.
        remainCount.text = string.Format(Localization.Get("PE0958") + " {0} / {1}", count, 3);
        // Exact equality with three; the notice's confirm callback Go_Main switches to the main
        // layout, while the game window hides immediately.
        if(count == 3)
        {
            StartCoroutine(
                sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                                Localization.Get("PE0963"),
                                Localization.Get("common0"),
                                Go_Main,
                                Localization.Get("common8"),
                                eNpcPopupT.NpcPopup_Tina));

            Hide();
        }
    }

    public void Go_Main()
    {
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
    }

    private void disableButton(GameObject _button)
    {
        UIButton btn = _button.GetComponent<UIButton>();
        BoxCollider col = _button.GetComponent<BoxCollider>();
        // Turning off the BoxCollider is what stops further clicks on this button.
        col.enabled = false;
        btn.enabled = false;
        btn.enabled = true;
    }
}
