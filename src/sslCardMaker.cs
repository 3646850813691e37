/*
 * Drives a batch render of card and thumbnail images. It waits until TableManager exists and has
 * loaded its tables. Then, for each shot type in turn, it sizes the UI root, builds the list of
 * cards, spawns one controller from the matching prefab, creates a RenderTexture of that prefab's
 * texture size, hands everything to camRT.StartCardScreenshot and tears it all down again.
 * currentCardType is the shared state that PrefCard, PrepareTargetSize, PrepareCardList and
 * PrepareCards all switch on, so it is set before each pass begins. With All the pass repeats for
 * Normal_Card through Thumbnail; with a single type it runs once.
 */
using UnityEngine;
using System.Collections;

using Dorvaria.Japan;

public class sslCardMaker : MonoBehaviour {

	/// <summary>
	/// StartProcess advances by incrementing this enum, so Normal_Card through Thumbnail must stay
	/// consecutive and All must come after them.
	/// </summary>
	public enum CardShotType
	{
		None,
		Normal_Card,
		Big_Card,
		Battle_Thumbnail,
		Thumbnail,
		All,
	}

	[SerializeField]
	private GameObject _Spawn2DPos;

	[SerializeField]
	private ctrlCameraCardRTEx camRT;

	[SerializeField]
	private GameObject prefCard_Normal;

	[SerializeField]
	private GameObject prefCard_Big;

	[SerializeField]
	private GameObject prefBattleThumbnail;

	[SerializeField]
	private GameObject prefThumbnail;

	[SerializeField]
	private string srcPath = string.Empty;

	[SerializeField]
	private string descPath = string.Empty;

	/// <summary>
	/// When this list is null or empty, every card in the table is processed; otherwise only these
	/// IDs are processed, in the listed order.
	/// </summary>
	[SerializeField]
	private int[] selectedCardIDList;

	/// <summary>
	/// Passed through unchanged to camRT.StartCardScreenshot.
	/// </summary>
	[SerializeField]
	private int testCount = 0;

	[SerializeField]
	private bool eroEvent = false;

	[SerializeField]
	private CardShotType targetShotType = CardShotType.All;

	/// <summary>
	/// The type handled by the current pass; it starts from targetShotType, or from Normal_Card
	/// when the target is All.
	/// </summary>
	private CardShotType currentCardType;

	private ctrlRTCard_Tool			_RTCard;

	private ctrlRTThumbnail_Tool	_RTThumbnail;

	private RenderTexture _renderTexture;

	private int _targetWidth;

	private int Width
	{
		get
		{
			return _targetWidth;
		}
		set
		{
			_targetWidth = value;
		}
	}

	private int _targetHeight;

	private int Height
	{
		get
		{
			return _targetHeight;
		}
		set
		{
			_targetHeight = value;
		}
	}

	/// <summary>
	/// Filled by PrepareCardList at the start of each pass and emptied by ResetAll at its end.
	/// </summary>
	private System.Collections.Generic.List<Dorvaria.Japan.CT_CardInfos.Row> _targetCardList = new System.Collections.Generic.List<Dorvaria.Japan.CT_CardInfos.Row>();

	/// <summary>
	/// Gets or sets the card prefab according to the selected type.
	/// </summary>
	/// <value>
	/// The pref card.
	/// </value>
	private GameObject PrefCard
	{
		get
		{
			// None and All map to no prefab, so this returns null for them.
			switch( currentCardType )
			{
				case CardShotType.Normal_Card:
					return prefCard_Normal;

				case CardShotType.Big_Card:
					return prefCard_Big;

				case CardShotType.Battle_Thumbnail:
					return prefBattleThumbnail;

				case CardShotType.Thumbnail:
					return prefThumbnail;
			}

			return null;
		}
		set
		{
			switch( currentCardType )
			{
				case CardShotType.Normal_Card:
					prefCard_Normal = value;
					break;
			
				case CardShotType.Big_Card:
					prefCard_Big = value;
					break;

				case CardShotType.Battle_Thumbnail:
					prefBattleThumbnail = value;
					break;

				case CardShotType.Thumbnail:
					prefThumbnail = value;
					break;
			}
		}

	}
	private bool isValid;

	void Awake()
	{
		isValid = true;
	}

	/// <summary>
	/// Runs after every pass and in OnDestroy: it empties the card list, destroys the spawned
	/// controller objects and drops the reference to the render texture.
	/// </summary>
	void ResetAll()
	{
		// リストクリーン

		if( _targetCardList != null )
		{
			_targetCardList.Clear();
		}

		// コントローラを破棄

		if( _RTCard != null )
		{
			Destroy( _RTCard.gameObject );
		}

		if( _RTThumbnail != null )
		{
			Destroy( _RTThumbnail.gameObject );
		}

		// レンダーテクスチャを破棄

		if( _renderTexture != null )
		{
			_renderTexture = null;
		}
	}

	void OnDestroy()
	{
		// 残ったインスタンスは破棄

		ResetAll();

		// 数を調べるリストを破棄

		_targetCardList = null;
	}

	/// <summary>
	/// Polls once per fixed update until the TableManager instance exists, then once per fixed
	/// update again until IsLoading turns false.
	/// </summary>
	IEnumerator Start()
	{
		if( isValid == false )
		{
			yield break;
		}

		// ゲームシーン起動時。「Managerの参照がnullである場合はゲームオブジェクトをInstantiate」を繰り返せば、

		// 実質的に、nullが「初回呼び出しか否か」を表す指標になる。
		while( TableManager.I == null )
		{
			yield return new WaitForFixedUpdate();
		}

		// loads the csv

		TableManager.I.IsLoading = true;

		StartCoroutine( TableManager.I.LoadTables() );

		while( TableManager.I.IsLoading == true )
		{
			yield return new WaitForFixedUpdate();
		}

		yield return StartCoroutine( StartProcess() );
	}

	/// <summary>
	/// Dataサイズに合わせたActiveの変更処理.
	/// </summary>
	/// <returns>The by size.</returns>
	bool SetInternalValuesBySize()
	{
		// Dynamic
		UIRoot rootUI = gameObject.GetComponentInChildren< UIRoot >();

		if( null != rootUI )
		{
			rootUI.manualHeight = Height;
		}
		else
		{
			return false;
		}

		Vector3 sp2dPos = _Spawn2DPos.transform.localPosition;
		sp2dPos.x = 0.5f;
		sp2dPos.y = ( ( float )Height / 2 ) - 0.75f;
		_Spawn2DPos.transform.localPosition = sp2dPos;

		return true;
	}

	/// <summary>
	/// Prepares the target size.
	/// </summary>
	void PrepareTargetSize()
	{
		if( currentCardType == CardShotType.Normal_Card && prefCard_Normal != null )
		{
			// コントローラを取得

			ctrlRTCard_Tool ctrlCard = prefCard_Normal.GetComponent< ctrlRTCard_Tool >();

			if( ctrlCard != null && ctrlCard.CardTextureImage != null )
			{
				// 縦横のサイズを適用

				_targetWidth = ctrlCard.CardTextureImage.width;

				_targetHeight = ctrlCard.CardTextureImage.height;
			}
		}
		else if( currentCardType == CardShotType.Big_Card && prefCard_Big != null )
		{
			// コントローラを取得

			ctrlRTCard_Tool ctrlCard = prefCard_Big.GetComponent< ctrlRTCard_Tool >();

			if( ctrlCard != null && ctrlCard.CardTextureImage != null )
			{
				// 縦横のサイズを適用

				_targetWidth = ctrlCard.CardTextureImage.width;

				_targetHeight = ctrlCard.CardTextureImage.height;
			}
		}
		else if( currentCardType == CardShotType.Battle_Thumbnail && prefBattleThumbnail != null )
		{
			// コントローラを取得

			ctrlRTThumbnail_Tool ctrlThumbnail = prefBattleThumbnail.GetComponent< ctrlRTThumbnail_Tool >();

			if( ctrlThumbnail != null && ctrlThumbnail.CardTextureImage != null )
			{
				// 縦横のサイズを適用

				_targetWidth = ctrlThumbnail.CardTextureImage.width;

				_targetHeight = ctrlThumbnail.CardTextureImage.height;
			}
		}
		else if( currentCardType == CardShotType.Thumbnail && prefThumbnail != null )
		{
			// コントローラを取得

			ctrlRTThumbnail_Tool ctrlThumbnail = prefThumbnail.GetComponent< ctrlRTThumbnail_Tool >();

			if( ctrlThumbnail != null && ctrlThumbnail.CardTextureImage != null )
			{
				// 縦横のサイズを適用

				_targetWidth = ctrlThumbnail.CardTextureImage.width;

				_targetHeight = ctrlThumbnail.CardTextureImage.height;
			}
		}
	}

	/// <summary>
	/// スクリーンショット処理.
	/// </summary>
	/// <returns>The process.</returns>
	private IEnumerator StartProcess()
	{
		if( targetShotType == CardShotType.None ) 
		{
			yield break;
		}

		if( targetShotType == CardShotType.All ) 
		{
			currentCardType = CardShotType.Normal_Card;
		}
		else
		{
			currentCardType = targetShotType;
		}

		// continue jumps to the loop condition, so a failed pass simply moves on to the next type.
		// The condition stops once current equals target; otherwise it increments current and goes
		// on while target is greater. With All the passes are Normal_Card, Big_Card,
		// Battle_Thumbnail and Thumbnail; with Big_Card there is a single pass.
		do
		{
			PrepareTargetSize();

			if( false == SetInternalValuesBySize() )
			{
				continue;
			}

			// カードのリストを作成

			yield return StartCoroutine( PrepareCardList() );

			//-------------------------------------------------------------

			if( null == _targetCardList )
			{
				continue;
			}

			// カードを作成

			yield return StartCoroutine( PrepareCards() );

			// レンダーテクスチャを用意

			yield return StartCoroutine( PrepareRenderTexture() );

			//-------------------------------------------------------------

			// カードを差し替えつつ写真を撮る

			string sourceCardPath = srcPath;

			string targetCardPath = descPath;

			// Hands over the card list, both controller fields, the render texture, the size, the
			// type, both paths, this object with the name MsgOnCompleteProcess, testCount and
			// eroEvent, and waits for the whole screenshot routine to finish.
			yield return StartCoroutine( camRT.StartCardScreenshot( _targetCardList, _RTCard, _RTThumbnail, _renderTexture, Width, Height, currentCardType, sourceCardPath, targetCardPath, gameObject, "MsgOnCompleteProcess", testCount, eroEvent ) );

			//-------------------------------------------------------------

			// リソースを破棄

			ResetAll();
		}
		while( targetShotType != currentCardType && targetShotType > ++currentCardType );
	}

	/// <summary>
	/// Prepares the list of cards.
	/// </summary>
	/// <returns>The card list.</returns>
	private IEnumerator PrepareCardList()
	{
		// 何も指定されていない場合は全部を対象にする
		if( selectedCardIDList == null ||
			selectedCardIDList.Length <= 0 )
		{
			// Normal_Card, Big_Card and Thumbnail take every table row. Battle_Thumbnail takes
			// every row except Artifact and Elemental cards.
			if( currentCardType == CardShotType.Normal_Card ||
				currentCardType == CardShotType.Big_Card ||
				currentCardType == CardShotType.Thumbnail )
			{
				var ite = CT_CardInfos.I.GetEnumerator();
				while( ite.MoveNext() )
				{
					CT_CardInfos.Row row = ite.Current.Value as CT_CardInfos.Row;
					_targetCardList.Add( row );
				}
			}
			// カードバトルサムネイル
			// 特殊条件
			// - アイテムは含まず
			else if( currentCardType == CardShotType.Battle_Thumbnail )
			{
				var ite = CT_CardInfos.I.GetEnumerator();
				while( ite.MoveNext() )
				{
					CT_CardInfos.Row row = ite.Current.Value as CT_CardInfos.Row;

					// アーティ・精霊は含まない
					if( row.ItemType == Table.Enumerations.ItemType.Artifact ||
						row.ItemType == Table.Enumerations.ItemType.Elemental )
					{
						continue;
					}
					_targetCardList.Add( row );
				}
			}
		}
		else
		{
			// Each ID is fetched through the table indexer; an ID listed twice is added twice.
			foreach( int cardID in selectedCardIDList )
			{
				_targetCardList.Add( CT_CardInfos.I[ cardID ] );
			}
		}
		yield return null;
	}

	private IEnumerator PrepareCards()
	{
		// Instantiates the prefab for the current type under the spawn point. PrefCard is null for
		// None and All, but StartProcess never reaches here with either of them.
		GameObject cardObject = NGUITools.AddChild( _Spawn2DPos, PrefCard );

		if( cardObject != null )
		{
			if( currentCardType == CardShotType.Normal_Card || currentCardType == CardShotType.Big_Card )
			{
				_RTCard = cardObject.GetComponent< ctrlRTCard_Tool >();

				if( _RTCard == null ) yield break;

				yield return StartCoroutine( _RTCard.Restore() );
			}
			else if( currentCardType == CardShotType.Battle_Thumbnail || currentCardType == CardShotType.Thumbnail )
			{
				_RTThumbnail = cardObject.GetComponent< ctrlRTThumbnail_Tool >();

				if( _RTThumbnail == null ) yield break;

				yield return StartCoroutine( _RTThumbnail.Restore() );
			}

			// The spawned object is deactivated only after its Restore has completed.
			cardObject.SetActive( false );
		}
	}

	private IEnumerator PrepareRenderTexture()
	{
		// Uses the size chosen by PrepareTargetSize with a 24-bit depth buffer; Create allocates
		// the texture after all properties are set.
		_renderTexture = new RenderTexture( Width, Height, 24 );
		_renderTexture.width = Width;
		_renderTexture.height = Height;
		_renderTexture.format = RenderTextureFormat.ARGB32;
		_renderTexture.anisoLevel = 9;
		_renderTexture.filterMode = FilterMode.Trilinear;
		_renderTexture.wrapMode = TextureWrapMode.Clamp;
		; _renderTexture.Create();

		yield return null;
	}

	/// <summary>
	/// Starts another run over the shot types without the table-loading wait in Start, so the
	/// tables must already be loaded when it is called.
	/// </summary>
	public void MsgStartProcess()
	{
		StartCoroutine( StartProcess() );
	}

	public void MsgOnCompleteProcess()
	{
	}
}
