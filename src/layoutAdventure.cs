/*
 * Runs the adventure map screen. Initialize shows the coin and main menu dialogs in a disabled
 * state, then builds the world background and a landmark icon for each landmark row that has an
 * Atlas, plus any active event, arena or guerrilla landmark. A second coroutine then adds the
 * world map matinee and the daily dungeon banner without being awaited. Clicking a landmark either
 * switches to another layout (guerrilla, event, arena) or sets State to SelectMap and fills the
 * dungeon list, which selects the last visited or next uncleared dungeon. MsgClickOK checks the
 * deck leader and last-dungeon status before DungeonInOK requests entry. Everything created is
 * tracked in InstObjs, landMarkItemList and InstDungeonList so Shutdown can release and destroy
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using Mosframe;
using Table;
using Dorvaria.Japan;

/// <summary>
/// Layout unit whose Initialize, Shutdown, LayoutEnable and LayoutDisable overrides each call the
/// sslLayoutUnit base as part of their own sequence.
/// </summary>
public class layoutAdventure : sslLayoutUnit
{
	/// <summary>
	/// SelectNone shows the scrollable landmark map; SelectMap opens the dungeon layer over it and
	/// freezes the map scroll. SetState has no case for Max, so only currentState changes for that
	/// value.
	/// </summary>
	public enum State
	{
		SelectNone,
		SelectMap,
        Max
	}

	public GameObject rootDailyBanner;
	/// <summary>
	/// Prefab name resolved through sslProcess Resources in InitializeAsync; Awake logs an error
	/// when it is empty.
	/// </summary>
	public string prefDailyDungeonBannerName = string.Empty;
	public GameObject prefAdventure_LandmarkItem;
	public GameObject prefAdventure_Dungeon;
	public GameObject posLandMarkList;
	public GameObject posDungeonList;

	public GameObject layerDungeon;
	public GameObject layerBottom;

	public UILabel lblLandMarkDescription;

    public GameObject rootMatineeWorldMap;
    /// <summary>
    /// Asset names loaded from the Matinee bundle path: the portal is parented under each guerrilla
    /// landmark, the world map under rootMatineeWorldMap.
    /// </summary>
    public string prefMatineePotalName = string.Empty;
    public string prefMatineeWorldMapName = string.Empty;

	public UITexture texBackground;

	[SerializeField] private UILabel input_Title;
	[SerializeField] private UILabel input_limitLv;

	[SerializeField] private UILabel input_DungeonName;
	[SerializeField] private UILabel input_useKi;
    [SerializeField] private UILabel input_rate;
    [SerializeField] private UITexture texDungeon;
	[SerializeField] private UIProgressBar progressBar;
    [SerializeField] private GameObject icon_Lock;
    [SerializeField] private GameObject icon_Play;

	[SerializeField] private UILabel input_DungeonDes;


	protected unitDMainMenu dialogMainMenu = null;
	protected unitDCoinCollection dialogCoin = null;

    private GameObject btnOutpostBanner;
    private GameObject btnDailyDungeonBanner;

    /// <summary>
    /// Holds the world map matinee and the guerrilla portal instances; Shutdown destroys them.
    /// </summary>
    private List<GameObject>   InstObjs           = new List<GameObject>();   // 生成されたオブジェクト群
    /// <summary>
    /// Filled by SetLandMarkIcon before each icon finishes loading, so OpenLastDungeon and the
    /// show/hide helpers can reach icons that are still initialising.
    /// </summary>
    private List<ctrlAdventure_LandmarkItem> landMarkItemList = new List<ctrlAdventure_LandmarkItem> ();
    private State currentState;

	//ダンジョンリスト格納
	private List<GameObject> InstDungeonList = new List<GameObject>();
	/// <summary>
	/// True while layerBottom is tweened to its shown position; SetLandMarkDescription reads it to
	/// decide whether to slide the panel in again.
	/// </summary>
	private bool DesIsDisplay;
    /// <summary>
    /// Last item passed to MsgClickDungeonDetailInfo; read by MsgClickOK and StoryPopupOpen.
    /// </summary>
    private ctrlAdventure_DungeonItem _selectedDungeonData;


	/// <summary>
	/// Tween endpoints for layerBottom: the hidden position sits 90 units below the shown one.
	/// </summary>
	private Vector3 _disPlayPos = new Vector3(0, 0, 0);
	private Vector3 _hidPos = new Vector3(0, -90, 0);

	/// <summary>
	/// Captured from the label at startup so LayoutEnable and MsgClickCancel can restore the map's
	/// own description.
	/// </summary>
	string defaultDes = string.Empty;

	public override System.Collections.IEnumerator Initialize()
    {
        // Each dialog is shown in turn; its callback looks the instance up by guid and disables it
        // until LayoutEnable turns it on.
        yield return StartCoroutine(base.Initialize());
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, (guid) => {
            this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDCoinCollection;

            if (null != this.dialogCoin) {
                this.dialogCoin.DialogDisable();
            }
        }, false));		// コイン

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, (guid) => {
			this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDMainMenu;

			if (null != this.dialogMainMenu) {
				this.dialogMainMenu.DialogDisable();
			}
		}, false));		// メインメニュー

		// The landmark and background setup is awaited, while the matinee and banner setup is only
		// started. Initialize can therefore finish before those objects exist.
		yield return StartCoroutine(InitializeSync());
        
		StartCoroutine(InitializeAsync());
	}

	/// <summary>
	/// Hides the dialogs, then runs each landmark and dungeon item's Release coroutine to
	/// completion before destroying its object. After this the lists are null, so no method that
	/// walks them may run afterwards.
	/// </summary>
	public override System.Collections.IEnumerator Shutdown()
    {
		if (null != this.dialogMainMenu) {
			dialogMainMenu.Hide();
		}

		if (null != this.dialogCoin) {
			dialogCoin.Hide();
		}

        foreach (var landmarkItem in landMarkItemList)
        {
            yield return StartCoroutine(landmarkItem.Release());
            Object.DestroyImmediate(landmarkItem.gameObject, true);
        }

        landMarkItemList.Clear();
        landMarkItemList = null;

		// The dungeon layer is switched on before the dungeon items run ControlEnable and Release.
		layerDungeon.SetActive(true);

        foreach (var dungeonObj in InstDungeonList)
        {
            var dungeonItem = dungeonObj.GetComponent<ctrlAdventure_DungeonItem>();
            if (null != dungeonItem)
            {
                dungeonItem.ControlEnable();
                yield return StartCoroutine(dungeonItem.Release());
            }

            Object.DestroyImmediate(dungeonObj, true);
        }

        InstDungeonList.Clear();
        InstDungeonList = null;

        if (btnDailyDungeonBanner != null)
        {
            // The banner's own Release runs only if the component is present; the object is
            // destroyed either way.
            ctrlDailyDungeonBanner dailyDungeonBanner = btnDailyDungeonBanner.GetComponent<ctrlDailyDungeonBanner>();
            if (dailyDungeonBanner != null)
            {
                yield return StartCoroutine(dailyDungeonBanner.Release());
            }

            Object.DestroyImmediate(btnDailyDungeonBanner, true);
        }

        btnDailyDungeonBanner = null;

        if (btnOutpostBanner != null)
            Object.DestroyImmediate(btnOutpostBanner, true);

        btnOutpostBanner = null;
        
		// 生成されたオブジェクト群を破棄
		if(InstObjs.Count != 0) {
			for(int i = 0; i < InstObjs.Count; i++) {
				GameObject.DestroyImmediate(InstObjs[i], true);
			}
			InstObjs.Clear();
			InstObjs = null;
		}

        prefAdventure_LandmarkItem = null;
        prefAdventure_Dungeon = null;
		_selectedDungeonData = null;
        texDungeon = null;

		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void LayoutEnable()
	{
        // Starts the background sound, then enables both dialogs and restarts the typewriter on
        // the default description.
        sslProcess.I.Sound.Play_SoundBG(5, null, null);

		if (null != dialogMainMenu) {
			dialogMainMenu.DialogEnable();
		}

		if (null != dialogCoin) {
			dialogCoin.DialogEnable();
		}

		SetLandMarkDescription(defaultDes);
        base.LayoutEnable();
	}
    /// <summary>
    /// ダイアログ無効
    /// </summary>
    public override void LayoutDisable()
    {
        // Base is disabled first, then the dialogs, which is the reverse of LayoutEnable.
        base.LayoutDisable();

        if (null != this.dialogMainMenu)
            this.dialogMainMenu.DialogDisable();

        if (null != this.dialogCoin)
            this.dialogCoin.DialogDisable();
    }

	/// <summary>
	/// Only checks that the required serialized references are set. A missing one is logged as a
	/// single error and setup continues.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if( rootDailyBanner != null &&
			string.IsNullOrEmpty(prefDailyDungeonBannerName) == false &&
			prefAdventure_LandmarkItem != null &&
			prefAdventure_Dungeon != null &&
			posLandMarkList != null &&
			posDungeonList != null &&
			lblLandMarkDescription != null &&
			texBackground != null)
		{
		}
		else
		{
			Debug.LogError("layoutAdventure in not Valid");
		}
	}

	private System.Collections.IEnumerator InitializeSync()
	{
		// ワールド画像の背景作成
		var worldInfo = CT_WorldInfos.I[20];
		if (null != worldInfo) {
			// MapImageのファイル名からパス取得
			yield return StartCoroutine(LoadBundle( SSL.ePathT.Tex2DWorld, worldInfo.MapImage ));
            // Both material and mainTexture are assigned so the UITexture draws the bundle's
            // texture with its material.
            var matBackground = GetBundleAsset<Material>( SSL.ePathT.Tex2DWorld, worldInfo.MapImage );
			if(null != matBackground && null != texBackground) {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
			}
		}

		//各ランドマーク取得とアイコン作成
		var landMarkInfos  = CT_LandmarkInfos.I.Finds<CT_LandmarkInfos.Row>("WorldID", 40);
		var lastLandMarkID = GetLastLandMarkID( Enumerations.DungeonType.Dungeon );

		// Icon coroutines are started without waiting, so this loop ends before any icon has
		// finished loading.
		foreach( var landR in landMarkInfos ) {
			// ランドマーク作成
			StartCoroutine( SetLandMarkIcon( landR, lastLandMarkID ) );
		}

		// Event, arena and guerrilla landmarks get an icon only while their event is active.
		var activeEventDungeonInfo = DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>();
		if (activeEventDungeonInfo != null) {
			var eventLandMarkInfo = CT_LandmarkInfos.I.Find<CT_LandmarkInfos.Row>( "LandMarkID", activeEventDungeonInfo.LandMarkID );
			StartCoroutine( SetLandMarkIcon( eventLandMarkInfo, lastLandMarkID ) );
		}

		var activeArenaDungeonInfo = DB_ArenaDungeon.I.GetActiveEvent<DB_ArenaDungeon.Row>();
		if (activeArenaDungeonInfo != null) {
			var arenaLandMarkInfo = CT_LandmarkInfos.I.Find<CT_LandmarkInfos.Row>( "LandMarkID", activeArenaDungeonInfo.LandMarkID );
			StartCoroutine( SetLandMarkIcon( arenaLandMarkInfo, lastLandMarkID ) );
		}

		var activeGuerillaDungeonInfo = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
		if (activeGuerillaDungeonInfo != null) {
			var guerillaLandMarkInfo = CT_LandmarkInfos.I.Find<CT_LandmarkInfos.Row>( "LandMarkID", activeGuerillaDungeonInfo.LandMarkID );
			// The guerrilla icon also needs TicketCount to be greater than State. For example, 3
			// tickets with State 1 adds it, and 1 ticket with State 1 does not.
			if (activeGuerillaDungeonInfo.TicketCount.Value > activeGuerillaDungeonInfo.State.Value) {
				StartCoroutine( SetLandMarkIcon( guerillaLandMarkInfo, lastLandMarkID ) );
			}
		}

		SetState(State.SelectNone);
		DesIsDisplay = true;

		//説明文章取得
		defaultDes = lblLandMarkDescription.text;

        // The reopen flag is consumed once: it is cleared whether or not the last dungeon could be
        // opened.
        if (sslProcess.I.dataLocal.ISLastDungeonOpen)
        {
            yield return StartCoroutine( OpenLastDungeon() );
        }

		sslProcess.I.dataLocal.ISLastDungeonOpen = false;
		yield return null;
	}

	/// <summary>
	/// Creates one landmark icon under posLandMarkList and registers it, wiring its click to
	/// MsgClickLandMark on this object. Rows with an empty Atlas produce no icon.
	/// </summary>
	private System.Collections.IEnumerator SetLandMarkIcon( CT_LandmarkInfos.Row landR, int lastLandMarkID )
	{
		if (string.IsNullOrEmpty(landR.Atlas))
		{
			yield break;
		}

		var objLandMark = NGUITools.AddChild(posLandMarkList.gameObject, prefAdventure_LandmarkItem);
		if (objLandMark != null)
		{
			// The icon object is named after its landmark ID.
			objLandMark.name = string.Format( "{0}", landR.LandMarkID );

			var landMark = objLandMark.GetComponent<ctrlAdventure_LandmarkItem>();
			// Added to the list before SetLandMark is awaited, so the list already holds the item
			// while it loads.
			landMarkItemList.Add( landMark );
			yield return StartCoroutine( landMark.SetLandMark( this.gameObject, "MsgClickLandMark", landR ) );

			// Only the icon whose ID matches lastLandMarkID is flagged; the others are explicitly
			// cleared. A -1 ID matches none.
			if (lastLandMarkID == landR.LandMarkID) {
				landMark.SetLastVistFlag();
			} else {
				landMark.SetLastVistFlag(false);
			}

			// ドラッグスクロールビュー
			var dragScrollView = objLandMark.GetComponent<UIDragScrollView>();
			// Ties dragging the icon to the scroll view on posLandMarkList's parent, the same view
			// that SetState enables and disables.
			dragScrollView.scrollView = posLandMarkList.transform.parent.gameObject.GetComponent<UIScrollView>();

			if (landR.DungeonType == Enumerations.DungeonType.Guerrilla) {
				// Guerrilla landmarks also get a portal matinee. It is loaded per icon, moved
				// along Vector3.back by 10 units and tracked in InstObjs.
				yield return StartCoroutine( LoadBundle( SSL.ePathT.Matinee, prefMatineePotalName ) );
				var prefMatineePotal = GetBundleAsset<GameObject>( SSL.ePathT.Matinee, prefMatineePotalName );
				if (prefMatineePotal != null) {
					GameObject go = NGUITools.AddChild( landMark.gameObject, prefMatineePotal );
					go.transform.localPosition += Vector3.back * 10;
					InstObjs.Add( go );
				}
			}
		}
	}

	/// <summary>
	/// Adds the decorative world map matinee and the daily dungeon banner. It runs only after
	/// InitializeSync's SetState call, so that SelectNone pass finds btnDailyDungeonBanner still
	/// null, and only later SelectNone calls reactivate the banner.
	/// </summary>
	private System.Collections.IEnumerator InitializeAsync()
    {
        //--- マチネ再生群 ---

		// マチネプレハブのダウンロード
		yield return StartCoroutine( LoadBundle( SSL.ePathT.Matinee, prefMatineeWorldMapName ) );
        GameObject prefMatineeWorldMap = GetBundleAsset<GameObject>( SSL.ePathT.Matinee, prefMatineeWorldMapName );
		if (prefMatineeWorldMap != null) {
            GameObject instMatineeWorldMap = NGUITools.AddChild( rootMatineeWorldMap, prefMatineeWorldMap );
			if (instMatineeWorldMap != null) {
                InstObjs.Add(instMatineeWorldMap);

                // DrawCallを一つに抑えます
                ctrlRenderQueuePack rqPack = instMatineeWorldMap.GetComponent<ctrlRenderQueuePack>();
				if (rqPack != null) {
					// Per the existing note, the pack takes texBackground as its widget to keep
					// the map in one draw call.
					rqPack.SetWidget( texBackground );
				}
			}
		}

        GameObject prefDailyDungeon = sslProcess.I.Resources.GetResPrefabControl(prefDailyDungeonBannerName);

		if (prefDailyDungeon != null) {
			btnDailyDungeonBanner = NGUITools.AddChild(rootDailyBanner, prefDailyDungeon);
			if (btnDailyDungeonBanner != null) {
				ctrlDailyDungeonBanner prefDailyBanner = btnDailyDungeonBanner.GetComponent<ctrlDailyDungeonBanner>();
				if (prefDailyBanner != null) {
					// The banner's Restore is awaited; a banner without the component is kept
					// without being restored.
					yield return StartCoroutine( prefDailyBanner.Restore() );
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// 現在の状態
	/// </summary>
	private void SetState(State input)
	{
        currentState = input;
		switch (currentState)
		{
		case State.SelectNone:
            if (null != btnOutpostBanner)
                btnOutpostBanner.SetActive(true);

            if (null != btnDailyDungeonBanner)
                btnDailyDungeonBanner.SetActive(true);

            layerDungeon.SetActive(false);
            // Reshows every landmark label hidden by SetLandMarkDisable.
            OnAndOffOtherLandMark();
            	// スクロールビューの許可
				posLandMarkList.transform.parent.gameObject.GetComponent<UIScrollView>().enabled = true;
			break;
		case State.SelectMap:
			layerDungeon.SetActive(true);
            // Slides the main menu out while the dungeon list covers the map; MsgClickCancel
            // slides it back in.
            if (null != dialogMainMenu)
                dialogMainMenu.OnSlide_Out();
			// ダンジョンリスト開いている時はスクロールビューを止める
			posLandMarkList.transform.parent.gameObject.GetComponent<UIScrollView>().enabled = false;
			break;
		}
	}

	/// <summary>
	/// Builds the dungeon list for a landmark behind a loading lock with KEY_EVENT clicks blocked,
	/// and releases both at the end. Each row is created disabled and re-enabled only once every
	/// row exists, so no row can be clicked mid-build.
	/// </summary>
	private System.Collections.IEnumerator SetDugeonList(CT_LandmarkInfos.Row landMarkInfoR)
	{
		// ローディング表示
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait));
		sslProcess.I.GetInput.SetClickAllow(false, sslInputManager.KEY_EVENT);

		bool isFlag = false;
		int index = 0;
		// 選択したランドマーク情報をセット
		input_Title.text = landMarkInfoR.Name;
        input_limitLv.text = string.Format("{0}", landMarkInfoR.LimitLevel);
		ctrlAdventure_DungeonItem firstIndex = null;

		//ダンジョンリスト作成
		var dungeonListR = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", landMarkInfoR.LandMarkID);
		if (dungeonListR != null) {
			for (int dungeonIndex = 0; dungeonIndex < dungeonListR.Count; dungeonIndex++) {
				GameObject dungeonObj = NGUITools.AddChild(posDungeonList, prefAdventure_Dungeon);
				if (dungeonObj != null) {
					InstDungeonList.Add(dungeonObj);
					ctrlAdventure_DungeonItem item = dungeonObj.GetComponent<ctrlAdventure_DungeonItem>();
                    if (item == null)
                        yield break;

                    // コンポーネントを解析
                    item.ControlDisable();

					yield return StartCoroutine(item.SetDungeonItem(this.gameObject, "MsgClickDungeonDetailInfo", dungeonListR[dungeonIndex], landMarkInfoR.DungeonType));

					// If a row is the server's last dungeon for this type, it is selected at once
					// and isFlag ends the fallback search. GetLastDungeonID returns -1 for types
					// other than Dungeon, so only that type matches.
					if (dungeonListR[dungeonIndex].DungeonID == GetLastDungeonID( landMarkInfoR.DungeonType )) {
						item.SetLastVistFlag();
						// Selecting here only walks the rows created so far, which is enough to
						// flag this item.
						MsgClickDungeonDetailInfo(item);
						isFlag = true;
					} else {
						item.SetLastVistFlag(false);
					}


					var clearDungeon 	 = ((xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>( "DungeonID", dungeonListR[dungeonIndex].DungeonID    );
					var previousDungeon = ((xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>( "DungeonID", dungeonListR[dungeonIndex].PreviousDC );
					// ********
					// 未クリアかチェック
					// ********
					if (isFlag == false) {
						if (clearDungeon != null) {
							// index advances with dungeonIndex, so this picks the final row when
							// it has a clear record.
							if ( index == (dungeonListR.Count - 1) ) {
								firstIndex = item;
							}

							if ((clearDungeon != null) && (clearDungeon.Count.Value == 0)) {
								firstIndex = item;
							}
						} else if ((previousDungeon != null) && (previousDungeon.Count.Value > 0)) {
							firstIndex = item;
						} else if (dungeonListR[dungeonIndex] == dungeonListR[0]) {
							firstIndex = item;
						}
					}
				}

				index++;
			}
		}

		// グリッドをリポジショニング
		UIGrid grid = posDungeonList.GetComponent<UIGrid>();
		if (grid != null) {
			// Repositioning and the scroll reset run after all rows are added, so the grid lays
			// them out in a single pass.
			grid.Reposition();
		}

		// スクロールビューのポジションもリセット
		UIScrollView scrollview = posDungeonList.transform.parent.GetComponent<UIScrollView>();
		if (scrollview != null) {
			scrollview.ResetPosition();
		}

        for (int i = 0; i < InstDungeonList.Count; ++i)
        {
            ctrlAdventure_DungeonItem item = InstDungeonList[i].GetComponent<ctrlAdventure_DungeonItem>();
            if (null != item)
                item.ControlEnable();
        }

        // 次にクリアするべきダンジョンを強制選択
        if (false == isFlag && null != firstIndex)
		    MsgClickDungeonDetailInfo(firstIndex);
        
		// ローディング非表示
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		yield return null;
	}

	/* ダンジョンの詳細情報を表示 */
	private void MsgClickDungeonDetailInfo(ctrlAdventure_DungeonItem data)
	{
		sslProcess.I.dataLocal.current_Dungeon = data._dungeonInfoR;
		_selectedDungeonData = data;

		// 他のダンジョンの選択フラグを外す
		foreach (GameObject obj in InstDungeonList) {
			ctrlAdventure_DungeonItem item = obj.GetComponent<ctrlAdventure_DungeonItem>();
			item.SetSelectedFlag(false);
			if (obj == data.gameObject) {
				item.SetSelectedFlag(true);
			}
		}


        if (data.isEnter)
        {
            icon_Lock.SetActive(false);
            icon_Play.SetActive(true);
        }
        else
        {
            icon_Lock.SetActive(true);
            icon_Play.SetActive(false);
        }

		StartCoroutine(SetDungeonDetailInfo(data._dungeonInfoR));
	}

	/// <summary>
	/// Fills the detail panel: an image from the Tex2DDungeon bundle, the name, the Ki cost, the
	/// description and a clear percentage.
	/// </summary>
	private System.Collections.IEnumerator SetDungeonDetailInfo(CT_DungeonInfos.Row dungeonInfoR)
	{
		// ダンジョン画像をセット
		yield return StartCoroutine(LoadBundle( SSL.ePathT.Tex2DDungeon, dungeonInfoR.DungeonListImage ));
		var mat = GetBundleAsset<Material>( SSL.ePathT.Tex2DDungeon, dungeonInfoR.DungeonListImage );
		if( null != mat ) {
			texDungeon.material = mat;
            texDungeon.mainTexture = mat.mainTexture;
		}
		input_DungeonName.text       = dungeonInfoR.Name;
        input_useKi.text             = string.Format("{0}", dungeonInfoR.SpendKi);

		int rate = 0;
		var clearDungeon = ((xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>( "DungeonID", dungeonInfoR.DungeonID );
		// The base rate is 100 if the clear archive shows at least one clear, else 0.
		if( null != clearDungeon && clearDungeon.Count >= 1 ) {
			rate = 100;
		} else {
			rate = 0;
		}

		// Server progress overrides the base rate only when its dungeon for current_LandMark's
		// type is this one, so current_LandMark must be set before this runs.
		if (DB_Dungeon.I.GetDungeonData().ContainsKey(sslProcess.I.dataLocal.current_LandMark.DungeonType)) {
			var netDungeonData = DB_Dungeon.I.GetDungeonData()[sslProcess.I.dataLocal.current_LandMark.DungeonType];
			if (netDungeonData.DungeonID == dungeonInfoR.DungeonID) {
				if (null != clearDungeon && clearDungeon.Count >= 1 && netDungeonData.RoomNo == 0) {
					rate = 100;
				} else if (netDungeonData.RoomNo == dungeonInfoR.RoomNo && netDungeonData.State == Enumerations.DungeonState.BATTLE) {
					rate = 99;
				} else {
					// Integer division of the reached room by the room count: room 2 of 5 gives
					// 40, and room 3 of 4 gives 75.
					rate = (netDungeonData.RoomNo * 100) / dungeonInfoR.RoomNo;
				}
			}
		}

		input_rate.text = string.Format("{0}%", rate);
		// The bar takes the same percentage as a 0 to 1 fraction.
		progressBar.value = rate / 100f;
		input_DungeonDes.text        = dungeonInfoR.Description;

		yield return null;
	}

	/* ダンジョンリストのinstanceタグを配列ごとクリアする */
	private void DungeonListClear()
	{
		for (int delIndex = 0; delIndex < InstDungeonList.Count; delIndex++) {
			Object.DestroyImmediate(InstDungeonList[delIndex], true);
		}
		InstDungeonList.Clear();
	}
	//他のランドマークを見えなくする、クリックにならないようにする
	private void SetLandMarkDisable(ctrlAdventure_LandmarkItem scriptLandMarkItem)
	{
		for(int i=0; i < landMarkItemList.Count; i++)
		{
			landMarkItemList[i].SetActivateLabelAndBG(false);
		}
	}
	//編集スクロールバーをクリックしてないランドマークを見えるようにする
	private void SetLandMarkEnable()
	{
		for(int i=0; i < landMarkItemList.Count; i++)
		{
			landMarkItemList[i].SetActivateLabelAndBG(true);
		}
	}
	//ドラッグした際に動作するスクリプト
	private void OnAndOffOtherLandMark()
	{
		if (0 >= landMarkItemList.Count) {
			return;
		}
		for (int i = 0; i < landMarkItemList.Count; ++i) {
			if (null != landMarkItemList[i]) {
				landMarkItemList[i].SetActivateLabelAndBG(true);
			}
		}
	}

	/// <summary>
	/// Only the Dungeon type consults the server's dungeon data. Any other type, or a missing
	/// entry, gives -1.
	/// </summary>
	private int GetLastDungeonID(Enumerations.DungeonType dugeonType)
	{
		if (dugeonType == Enumerations.DungeonType.Dungeon) {
			if (DB_Dungeon.I.GetDungeonData().ContainsKey(dugeonType)) {
				return (int) DB_Dungeon.I.GetDungeonData()[dugeonType].DungeonID;
			}
		}
		return -1;
	}

	/// <summary>
	/// Maps the last dungeon to its landmark through the dungeon and landmark tables, and gives -1
	/// when either lookup finds no row.
	/// </summary>
	private int GetLastLandMarkID(Enumerations.DungeonType DungeonType)
	{
		var lastDungeonId = GetLastDungeonID( DungeonType );
		var dungeonInfoR  = CT_DungeonInfos.I[ lastDungeonId ];

		if (dungeonInfoR != null) {
			var landMarkInfoR = CT_LandmarkInfos.I[ dungeonInfoR.LandMarkID ];
			if (landMarkInfoR != null) {
				return (int) landMarkInfoR.LandMarkID;
			}
		}

		return -1;
	}

	/// <summary>
	/// Repeats the normal landmark-click path, minus the sound, for the landmark of the last
	/// dungeon. It stops early if that dungeon is not Normal difficulty or no icon has that ID.
	/// </summary>
	private System.Collections.IEnumerator OpenLastDungeon()
	{
		var lastDungeonID = GetLastDungeonID( Enumerations.DungeonType.Dungeon );

		if (lastDungeonID != -1) {
			var lastVisitLandMarkId = GetLastLandMarkID( Enumerations.DungeonType.Dungeon );
			if (IsHighDungeon( lastVisitLandMarkId, lastDungeonID)) {
				yield break;
			}
            foreach (var item in landMarkItemList)
            {
                if (item._landMarkInfo.LandMarkID == lastVisitLandMarkId) {
					sslProcess.I.dataLocal.current_LandMark = item._landMarkInfo;
					//他のランドマークを見えなくする、クリックにならないようにする
					SetLandMarkDisable(item);
					SetState(State.SelectMap);
					SetLandMarkDescription(item._landMarkInfo.Description);
					// The dungeon list is started but not awaited, so InitializeSync continues
					// while it builds.
					StartCoroutine(SetDugeonList( item._landMarkInfo ));
					yield break;
				}
			}
		}
	}

	//最終ダンジョンが通常難易度でなければ通常ダンジョンは選択させない
	private bool IsHighDungeon( int lastLandMarkID, int lastDungeonID )
	{
        var dungeonInfoR = CT_DungeonInfos.I[ lastDungeonID ];
        if (dungeonInfoR == null)
            return false;

		if (dungeonInfoR.DungeonSubType != Enumerations.DungeonSubType.Normal) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Retargets layerBottom's tween: it slides in over 0.5 s or out over 1.5 s, played once from
	/// the start. Without a TweenPosition, DesIsDisplay is left unchanged.
	/// </summary>
	private void LandMarkDescriptionControl( bool isDisplay )
	{
		var tp = layerBottom.GetComponent<TweenPosition>();
		if (tp == null) {
			return;
		}
		if ( isDisplay ) {
			// 表示
			tp.from = _hidPos;
			tp.to   = _disPlayPos;
			tp.duration = 0.5f;
			DesIsDisplay = true;
		} else {
			// 非表示
			tp.from = _disPlayPos;
			tp.to   = _hidPos;
			tp.duration = 1.5f;
			DesIsDisplay = false;
		}
		tp.style = UITweener.Style.Once;
		tp.enabled = true;
		tp.ResetToBeginning(); // animate from the start
	}

	//冒険マップの説明をタイプライターで表示
	private void SetLandMarkDescription( string desc )
	{
		if (string.IsNullOrEmpty(desc)) {
			return;
		}
		if (null == lblLandMarkDescription) {
			return;
		}

		lblLandMarkDescription.text = desc;
		unitTypewriter comp = lblLandMarkDescription.GetComponent<unitTypewriter>();
		if (null == comp) {
			return;
		}

		if (DesIsDisplay == false) {
			// 表示させる処理
			LandMarkDescriptionControl(true);
		}
		comp.Reset();
	}

	/// <summary>
	/// MSG：ランドマークをクリック
	/// </summary>
	public void MsgClickLandMark(ctrlAdventure_LandmarkItem scriptLandMarkItem)
	{
        // ギルレーショートカット
        if (scriptLandMarkItem._landMarkInfo.DungeonType == Enumerations.DungeonType.Guerrilla) {
            sslProcess.I.Sound.Play_Sound(100, null, null);
            RequestGuerrillaDungeon( scriptLandMarkItem );
            return;
        }
        
        // イベントダンジョンのショートカット
        if (scriptLandMarkItem._landMarkInfo.DungeonType == Enumerations.DungeonType.Event) {
            sslProcess.I.Sound.Play_Sound(111, null, null);
            RequestEventDungeon( scriptLandMarkItem );
            return;
		}
		
		// ランキングダンジョンのショートカット
        if (scriptLandMarkItem._landMarkInfo.DungeonType == Enumerations.DungeonType.Arena) {
            sslProcess.I.Sound.Play_Sound(100, null, null);
            RequestMyArenaRank();
            return;
        }

        sslProcess.I.Sound.Play_Sound(100, null, null);
		sslProcess.I.dataLocal.current_LandMark = scriptLandMarkItem._landMarkInfo;

		//他のランドマークを見えなくする、クリックにならないようにする
		SetLandMarkDisable(scriptLandMarkItem);
		SetState(State.SelectMap);
		SetLandMarkDescription(scriptLandMarkItem._landMarkInfo.Description);
		StartCoroutine(SetDugeonList(scriptLandMarkItem._landMarkInfo));
	}

    /// <summary>
    /// Outside the guerrilla running time, shows a notice whose close callback re-enables all
    /// clicks. Otherwise it requests the guerrilla event list and switches layout only on success.
    /// </summary>
    private void RequestGuerrillaDungeon( ctrlAdventure_LandmarkItem scriptLandMarkItem )
    {
        // 公開日時チェック
        if (false == DB_GuerillaDungeon.I.IsRunningTime()) {
            StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("ctrlGuerrillaBanner000"),
                Localization.Get("common0"), delegate() {
                    sslProcess.I.GetInput.SetClickAllowAll();
                }, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali ) );
            return;
        }

        //****
        // イベントリストを要求
        //****
        Dorvaria.Japan.RM.GetEventList("GuerillaDungeon").RequestSuccess(( rm ) => {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.GuerillaLobby);
        });
    }

	private void RequestEventDungeon(ctrlAdventure_LandmarkItem scriptLandMarkItem)
	{
		// The landmark is stored in shared local data before the layout switch.
		sslProcess.I.dataLocal.current_LandMark = scriptLandMarkItem._landMarkInfo;
        sslProcess.I.Sound.Play_Sound(100,null,null);
        sslProcess.I.Layer.Change(SSL.eLayOutInst.EventDungeonList);
	}

	private void RequestMyArenaRank()
	{
		// A notice is shown, and no rank request is sent, when arena data is missing or its status
		// is not Ing.
		if (DB_ArenaDungeon.I.GetArenaData() == null || DB_ArenaDungeon.I.GetArenaData().Status != SSL.ArenaStatus.Ing) {
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutAdventure0"),
				Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali) );
			return;
		}

		NetSend_ArenaMyRank();
	}

	public void NetSend_ArenaMyRank()
	{
		// ランキングの状態情報を取得
		Dorvaria.Japan.RM.GetArenaMyRank().Request((rm) => {
			sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
			sslProcess.I.dataLocal.IsReturnStage = false;
			sslProcess.I.dataLocal.ReturnStage   = SSL.eLayOutInst.None;
		});
	}

	/// <summary>
	/// キャンセル
	/// </summary>
	public void MsgClickCancel()
	{
        sslProcess.I.Sound.Play_Sound(101, null, null);
		SetLandMarkEnable();
		DungeonListClear();
		
        if (null  != dialogMainMenu)
            dialogMainMenu.OnSlide_In();

		SetLandMarkDescription(defaultDes);
		SetState(State.SelectNone);
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	private void MsgWriterComplete()
	{
	}

	/// <summary>
	/// ダンジョンのクリック許可
	/// </summary>
	public void MsgClickOK()
	{
        sslProcess.I.Sound.Play_Sound(100,null,null);

        // ダンジョンにIn出来る?
        if (null != _selectedDungeonData) {
            if (_selectedDungeonData.isEnter) {

                // 1 デッキにリーダーがいない
                if (false == RO_Deck.CheckLeaderDeck()) {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutAdventure1"),
                                 Localization.Get("common0"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
                    // Early returns skip the SetClickAllowAll at the end, so the dialog callback
                    // ClickAllow restores input instead.
                    return;
                }

                // 2 最終ダンジョンかをチェック
                if (DB_Dungeon.I.CheckDungeonLast
                    (
                        (int)_selectedDungeonData._dungeonInfoR.DungeonID,
                        _selectedDungeonData.dungeonType
                    ) == false
                   )
                {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutAdventure2"),
                                  Localization.Get("common0"), Localization.Get("common1"), DungeonInOK, ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina, false));
					return;
                }

				DungeonInOK();
            } else {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutAdventure3"), Localization.Get("common0"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
            }
        }

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// With the card box full, no request is sent: an item-use popup opens if expansion items are
	/// owned, otherwise the slot-extend popup. Otherwise it sends the landmark type and current
	/// dungeon ID, and on success resets the battle flags and switches to the Dungeon layout.
	/// </summary>
	public void DungeonInOK()
	{
		if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value) {
			var usedCardItemCount = RO_Item.GetItemCount( Enumerations.MaterialType.Expansion );
			if (usedCardItemCount > 0) {
				sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
			} else {
				sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
			}
        } else {
            // 注：サーバにはデンジョンのタイプを渡している
            Dorvaria.Japan.RM.InDungeon(sslProcess.I.dataLocal.current_LandMark.DungeonType,
                                         (int)sslProcess.I.dataLocal.current_Dungeon.DungeonID, 0).RequestSuccess((rm) =>
            {
                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear            = false;
                sslProcess.I.dataLocal.IsOut              = false;
                sslProcess.I.dataLocal.IsWinLose          = false; // デフォルトは負けにしておく
                sslProcess.I.dataLocal.IsReturnStage      = false;
                sslProcess.I.dataLocal.ReturnStage        = SSL.eLayOutInst.None;
                sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon);
            });
        }    
	}

	public void MsgClickStroyPlay()
	{
		StartCoroutine( StoryPopupOpen() );
	}

	/// <summary>
	/// Needs _selectedDungeonData to be set. If its QuestStoryID has a story row, opens the story
	/// popup, finds it as the last shown dialog and passes the story ID and first scene.
	/// </summary>
	private System.Collections.IEnumerator StoryPopupOpen()
    {
		var questStroyInfo = CT_QuestStoryInfos.I[_selectedDungeonData._dungeonInfoR.QuestStoryID];
		if (null == questStroyInfo) {
			yield break;
		}
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup, null, true));
		var storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;
		if (null != storyPopup) {
			storyPopup.Setting((int)questStroyInfo.QuestStoryID, (int)questStroyInfo.SceneNo1);
		}
	}

	// クリックの許可
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENT);
	}
}
