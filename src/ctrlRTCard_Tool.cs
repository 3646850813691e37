/*
 * Loads one card image from a local PNG file into a reusable texture, then sets the card's frame,
 * value frame, stars, holy mark, type mark and three skill icons from table rows. Restore must run
 * before CardSetting, because CardSetting returns at once until Restore has set isRestore. Awake
 * creates the single 2048x2048 texture that every load overwrites, and OnDestroy destroys it.
 * CardSetting is a coroutine: it suspends only while the file loads, and after that it sets every
 * sprite in one go from lookups in the CT_* tables.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using static Table.Enumerations;

public class ctrlRTCard_Tool : sslControlUnit {

	/// <summary>
	/// Looked up by casting ItemType to int, so entry n serves the ItemType whose integer value is
	/// n; only values 0 to 7 have an entry, and reordering the array changes which mark each type
	/// shows.
	/// </summary>
	private static string[] CardTypeSpriteName =
	{
		"CardType_None",    									// ItemType.None
		"CardType_Main",    									// ItemType.Main
		"CardType_Support",										// ItemType.Support
		"CardType_ArtiEle",	 									// ItemType.Elemental
		"CardType_ArtiEle",										// ItemType.Artifact
		"CardType_Material",									// ItemType.SkillMaterial
		"CardType_Material",									// ItemType.Material
		"CardType_Main",										// ItemType.CampaignMain
	};

	[SerializeField]
	private UITexture			_cardTextureImage;

	[SerializeField]
	private UISprite			_cardFrame;

	[SerializeField]
	private UISprite			_cardValueFrame;

	[SerializeField]
	private string				_defaultSkillIconName = string.Empty;

	[SerializeField]
	private UISprite			_sprSkill_1;

	[SerializeField]
	private UISprite			_sprSkill_2;

	[SerializeField]
	private UISprite			_sprSkill_3;

	[SerializeField]
	private GameObject[] _arrayStarObj;

	[SerializeField]
	private UISprite			_markHoly;

	[SerializeField]
	private UISprite			_markCardType;

	private static string FrameNameGold					= "CardFrame_Gold";
	private static string FrameNameSilver				= "CardFrame_Silver";
	private static string FrameNameBronze				= "CardFrame_Bronze";

	private static string ValueFrameNameGold			= "ValueFrame_Gold";
	private static string ValueFrameNameSilver			= "ValueFrame_Silver";
	private static string ValueFrameNameBronze			= "ValueFrame_Bronze";
	private static string ValueFrameNameViolet			= "ValueFrame_Violet";
	private static string FrameNameViolet				= "CardFrame_Violet";
	// MEMO : レアリティのみが変化する共通値 

	private bool isValid;

	/// <summary>
	/// Stays false until Restore runs, and while it is false CardSetting does nothing.
	/// </summary>
	private bool isRestore;

	private WWW wwwLoader;

	/// <summary>
	/// Shared target for every image load: each CardSetting overwrites its contents instead of
	/// allocating a new texture, so the UITexture always shows the most recent successful load.
	/// </summary>
	private Texture2D texture;

	/// <summary>
	/// The flag is set before the base restore starts, so CardSetting is enabled as soon as this
	/// coroutine begins, not only after the base work finishes.
	/// </summary>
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
			return _cardTextureImage;
		}
		set
		{
			_cardTextureImage = value;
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

	public IEnumerator CardSetting( CT_CardInfos.Row cardInfoR, sslCardMaker.CardShotType currentCardType, string cardPath, bool eroEvent = false )
	{
		// Leaves every sprite and texture as it was when Awake has not run, Restore was never
		// called, the row is null or the folder path is empty.
		if( isValid == false || isRestore == false || cardInfoR == null || string.IsNullOrEmpty( cardPath ) == true )
		{
			yield break;
		}

		DataReset();

		// The holy table is indexed by the card's HolyID cast to int, and its HolyCard value is
		// used directly as the sprite name.
		CT_HolyInfos.Row holyR = CT_HolyInfos.I[ ( int )cardInfoR.HolyID ];

		_markHoly.spriteName = holyR.HolyCard;
		_markCardType.spriteName = CardTypeSpriteName[ ( int )cardInfoR.ItemType ];

		// Only Normal_Card uses NormalImage; every other shot type, Big_Card included, uses
		// BigImage.
		string imageName = currentCardType != sslCardMaker.CardShotType.Normal_Card ? cardInfoR.BigImage : cardInfoR.NormalImage;	// 修正: NormalCard, BigCard以外でも使用する為の対策

		cardPath = string.Format( "file://{0}{1}.png", cardPath, imageName );

		string resourcePath = cardPath.Replace( "\\", "/" );

		wwwLoader = new WWW( resourcePath );
		// Yielding the WWW object suspends this coroutine until the file read finishes or fails.
		yield return wwwLoader;

		// On an error the texture is not touched and the UITexture keeps its previous image, but
		// the frames, stars and icons below are still set from this card's row.
		if( string.IsNullOrEmpty( wwwLoader.error ) == true )
		{
			wwwLoader.LoadImageIntoTexture( texture );
			_cardTextureImage.mainTexture = texture;
		}

		// The request is disposed after every load, whether it succeeded or failed, and the field
		// is cleared so no finished request stays referenced.
		wwwLoader.Dispose();
		wwwLoader = null;

		//-----------------------------------------------------------------

		switch( cardInfoR.Grade.Value )
		{
			// Grade 1 or 2 gives bronze, 3 or 4 silver, 5 gold and 6 violet; any other grade
			// leaves both frame sprites as they were from the previous card.
			case 1 :
			case 2 :
				_cardFrame.spriteName = FrameNameBronze;
				_cardValueFrame.spriteName = ValueFrameNameBronze;
				break;
			case 3 :
			case 4 :
				_cardFrame.spriteName = FrameNameSilver;
				_cardValueFrame.spriteName = ValueFrameNameSilver;
				break;
			case 5 :
				_cardFrame.spriteName = FrameNameGold;
				_cardValueFrame.spriteName = ValueFrameNameGold;
				break;
			case 6 :
				_cardFrame.spriteName = FrameNameViolet;
				_cardValueFrame.spriteName = ValueFrameNameViolet;
				break;
		}

		// ★アイテムタイプ、レアリティのSprite設定 
		if( cardInfoR.ItemType == ItemType.Artifact ||
			cardInfoR.ItemType == ItemType.Elemental )
		{
			// Artifact and Elemental cards hide the value frame. All other types show it and apply
			// the same grade-to-colour mapping to it again.
			_cardValueFrame.gameObject.SetActive( false );
		}
		else
		{
			_cardValueFrame.gameObject.SetActive( true );
			switch( cardInfoR.Grade.Value )
			{
			case 1 :
				_cardValueFrame.spriteName = ValueFrameNameBronze;
				break;
			case 2 :
				_cardValueFrame.spriteName = ValueFrameNameBronze;
				break;
			case 3 :
				_cardValueFrame.spriteName = ValueFrameNameSilver;
				break;
			case 4 :
				_cardValueFrame.spriteName = ValueFrameNameSilver;
				break;
			case 5 :
				_cardValueFrame.spriteName = ValueFrameNameGold;
				break;
			case 6 :
				_cardValueFrame.spriteName = ValueFrameNameViolet;
				break;
			}
		}
		// ★アイテムタイプ、レアリティのうち、星 
		foreach( GameObject starObj in _arrayStarObj )
		{
			// Every star is switched off first, so a lower-grade card drawn after a higher one
			// does not keep the extra stars lit.
			starObj.SetActive( false );
		}

		// Stars are lit from index 0 upward, one per grade point: Grade 3 lights indices 0, 1 and
		// 2. The grade therefore cannot exceed the length of _arrayStarObj.
		for( int i = 0; i < cardInfoR.Grade; i ++ )
		{
			_arrayStarObj[ i ].SetActive( true );
		}

		// ★カードうらのスキルアイコン 
		_sprSkill_1.spriteName = _defaultSkillIconName;
		// All three icons are reset to the default before the type switch, so a slot whose skill
		// ID is 0, or whose type has no case below, shows the default icon.
		_sprSkill_2.spriteName = _defaultSkillIconName;
		_sprSkill_3.spriteName = _defaultSkillIconName;
		
		// メイン・サポート効果 
		switch( cardInfoR.ItemType )
		{
			// None and Material have no skills, and any ItemType without a case here also keeps
			// the three default icons.
			case ItemType.None :
			case ItemType.Material :
				break;
			case ItemType.Main :
			case ItemType.Support :
				// Each nonzero skill ID is treated as a SkillGroupID and resolved in four steps:
				// skill list row, then SkillInfos by its SkillID, then SkillEffectInfos by
				// SkillEffectID, then the SkillIcon. Slot 1 takes the general skill, slot 2 the
				// link skill and slot 3 the hidden skill.
				if( cardInfoR.GeneralSkillID != 0 )
				{
					CT_SkillListInfos.Row skillListR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfoR.GeneralSkillID );
					
					CT_SkillInfos.Row activeSkillR = CT_SkillInfos.I[ ( long )skillListR.SkillID ];
					// Only the SkillInfos row is checked for null; if it is missing, the slot
					// keeps the default icon.
					if( activeSkillR != null )
					{
						CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[ ( long )activeSkillR.SkillEffectID ];
						_sprSkill_1.spriteName = skillEffectInfo.SkillIcon;
					}
				}
				if( cardInfoR.LinkSkillID != 0 )
				{
					CT_SkillListInfos.Row skillListR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfoR.LinkSkillID );
					
					CT_SkillInfos.Row linkSkillR = CT_SkillInfos.I[ ( long )skillListR.SkillID ];
					if( linkSkillR != null )
					{
						CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[ ( long )linkSkillR.SkillEffectID ];
						_sprSkill_2.spriteName = skillEffectInfo.SkillIcon;
					}
				}
				if( cardInfoR.HiddenSkillID != 0 )
				{
					CT_SkillListInfos.Row skillListR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfoR.HiddenSkillID );
					
					CT_SkillInfos.Row hiddenSkillR = CT_SkillInfos.I[ ( long )skillListR.SkillID ];
					if( hiddenSkillR != null )
					{
						CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[ ( long )hiddenSkillR.SkillEffectID ];
						_sprSkill_3.spriteName = skillEffectInfo.SkillIcon;
					}
				}
				break;
			case ItemType.Elemental :
				{
					// 自由枠スキル 

					if( cardInfoR.GeneralSkillID != 0 )
					{
						// For Elemental cards the skill list row's SkillID is matched against
						// ElementalSkillID, and that row's Image fills slot 1 only.
						CT_ElementalSkillInfos.Row elementalSkillInfo = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>( "ElementalSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfoR.GeneralSkillID ).SkillID );
						if( elementalSkillInfo != null )
						{
							_sprSkill_1.spriteName = elementalSkillInfo.Image;
						}
					}
				}
				break;
			case ItemType.Artifact :
				{
					// 自由枠スキル 

					if( cardInfoR.GeneralSkillID != 0 )
					{
						// Artifact cards follow the same pattern as Elemental cards, but look the
						// SkillID up as ArtifactSkillID in the artifact skill table.
						CT_ArtifactSkillInfos.Row artifactSkillInfo = CT_ArtifactSkillInfos.I.Find<CT_ArtifactSkillInfos.Row>( "ArtifactSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfoR.GeneralSkillID ).SkillID );
						if( artifactSkillInfo != null )
						{
							_sprSkill_1.spriteName = artifactSkillInfo.Image;
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// The texture was created with new in Awake, so it has to be destroyed here explicitly to free
	/// it when the card object goes away.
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
