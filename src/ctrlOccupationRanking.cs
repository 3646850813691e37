/*
 * Shows a landmark's ranking in a fixed set of prefab rows. Awake wraps each GameObject in
 * _goRankings in a RankingObject, which caches the row's parts and hides it. SetData then fills
 * and shows one row per rank entry, in list order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlOccupationRanking : sslControlUnit
{
    public class RankingObject
    {
        public GameObject _goRoot;
        public UISprite _sprHouseMark;
        public GameObject _goMyHouse;
        public UIProgressBar _pbPercentage;
        public UILabel _lblPercentage;
        public UILabel _lblName;

        /// <summary>
        /// The child paths are fixed; the own-house marker and the whole row start hidden.
        /// </summary>
        public RankingObject(GameObject go)
        {
            _goRoot = go;
            Transform t = _goRoot.transform;
            _sprHouseMark = t.FindChild("Mark/Background").GetComponent<UISprite>();
            _goMyHouse = t.FindChild("Mark/spr_Myhouse").gameObject;
            _goMyHouse.SetActive(false);
            _pbPercentage = t.FindChild("ProgressBar").GetComponent<UIProgressBar>();
            _lblPercentage = t.FindChild("Percentage/lbl_Value").GetComponent<UILabel>();
            _lblName = t.FindChild("Ranker/lbl_Name").GetComponent<UILabel>();

            _goRoot.SetActive(false);
        }
    }

    public GameObject[] _goRankings;
    private RankingObject[] _rankingInfo;

    private layoutOccupation.LandmarkData _currData;

    protected override void Awake()
    {
        if (_goRankings != null)
        {
            _rankingInfo = new RankingObject[_goRankings.Length];
            for (int i = 0; i < _goRankings.Length; i++)
            {
                _rankingInfo[i] = new RankingObject(_goRankings[i]);
            }
        }
    }

    public IEnumerator SetData(layoutOccupation.LandmarkData data)
    {
        _currData = data;
        SetRanking();
        yield return null;
    }

    private void SetRanking()
    {
        // Ranks.Count must not exceed the number of rows. Rows past the count keep their earlier
        // state.
        for (int i = 0; i < _currData.Ranks.Count; i++)
        {
            _rankingInfo[i]._goRoot.SetActive(true);
            _rankingInfo[i]._lblName.text = _currData.Ranks[i].NickName;
            _rankingInfo[i]._sprHouseMark.spriteName = _currData.Ranks[i].FamilyMark;
            _rankingInfo[i]._goMyHouse.SetActive(_currData.Ranks[i].MyFamily);
            // Percentage is a 0 to 1 fraction: 0.4567 sets the bar to 0.4567, and the label reads
            // 45.7 through ##0.0.
            _rankingInfo[i]._pbPercentage.value = (float)_currData.Ranks[i].Percentage;
            _rankingInfo[i]._lblPercentage.text = string.Format("{0:##0.0}", _currData.Ranks[i].Percentage * 100.0);
        }
    }
}
