/*
 * Timed notice about the soul raid outpost. Initialize starts InitializeAsync without waiting for
 * it. InitializeAsync loads the background, picks a status and description from the outpost data,
 * shows the root for three seconds and then hides the dialog. Start only logs an error when any
 * serialized reference is missing.
 */
using UnityEngine;
using System.Collections;
using System;

using Dorvaria.Japan;


public class unitDMessageSoulRaidStart : sslDialogUnit
{
    [SerializeField]    private GameObject root = null;
    [SerializeField]    private UITexture textureBg = null;

    [SerializeField]    private UILabel lblOutpostState = null;
    [SerializeField]    private UILabel lblOutpostStateDesc = null;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        StartCoroutine(InitializeAsync());
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        if (root == null || textureBg == null || lblOutpostState == null || lblOutpostStateDesc == null)
        {
            Debug.LogError("unitDSoulRaidInfo in not Valid");
        }
    }

    private IEnumerator InitializeAsync()
    {
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, "bg_soul_raid_noti"));

        Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, "bg_soul_raid_noti");
        if (matBackground != null)
        {
            textureBg.material = matBackground;
            textureBg.mainTexture = matBackground.mainTexture;
        }

        // No outpost data is handled like the checking state and shows the same two texts.
        OutpostData data = sslProcess.I.dataSingle.GetOutpostData(int.MinValue);
        if (data == null)
        {
            lblOutpostState.text = Localization.Get("unitDMessageSoulRaidStart002");
            lblOutpostStateDesc.text = Localization.Get("unitDMessageSoulRaidStart007");

        }
        else
        {
            // Statuses other than Ing and Checking leave both labels unchanged.
            SSL.OutpostStatus state = sslProcess.I.dataSingle.GetOutpostStatus(data);
            if (state == SSL.OutpostStatus.Ing)
            {
                // Elapsed time since the outpost started, measured on the server clock.
                System.TimeSpan passTime = DB_Result.I.ServerTime - data.StartDate;    //경과시간.

                // The ranking is only shown after more than one hour. For example, 90 minutes
                // gives 5400 seconds and takes this branch; before the hour passes, the
                // in-progress texts are shown.
                if (passTime.TotalSeconds > 3600.0)
                {
                    SSL.HouseID myHouseID = DB_Character.O.GetHouseID();

                    long myPoint = 0;
                    string msg = string.Empty;

                    switch (myHouseID)
                    {
                        case SSL.HouseID.Verus: myPoint = data.RaidPoint_1; break;
                        case SSL.HouseID.Chester: myPoint = data.RaidPoint_2; break;
                        case SSL.HouseID.Konrad: myPoint = data.RaidPoint_3; break;
                    }

                    // Rank is 1 plus the number of houses with more points than this house, so
                    // ties share a rank. With points 500, 300 and 300 for Verus, Chester and
                    // Konrad, both Chester and Konrad get rank 2.
                    int rank = 1;
                    if (myPoint < data.RaidPoint_1)
                        ++rank;
                    if (myPoint < data.RaidPoint_2)
                        ++rank;
                    if (myPoint < data.RaidPoint_3)
                        ++rank;

                    // When this house ranks first but is not Verus and ties with Verus's points,
                    // the rank is replaced by the integer value of its house ID.
                    if (rank == 1 && myHouseID != SSL.HouseID.Verus && myPoint == data.RaidPoint_1)
                    {
                        rank = (int)myHouseID;
                    }

                    // Ranks outside 1 to 3 leave the description empty.
                    switch (rank)
                    {
                        case 1: msg = Localization.Get("unitDMessageSoulRaidStart004");
                            break;

                        case 2: msg = Localization.Get("unitDMessageSoulRaidStart005");
                            break;

                        case 3: msg = Localization.Get("unitDMessageSoulRaidStart006");
                            break;
                    }


                    lblOutpostState.text = Localization.Get("unitDMessageSoulRaidStart001");
                    lblOutpostStateDesc.text = msg;
                }
                else
                {
                    lblOutpostState.text = Localization.Get("unitDMessageSoulRaidStart000");
                    lblOutpostStateDesc.text = Localization.Get("unitDMessageSoulRaidStart003");
                }
            }
            else if (state == SSL.OutpostStatus.Checking)
            {
                lblOutpostState.text = Localization.Get("unitDMessageSoulRaidStart002");
                lblOutpostStateDesc.text = Localization.Get("unitDMessageSoulRaidStart007");
            }
        }

        root.SetActive(true);

        // The notice stays visible for three seconds before the root is hidden and the dialog
        // closes itself.
        yield return new WaitForSeconds(3.0f);
        root.SetActive(false);

        Hide();
    }
}
