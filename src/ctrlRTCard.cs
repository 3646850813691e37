using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one card or enemy on a panel. Restore() must run before CardSetting or MonsterCardSetting,
/// which otherwise log an error and stop; isValid is set only when every referenced widget is
/// assigned in the inspector.
/// </summary>
public class ctrlRTCard : sslControlUnit
{
	public UILabel			Card_Title;							// 제목
	public UILabel			Card_Name;							// 이름
	public ctrlNumber		Card_Level;							// 레벨
	public ctrlNumber		Card_Cost;							// 코스트(크리스탈 or 방어)
	public ctrlNumber		Card_HP;							// 체력
	public ctrlNumber		Card_ATK;							// 공격력

	public UITexture		CardSprite_Main;					// 카드 메인 이미지

	public UISprite			flagSeason;							// 시즌판별 플레그 
	public UISprite			sprRank;							// 랭크

	// private
	private bool			isValid = false;					// 로컬 스크립트를 관리할 에셋들이 채워졌는지.

	private bool			isRestore = false;					// 부가 정보들이 초기화 됬는지.

	/// <summary>
	/// Every bundle loaded or still loading for the current card is pushed here, so DataReset can
	/// drop them all before the next card or on destroy.
	/// </summary>
	protected System.Collections.Generic.Stack<sslResourceManager.BundleStack> cardStack =		// 리소스를 사용할("로딩"했거나 "로딩중") 경우 이를 드랍하기 위한 Stack (초기화)
		new System.Collections.Generic.Stack<sslResourceManager.BundleStack>();
	// ========================================================================== //

	//================================//
	// 추상 함수 구현

	// 초기화
	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		// 인자 타입 설정
		Card_Level.Init(	sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true ) );
		// Each number widget gets the shared number atlas; the four calls must stay ahead of
		// isRestore being set.
		Card_Cost.Init(		sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true ) );
		Card_HP.Init(		sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true ) );
		Card_ATK.Init(		sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true ) );

		isRestore = true;
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}
	
	// 메모리 해제
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}
	// ========================================================================== //
	// 에디터

	// Unity Awake Event
	protected override void Awake()
	{
		base.Awake();

		// 참조 에셋 확인
		if( Card_Title != null
		 && Card_Name != null
		 && Card_Level != null
		 && Card_Cost != null
		 && Card_HP != null
		 && Card_ATK != null
		 && CardSprite_Main != null
		 && flagSeason != null
		 && sprRank != null )
		{
			isValid = true;
		}
		else Debug.LogError( "ctrlRTCard in not Valid" );
	}
	// ========================================================================== //

	//================================//
	// Resource Control.

	// Data Reset
	// 이전 데이터를 초기화 한다.
	public void		DataReset()
	{
		// Drops the previous card's bundles; calling it with nothing loaded is expected, since
		// OnDestroy calls it too.
		sslProcess.I.Resources.DropStack( cardStack );
	}
	// ========================================================================== //

	//================================//
	// 내부 사용

	// 빌드된 리소스 로드
	public IEnumerator CardSetting( InventoryData data )
	{
		if( !isValid )
			yield break;

		// 리스토어를 먼저 실행했는가?
		if( !isRestore )
		{
			Debug.LogError( "ctrlRTCard is not Ready, before call Restore() Function!" );
			yield break;
		}

		// A null card leaves the previous card's texts and image on screen, because DataReset has
		// not yet run.
		if( data == null ) yield break;
		
		// 이전 데이터를 파괴한다.
		DataReset();
		
		// 카드 테이블 참조
		Dorvaria.Japan.CT_CardInfos.Row cardR = Dorvaria.Japan.CT_CardInfos.I[data.CardID];
		// A missing table row stops after the old bundles were already dropped, so the panel can
		// show stale text with a released image.
		if( cardR == null )
		{
			Debug.LogError( string.Format( "Card ID is not Exist in Table! {0}", data.CardID ) );
			yield break;
		}
		
		// 텍스트 정보
		Card_Title.text = cardR.Title;
		Card_Name.text = cardR.Name;
		
		// 메인 이미지 로드
		yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardR.NormalImage, true ) );
		Material mat = GetBundleAsset<Material>( SSL.ePathT.CardPng, cardR.NormalImage, true );
		if( mat != null )
		{
			CardSprite_Main.material = mat;
			CardSprite_Main.mainTexture = mat.mainTexture;
		}
		else Debug.LogError( "Normal Image is not Exist! - " + cardR.NormalImage );

		// 숫자 정보
		// 레벨
		Card_Level.InputNumber = data.Lv;
		
		// 아티팩트/엘리머튼은 체력/공격력 표시 안함.
		if( cardR.ItemType == Table.Enumerations.ItemType.Elemental || cardR.ItemType == Table.Enumerations.ItemType.Artifact )
		{
			// Elementals and artifacts have no health or attack, so those widgets are hidden
			// instead of showing the last card's numbers.
			Card_HP.gameObject.SetActive( false );
			Card_ATK.gameObject.SetActive( false );
		}
		else
		{
			Card_HP.gameObject.SetActive( true );
			Card_ATK.gameObject.SetActive( true );
			
			// 체력
			Card_HP.InputNumber = data.GetHP;
			
			// 공격력
			Card_ATK.InputNumber = data.GetATK;
		}
		
		// 코스트
		Card_Cost.InputNumber = (int)cardR.Cost;
		
		// 시즌카드 테이블 찾아서 표시하기
		flagSeason.enabled = false;
		// Always true here, since a null cardR already returned above.
		if( cardR != null )
		{
			Dorvaria.Japan.CT_SeasonCardInfos.Row seasonCardInfoR = null;
			
			// 시즌 카드인지 찾아보기
			if( Dorvaria.Japan.DB_CardMultiple.GetSeasonCard((int)cardR.CardID) != null )
			{
				// The season row is looked up only when the season-card list knows this card;
				// flagSeason stays off if either lookup fails.
				seasonCardInfoR = Dorvaria.Japan.CT_SeasonCardInfos.I[(long)cardR.CardID];
			}
			
			if( seasonCardInfoR != null )
			{
				flagSeason.enabled = true;
				flagSeason.spriteName = seasonCardInfoR.SeasonIcon;
			}
		}

		// 랭크 정보
		sprRank.enabled = false;
		if( data != null 
		    && data.GetItemType != Table.Enumerations.ItemType.Elemental
		    && data.GetItemType != Table.Enumerations.ItemType.Artifact )
		{
			Dorvaria.Japan.CT_CardRankInfos.Row cardRankR = Dorvaria.Japan.CT_CardRankInfos.I[data.Rank];
			if( cardRankR != null )
			{	
				sprRank.enabled = true;

				// Grade picks one of three images from the rank row: 1-2 uses Grade_1, 3-4
				// Grade_3, 5 and up Grade_5; a grade below 1 still takes Grade_1.
				if( cardR.Grade <= 2 ) sprRank.spriteName = cardRankR.Image_Grade_1;
				else if( 3 <= cardR.Grade && cardR.Grade <= 4 ) sprRank.spriteName = cardRankR.Image_Grade_3;
				else if( 5 <= cardR.Grade ) sprRank.spriteName = cardRankR.Image_Grade_5;
			}
		}
	}

	// 빌드된 리소스 로드 (몬스터 전용)
	public IEnumerator MonsterCardSetting( MonsterData data )
	{
		if( !isValid )
			yield break;
		
		// 리스토어를 먼저 실행했는가?
		if( !isRestore )
		{
			Debug.LogError( "ctrlRTCard is not Ready, before call Restore() Function!" );
			yield break;
		}
		
		// 몬스터 리스트 참조
		Dorvaria.Japan.CT_EnemyInfos.Row monsterR = Dorvaria.Japan.CT_EnemyInfos.I[data.ID];
		
		// 몬스터 스텟 참조
		Dorvaria.Japan.CT_EnemyStatInfos.Data monsterStatR = Dorvaria.Japan.CT_EnemyStatInfos.I.GetData(data.ID, data.Level);
		
		// 도중 레코드 확인
		if( monsterR == null || monsterStatR == null )
		{
			Debug.LogError( string.Format( "Monster ID[{0}]/Lv[{1}] in not exist In Table", data.ID, data.Level ) );
			yield break;
		}
		
		
		// 카드 테이블 참조
		Dorvaria.Japan.CT_CardInfos.Row monsterCardR = Dorvaria.Japan.CT_CardInfos.I[(long)monsterR.CardID];
		
		// 도중 레코드 확인
		if( monsterCardR == null )
		{
			Debug.LogError( string.Format( "Monster Card[{0}] in not exist In Table", monsterR.CardID ) );
			yield break;
		}
		
		// 이전 데이터를 파괴한다.
		DataReset();
		
		// 패널 활성화
		Card_Level.InputNumber = data.Level;
		Card_HP.InputNumber = (int)monsterStatR.HP;
		Card_ATK.InputNumber = (int)monsterStatR.ATK;
		// Monsters show defense in the cost slot, matching the slot's "crystal or defense" role.
		Card_Cost.InputNumber = (int)monsterStatR.DEF;
		
		// 텍스트 정보
		Card_Title.text = monsterCardR.Title;
		Card_Name.text = monsterCardR.Name;
		
		// 메인 이미지 로드
		yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, monsterCardR.NormalImage, true ) );
		Material mat = GetBundleAsset<Material>( SSL.ePathT.CardPng, monsterCardR.NormalImage, true );
		if( mat != null )
		{
			CardSprite_Main.material = mat;
			CardSprite_Main.mainTexture = mat.mainTexture;
		}
		else Debug.LogError( "Normal Image is not Exist! - " + monsterCardR.NormalImage );

		// 시즌 카드 테이블 찾아서 표시하기
		flagSeason.enabled = false;

		// 랭크 테이블 찾아서 UI 표시하기
		sprRank.enabled = false;
		if( data != null && !data.IsLeader )
		{
			// Enemies have no rank of their own, so rank row 0 is always used; leaders get no rank
			// sprite.
			Dorvaria.Japan.CT_CardRankInfos.Row cardRankR = Dorvaria.Japan.CT_CardRankInfos.I[0L];
			if( cardRankR != null )
			{	
				sprRank.enabled = true;
				
				if( monsterCardR.Grade <= 2 ) sprRank.spriteName = cardRankR.Image_Grade_1;
				else if( 3 <= monsterCardR.Grade && monsterCardR.Grade <= 4 ) sprRank.spriteName = cardRankR.Image_Grade_3;
				else if( 5 <= monsterCardR.Grade ) sprRank.spriteName = cardRankR.Image_Grade_5;
			}
		}
	}

	// Unity Destroy Event
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// 카드 데이터를 초기화 한다.
		DataReset();
	}
	// ========================================================================== //
}
