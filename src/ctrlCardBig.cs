/*
 * Fills a large card view from card table rows or inventory data, then passes clicks to a
 * registered receiver. Setting and Setting_Basic each store the click receiver and wait for
 * SetTextureAndBaseData to show the image, title, name and number widgets. They then fill cost,
 * level, HP, ATK and the season and rank markers. Setting works from an owned card; Setting_Basic
 * works from a table row alone at level 1. Awake hides the content widgets until one of them runs.
 * Update shares isMaxLevel and nextFlickTime with Setting to alternate the max-level sprite and
 * the level number.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class ctrlCardBig : sslControlUnit
{
    #region Constants and Varialbes

	/// <summary> 최대레벨 표시 깜박임 텀 </summary>
	const float FLICK_TERM = 2f; 

    /// <summary>
    /// Every serialized widget below has to be assigned in the inspector; if any one is missing,
    /// Awake logs an error and skips its hiding step.
    /// </summary>
    [SerializeField]
    UILabel textCardTitle = null;
    [SerializeField]
    UILabel textCardName = null;
    [SerializeField]
    ctrlNumber numberCardLevel = null;
    [SerializeField]
    ctrlNumber numberCardCost = null;
    [SerializeField]
    ctrlNumber numberCardHP = null;
    [SerializeField]
    ctrlNumber numberCardATK = null;
    [SerializeField]
    UITexture sprCardImage = null;
    [SerializeField]
    UISprite flagSeason = null;
    [SerializeField]
    UISprite sprRank = null;
    [SerializeField]
    UISprite sprMaxLevel = null;


    /// <summary>
    /// Click receiver and the name of the method on it that OnClickCard calls through SendMessage;
    /// with a null target or an empty name, a click only plays the sound.
    /// </summary>
    GameObject target = null;
    string targetfunc = string.Empty;
	/// <summary>
	/// Set by Setting; while true, Update swaps the max-level sprite and the level number each time
	/// Time.time passes nextFlickTime.
	/// </summary>
	bool isMaxLevel = false;
	float nextFlickTime;

    #endregion

	#region Custom Functions

    /// <summary>
    /// Hides the content widgets so nothing shows until a Setting call fills them. flagSeason and
    /// sprRank are hidden by disabling the component rather than the GameObject, which matches how
    /// the Setting methods toggle them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (null == textCardTitle || null == textCardName || null == numberCardLevel || null == numberCardCost ||
            null == numberCardHP || null == numberCardATK || null == sprCardImage || null == flagSeason ||
            null == sprRank || null == sprMaxLevel)
        {
            Debug.LogError("ctrlCardBig is InValid");
            return;
        }
        textCardTitle.gameObject.SetActive(false);
        textCardName.gameObject.SetActive(false);
        numberCardLevel.gameObject.SetActive(false);
        numberCardCost.gameObject.SetActive(false);
        numberCardHP.gameObject.SetActive(false);
        numberCardATK.gameObject.SetActive(false);
        sprCardImage.gameObject.SetActive(false);
        flagSeason.enabled = false;
        sprRank.enabled = false;
    }

	/// <summary>
	/// Each swap moves the next one FLICK_TERM seconds ahead. With the 2 second term, a max-level
	/// card shows the sprite for about the first 2 s after Setting, then the level number until
	/// about 4 s, and so on. Which of the pair shows next depends on the sprite's activeSelf.
	/// </summary>
	void Update()
	{
		if(isMaxLevel && nextFlickTime < Time.time)
		{
			nextFlickTime = Time.time + FLICK_TERM;
            if (sprMaxLevel.gameObject.activeSelf)
            {
                sprMaxLevel.gameObject.SetActive(false);
                numberCardLevel.gameObject.SetActive(true);
            }
            else
            {
                sprMaxLevel.gameObject.SetActive(true);
                numberCardLevel.gameObject.SetActive(false);
            }
		}
	}

    /// <summary>
    /// Shared first step of both Setting methods. On a null row or texture it starts a notice
    /// dialog and ends without touching any widget. Otherwise it shows every content widget, gives
    /// each number control the number atlas, and writes the title and name.
    /// </summary>
    IEnumerator SetTextureAndBaseData(CT_CardInfos.Row cardR, Texture2D texture)
    {
        if (null == cardR || null == texture)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlCardBig0"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
            yield break;
        }

        sprCardImage.gameObject.SetActive(true);
        sprCardImage.mainTexture = texture;
        // These settings are written on the passed texture object itself, so they also apply
        // anywhere else that same texture is used.
        sprCardImage.mainTexture.anisoLevel = 9;
        sprCardImage.mainTexture.filterMode = FilterMode.Bilinear;
        sprCardImage.mainTexture.wrapMode = TextureWrapMode.Clamp;

        textCardTitle.gameObject.SetActive(true);
        textCardName.gameObject.SetActive(true);
        numberCardLevel.gameObject.SetActive(true);
        numberCardCost.gameObject.SetActive(true);
        numberCardHP.gameObject.SetActive(true);
        numberCardATK.gameObject.SetActive(true);
        flagSeason.enabled = true;
        sprRank.enabled = true;

        // Init runs here, before either Setting method writes InputNumber on these controls.
        numberCardLevel.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        numberCardCost.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        numberCardHP.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
        numberCardATK.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);

        textCardTitle.text = cardR.Title;
        textCardName.text = cardR.Name;
    }

    /// <summary>
    /// Coroutine that fills the view for an owned card. It looks up the card row by cardData.CardID
    /// and shows a notice and stops if the table has no such row. Otherwise it waits for
    /// SetTextureAndBaseData, then applies level, cost, rank-scaled stats, the season flag and the
    /// rank sprite. The caller and func are stored before the lookup, so they stay registered even
    /// when the lookup fails.
    /// </summary>
    public IEnumerator Setting(InventoryData cardData, Texture2D texture, GameObject caller, string func)
    {
        target = caller;
        targetfunc = func;

        CT_CardInfos.Row cardR = CT_CardInfos.I[cardData.CardID];
        if (null == cardR)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("ctrlCardBig1"), cardData.CardID), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
            Debug.LogWarning(string.Format("Card ID is not Exist in Table! {0}", cardData.CardID));
            yield break;
        }

        yield return StartCoroutine(SetTextureAndBaseData(cardR, texture));

        numberCardCost.InputNumber = (int)cardR.Cost;

		isMaxLevel = DeckUtil.IsMaxLevel(cardData);

		// A max-level card starts with the sprite showing and the number hidden but already filled
		// in, so Update can swap to it. nextFlickTime is set here so the first swap comes
		// FLICK_TERM seconds after setup.
		if(isMaxLevel)
		{
            sprMaxLevel.gameObject.SetActive(true);
			numberCardLevel.InputNumber = cardData.Lv;
			numberCardLevel.gameObject.SetActive(false);
			nextFlickTime = Time.time + FLICK_TERM;
		}
		else
		{
            sprMaxLevel.gameObject.SetActive(false);
			numberCardLevel.InputNumber = cardData.Lv;
			numberCardLevel.gameObject.SetActive(true);
		}

        // ATK and HP are multiplied by the rank row's StatAdd and truncated by the int cast; for
        // example, ATK 101 with StatAdd 1.5 gives 151. With no rank row, the raw values are shown.
        int cardATK = cardData.GetATK;
        int cardHP  = cardData.GetHP;

        CT_CardRankInfos.Row _RankInfo = CT_CardRankInfos.I[cardData.Rank];
        if (_RankInfo != null)
            cardATK = (int)((float)cardATK * _RankInfo.StatAdd);

        if (_RankInfo != null)
            cardHP = (int)((float)cardHP * _RankInfo.StatAdd);

        numberCardHP.InputNumber = cardHP;
        numberCardATK.InputNumber = cardATK;

        flagSeason.enabled = false;
        if(null != cardR)
        {
            // The season flag needs both a GetSeasonCard hit and a CT_SeasonCardInfos row for the
            // card; otherwise it stays disabled from the line above.
            CT_SeasonCardInfos.Row seasonCardInfoR = null;
            if(null != DB_CardMultiple.GetSeasonCard((int)cardR.CardID))
                seasonCardInfoR = CT_SeasonCardInfos.I[(long)cardR.CardID];
            if (null != seasonCardInfoR)
            {
                flagSeason.enabled = true;
                flagSeason.spriteName = seasonCardInfoR.SeasonIcon;
            }
        }

        sprRank.enabled = false;
        // Elemental and Artifact items never get a rank sprite. For other items, cardR.Grade picks
        // the sprite column: 2 or below uses Image_Grade_1, 3 and 4 use Image_Grade_3, and 5 or
        // above uses Image_Grade_5.
        if (null != cardData &&
            cardData.GetItemType != Table.Enumerations.ItemType.Elemental &&
            cardData.GetItemType != Table.Enumerations.ItemType.Artifact)
        {
            CT_CardRankInfos.Row cardRankR = CT_CardRankInfos.I[cardData.Rank];
            if (null != cardRankR)
            {
                sprRank.enabled = true;

                if (2 >= cardR.Grade)
                    sprRank.spriteName = cardRankR.Image_Grade_1;
                else if (3 <= cardR.Grade && 4 >= cardR.Grade)
                    sprRank.spriteName = cardRankR.Image_Grade_3;
                else if (5 <= cardR.Grade)
                    sprRank.spriteName = cardRankR.Image_Grade_5;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Coroutine that fills the view from a table row alone, always at level 1. HP and ATK come
    /// from the level-1 entry of CT_CardStatInfos and keep their previous values if that entry is
    /// missing. Unlike Setting, it checks the row and texture before storing the click receiver,
    /// and it never shows a rank sprite.
    /// </summary>
    public IEnumerator Setting_Basic(CT_CardInfos.Row cardR, Texture2D texture, GameObject caller, string func)
    {
        if (null == cardR || null == texture)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlCardBig0"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
            yield break;
        }

        target = caller;
        targetfunc = func;

        yield return StartCoroutine(SetTextureAndBaseData(cardR, texture));

        numberCardCost.InputNumber = (int)cardR.Cost;
		numberCardLevel.InputNumber = 1;

        CT_CardStatInfos.Data cardStatR = CT_CardStatInfos.I.GetData((int)cardR.CardID, 1);
        if(null != cardStatR)
        {
            numberCardHP.InputNumber = (int)cardStatR.HP;
			numberCardATK.InputNumber = (int)cardStatR.ATK;
        }

        flagSeason.enabled = false;
        if (null != cardR)
        {
            CT_SeasonCardInfos.Row seasonCardInfoR = null;
            if (null != DB_CardMultiple.GetSeasonCard((int)cardR.CardID))
                seasonCardInfoR = CT_SeasonCardInfos.I[(long)cardR.CardID];
            if (null != seasonCardInfoR)
            {
                flagSeason.enabled = true;
                flagSeason.spriteName = seasonCardInfoR.SeasonIcon;
            }
        }
        sprRank.enabled = false;

        yield return null;
    }

    /// <summary>
    /// Replaces the click receiver without changing the display; calling it with no arguments
    /// clears the receiver.
    /// </summary>
    public void RegistryClickEvent(GameObject caller = null, string func = "")
    {
        target = caller;
        targetfunc = func;
    }

    /// <summary>
    /// Plays the click sound on every click. It then calls the stored method on the target's
    /// scripts with this component as the argument, so the receiver can read which card was
    /// clicked.
    /// </summary>
    public void OnClickCard()
    {
        sslProcess.I.Sound.Play_Sound(101, null, null);

        if (null != target && !string.IsNullOrEmpty(targetfunc))
            target.SendMessage(targetfunc, this);
    }
	#endregion
}
