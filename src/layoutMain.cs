/*
 * Builds and runs the main lobby screen. Initialize shows the main menu and coin dialogs in a
 * disabled state, then waits in InitializeSync while the elemental, day/night effect, player
 * status controls and banners are set up; it then starts InitializeAsync without waiting for it.
 * Update clears isSetUnready once every setup flag is true, which releases InitializeSync, and on
 * the same throttled tick switches the day/night effect and background by server hour. Banners
 * from the lobby banner, raid and guerrilla tables fill three scroll lists, and banner items
 * report clicks back by method name. Shutdown releases and destroys every spawned object, so it
 * must run after Initialize.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Table;
using Dorvaria.Japan;
using Mosframe;

/// <summary>
/// Lobby layout unit. LoadBundle and GetBundleAsset are not declared here, so they come from the
/// sslLayoutUnit base.
/// </summary>
public class layoutMain : sslLayoutUnit
{
	/// <summary>
	/// currEffectType starts at None, and GetCurrentDayNightType returns only Day or Night, so the
	/// first check that finds both day/night targets always applies an effect.
	/// </summary>
	public enum eDayNightType
	{
		None = 0,
		Day = 1,
		Night = 2,
	}

	/// <summary>
	/// Tags kept in listLeftBanner. CreateRaidBanner and SetLobyBannerFromGuerrillaInfo check them
	/// so the left list gets at most one raid banner between refreshes.
	/// </summary>
	private enum eLeftBannerType
	{
		None = 0,
		Raid = 1,
		Outpost = 2,
		Guerrilla = 3,
	}
		
	#region Inspector
	/// <summary>
	/// Parent for the wave flare matinee; InitializeAsync loads it from the matinee bundle under
	/// matineeWaveFlaredName.
	/// </summary>
	[SerializeField] private GameObject	matineeWaveFlaredRoot	= null;
    [SerializeField] private string		matineeWaveFlaredName	= string.Empty;
	/// <summary>
	/// Parent for the elemental control. SetElemental and Co_RefreshElemental do nothing when this
	/// is null or the name is empty.
	/// </summary>
	[SerializeField] private GameObject	controlElementalRoot		= null;
	[SerializeField] private string		controlElementalName	= string.Empty;
    /// <summary>
    /// Awake logs an error when this root or its name is missing, but setup still goes on.
    /// </summary>
    [SerializeField] private GameObject controlDailyDungeonBannerRoot   = null;
    [SerializeField] private string     controlDailyDungeonBannerName   = string.Empty;
	[SerializeField] private GameObject rootPlayerStatus         = null;
    [SerializeField] private string     prefPlayerStatusName     = string.Empty;
	[SerializeField] private GameObject rootPlayerStatusKi       = null;
    [SerializeField] private string     prefPlayerStatusKiName   = string.Empty;
	/// <summary>
	/// Center list receives "Lock" lobby banners, bottom list receives "SideScroll" ones, and left
	/// list receives raid and guerrilla banners.
	/// </summary>
	[SerializeField] private UIScrollList   bannerCenterList         = null;
	[SerializeField] private UIScrollList   bannerBottomList         = null;
	[SerializeField] private UIScrollList   bannerLeftList         = null;

	/// <summary>
	/// Resource prefab for center and bottom banners; left banners come from the matinee bundle
	/// named by prefMatineeRaidBannerName.
	/// </summary>
	[SerializeField] private string prefBannerItemName                 = string.Empty;
	[SerializeField] private string prefMatineeRaidBannerName          = string.Empty;
	GameObject fxMatineeRaidBanner;

	/// <summary>
	/// Set once WrapBannerLeftFX has started, so the raid banner effect is created at most once.
	/// </summary>
	bool isCreatedFxForRaidBanner = false;

	/// <summary>
	/// Background widget. SetBackgroundImage swaps its material, and it is also passed as the base
	/// widget to the elemental, the day/night effect and the wave flare render queue pack.
	/// </summary>
	[SerializeField] private UITexture		texBackground           = null;
	[SerializeField] private string         texDayBGName            = string.Empty;
	[SerializeField] private string         texNightBGName          = string.Empty;
	[SerializeField] private GameObject		rootDayNightEffect		= null;
	[SerializeField] private string			prefDayNightEffectName	= string.Empty;
	/// <summary>
	/// Server hours in the range 0 to 23; Day covers dayStartTime up to but not including
	/// nightStartTime. With 6 and 18, hour 17 is Day, and hours 18 and 3 are Night; if dayStartTime
	/// is not below nightStartTime, every hour is Night.
	/// </summary>
	[SerializeField] private int			dayStartTime			= 0;
	[SerializeField] private int			nightStartTime			= 0;
	[SerializeField] private GameObject     SoulRaidNotice  = null;
	[SerializeField] private UISprite       landmarkIcon  = null;
	[SerializeField] private UISprite       sprFlag  = null;
	[SerializeField] private UISprite       sprHouse  = null;
	[SerializeField] private UILabel        lblMsg  = null;
	[SerializeField] private UITexture		sprSpecialEvent	= null;
	/// <summary>
	/// Passed to the movie popup by ShowMovie.
	/// </summary>
	[SerializeField] private SSL.MOVIEDATA	movieData		= new SSL.MOVIEDATA();
	#endregion Inspector

	#region Member Var
	/// <summary>
	/// Found by Guid in the Show callbacks of Initialize; LayoutEnable and Shutdown use them
	/// without a null check.
	/// </summary>
	protected unitDMainMenu			dialogMainMenu			= null;
	protected unitDCoinCollection	dialogCoin				= null;
    protected unitDQuestPopup       dialogQuest             = null;
	protected unitDMovieAndroidPopup dialogMovie		    = null;
	protected ctrlDailyDungeonBanner	scriptDailyBanner	= null;
	protected ctrlElemental			scriptElemental			= null;
	[HideInInspector] public ctrlPlayerStatusLevel		scriptPSLevel			= null;
	protected ctrlPlayerStatusKi	scriptPSKi				= null;
	/// <summary>
	/// Objects Shutdown must release and destroy: banner items, the daily dungeon banner and the
	/// wave flare matinee instance.
	/// </summary>
	private List<GameObject>		InstObjs				= new List<GameObject>();
	private List<eLeftBannerType>	listLeftBanner			= new List<eLeftBannerType>();
	/// <summary>
	/// Returned by Play_SoundBG in LayoutEnable; paused by ShowMovie and resumed by
	/// MsgEndOfMainLobbyMovie.
	/// </summary>
	private SOUNDDATA				soundBG					= null;
	private ctrlDayNightEffect		dayNightEffect			= null;
	private eDayNightType			currEffectType			= eDayNightType.None;
	/// <summary>
	/// Seconds of unscaled time between two day/night checks in Update; the readiness test uses the
	/// same interval.
	/// </summary>
	[SerializeField] private float	DAYNIGHT_CHECK_TERM		= 1.0f;
	/// <summary>
	/// Unscaled time before which Update returns early.
	/// </summary>
	private float nextCheckSec = 0f;
	/// <summary>
	/// Set by LayoutEnable and exposed through IsEnable.
	/// </summary>
	private bool isEnable = false;
	/// <summary>
	/// Each of these flags is set by its own setup coroutine. Update waits for all of them before
	/// clearing isSetUnready.
	/// </summary>
	private bool isSetElemental = false;
	private bool isSetPlayerLevel = false;
	private bool isSetPlayerKi = false;
	private bool isSetBanners = false;
	private bool isSetDayNightEff = false;
	/// <summary>
	/// Starts true. InitializeSync loops on it, so Initialize cannot finish until Update clears it.
	/// </summary>
	private bool isSetUnready = true;
	#endregion Member Var
	/// <summary>
	/// Outpost found in progress by CheckSoulRaidBanner; SetSoulRaidNotice reads it.
	/// </summary>
	private OutpostData outpostData;
	#region override inherited
	/// <summary>
	/// The order matters. The base initializes first, then each dialog is shown and found through
	/// the Guid its Show callback receives, then the synchronous setup is awaited. InitializeAsync
	/// is started last and not awaited, so the wave flare matinee can load after Initialize has
	/// returned.
	/// </summary>
	public override System.Collections.IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, delegate(Guid createGuid)
		{
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
			if (dialogMainMenu != null)
			{
				// The main menu is created disabled and without its return button; LayoutEnable
				// turns it on.
				dialogMainMenu.ActiveReturnButton(false);
				dialogMainMenu.DialogDisable();
			}
		}));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, delegate(Guid createGuid)
		{
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
			if (dialogCoin != null)
			{
				dialogCoin.DialogDisable();
                // The coin dialog calls RefreshElemental by name, so renaming that method would
                // break this link without a compile error.
                dialogCoin.SetLayoutUpdateFunc(this.gameObject, "RefreshElemental");
			}
		}));
		yield return StartCoroutine(InitializeSync());
		
		// 동기이후 비동기
		StartCoroutine(InitializeAsync());
	}
	
	/// <summary>
	/// Teardown runs in reverse of setup. The voice is stopped and the left list handler that Awake
	/// added is removed, then the web view and dialogs are closed. Each spawned object's Release
	/// coroutine finishes before the object is destroyed, and the base shuts down last.
	/// </summary>
	public override System.Collections.IEnumerator Shutdown()
	{
		this.ForceCloseVoice(); // 종료시 Voice 강제 정지

		bannerLeftList.onMoveEnd -= this.OnMoveEndBannerLeft;

        // mainmenu homestatus close
        var web = sslProcess.I.Layer.GetDialogAgent().GetWeb();
        if (web != null && web.IsVisible)
        {
            web.DisAppear();
        }
		dialogMainMenu.Hide();
		dialogCoin.Hide();

        if (null != dialogQuest) { dialogQuest.Hide(); dialogQuest = null; }
        if (null != dialogMovie) { dialogMovie = null; }

		// A single object can hold both a banner item and a daily banner component, so both
		// Release calls are checked for each entry.
		for (int i = 0; i < InstObjs.Count; i++)
		{
			ctrlBannerItem bannerItem = InstObjs[i].GetComponent<ctrlBannerItem>();
			if (bannerItem != null)
			{
				yield return StartCoroutine(bannerItem.Release());
			}
			
			ctrlDailyDungeonBanner dailybanner = InstObjs[i].GetComponent<ctrlDailyDungeonBanner>();
			if (dailybanner != null)
			{
				yield return StartCoroutine(dailybanner.Release());
			}

			// DestroyImmediate removes the object at once instead of at frame end, and its true
			// argument also allows destroying assets.
			GameObject.DestroyImmediate(InstObjs[i],true);
		}
		InstObjs.Clear();
		
		// The day/night effect, status controls and elemental are not in InstObjs, so each is
		// released and destroyed here on its own.
		if (null != dayNightEffect)
		{
			yield return StartCoroutine(dayNightEffect.Release());
			GameObject.DestroyImmediate(dayNightEffect.gameObject,true);
		}
		
		if (scriptPSLevel != null)
		{
			yield return StartCoroutine(scriptPSLevel.Release());
			GameObject.DestroyImmediate(scriptPSLevel.gameObject,true);
		}
		
		if (scriptPSKi != null)
		{
			yield return StartCoroutine(scriptPSKi.Release());
			GameObject.DestroyImmediate(scriptPSKi.gameObject,true);
		}
		
		if (scriptElemental != null)
		{
			yield return StartCoroutine(scriptElemental.Release());
			GameObject.DestroyImmediate(scriptElemental.gameObject,true);
		}
		yield return StartCoroutine(base.Shutdown());
	}
	
	/// <summary>
	/// Dialogs are enabled here, not in Initialize, so they appear only when the layout becomes
	/// active. The background sound is kept so a movie can pause it.
	/// </summary>
	public override void LayoutEnable()
	{
		base.LayoutEnable();
		dialogMainMenu.DialogEnable();
		dialogCoin.DialogEnable();

		// SetElementalMessage has no exit of its own and runs for as long as this behaviour keeps
		// running its coroutines.
		StartCoroutine(SetElementalMessage());

		soundBG = sslProcess.I.Sound.Play_SoundBG(3);
		isEnable = true;
	}
	
	/// <summary>
	/// Unlike LayoutEnable, the dialogs are null-checked here before use.
	/// </summary>
	public override void LayoutDisable()
	{
		if (dialogMainMenu != null)
		{
			dialogMainMenu.DialogDisable();
		}
		if (dialogCoin != null)
		{
			dialogCoin.DialogDisable();
		}
		base.LayoutDisable();
	}

	public bool IsEnable {
		get { return isEnable; }
	}
	#endregion override inherited
	
	#region Mono
	/// <summary>
	/// The validity check only logs; execution continues even when references are missing.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
		if (matineeWaveFlaredRoot == null || controlElementalRoot == null || controlDailyDungeonBannerRoot == null || string.IsNullOrEmpty(controlDailyDungeonBannerName) || bannerBottomList == null || texBackground == null)
		{
			Debug.LogError("layoutMain in not Valid");
		}
		// Subscribed here and removed in Shutdown.
		bannerLeftList.onMoveEnd += this.OnMoveEndBannerLeft;
	}

	/// <summary>
	/// While the Splash layout is current, nothing runs until data is ready. After that the body
	/// runs at most once per DAYNIGHT_CHECK_TERM: with a term of 1.0, a check at 10.2s sets the
	/// next one for 11.2s, and frames before that return early. Because readiness is tested on the
	/// same tick, isSetUnready can clear up to one term after the last flag is set.
	/// </summary>
	void Update()
	{
		if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Splash)
		{
			if (sslProcess.I.isDataReadyEnable == false)
			{
				return;
			}
		}

		if (nextCheckSec >= Time.unscaledTime)
		{
			return;
		}

		// setting check 해야할 시간이 남아있으면 아직 loading을 풀지 않는다, 데이터 가져오는게 늦어서 loading이 너무 빨리 풀릴때가 생긴다
		if (isSetElemental && isSetPlayerLevel && isSetPlayerKi && isSetDayNightEff && isSetUnready && isSetBanners)
		{
			isSetUnready = false;
		}

		nextCheckSec = Time.unscaledTime + DAYNIGHT_CHECK_TERM;
		CheckDayNightEffect();
	}
	#endregion Mono

	/// <summary>
	/// Background, elemental, day/night effect and status controls are started without waiting, and
	/// only the banners are awaited. The closing loop then holds Initialize until Update reports
	/// that every flag is set.
	/// </summary>
	private IEnumerator InitializeSync()
	{
		StartCoroutine(SetBackgroundImage());
		SoulRaidNotice.SetActive(false);
		StartCoroutine(SetElemental());
		StartCoroutine(SetBGEffect());
		StartCoroutine(SetPlayerStatusLevel());
		StartCoroutine(SetPlayerStatusKi());
		yield return StartCoroutine(SetBanners());
		// This test uses exactly 10, whereas IsCompleteTutorial accepts 10 or more.
		if (DB_Character.O.Tutorial.Value == 10)
		{
			sslProcess.I.SuddenDialog.CheckDialog();
			StartCoroutine(sslProcess.I.SuddenDialog.ExecuteDialog());
		}

		while (isSetUnready)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return null;
	}

	/// <summary>
	/// Zeroes the ticker counts for open raids and open outposts.
	/// </summary>
	private void SetLobbyBannersFromRaidInfo()
	{
		// 티커를 새로 갱신 하기전에 날린다
		sslProcess.I.dataLocal.TickerMessage_OpenRaidCount = 0;
		sslProcess.I.dataLocal.TickerMessage_OpenOutpostCount = 0;
	}

	/// <summary>
	/// 전역 레이드 배너 생성 (전체보기)
	/// </summary>
	public IEnumerator CreateRaidBanner()
	{
		// Raid banners go to the left list from the matinee bundle. Clicks call RefreshLeftBanner,
		// so a click rebuilds the left list. A social row passes only if any social raid is
		// created or opened, and any other row passes only if any outpost raid is created or
		// opened. For example, with three active rows, a social row with no social raids is
		// skipped, an outpost row with one opened outpost raid adds the banner, and the third row
		// is then stopped by the Raid tag.
		BannerParty party = new BannerParty(this.bannerLeftList, "RefreshLeftBanner", true);

		List<DB_RaidInfo.Row> RaidList = DB_RaidInfo.I.GetActiveEvents<DB_RaidInfo.Row>();
		foreach (DB_RaidInfo.Row RaidInfo in RaidList)
		{
			if (RaidInfo != null)
			{
				if (RaidInfo.RaidType == "social")
				{
					if (DB_CreatedSocialRaid.I.Count == 0 && DB_OpenedSocialRaid.I.Count == 0)
					{
						continue;
					}
				}
				else
				{
					if (DB_CreatedOutpostRaid.I.Count == 0 && DB_OpenedOutpostRaid.I.Count == 0)
					{
						continue;
					}
				}

				BannerInfos.Record bannerInfo   = new BannerInfos.Record();
				bannerInfo.BannerID			    = RaidInfo.Idx;
				bannerInfo.Location	            = Enumerations.Location.Lobby;
				bannerInfo.ViewType             = "";
				bannerInfo.CommandType          = RaidInfo.RaidType;
				bannerInfo.Value01              = "";
				bannerInfo.Value02              = "";
				bannerInfo.Image                = RaidInfo.URL;
				bannerInfo.OrderNum             = 0;
				bannerInfo.IsUsed               = true;
                bannerInfo.ImgWidth  = (int)RaidInfo.Attribute.Banner.Width;
                bannerInfo.ImgHeight = (int)RaidInfo.Attribute.Banner.Height;

				// The tag is added before the item is created, so a second passing row is skipped
				// even while the first banner is still loading.
				if (listLeftBanner.Contains(eLeftBannerType.Raid) == false)
				{
					listLeftBanner.Add(eLeftBannerType.Raid);
					yield return StartCoroutine(AddBannerItem(party, bannerInfo));
				}
			}
		}
	}

	private void RefreshRaidRoomInfo()
	{
	}

	#region Sync Func
	/// <summary>
	/// Instantiates the elemental control and feeds it the card whose Idx matches the leader deck's
	/// elemental. SetElementalData is started but not awaited. The flag is set even if any step was
	/// skipped, so readiness never waits on a missing prefab.
	/// </summary>
	private IEnumerator SetElemental()
	{
		if (controlElementalRoot != null && !string.IsNullOrEmpty(controlElementalName))
		{
			GameObject ElementalCtrl = sslProcess.I.Resources.GetResPrefabControl(controlElementalName);
			if (ElementalCtrl != null)
			{
				GameObject InstElemental = NGUITools.AddChild(controlElementalRoot, ElementalCtrl);
				if (InstElemental != null)
				{
					scriptElemental = InstElemental.GetComponent<ctrlElemental>();
					if (scriptElemental != null)
					{
						RO_Deck LeaderDeck = RO_Deck.GetLeader();
						RO_Card ElementalCard = DB_Character.O.Cards.Find("Idx", LeaderDeck.Attribute.Elemental);
						
						StartCoroutine(scriptElemental.SetElementalData(ElementalCard.CardID, texBackground, true));
					}
				}
			}
		}

		isSetElemental = true;
		yield return null;
	}

	/// <summary>
	/// Same pattern as SetElemental. The effect sizes against the background widget, and the flag
	/// is set even when no effect was created.
	/// </summary>
	private IEnumerator SetBGEffect()
	{
		if (null != rootDayNightEffect && !string.IsNullOrEmpty(prefDayNightEffectName))
		{
			GameObject prefDayNight = sslProcess.I.Resources.GetResPrefabControl(prefDayNightEffectName);
			if (null != prefDayNight)
			{
				GameObject gameObjectDayNight = NGUITools.AddChild(rootDayNightEffect, prefDayNight);
				if (gameObjectDayNight != null)
				{
					dayNightEffect = gameObjectDayNight.GetComponent<ctrlDayNightEffect>();
					if (dayNightEffect != null)
					{
						dayNightEffect.BaseWidget = texBackground;
					}
				}
			}
		}

		isSetDayNightEff = true;
		yield return null;
	}

	/// <summary>
	/// Restore is started but not awaited before Make runs. scriptPSLevel must be set for
	/// CheckDayNightEffect to act.
	/// </summary>
	private IEnumerator SetPlayerStatusLevel()
	{
		if (rootPlayerStatus != null && !string.IsNullOrEmpty(prefPlayerStatusName))
		{
			GameObject controlPS = sslProcess.I.Resources.GetResPrefabControl(prefPlayerStatusName);
			if (controlPS != null)
			{
				GameObject InstPS = NGUITools.AddChild(rootPlayerStatus, controlPS);
				if (InstPS != null)
				{
					scriptPSLevel = InstPS.GetComponent<ctrlPlayerStatusLevel>();
					if (scriptPSLevel != null)
					{
						StartCoroutine(scriptPSLevel.Restore());
						scriptPSLevel.Make();
					}
				}
			}
		}

		isSetPlayerLevel = true;
		yield return null;
	}

	/// <summary>
	/// Like the level status, Restore is started and not awaited, and the flag is set
	/// unconditionally.
	/// </summary>
	private IEnumerator SetPlayerStatusKi()
	{
		if (rootPlayerStatusKi != null && !string.IsNullOrEmpty(prefPlayerStatusKiName))
		{
			GameObject controlPSKi = sslProcess.I.Resources.GetResPrefabControl(prefPlayerStatusKiName);
			if (controlPSKi != null)
			{
				GameObject InstPSKi = NGUITools.AddChild(rootPlayerStatusKi, controlPSKi);
				if (InstPSKi != null)
				{
					scriptPSKi = InstPSKi.GetComponent<ctrlPlayerStatusKi>();
					if (scriptPSKi != null)
					{
						StartCoroutine(scriptPSKi.Restore());
					}
				}
			}
		}

		isSetPlayerKi = true;
		yield return null;
	}

	/// <summary>
	/// The two chained raid list requests run on their own callbacks: CreateRaidBanner starts only
	/// after both succeed, and SetBanners does not wait for them. Raid banners can therefore arrive
	/// after the repositioning below and after isSetBanners is set. The daily, lobby and guerrilla
	/// banners are awaited in that order before the lists are repositioned.
	/// </summary>
	private IEnumerator SetBanners()
	{
		isSetBanners = false;

		RM.GetRaidList(3, "social", 0, 10).RequestSuccess(delegate(RM_Base rm)
		{ 
			RM.GetRaidList(1, "social", 0, 10).RequestSuccess(delegate(RM_Base rmR)
			{
				StartCoroutine(CreateRaidBanner());
			});
		});

		yield return StartCoroutine(SetDailyBanner());
		
		yield return StartCoroutine(SetLobyBannerFromBannerInfo());

		yield return StartCoroutine(SetLobyBannerFromGuerrillaInfo());
		
		bannerCenterList.Reposition(0);
		bannerBottomList.Reposition(0);
		bannerLeftList.Reposition(0);
		isSetBanners = true;
	}

	/// <summary>
	/// The daily banner instance goes into InstObjs before its Restore is awaited, so Shutdown
	/// releases it even if Restore never finishes.
	/// </summary>
	private IEnumerator SetDailyBanner()
	{
		if (controlDailyDungeonBannerRoot != null && !string.IsNullOrEmpty(controlDailyDungeonBannerName))
		{
			GameObject DailyBanner = sslProcess.I.Resources.GetResPrefabControl(controlDailyDungeonBannerName);
			if (DailyBanner != null)
			{
				GameObject InstDailyBanner = NGUITools.AddChild(controlDailyDungeonBannerRoot, DailyBanner);
				if (InstDailyBanner != null)
				{
					InstObjs.Add(InstDailyBanner);
					
					scriptDailyBanner = InstDailyBanner.GetComponent<ctrlDailyDungeonBanner>();
					if (scriptDailyBanner != null)
					{
						yield return StartCoroutine(scriptDailyBanner.Restore());
					}
				}
			}
		}
	}


	/// <summary>
	/// When the left list stops scrolling, the banner at the cursor turns on its effect render
	/// queue. An empty list returns before the items are indexed.
	/// </summary>
	public void OnMoveEndBannerLeft()
	{
		if (bannerLeftList.CountIsZero)
		{
			return;
		}

		GameObject centerObj = bannerLeftList.items[bannerLeftList.cursor];

		if (centerObj != null)
		{
			ctrlBannerItem banner = centerObj.GetComponent<ctrlBannerItem>();
			if (banner != null)
			{
				banner.FXRenderQueueSwitch(true);
			}
		}
	}

	/// <summary>
	/// Lobby banners are sorted by Attribute.Order and routed by ViewType: "Lock" goes to the
	/// center list and "SideScroll" to the bottom list, with the click message MsgClickBanner. Rows
	/// whose ViewType is "Daily" or "HolyDungeon" are skipped. A row with any other ViewType makes
	/// the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	private IEnumerator SetLobyBannerFromBannerInfo()
	{
		List<DB_LobbyBanner.Row> UsedList = DB_LobbyBanner.I.GetActiveEvents<DB_LobbyBanner.Row>();
		if (UsedList == null)
		{
			xDebug.LogError("로비베너 이벤트 없음");
			yield break;
		}

		// The comparer never returns 0, so rows with equal orders compare as 1. For orders 2 and
		// 1, the row with 1 comes first.
		UsedList.Sort((b1, b2) => (b1.Attribute.Order >= b2.Attribute.Order) ? 1 : -1 );
		
		Dictionary<string, BannerParty> viewTypes = new Dictionary<string, BannerParty>();
		viewTypes.Add("Lock", new BannerParty(this.bannerCenterList, "MsgClickBanner", false));
		viewTypes.Add("SideScroll", new BannerParty(this.bannerBottomList, "MsgClickBanner", false));
		
		foreach (DB_LobbyBanner.Row row in UsedList)
		{
			// Daily, HolyDungeon 은 Daily배너를 띄우기 위해 등록되어있는정보를 숨긴다.
			if (row.ViewType == "Daily" || row.ViewType == "HolyDungeon") { continue; }

			BannerInfos.Record bannerInfo = new BannerInfos.Record();
			bannerInfo.BannerID			= row.Idx;
			bannerInfo.Location			= Enumerations.Location.Lobby;
			bannerInfo.ViewType			= row.ViewType;
			bannerInfo.CommandType		= row.Attribute.Command;
			bannerInfo.Value01			= row.Attribute.TargetType;
			bannerInfo.Value02			= row.Attribute.TargetValue;
			bannerInfo.Image			= row.URL;
			bannerInfo.OrderNum			= 0;
			bannerInfo.IsUsed			= true;
			bannerInfo.ImgWidth  = (int)row.Attribute.Width;
			bannerInfo.ImgHeight = (int)row.Attribute.Height;

			BannerParty party = viewTypes[row.ViewType];
			yield return StartCoroutine(AddBannerItem(party, bannerInfo));
		}
	}

	/// <summary>
	/// Guerrilla banners go to the left list from the matinee bundle, and clicks send
	/// "ctrlBannerItem.localFunc". A row is skipped once TicketCount is no greater than State: with
	/// 3 tickets, a State of 3 hides the banner and a State of 2 shows it. Value01 holds the
	/// landmark and Value02 the dungeon ID found for it.
	/// </summary>
	private IEnumerator SetLobyBannerFromGuerrillaInfo()
	{
		BannerParty party = new BannerParty(this.bannerLeftList, "ctrlBannerItem.localFunc", true);

		List<DB_GuerillaDungeon.Row> GuerillaList = DB_GuerillaDungeon.I.GetActiveEvents<DB_GuerillaDungeon.Row>();
		foreach (DB_GuerillaDungeon.Row GuerillaInfo in GuerillaList)
		{
			// The dungeon lookup runs for every row, active or not, and its result fills Value02.
			CT_DungeonInfos.Row dungeonInfoR = CT_DungeonInfos.I.Find("LandMarkID", GuerillaInfo.LandMarkID);

			if (GuerillaInfo.IsActive)
			{
				if (GuerillaInfo.TicketCount.Value <= GuerillaInfo.State.Value)
				{
					continue;
				}

				BannerInfos.Record bannerInfo = new BannerInfos.Record();
				bannerInfo.BannerID			= GuerillaInfo.Idx;
				bannerInfo.Location			= Enumerations.Location.Lobby;
				bannerInfo.ViewType			= "";
				bannerInfo.CommandType		= GuerillaInfo.Type;
				bannerInfo.Value01			= GuerillaInfo.LandMarkID;
				bannerInfo.Value02			= dungeonInfoR.DungeonID;
				bannerInfo.Image			= GuerillaInfo.URL;
				bannerInfo.OrderNum			= 0;
				bannerInfo.IsUsed			= true;
                bannerInfo.ImgWidth         = (int)GuerillaInfo.Attribute.Width;
                bannerInfo.ImgHeight        = (int)GuerillaInfo.Attribute.Height;

				// A guerrilla banner is added only while no Raid tag is recorded.
				if (listLeftBanner.Contains(eLeftBannerType.Raid) == false)
				{
					listLeftBanner.Add(eLeftBannerType.Guerrilla);
					yield return StartCoroutine(AddBannerItem(party, bannerInfo));
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Runs once per layout. It loads the raid banner matinee and places it under the grandparent
	/// of gridPanel, at the local position of the grid's parent. If the left list has items, the
	/// render queue pack then wraps the first banner.
	/// </summary>
	private IEnumerator WrapBannerLeftFX(GameObject gridPanel)
	{
		if (isCreatedFxForRaidBanner == false)
		{
			isCreatedFxForRaidBanner = true;
			// Banner owner
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, prefMatineeRaidBannerName, true));
			GameObject fx = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, prefMatineeRaidBannerName, true);
			if (fx != null)
			{
				Transform rootPanel = gridPanel.transform.parent;
				Transform root = rootPanel.transform.parent;

				fxMatineeRaidBanner = NGUITools.AddChild(root.gameObject, fx);
				fxMatineeRaidBanner.transform.localPosition = rootPanel.transform.localPosition;
				ctrlRenderQueuePack pack = fxMatineeRaidBanner.GetComponent<ctrlRenderQueuePack>();

				// Wrap banner item
				if (bannerLeftList.CountIsZero == false)
				{
					ctrlBannerItem banner = bannerLeftList.items[0].gameObject.GetComponent<ctrlBannerItem>();
					pack.widgetRoot = banner.banner;
				}
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Describes one banner target: the scroll list, the method name the banner item calls on
	/// click, and whether the prefab comes from the matinee bundle or from a resource prefab.
	/// </summary>
	private class BannerParty
	{
		public UIScrollList scrollList;
		public string clickMsg;
		public bool isBundleMatinee;
		public BannerParty(UIScrollList scrollList, string clickMsg, bool isBundleMatinee)
		{
			this.scrollList = scrollList;
			this.clickMsg = clickMsg;
			this.isBundleMatinee = isBundleMatinee;
		}
	}

	/// <summary>
	/// Picks the prefab source from the party and adds an instance to the party's list. The item
	/// gets its list and the click message, which it sends back to this gameObject. Each failed
	/// step logs and ends the coroutine without throwing.
	/// </summary>
	private IEnumerator AddBannerItem(BannerParty pInfo, BannerInfos.Record bannerInfo)
	{
		GameObject bannerObj = null;

		if (pInfo.isBundleMatinee)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, prefMatineeRaidBannerName, true));
			bannerObj = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, prefMatineeRaidBannerName, true);
		}
		else
		{
			bannerObj = sslProcess.I.Resources.GetResPrefabControl(prefBannerItemName);
		}

		if (bannerObj == null)
		{
			xDebug.LogError("bannerObj == null : " + bannerInfo.BannerID);
			yield break;
		}

		GameObject prefBannerItem = pInfo.scrollList.Add(bannerObj, false);
		if (prefBannerItem == null)
		{
			xDebug.LogError("prefBannerItem == null : " + bannerObj.name);
			yield break;
		}
		// Registered before the component check, so Shutdown destroys the instance even when it
		// has no ctrlBannerItem.
		InstObjs.Add(prefBannerItem);
		
		ctrlBannerItem scriptBanner = prefBannerItem.GetComponent<ctrlBannerItem>();
		if (scriptBanner == null)
		{
			xDebug.LogError("scriptBanner == null : " + prefBannerItem.name);
			yield break;
		}

		scriptBanner.scrollList = pInfo.scrollList;
		yield return StartCoroutine(scriptBanner.SetBannerItem(this.gameObject, pInfo.clickMsg, bannerInfo));
	}
	
	/// <summary>
	/// 레프트 배너 리프레시
	/// </summary>
	public void RefreshLeftBanner()
	{
		listLeftBanner.Clear();
		bannerLeftList.Clear();

		StartCoroutine(this.CreateRaidBanner());
		StartCoroutine(this.SetLobyBannerFromGuerrillaInfo());
	}
	#endregion

	#region Act Func
	/// <summary>
	/// Elemental Message Click Message Roop
	/// </summary>
	public IEnumerator SetElementalMessage()
	{
		float[] timeTable = new float[] { 20.0f, 20.0f, 20.0f, 50.0f };
		int index = 0;

		while (true)
		{
			yield return new WaitForSeconds(10.0f);
			sslDialogUnit storyPop = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.StoryPopup);
			sslDialogUnit topPop = sslProcess.I.Layer.GetDialogAgent().GetFrontDialog();
			sslDialogUnit loading = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Loading);
			unitDWebView web = sslProcess.I.Layer.GetDialogAgent().GetWeb();

			// 웹뷰가 활성화되는상태
			if (web != null && web.IsVisible)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			if (sslProcess.I.Tutorial.IsPlaying == true)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			// 가차 스토리 팝업이 켜져있는경우
			else if (storyPop != null && storyPop.IsVisible == true)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			// 가차 NPC가 켜져 있는 경우
			if (topPop != null && topPop.instType == SSL.eDialogInst.NpcSpeechPopup)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			// 로딩이 출력중일경우
			else if (loading != null && loading.IsVisible == true)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			// 코인 콜렉션, 메인메뉴 두개가 보여질때 메세지 출력하도록 설정
			else if (topPop != null && topPop.instType != SSL.eDialogInst.CoinCollection && 
				topPop.instType != SSL.eDialogInst.MainMenu &&
				 topPop.instType != SSL.eDialogInst.TickerMessage)
			{
				yield return new WaitForSeconds(20.0f);
				continue;
			}
			
			scriptElemental.MsgClickBody();
			yield return new WaitForSeconds(timeTable[index]);
			index++;
			
			// Holds the index on the last entry, so every message after the fourth waits 50
			// seconds.
			if (index == timeTable.Length)
			{
				index--;
			}
		}
	}
	
	private IEnumerator RefreshData()
	{
		if (sslProcess.I.SuddenDialog.CheckedRefreshData == true)
		{
			yield return null;
		}
		
		yield return null;
	}
	#endregion

	#region Async Func
	/// <summary>
	/// Loads the wave flare matinee, keeps its instance in InstObjs for Shutdown, and points its
	/// render queue pack at the background widget. It also marks CheckExpiredCard true if it was
	/// not already.
	/// </summary>
	private IEnumerator InitializeAsync()
	{
		// MatineeWaveFlared
		if (matineeWaveFlaredRoot != null && !string.IsNullOrEmpty(matineeWaveFlaredName))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, matineeWaveFlaredName, true));
			GameObject matineeWF = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, matineeWaveFlaredName, true);
			
			if (matineeWF != null)
			{
				GameObject InstWFMatinee = NGUITools.AddChild(matineeWaveFlaredRoot, matineeWF);
				if (InstWFMatinee != null)
				{
					InstObjs.Add(InstWFMatinee);

					ctrlRenderQueuePack packRQ = InstWFMatinee.GetComponent<ctrlRenderQueuePack>();
					if (packRQ != null && texBackground != null)
					{
						packRQ.SetWidget(texBackground);
					}
				}
			}
		}

		// 만료된 카드 확인 다이얼로그
		if (sslProcess.I.SuddenDialog.CheckExpiredCard == false)
		{
			sslProcess.I.SuddenDialog.CheckExpiredCard = true;
		}
		
		yield return null;
	}
	#endregion

	// 현재 진행중인 공격대가 존재하는지 체크한다
	private bool CheckSoulRaidBanner()
	{
		List<OutpostData> outpostList = DB_Outpost.I.GetOutpostData();
		if (outpostList == null) return false; // 없으면 해봤자 필요없음

		foreach (OutpostData post in outpostList) 
		{
			if (post.Status == SSL.OutpostStatus.Ing) 
			{
				outpostData = post;
				return true;
			}
		}

		outpostData = null;
		return false;
	}

	/// <summary>
	/// 공격대 배너 체크 코루틴
	/// </summary>
	/// <returns>The soul raid notice.</returns>
	private IEnumerator SetSoulRaidNotice()
	{
		if (outpostData != null)
		{
			string msg = string.Empty;
			TimeSpan passDate = DB_Result.I.ServerTime - outpostData.StartDate;
			if (passDate.TotalSeconds > 0 && passDate.TotalSeconds < 1 * 60 * 60)
			{
				msg = Localization.Get("unitDMessageSoulRaidStart003");
				lblMsg.text = msg;
			}
			else
			{
				long myPoint = 0;
				switch (DB_Character.O.GetHouseID())
				{
					case SSL.HouseID.Verus:
					{
						myPoint = outpostData.RaidPoint_1;
						sprFlag.spriteName = "FlagImage_Verus";
						sprHouse.spriteName = "HouseImage_Verus";
						break;
					}
					case SSL.HouseID.Chester:
					{
						myPoint = outpostData.RaidPoint_2;
						sprFlag.spriteName = "FlagImage_Chester";
						sprHouse.spriteName = "HouseImage_Chester";
						break;
					}
					case SSL.HouseID.Konrad:
					{
						myPoint = outpostData.RaidPoint_3;
						sprFlag.spriteName = "FlagImage_Konrad";
						sprHouse.spriteName = "HouseImage_Konrad";
						break;
					}
				}
				
				int count = 1;
				if (myPoint < outpostData.RaidPoint_1) { count++; }
				if (myPoint < outpostData.RaidPoint_2) { count++; }
				if (myPoint < outpostData.RaidPoint_3) { count++; }
				
				switch(count)
				{
					case 1:
					{
						msg = Localization.Get("unitDMessageSoulRaidStart004");
						lblMsg.text = msg;
						break;
					}
					case 2:
					{
						msg = Localization.Get("unitDMessageSoulRaidStart005");
						lblMsg.text = msg;
						break;
					}
					case 3:
					{
						msg = Localization.Get("unitDMessageSoulRaidStart006");
						lblMsg.text = msg;
						break;
					}
				}
			}
		}
		
		// The landmark atlas is loaded whether or not an outpost was found. Only index 2 of the
		// dungeon rows for LandMarkID 6 is compared, and on a match the icon shows that landmark's
		// sprite at its native size.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, "Atlas_Map1000_Landmark", true));
		UIAtlas atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, "Atlas_Map1000_Landmark", true);
		if (atlas != null)
		{
			List<CT_DungeonInfos.Row> dungeonList = new List<CT_DungeonInfos.Row>();
			dungeonList.Add(CT_DungeonInfos.I.Finds("LandMarkID", 6)[2]);
			
			foreach (CT_DungeonInfos.Row dungeon in dungeonList)
			{
				if (outpostData.LandMarkID == dungeon.LandMarkID)
				{
					landmarkIcon.atlas = atlas;
					landmarkIcon.spriteName = string.Format("Landmark_{0}_2", outpostData.LandMarkID);
					landmarkIcon.MakePixelPerfect();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 공격대 배너 클릭 이벤트 메세지
	/// </summary>
	public void MsgClickBannerOutPost()
	{
        sslProcess.I.Sound.Play_Sound(100);
		StartCoroutine(OutPostPopup());
	}

	/// <summary>
	/// 공격대 팝업 호출.
	/// </summary>
	/// <returns>The point pop.</returns>
	private IEnumerator OutPostPopup()
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ImagePopup));
		
		Guid guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if (guideDialogID == Guid.Empty)
		{
			yield break;
		}
		
		unitDImagePopup GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;
		if (GuidePopup != null)
		{
			List<string> imageList = new List<string>();
			imageList.Add("bg_Outpost");
			yield return StartCoroutine(GuidePopup.SetLossyImage(SSL.ePathT.Tex2DBack, imageList));
		}

		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		yield return null;
	}

	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
	
	/// <summary>
	/// 배너 타입에 따른 각 기능 실행시 지정
	/// </summary>
	/// <param name="data">Data.</param>
    public void MsgClickBanner(BannerInfos.Record data)
    {
        string commandType = data.CommandType;
		switch (commandType)
		{
		// Exec Command
		case "LayerMove":
		{

				string viewType = data.Value01;
				switch (viewType)
				{
				case "EventDungeonList":
				{
					// Landmark (old landmark)
					CT_LandmarkInfos.Row landmarkInfo = CT_LandmarkInfos.I[short.Parse(data.Value02)];
					if (landmarkInfo != null)
					{
						sslProcess.I.dataLocal.current_LandMark = landmarkInfo;
						sslProcess.I.Layer.Change(SSL.eLayOutInst.EventDungeonList);
					}
				}
				break;
				case "Page":
				{
					string targetType = data.Value02;
					switch (targetType)
					{
					case "Achievement":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Achievement);
						break;
					case "collection":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Collection);
						break;
					case "Gacha":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Gacha);
						break;
					case "Shop":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Shop);
						break;
					case "WorldMap":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure);
						break;			
					case "Occupation":
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Occupation);
						break;
					case "Arena":
						// The Arena goes through RequestMyArenaRank, which first checks that an
						// arena is running.
						RequestMyArenaRank();
						break;
					case "Option":
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.OptionPopup));
						break;
					}
				}
				break;
				case "DailyDungeon":
				break;
				}
		}
		break;
		// Open Url
		case "Web":
		{
			if (data.Value01 == "URL")
			{
				string url = data.Value02;
				if (url.Equals("/Page/NoticeView"))
				{
					// 서버시간으로 를 따로 체크
					int noticeTime = 0;
					// The stored value and the server date are both numbers in the yyyyMMdd form,
					// so comparing them orders the days. An unset or older value gives "false" and
					// today's value gives "true". A stored value later than today leaves the
					// string empty.
					sslConfigPref.Get(SSL.eConfigPlayer.Opt_Main_Notice_Today.ToString(), out noticeTime);

					int todayTime = 0;

					// 오늘 날짜 YYYYMMdd 를 체크
					todayTime = int.Parse(DB_Result.I.ServerTime.ToString("yyyyMMdd"));
					string today = string.Empty;

					// 오늘 공지사항을 읽었는지 확인
					if (noticeTime == 0 || noticeTime < todayTime)
					{
						today = "false";
					}
					else if (noticeTime == todayTime)
					{
						today = "true";
					}

					// 공지사항 URL 은 날짜 덤프가 들어가 있어서 날짜가 변경됨. 이걸 체크하려면 서버에서 변경해야함. 룰을 제정
					url = DB_App.I.TodayNoticeURL + today;
					StartCoroutine(coPopupWebview(url));
				}
				else
				{
					// Any URL other than the notice view opens outside the app.
					Application.OpenURL(url);
				}
				
			}
		}
		break;
		}
    }
	
	// popup url webview
	public IEnumerator coPopupWebview(string url)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
		
		unitDWebView webView = sslProcess.I.Layer.GetDialogAgent().GetWeb();
		if (webView != null)
		{
			webView.Appear(UnityHttpConnection.I.ConnectURL + url, false, sslProcess.I.SuddenDialog.MsgCheckAndExecute, SSL.eWebviewType.Notice);
		}
		yield return new WaitForSeconds(0.25f);
		this.ClickAllow();
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
	}
	
	/// <summary>
	/// With no arena data, or an arena not in progress, it shows a notice dialog and re-enables all
	/// clicks; otherwise it asks the server for the player's rank.
	/// </summary>
	private void RequestMyArenaRank()
    {
        ArenaData data = DB_ArenaDungeon.I.GetArenaData();
        if (data == null || data.Status != SSL.ArenaStatus.Ing)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDTotalMenu0"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            sslProcess.I.GetInput.SetClickAllowAll();
            return;
        }
		NetSend_ArenaMyRank();
    }

	/// <summary>
	/// The Arena layout opens only after the rank request answers, and the stored return stage is
	/// cleared.
	/// </summary>
	public void NetSend_ArenaMyRank()
	{
        RM.GetArenaMyRank().Request(delegate(RM_Base rm)
		{
			sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
			sslProcess.I.dataLocal.IsReturnStage = false;
			sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
		});
	}

	/// <summary>
	/// Resumes the background sound that ShowMovie paused and records that the main movie has been
	/// opened.
	/// </summary>
	public void MsgEndOfMainLobbyMovie()
	{
		if (soundBG != null)
		{
			soundBG.Play();
		}

		LocalDataManager.I.SetOpenedMainMovie();
	}

	/// <summary>
	/// Pauses the background sound and hands movieData and retAction to the movie popup. The
	/// reference is dropped right away, so Shutdown does not hold the popup.
	/// </summary>
	public IEnumerator ShowMovie(Action retAction)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MovieAndroidPopup));
		dialogMovie = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MovieAndroidPopup) as unitDMovieAndroidPopup;
		if (dialogMovie != null)
		{
			if (soundBG != null)
			{
				soundBG.Pause();
			}

			dialogMovie.PlayMovie(this.movieData, retAction, false);
			dialogMovie = null;
		}
	}

    /// <summary>
    /// 레벨업 state 를 부른다.
    /// </summary>
    /// <param name="caller"></param>
    /// <param name="closeTimeFunc"></param>
    /// <returns></returns>
    public IEnumerator ShowLevelUp(GameObject caller, string closeTimeFunc)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.LevelUp));
        yield return new WaitForSeconds(.25f);

        unitDLevelUp levelUp = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.LevelUp) as unitDLevelUp;

        if (null != levelUp)
        {
            levelUp.SetLevelUpPopup(caller, closeTimeFunc);
        }
    }
	
	/// <summary>
	/// 튜토리얼을 완료했는지 체크하는 함수
	/// </summary>
	/// <returns><c>true</c> 튜토리얼을 완료한 경우, <c>false</c> 완료하지 않았을 경우.</returns>
	private bool IsCompleteTutorial()
	{
		bool isClear = DB_Character.O.Tutorial.Value >= 10;
		
		return isClear;
	}
	
	/// <summary>
	/// Shutdown calls this before tearing anything down.
	/// </summary>
	public void ForceCloseVoice()
	{
		if (scriptElemental != null)
		{
			this.scriptElemental.ForceCloseVoice();
		}
	}

	#region DayNightFunc
	/// <summary>
	/// Does nothing until both the level status and the day/night effect exist, or while the period
	/// has not changed. On a change it updates the status time icon, starts the new effect and
	/// reloads the background, so each of these happens once per switch.
	/// </summary>
	private void CheckDayNightEffect()
	{
		if (null == scriptPSLevel || 
			null == dayNightEffect)
		{
			return;
		}
		
		eDayNightType currentDayNight = GetCurrentDayNightType();
		
		if (currentDayNight == eDayNightType.None ||
			currEffectType == currentDayNight)
		{
			return;
		}
		
		currEffectType = currentDayNight;
		
		if (null != scriptPSLevel)
		{
			scriptPSLevel.SetTimeIcon(currEffectType);
		}
		
		if (null != dayNightEffect)
		{
			StartCoroutine(dayNightEffect.SetEffect(currEffectType));
		}
		
		// 시간에 따라 바뀔 배경을 교체
		StartCoroutine(SetBackgroundImage());
	}
	
	/// <summary>
	/// Uses the server hour, not the device clock, so every client switches at the same server
	/// time.
	/// </summary>
	private eDayNightType GetCurrentDayNightType()
	{
		int currentHour = DB_Result.I.ServerTime.Hour;
		
		if (dayStartTime <= currentHour && currentHour < nightStartTime)
		{
			return eDayNightType.Day;
		}
		
		return eDayNightType.Night;
	}

	/// <summary>
	/// BG image를 팔레트 이미지로 로딩하여 처리 구조 변경
	/// 기존 NGUI 직접 이미지 변경으로 메모리 위회를 번갈아 해서 로룸실패 현상이 있음
    /// True Color NGUI에서 이미지 변경시 texture memory 누수 패치 확인. false 문구 삭제
    /// 팔레트 처리 고품질 유지위해 다시 변경
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetBackgroundImage()
	{
		if (texBackground != null)
		{
			string texBackgroundName = string.Empty;
			switch (GetCurrentDayNightType())
			{
			case eDayNightType.Day:
				{
					texBackgroundName = texDayBGName;
					break;
				}
			case eDayNightType.Night:
				{
					texBackgroundName = texNightBGName;
					break;
				}
			}
			
			if (!string.IsNullOrEmpty(texBackgroundName))
			{
				/**
				 * bundle에서 동일한 Material을 사용할 수 없다는 문제가 발생했다. 
				 * 기존에는 Material이 Shared되었으나, 로딩이 2번 일어나도 같은 이름으로 진행되는 문제를 임시 해결하기 위해 Instantiate를 넣었다.
				 */
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName, true));
				Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName, true);
				if (matBackground != null)
				{
					texBackground.material = matBackground;
					// 교체된 atlas의 나머지 주요 정보를 set 한다. : 기존에는 atlas.SpriteName만 교체하여 크기가 이상했다.

					texBackground.mainTexture = matBackground.mainTexture;
				}

			}
		}
		

	}

	#endregion
	#region EntryDungeon
	/// <summary>
	/// Picks a string according to sslMode.modeDev. The default branch, which also takes the last
	/// listed mode, re-enables all clicks.
	/// </summary>
	public void MsgClickSpecialEvent()
	{
		string url = string.Empty;
		switch (SSL.sslMode.modeDev)
		{
			case SSL.eDevMode.Evsavo_Live: // 정섭에 연결된 배너 URL.
			{
				url = "http://mobile.live.example/:event_Webview/index";
				break;
			}
			case SSL.eDevMode.Evsavo_DQ: // DQ서버에 연결된 배너 URL.
			{
				url = "http://mobile.qa.example/:event_Webview/index";
				break;
			}
			case SSL.eDevMode.Evsavo_GL:
			default:
			{
				sslProcess.I.GetInput.SetClickAllowAll();
				break;
			}
		}
	}
	#endregion

    /// <summary>
    /// 엘리멘탈 그림이 다를 경우에 refresh 해준다.
    /// </summary>
    public void RefreshElemental()
    {
        StartCoroutine(Co_RefreshElemental());
    }

    /// <summary>
    /// Releases the old elemental before building a new one the same way SetElemental does. Destroy
    /// takes effect at the end of the frame, so the old object is still present while the new one
    /// is added. isSetElemental is not touched here.
    /// </summary>
    private IEnumerator Co_RefreshElemental()
    {
        if (scriptElemental != null)
        {
            yield return StartCoroutine(scriptElemental.Release());
            UnityEngine.Object.Destroy(scriptElemental.gameObject);
        }

        if (controlElementalRoot != null && !string.IsNullOrEmpty(controlElementalName))
        {
            GameObject ElementalCtrl = sslProcess.I.Resources.GetResPrefabControl(controlElementalName);
            if (ElementalCtrl != null)
            {
                GameObject InstElemental = NGUITools.AddChild(controlElementalRoot, ElementalCtrl);
                if (InstElemental != null)
                {
                    scriptElemental = InstElemental.GetComponent<ctrlElemental>();
                    if (scriptElemental != null)
                    {
                        RO_Deck LeaderDeck = RO_Deck.GetLeader();
                        RO_Card ElementalCard = DB_Character.O.Cards.Find("Idx", LeaderDeck.Attribute.Elemental);

                        StartCoroutine(scriptElemental.SetElementalData(ElementalCard.CardID, texBackground, true));
                    }
                }
            }
        }
    }
}
