/*
 * Fills one row of an event dungeon list and forwards clicks on it. Init stores the caller and
 * message name, then loads the icon atlas for the active coin event, the guerrilla event or the
 * current outpost landmark. SetEventDungeonListItem fills the labels, picks a cleared, open or
 * locked display from clear records, and computes a progress percentage from server dungeon data.
 * MsgClickItem shows a notice when the row is locked; otherwise it sends the dungeon row to the
 * caller by SendMessage.
 */
using UnityEngine;
using System.Collections;

using Dorvaria.Japan;
using Mosframe;

public class ctrlEventDungeonListItem : sslControlUnit
{
	#region Members

	[SerializeField]
	private CT_DungeonInfos.Row				_EventDungeonData		= null;

	[SerializeField]
	private UILabel 						inputName				= null;
	[SerializeField]
	private UILabel 						inputLV					= null;
	[SerializeField]
	private UISprite						sprBattleResult			= null;
	[SerializeField]
	private UISprite						sprBattleLock			= null;
	[SerializeField]
	private GameObject						btnEnter				= null;

	[SerializeField]
	private UISprite						icon1					= null;
	[SerializeField]
	private UISprite						icon2					= null;
	[SerializeField]
	private UIProgressBar					progressBar				= null;
	[SerializeField]
	private UILabel							input_rate				= null;


	[HideInInspector]
	public	UIDragScrollItemView			dragScroll				= null;

	/// <summary>
	/// Target object and method name for SendMessage in MsgClickItem; nothing is sent when either
	/// is missing.
	/// </summary>
	private	GameObject						_caller					= null;
	private string							_func					= null;

	/// <summary>
	/// True only in the locked display state; it turns a click into a notice dialog.
	/// </summary>
	private	bool 							m_bLock					= false;

	private Table.Enumerations.DungeonType	_dungeonType			= Table.Enumerations.DungeonType.None;
	#endregion

	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Logs an error when any listed reference is unassigned; nothing else changes.
		if(inputName != null && inputLV != null && sprBattleResult != null && btnEnter != null &&
			icon1 != null && icon2 != null && progressBar != null && input_rate != null)
		{
		}
		else
		{
			Debug.LogError("ctrlBattleList_Item in not Valid");
		}
		return ;
	}

	/// <summary>
	/// アイテムの共通設定.
	/// </summary>
	/// <param name="caller">Caller.</param>
	/// <param name="func">Func.</param>
	public IEnumerator Init(GameObject caller, string func, Table.Enumerations.DungeonType dungeonType)
	{
		_caller = caller;
		_func = func;
		_dungeonType = dungeonType;

		UIButton uiBtn = GetComponent<UIButton> ();
		uiBtn.normalSprite = "enter2";
		uiBtn.pressedSprite = "enter_1";

		switch( dungeonType )
		{
		case Table.Enumerations.DungeonType.Event:
		{
			DB_Season.Row	collectCoinSeasonInfo = DB_Season.I.GetActiveEvent<DB_Season.Row>();
			if( null != collectCoinSeasonInfo )
			{
				// The active season's coin id selects the collect-coin row whose atlas and sprite
				// names are used.
				CT_CollectCoinInfos.Row collectCoinInfo  = CT_CollectCoinInfos.I[ (long)collectCoinSeasonInfo.Attribute.CoinID ];
				if( null != collectCoinInfo )
				{
					// 必要なアトラスの読込
					yield return StartCoroutine( LoadBundle( SSL.ePathT.Atlas , collectCoinInfo.Atlas , true ) );

					UIAtlas atlas = GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas , collectCoinInfo.Atlas , true );
					if( null != atlas )
					{
						icon1.atlas = atlas;
						icon2.atlas = atlas;

						// icon1 holds the not-cleared image and icon2 the cleared one, matching
						// SetEventDungeonListItem, which shows icon2 only when cleared.
						icon1.spriteName = collectCoinInfo.EventDungeonList;
						icon2.spriteName = collectCoinInfo.EventDungeonListClear;
					}

				}
			}
		}break;

		case Table.Enumerations.DungeonType.Guerrilla:
		{
			DB_GuerillaDungeon.Row	guerilla = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
			{
				CT_LandmarkInfos.Row landMarkInfoR = CT_LandmarkInfos.I[ (long)guerilla.LandMarkID ];
				if( null != landMarkInfoR )
				{
					// 必要なアトラスの読込
					yield return StartCoroutine( LoadBundle( SSL.ePathT.Atlas , landMarkInfoR.Atlas , true ) );

					UIAtlas atlas = GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas , landMarkInfoR.Atlas , true );
					if( null != atlas )
					{
						icon1.atlas = atlas;
						icon2.atlas = atlas;

						// Landmark image 02 is the not-cleared icon and image 01 the cleared icon.
						icon1.spriteName = landMarkInfoR.LandmarkImage02;
						icon2.spriteName = landMarkInfoR.LandmarkImage01;
					}
				}
			}
		}break;

		case Table.Enumerations.DungeonType.OutpostDungeon:
		{
			// Uses the landmark currently selected in local data.
			CT_LandmarkInfos.Row landMarkInfoR = CT_LandmarkInfos.I[ (long)sslProcess.I.dataLocal.current_LandMark.LandMarkID ];
			if( null != landMarkInfoR )
			{
				// 必要なアトラスの読込
				yield return StartCoroutine( LoadBundle( SSL.ePathT.Atlas , landMarkInfoR.Atlas , true ) );

				UIAtlas atlas = GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas , landMarkInfoR.Atlas , true );
				if( null != atlas )
				{
					icon1.atlas = atlas;
					icon2.atlas = atlas;

					icon1.spriteName = landMarkInfoR.LandmarkImage02;
					icon2.spriteName = landMarkInfoR.LandmarkImage01;
				}
			}
		}break;
		}
	}


	/// <summary>
	/// Battles list itemを設定する.
	/// </summary>
	/// <returns>The <see cref="System.Collections.IEnumerator"/>.</returns>
	/// <param name="data">Data.</param>
	/// <param name="index">Index.</param>
	public IEnumerator SetEventDungeonListItem(CT_DungeonInfos.Row data, int index)
	{
		// The row is stored before the null check, so a null row leaves every widget unchanged but
		// is what a later click sends.
		_EventDungeonData = data;
		if (data == null)
			yield break;

		// The level label comes from list position: index 0 shows "1".
		inputLV.text = (index+1).ToString();
		inputName.text = data.Description;		//戦場名

		// Clear records are looked up for this dungeon and for its prerequisite PreviousDC.
		DB_ClearDungeonArchive.Row clearedDungeon = ((xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>("DungeonID", data.DungeonID);
		DB_ClearDungeonArchive.Row previousClearedDungeon = ((xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>("DungeonID", data.PreviousDC);

		// Default colours are set on every call because the locked branch below changes them.
		icon1.color = new Color32 (255, 255, 255, 255);
		inputName.color = new Color32 (255, 206, 101, 255);
		inputLV.color = new Color32 (240, 240, 0, 255);

		m_bLock = false;


		// Cleared means a record with Count at least 1. Uncleared rows are open when the
		// prerequisite is cleared or PreviousDC is 0, for example no record and PreviousDC 0 shows
		// the enter button; every other case is locked and greyed.
		if (clearedDungeon != null && clearedDungeon.Count >= 1) {
			//クリア済み
			sprBattleResult.gameObject.SetActive(true);
			btnEnter.gameObject.SetActive (false);
			sprBattleLock.gameObject.SetActive(false);
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(true);
		} else if ((clearedDungeon == null && previousClearedDungeon != null && previousClearedDungeon.Count >= 1) || (clearedDungeon == null && data.PreviousDC == 0)) {
			//クリア前
			sprBattleResult.gameObject.SetActive(false);
			btnEnter.gameObject.SetActive (true);
			sprBattleLock.gameObject.SetActive(false);
			icon1.gameObject.SetActive(true);
			icon2.gameObject.SetActive(false);
		} else {
			//未開放
			sprBattleLock.gameObject.SetActive(true);
			sprBattleResult.gameObject.SetActive(false);
			btnEnter.gameObject.SetActive (false);
			icon1.gameObject.SetActive(true);
			icon2.gameObject.SetActive(false);

			icon1.color = new Color32 (80, 80, 80, 255);
			inputName.color = new Color32 (255, 255, 255, 255);
			inputLV.color = new Color32 (255, 255, 255, 255);

			m_bLock = true;
		}

		int rate = 0;

		if (clearedDungeon != null && clearedDungeon.Count >= 1) {
			rate = 100;
		} else {
			rate = 0;
		}

		// Progress from server data for the current landmark's dungeon type only applies when that
		// dungeon is this row; otherwise rate stays 100 or 0.
		if(DB_Dungeon.I.GetDungeonData().ContainsKey(sslProcess.I.dataLocal.current_LandMark.DungeonType)) {
			DungeonData netDungeonData = DB_Dungeon.I.GetDungeonData()[sslProcess.I.dataLocal.current_LandMark.DungeonType];

			if( netDungeonData.DungeonID == data.DungeonID ) {
				// A cleared dungeon whose room count is back at 0 shows 100 rather than 0.
				if (clearedDungeon != null && clearedDungeon.Count >= 1 && netDungeonData.RoomNo == 0) {
					rate = 100;
				} else {
					// Integer percentage: room 3 of 5 gives 60; room 5 of 5 still in BATTLE state
					// shows 99, holding 100 back until that state ends.
					rate = netDungeonData.RoomNo * 100 / (data.RoomNo);
					if (rate == 100 && netDungeonData.State == Table.Enumerations.DungeonState.BATTLE)
						rate = 99;
				}
			}
		}

		input_rate.text = string.Format("{0}%", rate);
		// Converts the percentage to the bar's 0 to 1 range.
		progressBar.value = rate / 100f;

		yield return null;
	}


	#region Msg
	/// <summary>
	/// Mss the click item.
	/// </summary>
	public void MsgClickItem()
	{
		// The click sound plays for locked rows too.
		sslProcess.I.Sound.Play_Sound(101);
		if( m_bLock)
		{
			// Locked rows only show a localized notice; ClickAllow re-enables event input from the
			// dialog callback.
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("ctrlEventDungeonListItem0"),
				Localization.Get("common0"),
				(ClickAllow),
				Localization.Get("common8"),
				SSL.eNpcPopupT.NpcPopup_Jena
			));

			// Event input is also re-allowed immediately after opening the notice.
			sslProcess.I.GetInput.SetClickAllow( true , sslInputManager.KEY_EVENT );

			return;
		}

		if( null != _caller && !string.IsNullOrEmpty( _func ) )
		{
			// The dungeon row is passed as the message argument.
			_caller.SendMessage( _func , _EventDungeonData );
		}
	}


	public void ClickAllow ()
	{
		sslProcess.I.GetInput.SetClickAllow( true , sslInputManager.KEY_EVENT );
	}


	#endregion
}
