/*
 * Loads one thumbnail image from a local PNG file into a reusable texture, then sets the holy
 * mark, the type mark, the star display and an optional event mark from a card row. Restore must
 * run before ThumbnailSetting, which returns at once until Restore has set isRestore. Awake
 * creates the single texture that each load overwrites, and OnDestroy destroys it.
 */
using UnityEngine;
using System.Collections;

public class ctrlRTThumbnail_Tool : sslControlUnit {

	/// <summary>
	/// Indexed by ItemType cast to int, so the position of each entry decides which ItemType value
	/// it serves.
	/// </summary>
	private static string[] CardTypeSpriteName =
	{
		"CardType_None",    // ItemType.None
		"CardType_Main",    // ItemType.Main
		"CardType_Support", // ItemType.Support
		"CardType_ArtiEle", // ItemType.Elemental
		"CardType_ArtiEle", // ItemType.Artifact
		"CardType_Material", // ItemType.SkillMaterial
		"CardType_Material",  // ItemType.Material
		"CardType_Main",	// ItemType.CampaignMain
	};


	[SerializeField]
	private UITexture			_textureThumbnail;

	[SerializeField]
	private UISprite			_markHoly;

	[SerializeField]
	private UISprite			_markCardType;

	[SerializeField]
	private GameObject			_bigStar;

	[SerializeField]
	private GameObject[]		_arraySprSmallStar;

	[SerializeField]
	private GameObject			_markEro;

	private bool isValid;

	private bool isRestore;

	private WWW wwwLoader;

	private Texture2D texture;

	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		isRestore = true;
		yield return StartCoroutine ( base.Restore( SetFunction ) );
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine ( base.Release() );
	}

	public UITexture CardTextureImage
	{
		get
		{
			return _textureThumbnail;
		}
		set
		{
			_textureThumbnail = value;
		}
	}

	void Awake()
	{
		isValid = true;

		// MEMO : ゲームスタート時に作成し、Getする度に中身を上書きすれば、毎回Newする必要が無い 

		texture = new Texture2D( 2048, 2048, TextureFormat.RGBA32, false );
		texture.anisoLevel = 9;
		texture.filterMode = FilterMode.Trilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();
	}


	public void DataReset()
	{

	}

	// eroEvent MEMO : エロイベントのカードを判定する為の条件 

	public IEnumerator ThumbnailSetting( Dorvaria.Japan.CT_CardInfos.Row cardInfoR, sslCardMaker.CardShotType currentCardType, string cardPath, bool eroEvent = false )
	{
		// Leaves the thumbnail unchanged when the object is not ready, Restore was never called,
		// the row is null or the path is empty.
		if( isValid == false || isRestore == false || cardInfoR == null || string.IsNullOrEmpty( cardPath ) == true )
		{
			yield break;
		}

		DataReset();

		Dorvaria.Japan.CT_HolyInfos.Row holyR = Dorvaria.Japan.CT_HolyInfos.I[ ( int )cardInfoR.HolyID ];

		_markHoly.spriteName = holyR.HolyCard;
		_markCardType.spriteName = CardTypeSpriteName[ ( int )cardInfoR.ItemType ];

		// Battle_Thumbnail uses BattleThumbnail; every other shot type uses IconThumbnail.
		string imageName = currentCardType != sslCardMaker.CardShotType.Battle_Thumbnail ? cardInfoR.IconThumbnail : cardInfoR.BattleThumbnail;	//  修正 : cardInfoR.Normalは、カードだけでなくサムネイルタイプでも処理してしまう為

		// The folder path must already end with a separator, because the image name and ".png" are
		// appended directly after it.
		cardPath = string.Format( "file://{0}{1}.png", cardPath, imageName );

		string resourcePath = cardPath.Replace( "\\", "/" );

		wwwLoader = new WWW( resourcePath );
		yield return wwwLoader;

		// A failed load leaves the previous texture on screen, but the stars and the event mark
		// are still updated from this row.
		if( string.IsNullOrEmpty( wwwLoader.error ) == true )
		{
			wwwLoader.LoadImageIntoTexture( texture );
			_textureThumbnail.mainTexture = texture;
		}

		wwwLoader.Dispose();
		wwwLoader = null;

		//-----------------------------------------------------------------

		_bigStar.SetActive( false );
		
		foreach( GameObject starObj in _arraySprSmallStar )
		{
			starObj.SetActive( false );
		}

		// From grade 5 up, the big star is shown together with small stars at indices 1 to
		// Grade-5, so Grade 6 lights only index 1. Below grade 5, small stars at indices 0 to
		// Grade-1 are lit, so Grade 3 lights 0, 1 and 2.
		if( cardInfoR.Grade >= 5 ) 
		{
			_bigStar.SetActive( true );
			for( int i = 1; i <= ( cardInfoR.Grade - 5 ); i ++ )
			{
				_arraySprSmallStar[ i ].SetActive( true );
			}
		}
		else
		{
			for( int i = 0; i < cardInfoR.Grade; i ++ )
			{
				_arraySprSmallStar[ i ].SetActive( true );
			}
		}
		// When no mark object is assigned, this step is skipped. Otherwise the mark is shown only
		// when eroEvent is true and at least one of the three event IDs is nonzero, and it is
		// hidden in every other case.
		if( _markEro != null )
		{
			if( eroEvent == true )
			{
				if( ( cardInfoR.GetEventID != 0 )
				   || ( cardInfoR.MaxLvEventID != 0 )
				   || ( cardInfoR.MaxRankEventID != 0 ) )
				{
					_markEro.SetActive( true );
				}
				else
				{
					_markEro.SetActive( false );
				}
			}
			else
			{
				_markEro.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Destroys the texture created in Awake, because it is not freed along with the component.
	/// </summary>
	void OnDestroy()
	{
		if( texture != null )
		{
			Destroy( texture );
		}
		texture = null;

		DataReset();
	}
}
