using UnityEngine;
using System.Collections;

/// <summary>
/// World-map landmark button: it is placed at its table grid position, sized to its sprite, and
/// greyed and locked while the player is below LimitLevel. Arena landmarks are never locked.
/// </summary>
public class ctrlAdventure_LandmarkItem : sslControlUnit
{
    [SerializeField] private UISprite background;
    [SerializeField] private UISprite sprBorder;
    [SerializeField] private GameObject subBox;
    [SerializeField] private GameObject sprLock;
    [SerializeField] private UILabel lblName;
    [SerializeField] private UILabel inputLv;
    [SerializeField] private GameObject posName;
    [SerializeField] private GameObject lastFlagRoot;
    [SerializeField] private string lastFlagEffectName;

    [SerializeField] private GameObject posHighDungeonIcon;
    [SerializeField] private string soulRaidEffectName = "LayerEffect_WorldMapFire";
    [SerializeField] private GameObject rootSoulRaidEffect;
    [SerializeField] private UISprite iconHouse;
    [SerializeField] private UISprite houseBg;

    [HideInInspector] public Dorvaria.Japan.CT_LandmarkInfos.Row _landMarkInfo;

    private GameObject InstFlagEffect;

    private GameObject _caller;
    private string _func = string.Empty;

    private SSL.OutpostStatus preState;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));

        posHighDungeonIcon.SetActive(false);
        sprLock.SetActive(false);
    }

    public override IEnumerator Release()
    {
        if (InstFlagEffect != null)
        {
            Object.Destroy(InstFlagEffect);
        }

        yield return StartCoroutine(base.Release());
    }

    public IEnumerator SetLandMark(GameObject caller, string func, Dorvaria.Japan.CT_LandmarkInfos.Row data)
    {
        _caller = caller;
        _func = func;
        _landMarkInfo = data;

        // Both the sprite and the colours below need uiBtn; without a UIButton on this object the
        // sprite is left unchanged.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, data.Atlas));
        UIAtlas atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, data.Atlas);

        UIButton uiBtn = gameObject.GetComponent<UIButton>();
        if (atlas != null && uiBtn != null)
        {
            background.atlas = atlas;
            // Guerrilla landmarks always use the fixed empty sprite instead of their table image.
            if (data.DungeonType == Table.Enumerations.DungeonType.Guerrilla)
            {
                background.spriteName = "Landmark_Empty_1";
                uiBtn.normalSprite = "Landmark_Empty_1";
                uiBtn.pressedSprite = "Landmark_Empty_1";
            }
            else
            {
                background.spriteName = data.LandmarkImage01;
                uiBtn.normalSprite = data.LandmarkImage01;
                uiBtn.pressedSprite = data.LandmarkImage01;
            }
            // MakePixelPerfect resizes the background to the sprite, and the click box below
            // copies that size, so the sprite must be set first.
            background.MakePixelPerfect();
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, lastFlagEffectName));
        GameObject lastFlagEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, lastFlagEffectName);
        if (lastFlagEffect != null)
        {
            InstFlagEffect = NGUITools.AddChild(lastFlagRoot, lastFlagEffect);
            if (InstFlagEffect != null)
            {
                ctrlRenderQueuePack rqPack = InstFlagEffect.GetComponent<ctrlRenderQueuePack>();
                if (rqPack != null)
                {
                    rqPack.SetWidget(sprBorder);
                }
                // The effect is created hidden; SetLastVistFlag turns it on.
                lastFlagRoot.SetActive(false);
            }
        }
        
        BoxCollider clickBox = this.GetComponent<BoxCollider>();
        if (clickBox != null)
        {
            clickBox.size = new Vector3(background.width, background.height, 1);
        }

        // The level gate here must stay the same as the one in MsgClicked and SetHighDungeonIcon,
        // or the visible lock and the click result will disagree.
        if (data.DungeonType != Table.Enumerations.DungeonType.Arena && Dorvaria.Japan.DB_Character.O.Level.Value < data.LimitLevel && uiBtn != null)
        {
            background.color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
            uiBtn.defaultColor = background.color;
            uiBtn.pressed = background.color;
            uiBtn.hover = background.color;
            sprLock.gameObject.SetActive(true);
        }
        else
        {

            // uiBtn is not null-checked in this branch, so a missing UIButton throws here for any
            // unlocked or Arena landmark.
            background.color = new Color(1f, 1f, 1f);
            uiBtn.defaultColor = background.color;
            sprLock.gameObject.SetActive(false);

        }

        Vector3 temp = subBox.transform.localPosition;
        // The subBox position read just above is overwritten here; only the item's own position is
        // used.
        temp = gameObject.transform.localPosition;
        temp.x = data.XGrid;
        // Grid Y grows downward while local Y grows upward, so it is negated: YGrid 120 becomes y
        // = -120.
        temp.y = data.YGrid * (-1); // 그리드가 반대로 되어 있음
        gameObject.transform.localPosition = temp;

        lblName.text = data.Name;
        // The border is 50 px wider than the name label. The sub box is put at its left edge and
        // the lock at its right edge, e.g. width 250 gives x = -125 and x = 125.
        sprBorder.width = lblName.width + 50;
        temp = subBox.transform.localPosition;
        // Integer division: an odd width such as 251 yields 125.
        temp.x = (sprBorder.width / 2) * (-1);
        subBox.transform.localPosition = temp;

        temp = sprLock.transform.localPosition;
        temp.x = (sprBorder.width / 2);
        sprLock.transform.localPosition = temp;
        
        temp = posName.transform.localPosition;
        // The name sits 35% of the background height above centre and the flag 70% below it, e.g.
        // height 100 gives name y = 35 and flag y = -70.
        temp.y = background.height / 2 * 0.7f;
        posName.transform.localPosition = temp;

        temp = lastFlagRoot.transform.localPosition;
        temp.y = background.height * 0.7f * (-1);
        lastFlagRoot.transform.localPosition = temp;

        // DisplayLimitLevel only changes the shown number; the real gate always uses LimitLevel.
        if (data.DisplayLimitLevel != 0)
            inputLv.text = string.Format("{0}", data.DisplayLimitLevel);
        else
            inputLv.text = string.Format("{0}", data.LimitLevel);

        if (data.DungeonType == Table.Enumerations.DungeonType.Guerrilla)
        {
            SetHighDungeonIcon(SSL.OutpostStatus.None, SSL.HouseID.None);
        }
        else
        {
            SetHighDungeonIcon(SSL.OutpostStatus.None, SSL.HouseID.None);
        }
    }

    /// <summary>
    /// Locked landmarks do not notify the caller. They play a sound and show a notice naming
    /// LimitLevel.
    /// </summary>
    public void MsgClicked()
    {
        if (_landMarkInfo.DungeonType == Table.Enumerations.DungeonType.Arena || _landMarkInfo.LimitLevel <= Dorvaria.Japan.DB_Character.O.Level.Value)
        {
            if (_caller != null && !string.IsNullOrEmpty(_func))
            {
                _caller.SendMessage(_func, this);
            }
        }
        else
        {
            sslProcess.I.Sound.Play_Sound(101);
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("ctrlAdventure_LandmarkItem0"),_landMarkInfo.LimitLevel) , Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Tina));
        }
    }
    
    public void AllTextureOff()
    {
        posName.gameObject.SetActive(false);
    }

    public void SetActivateLabelAndBG(bool enable)
    {
        if (null == posName)
        {
            return;
        }

        posName.SetActive(enable);
    }

    public void SetLastVistFlag(bool enable)
    {
        if (null == lastFlagRoot) return;
        lastFlagRoot.SetActive(enable);
    }

    /// <summary>
    /// None and Lock fall back to the level lock and hide the raid icon. Ing and Checking show the
    /// raid effect. End shows the sprite of the winning house.
    /// </summary>
    private void SetHighDungeonIcon(SSL.OutpostStatus state, SSL.HouseID house)
    {
        if (sprLock == null || posHighDungeonIcon == null || rootSoulRaidEffect == null
            || iconHouse == null || houseBg == null)
            return;

        switch (state)
        {
            case SSL.OutpostStatus.None:
            case SSL.OutpostStatus.Lock:
                if (_landMarkInfo.DungeonType != Table.Enumerations.DungeonType.Arena && Dorvaria.Japan.DB_Character.O.Level.Value < _landMarkInfo.LimitLevel)
                {
                    sprLock.SetActive(true);
                }
                else
                {
                    sprLock.SetActive(false);
                }
                posHighDungeonIcon.SetActive(false);
                break;

            case SSL.OutpostStatus.Ing:
            case SSL.OutpostStatus.Checking:
                rootSoulRaidEffect.SetActive(true);
                sprLock.gameObject.SetActive(false);
                iconHouse.gameObject.SetActive(false);
                houseBg.gameObject.SetActive(false);
                posHighDungeonIcon.SetActive(true);
                break;

            case SSL.OutpostStatus.End:
                rootSoulRaidEffect.SetActive(false);
                // The sprite name is built from the enum name, so the atlas needs one
                // "HouseImage_<name>" sprite for each HouseID that can arrive here.
                iconHouse.spriteName = "HouseImage_" + house.ToString();
                sprLock.gameObject.SetActive(false);
                iconHouse.gameObject.SetActive(true);
                houseBg.gameObject.SetActive(true);
                posHighDungeonIcon.SetActive(true);
                break;

            default:
                if (_landMarkInfo.DungeonType != Table.Enumerations.DungeonType.Arena && Dorvaria.Japan.DB_Character.O.Level.Value < _landMarkInfo.LimitLevel)
                {
                    sprLock.SetActive(true);
                }
                else
                {
                    sprLock.SetActive(false);
                }
                posHighDungeonIcon.SetActive(false);
                break;
        }
        preState = state;

        timer = Time.time + 1f;
    }

    private float timer = float.MinValue;
       
    /// <summary>
    /// Returns the house with the most raid points. Ties go to the lower-numbered house, since only
    /// a strictly greater value takes over: 5/5/3 gives Verus.
    /// </summary>
    private SSL.HouseID GetWinHouse(OutpostIngLogData _data)
    {
        SSL.HouseID win_house = SSL.HouseID.None;

        long record = _data.RaidPoint_1;

        win_house = SSL.HouseID.Verus;

        if (record < _data.RaidPoint_2)
        {
            record = _data.RaidPoint_2;
            win_house = SSL.HouseID.Chester;
        }
        if (record < _data.RaidPoint_3)
        {
            win_house = SSL.HouseID.Konrad;
        }

        return win_house;
    }

    private void NetSend_GetOutpostState()
    {
    }
}
