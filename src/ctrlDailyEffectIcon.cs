/*
 * Shows the icon for the active weekly daily buff, polling the buff table from Update once every
 * updateTerm seconds. When the active buff type changes, the CurrDailyBufftype setter hides the
 * icon. It shows the icon again only if the new type appears in dailyBuffType, using the sprite
 * name the table gives for that type.
 */
using UnityEngine;
using Table;
using Dorvaria.Japan;


public class ctrlDailyEffectIcon : sslControlUnit
{
    [SerializeField] private UISprite icon_DailyEffect;
    [SerializeField] private string[] dailyBuffType;
    [SerializeField] private float updateTerm = 1.0f;

    /// <summary>
    /// False when the icon or the type list is unassigned; Update and the setter then do nothing.
    /// </summary>
    private bool isValid;
    private float nextUpdateTime = 0;
    private string _curDailyBuffType = string.Empty;

    public string CurrDailyBufftype
    {
        get { return _curDailyBuffType; }
        set
        {
            if (false == isValid)
                return;

            // An unchanged value returns early, so the icon is only rebuilt when the type actually
            // changes.
            if (value == _curDailyBuffType)
                return;

            _curDailyBuffType = value;
            icon_DailyEffect.gameObject.SetActive(false);

            // A type missing from the serialized list leaves the icon hidden.
            for (int i = 0; i < dailyBuffType.Length; i++)
            {
                if (_curDailyBuffType == dailyBuffType[i])
                {
                    SetDailyEffect();
                    break;
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (null == icon_DailyEffect ||
            true == (dailyBuffType == null))
        {
            isValid = false;
            return;
        }

        isValid = true;
    }

    private void Update()
    {
        if (false == isValid)
            return;

        if (Time.time < nextUpdateTime)
            return;

        CheckDailyEffect();
        // The next check is timed from now; with updateTerm 1 and a check at time 10.3, the next
        // one runs at 11.3.
        nextUpdateTime = Time.time + updateTerm;
    }

    void CheckDailyEffect()
    {
        var dailyEffectInfo = DB_WeekDailyBuff.I.GetActiveEvent<DB_WeekDailyBuff.Row>();

        // With no active event the current type and icon stay as they were.
        if (null != dailyEffectInfo)
        {
            if (false == CurrDailyBufftype.Equals(dailyEffectInfo.BuffType))
            {
                CurrDailyBufftype = dailyEffectInfo.BuffType;
            }
        }
    }

    void SetDailyEffect()
    {
        var dailyEffectInfo = DB_WeekDailyBuff.I.GetActiveEvent<DB_WeekDailyBuff.Row>();

        if (null != dailyEffectInfo)
        {
            icon_DailyEffect.gameObject.SetActive(true);

            var icon = DB_WeekDailyBuff.GetDailyBuffIcon(dailyEffectInfo.BuffType);
            icon_DailyEffect.spriteName = icon;
        }
    }
}
