/*
 * Fills one row of the battle list from a BattleListDataItem and reports clicks on it to a caller.
 * SetBattleListItem stores the item, caller and message name, loads the leader card thumbnail and
 * the landmark atlas from bundles, and writes the names, the state text and a progress bar.
 * LateUpdate reads the stored item every frame to show a countdown until the row disappears.
 * MsgClickItem sends the stored item back through SendMessage.
 */
using System;
using System.Collections;
using UnityEngine;

using Dorvaria;
using Dorvaria.Japan;
using Mosframe;

using Table;
using static Table.Enumerations;

using SSL;

public class ctrlBattleList_Item : sslControlUnit
{
    [SerializeField]
    private BattleListDataItem _battleData;

    [SerializeField]
    private UITexture inputThumbnail;
    [SerializeField]
    private UISprite inputLandMark;

    [SerializeField]
    private UILabel inputTime;
    [SerializeField]
    private GameObject staticTime;

    [SerializeField]
    private UIProgressBar inputProgressHP;
    [SerializeField]
    private UILabel inputHP;

    [SerializeField]
    private GameObject btnMsg;

    // 사라지는 레이드에 대해서도 표시
    [SerializeField]
    private UILabel input_LandMarkName;
    [SerializeField]
    private UILabel input_DungeonName;
    [SerializeField]
    private UILabel input_DungeonStatus;
    [SerializeField]
    private UISprite input_DungeonState;
    [SerializeField]
    private UISprite progressColor;
    [HideInInspector]
    public UIDragScrollItemView dragScroll;

    private GameObject _caller;
    private string _func;

    public ctrlBattleList_Item()
    {
    }

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        base.Awake();

        if (inputThumbnail != null && inputLandMark != null && inputProgressHP != null && inputTime != null && staticTime != null && inputHP != null && btnMsg != null 
            && input_LandMarkName != null && input_DungeonName != null && input_DungeonStatus != null)
        {
        }
    }

    #region Disappear Processing.
    // 사라짐 시간 설정하기.
    void LateUpdate()
    {
        // Nothing is shown or hidden until SetBattleListItem has stored an item.
        if (_battleData == null)
            return;

        if (_battleData.IsDisappear)
        {
            inputTime.gameObject.SetActive(true);
            staticTime.gameObject.SetActive(true);
            TimeSpan timeDisappear;

            // 사라짐 설정
            TimeSpan timeDiff = _battleData.DisappearDate - DB_Result.I.ServerTime;

            if (timeDiff.TotalSeconds > 0.0)
            {
                // Remaining seconds are rounded to the nearest whole second by adding 0.5 before
                // truncating: 3725.6 s becomes 3726 s and shows as 01:02:06.
                timeDisappear = TimeSpan.FromSeconds( ( int )( 0.5 + ( _battleData.DisappearDate - DB_Result.I.ServerTime ).TotalSeconds ) );
                // The hh specifier prints only the hours component, so a span of 1 day 2 hours
                // shows as 02.
                inputTime.text = String.Format( "{0:hh\\:mm\\:ss} " , timeDisappear );
            }
            else
            {
                // Once the disappear time has passed, a localized text replaces the countdown.
                inputTime.text = Localization.Get("ctrlBattleList_Item0");
            }
        }
        else
        {
            inputTime.gameObject.SetActive(false);
            staticTime.gameObject.SetActive(false);
        }
    }
    #endregion Disappear Processing.
    public IEnumerator SetBattleListItem(GameObject caller, string func, BattleListDataItem data, bool isSync = false)
    {
        _battleData = data;
        _caller = caller;
        _func = func;

        // dungeon leader card info
        CT_CardInfos.Row cardinfo = CT_CardInfos.I[data.LeaderCardID];
        // A row with a leader card gets its thumbnail and a red bar; without one, the bar is blue
        // and a state sprite is shown instead.
        if(cardinfo != null)
        {
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardinfo.IconThumbnail ));
            Material mat = GetBundleAsset<Material>( ePathT.CardPng , cardinfo.IconThumbnail );
            if( mat != null )
            {
                inputThumbnail.material = mat;
                inputThumbnail.mainTexture = mat.mainTexture;
            }
            // progressbar color
            progressColor.color = Color.red;
            input_DungeonState.gameObject.SetActive(false);
        }
        else
        {
            input_DungeonState.gameObject.SetActive(true);

            progressColor.color = Color.blue;
            // Only EXPLORE and REWARD choose a sprite; other states keep whatever sprite name was
            // already set.
            if(data.State == DungeonState.EXPLORE)
            {
                input_DungeonState.spriteName = "ExploreDice";
            }
            else if(data.State == DungeonState.REWARD)
            {
                input_DungeonState.spriteName = "RewardBox";
            }
        }

        // landmark info
        CT_LandmarkInfos.Row landMarkinfo = CT_LandmarkInfos.I[data.LandMarkID];
        if(landMarkinfo != null)
        {
            // The landmark atlas is loaded from its bundle before GetBundleAsset looks it up.
            yield return StartCoroutine(LoadBundle(ePathT.Atlas, landMarkinfo.Atlas ));

            UIAtlas atlas = GetBundleAsset<UIAtlas>(ePathT.Atlas, landMarkinfo.Atlas );
            if( atlas != null )
            {
                inputLandMark.atlas = atlas;
                inputLandMark.spriteName = landMarkinfo.LandmarkImage01;
            }

            // The dungeon name label is then placed right after the landmark name: with the
            // landmark label at x = -120 and 80 wide, the dungeon label moves to x = -40, and the
            // "/" prefix joins them as Landmark/Dungeon.
            input_LandMarkName.text = landMarkinfo.Name;

            // dungeon name
            input_DungeonName.gameObject.transform.localPosition = new Vector3( input_LandMarkName.transform.localPosition.x + input_LandMarkName.width , input_DungeonName.transform.localPosition.y , 0f );
        }

        // dungeon info
        CT_DungeonInfos.Row dungeoninfo = CT_DungeonInfos.I[data.DungeonID];
        if(dungeoninfo != null)
        {
            // 던전 이름과 몬스터 이름을 따로 입력받지 않음
            input_DungeonName.text = string.Format("/{0}", dungeoninfo.Name);
        }

        // dungeon progress
        string strState = string.Empty;
        // Any state other than these three leaves the status text empty.
        switch( data.State )
        {
            case DungeonState.EXPLORE:
                strState = Localization.Get( "PE0813" );
                break;

            case DungeonState.BATTLE:
                strState = Localization.Get( "PE0814" );
                break;

            case DungeonState.REWARD:
                strState = Localization.Get( "PE0816" );
                break;
        }
        input_DungeonStatus.text = strState;

        UIProgressBar hpProgressBar = inputProgressHP.GetComponent<UIProgressBar>();
        if (hpProgressBar != null)
        {
            // In battle the bar shows remaining monster HP, so 350 of 1000 gives 0.35 and "35%";
            // if either value is zero, the bar is shown full at 100%.
            if (data.State == DungeonState.BATTLE)
            {
                if (data.PVP_TotalMonsterHP == 0 || data.PVP_TotalMonsterMaxHP == 0)
                {
                    hpProgressBar.value = 1.0f;
                    inputHP.text = string.Format("{0}%", "100");
                }
                else
                {
                    float progress = (float)data.PVP_TotalMonsterHP / (float)data.PVP_TotalMonsterMaxHP;
                    hpProgressBar.value = progress;
                    inputHP.text = String.Format("{0}%", (int)(progress * 100f));
                }
            }
            else
            {
                // Outside battle the bar shows room progress, and the cast to int truncates, so
                // room 2 of 3 shows 66%.
                float progress = (float)data.RoomNo / (float)data.MaxRoomNo;
                hpProgressBar.value = progress;
                inputHP.text = String.Format("{0}%", (int)(progress * 100f));
            }
        }

        // With isSync set, the control is enabled at the end, after all assets have loaded.
        if (isSync)
            ControlEnable();
    }

    public void MsgClickItem()
    {
        // The click is forwarded only when both a caller and a message name are set.
        if (_caller != null && !string.IsNullOrEmpty(_func))
            _caller.SendMessage(_func, _battleData);
    }
}
