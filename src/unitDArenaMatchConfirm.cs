/*
 * Asks the player to confirm an arena match. The message shows whether entry uses a free ticket or
 * costs the deck leader's cost, and the dialog runs the stored OK or cancel action before hiding.
 * The NPC portrait loads in the background with a quick scale-in.
 */
using System.Collections;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

public class unitDArenaMatchConfirm : sslDialogUnit {
    #region [field]
    [SerializeField]
    private UILabel lblConfirmContents = null;
    [SerializeField]
    private UITexture textureNPC = null;
    [SerializeField]
    string NpcName = string.Empty;		// 대화 NPC 이름

    /// <summary>
    /// Awake sets this when either the label or the NPC texture is assigned; Setting writes the
    /// text only when it is set.
    /// </summary>
    bool isValid = false;

    #endregion /field

    #region [Override Unity]
    System.Action _OkAction = null;
    System.Action _CancleAction = null;

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Initialize does not wait for this, so it completes before the NPC portrait has loaded.
        StartCoroutine(InitializeAsync());
        AndroidManager.I.SetBackButtonAction(MsgClickClose);

        yield return null;


    }

    public override IEnumerator Shutdown()
    {
        AndroidManager.I.RemoveBackButtonAction();
        return base.Shutdown();
    }


    protected override void Awake()
    {
        base.Awake();

        if (lblConfirmContents != null || textureNPC != null )
        {
            isValid = true;
        }
        else
        {
            Debug.LogError("unitDArenaMatchConfirm in not Valid");
        }
    }


    #endregion /[Override Unity]

    #region [Functions]
    private IEnumerator InitializeAsync()
    {
        if(textureNPC != null && !string.IsNullOrEmpty(NpcName))
        {
            yield return StartCoroutine(LoadBundle(ePathT.Tex2DNpc, NpcName));

            Material matNpc = GetBundleAsset<Material>(ePathT.Tex2DNpc, NpcName) as Material;
            if (null != matNpc)
            {
                // Tween Scale
                TweenScale TScale = this.textureNPC.gameObject.AddComponent<TweenScale>();
                TScale.enabled = true;
                TScale.duration = 0.1f;
                TScale.from = Vector3.zero;
                TScale.to = Vector3.one;
                TScale.ResetToBeginning();

                this.textureNPC.material = matNpc;
                this.textureNPC.mainTexture = matNpc.mainTexture;
            }
        }

        yield return null;
    }

    #region [Public Functions]

    public void Setting( System.Action OkAction, System.Action CancleAction)
    {
        _OkAction = OkAction;
        _CancleAction = CancleAction;
                
        if(isValid)
        {       
            DB_ArenaDungeon.Row _ArenaDungeonInfo = DB_ArenaDungeon.O;
            DB_ArenaRank.Row _ArenaMyRankInfo = DB_ArenaMyRank.O;

            // With no rank row the streak counts as 0, so the message shows 1.
            int winCombo = 0;
            if(_ArenaMyRankInfo != null)
            {
                winCombo = (int)_ArenaMyRankInfo.Attribute.WinComboCount;
            }

            // Remaining free entries are FreeTicketCount minus TicketCount. With 3 free and 1
            // used, 2 remain and the free message shows that number; at 0 or below, the paid
            // message shows the cost from RO_Deck.GetLeader(0).
            if(0 < _ArenaDungeonInfo.FreeTicketCount - _ArenaDungeonInfo.TicketCount)
            {
                // 무료 입장
                lblConfirmContents.text = string.Format(Localization.Get("unitDArenaMatchConfirm0"), winCombo + 1, _ArenaDungeonInfo.FreeTicketCount - _ArenaDungeonInfo.TicketCount);
            }
            else
            {
                lblConfirmContents.text = string.Format(Localization.Get("unitDArenaMatchConfirm1"), winCombo + 1, RO_Deck.GetLeader(0).Attribute.Cost);
            }
        }
    }

    #endregion


    #endregion /[Functions]

    #region [Message]
    /// <summary>
    /// Each button plays sound 103, runs its action if one is set, then hides.
    /// </summary>
    public void MsgClickCancel()
    {
        sslProcess.I.Sound.Play_Sound(103);
        if (_CancleAction != null)
        {
            _CancleAction();
        }

        this.Hide();        
    }

    /// <summary>
    /// The back button and the close button follow the same path as cancel and run the cancel
    /// action.
    /// </summary>
    public void MsgClickClose()
    {
        sslProcess.I.Sound.Play_Sound(103);
        if (_CancleAction != null)
        {
            _CancleAction();
        }

        this.Hide();
    }

    /// <summary>
    /// Only confirm runs the OK action.
    /// </summary>
    public void MsgClickConfirm()
    {
        sslProcess.I.Sound.Play_Sound(103);
        if(_OkAction != null)
        {
            _OkAction();
        }

        this.Hide();        
    }


    #endregion /[Message]
}
