/*
 * Fills an occupation info panel for one landmark: a localized title, an optional notice, the
 * ranking, and a countdown to the end of its raid section. UpdateOutpostRaidTime reads the raid
 * row that SetData finds, so until SetData runs it shows the fallback text.
 */
using UnityEngine;
using System.Collections;
using System;

public class ctrlOccupationInfo : sslControlUnit
{
    public UILabel _lblTitle;
    public UILabel _lblDate;

    public ctrlOccupationRanking _ctrlRanking;

    public GameObject _goNoti;
    public UILabel _lblNoit;

    private Dorvaria.Japan.DB_RaidInfo.Row _radiInfo;

    public IEnumerator SetData(layoutOccupation.LandmarkData data)
    {
        var landmarkInfo = Dorvaria.Japan.CT_LandmarkInfos.I[data.LandmarkID];
        _lblTitle.text = Localization.Get(landmarkInfo.Name);
        // The raid row is found by matching its Name column against the landmark ID. When none
        // matches it is null, and the countdown handles that.
        _radiInfo = Dorvaria.Japan.DB_RaidInfo.I.Find<Dorvaria.Japan.DB_RaidInfo.Row>("Name",data.LandmarkID);
        SetNoti(data.LandmarkID);
        yield return StartCoroutine(_ctrlRanking.SetData(data));
    }

    /// <summary>
    /// Loops forever, redrawing every fixed update. Outside the section window or with no raid row
    /// it shows PE0938. Inside the window, 1 day 5 hours left (TotalDays 1.2) uses PE0967 with days
    /// and hours, while 20 hours left uses PE0969 with hours, minutes and seconds.
    /// </summary>
    public IEnumerator UpdateOutpostRaidTime()
    {
        while (true)
        {
            if (_radiInfo != null)
            {
                if (Dorvaria.Japan.DB_Result.I.ServerTime < _radiInfo.SectionStartTime)
                {
                    _lblDate.text = Localization.Get("PE0938");
                }
                else if (_radiInfo.SectionEndTime < Dorvaria.Japan.DB_Result.I.ServerTime)
                {
                    _lblDate.text = Localization.Get("PE0938");
                }
                else
                {
                    TimeSpan time = _radiInfo.SectionEndTime - Dorvaria.Japan.DB_Result.I.ServerTime;
                    if (time.TotalDays > 1.0)
                    {
                        _lblDate.text = string.Format(Localization.Get("PE0967"), time.Days, time.Hours);
                    }
                    else
                    {
                        _lblDate.text = string.Format(Localization.Get("PE0969"), time.Hours, time.Minutes, time.Seconds);
                    }
                }
            }
            else
            {
                _lblDate.text = Localization.Get("PE0938");
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// The notice is cleared and hidden when there is no buff row or its Noti text is empty.
    /// </summary>
    private void SetNoti(int landmarkID)
    {
        var db = Dorvaria.Japan.DB_OutpostBuffInfo.I[landmarkID];
        if (db == null || string.IsNullOrEmpty((string)db.Attribute.Noti))
        {
            _lblNoit.text = string.Empty;
            _goNoti.SetActive(false);
        }
        else
        {
            _goNoti.SetActive(true);
            _lblNoit.text = (string)db.Attribute.Noti;
        }
    }
}
