/*
 * Shows one outpost buff: the landmark's image and name from the landmark table, the house mark
 * hidden, and the description of the first buff in the row.
 */
using UnityEngine;
using System.Collections;
using System;

public class ctrlOccupationBuffItem : sslControlUnit
{
    public UISprite _sprHouseMark;
    public UISprite _sprLandmark;
    public UILabel _lblBuffName;
    public UILabel _lblBuffInfo;

    public IEnumerator SetData(Dorvaria.Japan.DB_OutpostBuffInfo.Row data)
    {
        var landmarkInfo = Dorvaria.Japan.CT_LandmarkInfos.I[data.LandmarkID];
        _sprHouseMark.gameObject.SetActive(false);
        _sprLandmark.spriteName = landmarkInfo.LandmarkImage01;
        _lblBuffName.text = landmarkInfo.Name;

        _lblBuffInfo.text = (string)data.Attribute.Buffs[0].Des;

        yield return null;
    }
}
