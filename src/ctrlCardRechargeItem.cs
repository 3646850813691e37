/*
 * Shows one card duration extension option (its price, the time it adds and a price icon) and
 * forwards clicks on it to a caller. Set stores the table record, option number and callback, then
 * starts UpdateItemInfo. UpdateItemInfo picks the matching price and time columns, fills and shows
 * the labels, then loads the icon atlas. InitControls, called from Awake, clears and hides every
 * widget until data arrives. MsgClickItem passes this component to the caller, which can read
 * ExtendDurationType and DurationInfosR from it.
 */
using UnityEngine;
using System.Collections;

public class ctrlCardRechargeItem : sslControlUnit
{
    #region Properties

    [SerializeField]
    UISprite sprPriceType = null;

    [SerializeField]
    UILabel lblItemCount = null;

    [SerializeField]
    UILabel lblChargeDuration = null;

    GameObject _caller;
    string _callerFunc = string.Empty;

    /// <summary>
    /// Option number from 1 to 4 that chooses which ExtendPrice and ExtendTime columns of the
    /// record are used; 0 or below means the item is not set.
    /// </summary>
    int _extendDurationType = 0;
    Table.CardDurationInfos.Record _durationInfosR;

    #endregion

    #region Getter & Setter

    public int ExtendDurationType
    {
        get { return _extendDurationType; }
    }

    public Table.CardDurationInfos.Record DurationInfosR
    {
        get { return _durationInfosR; }
    }

    #endregion

    #region Unity Default Functions

    protected override void Awake()
    {
        base.Awake();

        if (null == sprPriceType || null == lblItemCount || null == lblChargeDuration)
        {
            Debug.LogError("some of controls in [ ctrlCardRechargeItem ] are Not Valid");
        }

        InitControls();
    }

    #endregion

    #region Custom Functions

    void InitControls()
    {
        sprPriceType.gameObject.SetActive(false);

        lblItemCount.text = string.Empty;
        lblItemCount.gameObject.SetActive(false);

        lblChargeDuration.text = string.Empty;
        lblChargeDuration.gameObject.SetActive(false);
    }


    /// <summary>
    /// Activates the sprite before the atlas bundle finishes loading, then assigns the atlas and
    /// sprite name once LoadBundle completes. If either name is empty, it only logs an error and
    /// leaves the sprite hidden.
    /// </summary>
    IEnumerator SetItemThumbnail(string atlasName, string thumbName)
    {
        if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(thumbName))
        {
            Debug.LogError(string.Format("CardRechargeItem - SetItemThumbnail - [ Atlas : {0}, Thumb : {1} ]", atlasName, thumbName));
            yield break;
        }

        sprPriceType.gameObject.SetActive(true);
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, atlasName, true));

        sprPriceType.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, atlasName, true);
        sprPriceType.spriteName = thumbName;
    }

    /// <summary>
    /// Formats 1440 minutes or more as whole days and anything shorter as whole hours, both by
    /// truncating integer division. For example, 2880 gives 2 and 1500 gives 1 with the first
    /// format; 90 gives 1 and 30 gives 0 with the second.
    /// </summary>
    string GetTimeOrHourFromMinutes(int minutes)
    {
        if (1440 <= minutes)
            return string.Format(Localization.Get("ctrlMessengerList_Item13"), minutes / 1440);

        return string.Format(Localization.Get("ctrlMessengerList_Item14"), minutes / 60);
    }

    #endregion

    #region User Functions

    public void Set(Table.CardDurationInfos.Record durationInfosR, int extendDurationType, GameObject caller, string callerFunc)
    {
        _caller = caller;
        _callerFunc = callerFunc;

        _extendDurationType = extendDurationType;
        _durationInfosR = durationInfosR;

        StartCoroutine(UpdateItemInfo());
    }

    /// <summary>
    /// An option number outside 1 to 4 leaves both strings empty, so both labels stay hidden but
    /// the icon is still loaded. For example, option 2 with ExtendPrice2 of 50 shows "x50".
    /// </summary>
    public IEnumerator UpdateItemInfo()
    {
        if (null == _durationInfosR || 0 >= _extendDurationType)
            yield break;

        string strPrice = string.Empty;
        string strDuration = string.Empty;

        switch (_extendDurationType)
        {
            case 1: strPrice = string.Format("x{0}", _durationInfosR.ExtendPrice1); strDuration = GetTimeOrHourFromMinutes(_durationInfosR.ExtendTime1); break;
            case 2: strPrice = string.Format("x{0}", _durationInfosR.ExtendPrice2); strDuration = GetTimeOrHourFromMinutes(_durationInfosR.ExtendTime2); break;
            case 3: strPrice = string.Format("x{0}", _durationInfosR.ExtendPrice3); strDuration = GetTimeOrHourFromMinutes(_durationInfosR.ExtendTime3); break;
            case 4: strPrice = string.Format("x{0}", _durationInfosR.ExtendPrice4); strDuration = GetTimeOrHourFromMinutes(_durationInfosR.ExtendTime4); break;
        }

        if (!string.IsNullOrEmpty(strPrice))
        {
            lblItemCount.gameObject.SetActive(true);
            lblItemCount.text = strPrice;
        }

        if (!string.IsNullOrEmpty(strDuration))
        {
            lblChargeDuration.gameObject.SetActive(true);
            lblChargeDuration.text = strDuration;
        }

        yield return StartCoroutine(SetItemThumbnail(_durationInfosR.Atlas, _durationInfosR.Thumbnail));
    }

    /// <summary>
    /// SetClickAllowAll runs on both paths; an unset item sends nothing, and a set item calls it
    /// after the SendMessage.
    /// </summary>
    public void MsgClickItem()
    {
        if (0 >= _extendDurationType)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            return;
        }

        _caller.SendMessage(_callerFunc, this);
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    #endregion
}
