/*
 * Shows the player's soul stone count, the recharge timer and a charge button. Init keeps the
 * character row and charger 1. RefreshCount then draws the count and starts a loop that redraws
 * the timer, count and button every fixed update.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using System;

public class ctrlOccupationSoulStone : sslControlUnit
{
    public UISprite[] _sprCounts;
    public UILabel _lblCount;
    public GameObject _goCharge;
    public UILabel _lblCharge;
    public GameObject _goButton;

    Charger _chager;
    DB_Character.Row _data;

    Action _chargePopup;

    public void Init(Action chargePopup)
    {
        _data = DB_Character.O;
        _chager = DB_Character.I._Cahrgers[1];
        _chargePopup = chargePopup;
        RefreshCount();
    }

    IEnumerator UpdateChargeTime()
    {
        while (true)
        {
            SetTimer();
            SetSoulStoneCount();
            SetChargeButton();

            yield return new WaitForFixedUpdate();
        }
    }

    private void SetTimer()
    {
        // The recharge timer is shown only while the count is below the maximum.
        if (_data.SoulStone.Value < DB_App.I.MaxSoulStone.Value)
        {
            _goCharge.SetActive(true);
            _lblCharge.text = _chager.GetRamainTimeString();
        }
        else
        {
            _goCharge.SetActive(false);
        }
    }

    private void SetSoulStoneCount()
    {
        // With 3 stones and a maximum of 5 the label reads 3/5, and 1200 stones give 999+/5.
        // Sprite i uses SoulStone_SP when the count exceeds i, so 2 stones across 5 sprites mark
        // sprites 0 and 1 and leave 2 to 4 as SoulStone_S.
        _lblCount.text = string.Format("{0}/{1}", _data.SoulStone.Value > 999 ? "999+" : _data.SoulStone.Value.ToString(), DB_App.I.MaxSoulStone.Value);
        for (int i = 0; i < _sprCounts.Length; i++)
        {
            if (_data.SoulStone.Value <= i)
            {
                _sprCounts[i].spriteName = "SoulStone_S";
            }
            else
            {
                _sprCounts[i].spriteName = "SoulStone_SP";
            }
        }
    }

    private void SetChargeButton()
    {
        // The button appears only at zero stones or fewer. The activeSelf checks skip SetActive
        // when the state already matches.
        if (_data.SoulStone.Value <= 0)
        {
            if (!_goButton.activeSelf)
            {
                _goButton.SetActive(true);
            }
        }
        else
        {
            if (_goButton.activeSelf)
            {
                _goButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// タイマーキックここから
    /// </summary>
    public void RefreshCount()
    {
        SetSoulStoneCount();
        StartCoroutine(UpdateChargeTime());
    }

    public void MsgClickCharge()
    {
        sslProcess.I.Sound.Play_Sound(100);
        if (_chargePopup != null)
        {
            _chargePopup();
        }
    }
}
