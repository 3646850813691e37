/*
 * Shows the territory-share result for three houses. SetRankAndShares records which slot each
 * house holds, sets the house names and rounded percentages, and calls flagActive. flagActive
 * applies each house's flag texture to its slot's model and starts the flag, camera and effect
 * animations. Once the camera animation ends, LateUpdate counts up at CountSpeedPerSec per second,
 * and each label shows the lower of the count and that slot's share until all three have been
 * passed.
 */
using UnityEngine;
using SSL;

public class matineeDominate_garage : MonoBehaviour
{
    public GameObject animFlag;
    public GameObject animCam;
    public GameObject effect;

	public Material[] texFlag = new Material[3];
    public GameObject[] modelFlag = new GameObject[3];
	GameObject[] _modelFlag = new GameObject[3]; 

    Animation _animFlag;
    Animation _animCam;
    GameObject _effect;

    /// <summary>
    /// Slot index of each house's flag model and labels; SetRankAndShares overwrites these
    /// defaults.
    /// </summary>
    public int rankCon = 1;
    public int rankChe = 2;
    public int rankVer = 0;

    /// <summary>
    /// Indexed by the HouseID value cast to int.
    /// </summary>
    readonly string[] houseNames = {
        Localization.Get("unitDSoulRaidInfo000"),
        Localization.Get("T51C00I0000"),
        Localization.Get("T51C00I0001"),
        Localization.Get("T51C00I0002"),
        Localization.Get("ctrlTrophy_Item000")
    };
    public UILabel[] lblHouseNames;
    public UILabel[] lblShares;

    int[] share = new int[3];

    bool isCount = false;
    float count = 0;
    public float CountSpeedPerSec = 60;

	void Awake()
	{
        if (animFlag != null && animCam != null && modelFlag != null)
		{
			_animFlag = animFlag.GetComponent<Animation>();
            _animCam = animCam.GetComponent<Animation>();
            // This shares the inspector array itself rather than copying it.
            _modelFlag = modelFlag;

            // The loop runs over share's three slots, so both label arrays need at least three
            // entries.
            for (int i = 0; i < share.Length; i++)
            {
                if (lblHouseNames[i].gameObject.activeSelf)
                    lblHouseNames[i].gameObject.SetActive(false);

                share[i] = 0;
                lblShares[i].text = string.Empty;
            }
		}
	}
    void LateUpdate()
    {
        // Counting waits until the camera animation has finished.
        if (!isCount || _animCam.isPlaying)
            return;

        int cnt = 0;

        for (int i = 0; i < share.Length; i++)
        {
            if (!lblHouseNames[i].gameObject.activeSelf)
                lblHouseNames[i].gameObject.SetActive(true);

            // A slot counts as done only once the count is strictly above its share. For example,
            // with shares 50/30/20 and a count of 25.4, the labels show 25%, 25% and 20%.
            if (count > share[i])
            {
                cnt++;
                lblShares[i].text = share[i] + "%";
            }
            else
                lblShares[i].text = (int)count + "%";
        }

        // With all three slots past their shares the count stops, so with a speed of 60 the
        // highest share of 50 is reached after a little under a second.
        if (cnt >= 3)
            isCount = false;

        count += CountSpeedPerSec * Time.deltaTime;
    }

    public void flagActive()
    {
		// Textures are reapplied on every call, even when the guard below then skips the
		// animations: texFlag 0 goes to Verus, 1 to Chester and 2 to Konrad.
		Renderer r = _modelFlag[rankVer].GetComponent<Renderer>();
		if (r != null)
		{
			r.material.SetTexture ("_MainTex", texFlag[0].mainTexture);
		}
		r = _modelFlag[rankChe].GetComponent<Renderer>();
		if (r != null)
		{
			r.material.SetTexture ("_MainTex", texFlag[1].mainTexture);
		}
		r = _modelFlag[rankCon].GetComponent<Renderer>();
		if (r != null)
		{
			r.material.SetTexture ("_MainTex", texFlag[2].mainTexture);
		}
		
		// This keeps a second call from restarting the sequence while the camera plays or the
		// count is still running.
		if (_animCam == null || _animCam.isPlaying || isCount)
            return;

        _animFlag.Play("spawn");
        _animFlag.PlayQueued("idle");
        _animCam.Play("animCam");

        if (effect != null)
        {
            // The effect is parented to an object found by the name pos and removed after 2 s.
            GameObject pos = GameObject.Find("pos");
            _effect = NGUITools.AddChild(pos, effect);
            Destroy(_effect, 2f);
        }

        count = 0;
        isCount = true;
    }

    public void SetRankAndShares(HouseID[] rank, long[] points)
    {
        // The copy loop runs over rank's length, so points must be at least as long; the sum
        // always takes the first three points.
        HouseID[] local_rank = new HouseID[rank.Length];
        long[] local_points = new long[points.Length];

        for (int i = 0; i < local_rank.Length; i++)
        {
            local_rank[i] = rank[i];
            local_points[i] = points[i];
        }

        long sum = local_points[0] + local_points[1] + local_points[2];

        for (int i = 0; i < local_rank.Length; i++)
        {
			switch (local_rank[i])
            {
                case HouseID.Verus: rankVer = i; break;
                case HouseID.Chester: rankChe = i; break;
                case HouseID.Konrad: rankCon = i; break;
                // An unknown house returns at once, leaving later slots unchanged and skipping
                // flagActive.
                default: return;
            }

            if (lblHouseNames[i].gameObject.activeSelf)
                lblHouseNames[i].gameObject.SetActive(false);
            lblHouseNames[i].text = houseNames[(int)local_rank[i]];

            // The share is rounded from the percentage of the total: points of 1, 1 and 1 give 33%
            // each, and a zero total gives 0% to all.
            share[i] = sum == 0 ? 0 : Mathf.RoundToInt(local_points[i] * 100f / sum);

            // Labels are cleared only when no count is running; otherwise LateUpdate overwrites
            // them.
            if (!isCount)
                lblShares[i].text = string.Empty;
        }

        flagActive();
    }
}
