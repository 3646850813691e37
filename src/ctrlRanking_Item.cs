/*
 * Fills one row of a ranking list with a player's rank, nickname, fame, house and leader card
 * image, in three layouts: outpost ranking, arena ranking and arena match. Awake checks each
 * serialized reference and both sprite-name arrays before hiding the icons. The Set coroutines
 * then write the row, pausing until the card image bundle has loaded. SetSelected swaps the
 * background sprite, and MsgClickItem forwards a click to the caller stored by SetArenaMatch.
 */
using UnityEngine;
using System.Collections;
using Dorvaria;
using Dorvaria.Japan;
using Table;

public class ctrlRanking_Item : sslControlUnit
{
	/// <summary>
	/// The order matches the first three entries of eRankingBGImageType, so a display rank r from 1
	/// to 3 indexes both medalIconNames and bgImageNames at r - 1.
	/// </summary>
	enum eRankingMedalType
	{
        RMT_Gold,
        RMT_Silver,
        RMT_Bronze,
        Max
	}

    /// <summary>
    /// Values index bgImageNames. Awake requires at least Max (5) names, so Normal (3) and Selected
    /// (4) are in range whenever that check passes.
    /// </summary>
    enum eRankingBGImageType
	{
        BGIT_Gold,
        BGIT_Silver,
        BGIT_Bornze,
        BGIT_Normal,
        BGIT_Selected,
        Max
	}

	[SerializeField]
	private GameObject background;
	[SerializeField]
	private UISprite inputFlag;
	[SerializeField]
	private UISprite inputIcon_House;
	[SerializeField]
	private UISprite inputIcon_Medal;
	[SerializeField]
	private UILabel inputLose;
	[SerializeField]
	private UILabel inputNick;
	[SerializeField]
	private UILabel inpuRank;
	[SerializeField]
	private UILabel inputScroe;
	[SerializeField]
	private UILabel inputWin;
	[SerializeField]
	private GameObject lblLose;
	[SerializeField]
	private GameObject lblWin;
	[SerializeField]
    private UITexture inputTexRanker = null;
    [SerializeField]
    private string[] bgImageNames;
	[SerializeField]
	private string[] medalIconNames;
	
    /// <summary>
    /// Set only by SetArenaMatch. MsgClickItem does nothing while either one is unset.
    /// </summary>
    private GameObject _caller = null;
	private string _func = string.Empty;
	
	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		// The house icon is pointed at the shared icon atlas before the base restore runs. If no
		// atlas is returned, the sprite keeps its current atlas.
		UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS );
		if( iconAtlas != null )
		{
			inputIcon_House.atlas = iconAtlas;
		}
		yield return StartCoroutine( base.Restore(SetFunction) );
	}


	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}

	protected override void Awake()
    {		
		base.Awake();
		// Each reference must be assigned, and the name arrays must be long enough for the enum
		// indexes used below. On failure only an error is logged, and the icons and nickname are
		// left as they are.
		if( background != null && inputFlag != null && inputIcon_House != null && inputIcon_Medal != null && inputLose != null && inputNick != null && inpuRank != null && inputScroe != null && inputWin != null && lblLose != null && lblWin != null && inputTexRanker != null && bgImageNames != null && bgImageNames.Length >= (int)eRankingBGImageType.Max && medalIconNames != null && medalIconNames.Length >= (int)eRankingMedalType.Max )
		{
            inputIcon_House.gameObject.SetActive( false ); 
            inputIcon_Medal.gameObject.SetActive( false ); 
            inputNick.text = string.Empty;
		}
		else
		{
			Debug.LogError( "ctrlRanking_Item in not Valid" );
		}
    }

    public IEnumerator SetOutPostRank(GameObject caller, string func, OutpostRankData data, int viewRanker)
    {
		UISprite sprback = background.GetComponent<UISprite>();		
		if ( null == sprback )
			yield break;

		// Display ranks 1 to 3 get a medal and the matching background: viewRanker 2 uses
		// medalIconNames[1] and bgImageNames[1]. Zero, negative values and ranks above 3 get the
		// Normal background and no medal.
		if( 1 <= viewRanker && (int)eRankingMedalType.Max >= viewRanker )
		{
			inputIcon_Medal.gameObject.SetActive( true );
			inputIcon_Medal.spriteName = medalIconNames[viewRanker - 1];
			sprback.spriteName = bgImageNames[viewRanker - 1];
		}
		else
		{
			sprback.spriteName = bgImageNames[(int)eRankingBGImageType.BGIT_Normal];
			inputIcon_Medal.gameObject.SetActive( false );
		}

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.LeaderCardID];
		if(null!=cardInfo){
			// Waits for the card image bundle before reading the material. If the card row or the
			// material is missing, the texture from an earlier fill stays.
			yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardInfo.CutImage ) );
			Material mat = GetBundleAsset<Material>( SSL.ePathT.CardPng, cardInfo.CutImage );
			if( null != mat )
			{
				inputTexRanker.material = mat;
				inputTexRanker.mainTexture = mat.mainTexture;
			}
		}

		CT_HouseInfos.Row houseInfo = CT_HouseInfos.I[data.HouseID];
		if( null != houseInfo )
		{
			inputFlag.spriteName = houseInfo.SkillCut;
			inputIcon_House.spriteName = houseInfo.HouseIcon;			
            inputIcon_House.gameObject.SetActive( true ); 
		}

        // A rank of 0 shows the localized text as it is, without formatting a number into it.
        if ( 0 != data.Rank )
			inpuRank.text = string.Format( Localization.Get("ctrlRanking_Item0"), data.Rank );
		else
			inpuRank.text = Localization.Get("ctrlRanking_Item0");
        // Outpost rows carry no win/loss record, so both counts and their captions are hidden.
        inputLose.text =  string.Format( "-" );
        inputLose.gameObject.SetActive( false );
        // The whole nickname is printed; then the long vowel mark is swapped for a vertical
        // stroke glyph.
        inputNick.text = string.Format( "{0:N0}", data.NickName ).Replace( 'ー', '丨' );
        inputScroe.text = string.Format( "{0:N0}", data.Fame);
        inputWin.text = string.Format( "-"  );
        inputWin.gameObject.SetActive( false );
        lblLose.SetActive( false );
        lblWin.SetActive( false );
    }

	public IEnumerator SetArenaRank(GameObject caller, string func, ArenaRankData data, int viewRanker)
    {
        UISprite sprback = background.GetComponent<UISprite>();
        if ( null == sprback )
            yield break;

		// The medal is shown first and hidden again in the else branch for ranks outside 1 to 3.
		inputIcon_Medal.gameObject.SetActive( true ); 
		if( 1 <= viewRanker && (int)eRankingMedalType.Max >= viewRanker )
		{
			inputIcon_Medal.gameObject.SetActive( true );
			sprback.spriteName = bgImageNames[viewRanker - 1];
			// Same result as medalIconNames[viewRanker - 1]: rank 1 gives gold and 2 gives silver.
			// Rank 3, the only other value that reaches here, falls to the default bronze.
			switch( viewRanker )
			{
			case (int)eRankingMedalType.RMT_Gold+1:
				inputIcon_Medal.spriteName = medalIconNames[(int)eRankingMedalType.RMT_Gold];
				break;
			case (int)eRankingMedalType.RMT_Silver+1:
				inputIcon_Medal.spriteName = medalIconNames[(int)eRankingMedalType.RMT_Silver];
				break;
			default:
				inputIcon_Medal.spriteName = medalIconNames[(int)eRankingMedalType.RMT_Bronze];
				break;
			}
		}
		else
		{
			sprback.spriteName = bgImageNames[(int)eRankingBGImageType.BGIT_Normal];
			inputIcon_Medal.gameObject.SetActive( false );
		}

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.LeaderCardID];
		if(null!=cardInfo){
			yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardInfo.CutImage ) );
			Material mat = GetBundleAsset<Material>( SSL.ePathT.CardPng, cardInfo.CutImage );
			if( null != mat )
			{
				inputTexRanker.material = mat;
				inputTexRanker.mainTexture = mat.mainTexture;
			}
		}

		CT_HouseInfos.Row houseInfo = CT_HouseInfos.I[data.HouseID];
		if( null != houseInfo )
		{
			inputFlag.spriteName = houseInfo.SkillCut;
			inputIcon_House.spriteName = houseInfo.HouseIcon;			
            inputIcon_House.gameObject.SetActive( true ); 
		}

		// The win and loss labels are filled, but their visibility and that of their captions is
		// not changed here. They stay as the prefab or an earlier SetOutPostRank left them.
		inputLose.text = string.Format("{0:N0}", data.Lose );
        inputNick.text = string.Format( "{0:N0}", data.NickName ).Replace( 'ー', '丨' );
		inpuRank.text = string.Format( Localization.Get("ctrlRanking_Item1"), data.Rank );
		inputScroe.text = string.Format("{0:N0}", data.Fame);
		inputWin.text = string.Format("{0:N0}", data.Win );
    }

	public IEnumerator SetArenaMatch(GameObject caller, string func, ArenaRankData data)
    {
		// Stored so MsgClickItem can report clicks on match rows back to the caller.
		_caller = caller;
		_func	= func;

        UISprite sprback = background.GetComponent<UISprite>();
		// Match rows use the Normal background and, unlike the ranking layouts, leave the flag
		// sprite unchanged.
		if( null != sprback )
			sprback.spriteName = bgImageNames[(int)eRankingBGImageType.BGIT_Normal];

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.LeaderCardID];
		if(null!=cardInfo){
			yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardInfo.CutImage ) );
			Material mat = GetBundleAsset<Material>( SSL.ePathT.CardPng, cardInfo.CutImage );
			if( null != mat )
			{
				inputTexRanker.material = mat;
				inputTexRanker.mainTexture = mat.mainTexture;
			}
		}

		CT_HouseInfos.Row houseInfo = CT_HouseInfos.I[data.HouseID];
		if( null != houseInfo )
		{
			inputIcon_House.spriteName = houseInfo.HouseIcon;			
            inputIcon_House.gameObject.SetActive( true ); 
		}

        inputIcon_Medal.gameObject.SetActive( false );

		inputLose.text = string.Format("{0:N0}", data.Lose );
        inputNick.text = string.Format( "{0:N0}", data.NickName ).Replace( 'ー', '丨' );
		// An unranked opponent (Rank 0) shows "- " in place of the number.
		inpuRank.text = string.Format( Localization.Get("ctrlRanking_Item2"), data.Rank != 0 ? data.Rank.ToString() : "- " );
		inputScroe.text = string.Format("{0:N0}", data.Fame);
		inputWin.text = string.Format("{0:N0}", data.Win );
	}
		
	public void SetSelected( bool bSelected )
	{
        UISprite sprback = background.GetComponent<UISprite>();
        if ( null == sprback )
			return;

		if( bSelected )
		{
			// Deselecting resets to the Normal background even on a top-three row, so the medal
			// background is not restored.
			sprback.spriteName = bgImageNames[(int)eRankingBGImageType.BGIT_Selected];
			// Tint of (0, 125/255, 1): blue. Deselecting restores the sprite and clears this tint.
			Color color = new Color(0, 125 / 255.0f, 1, 1);
			sprback.color = color;
		}
		else
		{
			sprback.spriteName = bgImageNames[(int)eRankingBGImageType.BGIT_Normal];
			sprback.color = Color.white;
		}
	}

	public void MsgClickItem()
	{
		if( null == _caller || string.IsNullOrEmpty( _func ) )
			return;
		// SendMessage calls the method named _func on the caller's components and passes this
		// row's GameObject, so the handler can tell which row was clicked.
		_caller.SendMessage( _func, this.gameObject );
	}
}
