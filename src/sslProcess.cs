/*
 * Boots and runs the client as a scene singleton published through the static I. Awake copies the
 * inspector modes into SSL.sslMode and reads the market code, Start adds the manager components
 * and calls Init on each, and ProcessInitReady then waits on the layout manager. DataLoading loads
 * tables and calls DataReady on every registered manager, in list order, before ProcessDataReady
 * enables the back button. Login starts a chain of server requests in which most steps call the
 * next one from their success callback; the chain ends in CheckTutorial, which either resumes the
 * tutorial or switches to the Main layout. The class also keeps a synced clock, handles pause and
 * resume, and shows the quit confirmation.
 */
using UnityEngine;

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Mosframe;
using Mosframe.AssetBundle;

using Dorvaria.Japan;

using static Table.Enumerations;

public class sslProcess : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Most methods reach the managers through it, so they can't be used before Awake
	/// has run.
	/// </summary>
	public static sslProcess I;

	/// <summary>
	/// Reference size the layout is built for. InitResolution derives ResResult from it and the
	/// device size.
	/// </summary>
	public SSL.RESOLUTION ResWork = new SSL.RESOLUTION(1280, 720);
	public SSL.RESOLUTION ResDevice;
	public SSL.RESOLUTION ResResult;
	public SSL.SIZE ResRatio;

	[HideInInspector] private sslConfigManager mgrConfig;
	[HideInInspector] private sslInputManager mgrInput;
	[HideInInspector] private sslVersionManager mgrVersion;
	[HideInInspector] private sslResourceManager mgrResources;
	[HideInInspector] private sslSoundManager mgrSound;
	[HideInInspector] private sslTableManager mgrTable;
	[HideInInspector] private sslTutorialManager mgrTutorial;

	public sslLayoutManager mgrLayer;

	private sslSuddenDialogManager mgrSuddenDialog;

	/// <summary>
	/// Overwritten by InitResolution with the aspect-adjusted height, before any shrinking to fit
	/// the screen.
	/// </summary>
	public int manualHeight = 720;

	/// <summary>
	/// Filled by InitManager in the order Version, Resources, Input, Sound, Table, Tutorial,
	/// SuddenDialog, Config, Layer. Init, DataReady and shutdown all walk it in this order.
	/// </summary>
	List<sslManager> listManager = new List<sslManager>();

	[HideInInspector] public bool IsBackgroundProcess;

	[HideInInspector] public bool IsConnectionRetry;

	[HideInInspector] public bool IsPingMaintain;
	[HideInInspector] public float PingCheckingTerm;
	/// <summary>
	/// Seconds counted by Update while ping upkeep is on. It resets to zero when it passes
	/// PingCheckingTerm and on pause.
	/// </summary>
	protected float m_PingCheckingValue;

	[HideInInspector] public bool IsPingTimeAcc = true;

	private DateTime m_APK_TimeStamp = DateTime.Now;
	private double m_APK_incrementTime = 0.0;
	/// <summary>
	/// Server time is the last synced stamp plus the seconds Update has added since, for example a
	/// sync at T followed by 90 seconds of frames gives T + 90 s. Time.deltaTime follows
	/// Time.timeScale, so this clock drifts if the time scale changes.
	/// </summary>
	public DateTime CurrTime
	{
		get { return m_APK_TimeStamp.AddSeconds(m_APK_incrementTime); }
	}

	public int GetAPKVersion()
	{
		return APKVersion;
	}

	/// <summary>
	/// Zeroing the increment makes CurrTime equal the given time until the next Update.
	/// </summary>
	public void SetSyncTime(DateTime time)
	{
		m_APK_TimeStamp = time;
		m_APK_incrementTime = 0.0;
	}

	/// <summary>
	/// Keeps the work width and picks a height that matches the device aspect. For example, a
	/// 2400x1080 device gives a height of 720 × (1280/720) × (1080/2400) = 576, so the result is
	/// 1280x576 and manualHeight is 576. The result is then shrunk only if the screen is smaller
	/// than it.
	/// </summary>
	public void InitResolution()
	{
		int width = 0;
		int height = 0;

		int deviceWidth = AndroidManager.I.getDeviceScreenWidth();
		int deviceHeight = AndroidManager.I.getDeviceScreenHeight();

		// Max and Min make the size landscape, whatever orientation the device reports.
		width = Math.Max(deviceWidth, deviceHeight);
		height = Math.Min(deviceWidth, deviceHeight);
		
		// Each axis takes the larger of Unity's screen size and the size the native side reports.
		ResDevice = new SSL.RESOLUTION(
			Screen.width >= width ? Screen.width : width,
			Screen.height >= height ? Screen.height : height
		);

		ResResult = new SSL.RESOLUTION(ResWork.width, ResWork.height);
		ResRatio = new SSL.SIZE(
			(float)ResDevice.width / (float)ResWork.width,
			(float)ResDevice.height / (float)ResWork.height
		);

		// This simplifies to ResWork.width × deviceHeight / deviceWidth, so the result has the
		// device's aspect ratio.
		ResResult.height = (int)( (ResResult.height)
			* (((float)ResWork.width) / ((float)ResWork.height))
			* (((float)ResDevice.height) / ((float)ResDevice.width)) );
		manualHeight = ResResult.height;

		// Both axes scale by the same factor, which keeps the aspect. For example, a 960-wide
		// screen gives 0.75, so 1280x576 becomes 960x432.
		if (Screen.width < ResResult.width)
		{
			float fResize = (float)Screen.width / (float)ResResult.width;

			ResResult.width = (int)(ResResult.width * fResize);
			ResResult.height = (int)(ResResult.height * fResize);
		}

		// Runs after the width fit, so the result ends up fitting both screen axes.
		if (Screen.height < ResResult.height)
		{
			float fResize = (float)Screen.height / (float)ResResult.height;

			ResResult.width = (int)(ResResult.width * fResize);
			ResResult.height = (int)(ResResult.height * fResize);
		}

		Screen.SetResolution(ResResult.width, ResResult.height, true);
	}

	public sslConfigManager Config
	{
		get { return mgrConfig; }
	}
	public sslInputManager GetInput
	{
		get { return mgrInput; }
	}

	public sslVersionManager Version
	{
		get { return mgrVersion; }
	}
	public sslResourceManager Resources
	{
		get { return mgrResources; }
	}
	public sslSoundManager Sound
	{
		get { return mgrSound; }
	}
	public sslTableManager Table
	{
		get { return mgrTable; }
	}
	public sslLayoutManager Layer
	{
		get { return mgrLayer; }
	}
	public sslTutorialManager Tutorial
	{
		get { return mgrTutorial; }
	}

	public sslSuddenDialogManager SuddenDialog
	{
		get { return mgrSuddenDialog; }
	}

	/// <summary>
	/// Turns touch, mouse, keyboard and controller input on the inspector-assigned dialog camera on
	/// or off together.
	/// </summary>
	public void SetCameraInputState(bool inputState)
	{
		dialogCamera.useTouch = inputState;
		dialogCamera.useMouse = inputState;
		dialogCamera.useKeyboard = inputState;
		dialogCamera.useController = inputState;
	}

	public UICamera dialogCamera;
	[SerializeField] protected int APKVersion = 0;
	public bool IsImmersive = false;

	public SSL.eNetMode modeNet = SSL.eNetMode.Dev;
	[SerializeField] private SSL.eDevMode modeDev = SSL.eDevMode.Business; // Developer:내부서버 Testmode선택가.../Business:배포된 서버 선택가능
	/// <summary>
	/// OnApplicationPause compares this value against TotalMinutes, so it is in minutes.
	/// </summary>
	public int sleepReloadTime = 30; //AOS:OnPause, IOS:OnUnFocus -> 이시간만큼 오버하면 재접속하여 서버 설정 및 데이터 최신으로.
	public bool enableTutorialClear = false;
	public bool enableAccount = false;
	public bool enableCrypto = true;

	/// <summary>
	/// Shared buffer for printMemory, which clears it before every use.
	/// </summary>
	public StringBuilder strBuilder = new StringBuilder();

	// Application platform for log 
	public RuntimePlatform modePlatform = RuntimePlatform.Android;

	[SerializeField] private SSL.eDebugMode modeDebug = SSL.eDebugMode.Debug;
	public SSL.sslPath path = new SSL.sslPath();
	public bool enableResolutionFix = true;
	public bool enableConfig = true;
	public bool enableResource = true;
	public bool enableSound = true;
	public bool enableTutorial = true;

	[HideInInspector]
	public SSL.eMarketType marketType = SSL.eMarketType.GooglePlay;

	private bool checkMissingLevelUpContents = true;

	[HideInInspector] public bool IsAfterNCorporationLogin = false;
	[HideInInspector] public bool IsPurchasing = false;

	[HideInInspector] public bool isInitReadyEnable = false;
	[HideInInspector] public bool isDataReadyEnable = false;
	[HideInInspector] public bool isNetTimeOut = false;
	[HideInInspector] public bool isNetRetryEnable = false;

	public PRIRORA.StandAloneLocal dataLocal;
	public PRIRORA.NetDataSingle dataSingle;

	/// <summary>
	/// Read only when InitManager builds dataClone. Changing it later doesn't resize that object.
	/// </summary>
	public int CloneDataCount = 5;
	public PRIRORA.NetDataClone dataClone;

	public SSL.eLoginType _currLoginType = SSL.eLoginType.Normal;

	private Rect guiRect = new Rect(0f, -20.0f, 100f, 20f);

	/// <summary>
	/// Needs a TextAsset named market under a Resources folder. The match is exact and
	/// case-sensitive, and any unknown code leaves marketType at GooglePlay.
	/// </summary>
	void Awake()
	{
		I = this;

		// Static mode flags take their inspector values here, before any Start runs, so they are
		// already set when other objects start.
		SSL.sslMode.modeDev = this.modeDev;

		SSL.sslMode.modeDebug = this.modeDebug;

		TextAsset _txtForMarket = UnityEngine.Resources.Load("market", typeof(TextAsset)) as TextAsset;
		string _marketCode = _txtForMarket.ToString();

		if (_marketCode.Equals("google"))
			marketType = SSL.eMarketType.GooglePlay;
		else if (_marketCode.Equals("tstore"))
			marketType = SSL.eMarketType.TStore;
		else if (_marketCode.Equals("olleh"))
			marketType = SSL.eMarketType.OllehMarket;
		else if (_marketCode.Equals("ozstore"))
			marketType = SSL.eMarketType.OZStore;
		else if (_marketCode.Equals("naver"))
			marketType = SSL.eMarketType.NStore;

		SSL.sslMode.processEnable = true;

		Input.multiTouchEnabled = false;
	}

	public void OnDestroy()
	{
		// Cleared so that processEnable is true only while this object exists.
		SSL.sslMode.processEnable = false;
	}

	void Start()
	{
		Init();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;

		// Baseline for the sleep-reload check, in case the app resumes without a pause having
		// recorded a time.
		applicationLastRunTime = System.DateTime.Now;
	}

	/// <summary>
	/// A successful immersive switch is remembered, so a later Init call doesn't retry it.
	/// </summary>
	public void Init()
	{
		if (!this.IsImmersive)
		{
			IsImmersive = ImmersiveMode.AddCurrentActivity();
		}

		InitManager();
	}

	public void ReloadMainScene()
	{
		if(NetworkManager.I != null)
			NetworkManager.I.GotoLogin();
	}

	public void AppBuildUpdateAndQuit()
	{
		Application.OpenURL(DB_App.I.AppURL);
		MsgQuitOK();
	}

	public void OnApplicationQuit()
	{
	}

	/// <summary>
	/// On pause it saves DLC info and stamps the time. On resume, a gap of at least sleepReloadTime
	/// minutes sends the player back to login. For example, with 30 minutes, a 45-minute absence
	/// reloads.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			I.Version.ImmediateDLCInfoSave();

			// OnApplicationPause Windows Event init
			AndroidManager.I.onPause();

			// 핑내역 초기화
			if( I.IsPingMaintain )
				m_PingCheckingValue = 0.0f;

			applicationLastRunTime = System.DateTime.Now;
			
		}
		else
		{
			if ((System.DateTime.Now - applicationLastRunTime).TotalMinutes >= sleepReloadTime)
				ReloadMainScene();

			// OnApplicationPause Windows Event resume
			AndroidManager.I.onResume();

			// Depends on the order of the eLayOutInst values: only Main and the layouts after it
			// get key clicks re-enabled, and only when no purchase or connection retry is in
			// progress.
			if (I.Layer.GetLayoutType() >= SSL.eLayOutInst.Main && !IsPurchasing && !I.IsConnectionRetry)
				I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		}
	}

	//기공 충전까지 걸리는시간 ( 초단위 )
	public static int GetTimeToKiMax()
	{
		// Seconds until ki is full. Take the missing ki, divide it by ChargeValue (whole cycles,
		// rounded down), multiply by UpdateCycle and add the time left in the current cycle. For
		// example, total 100, ki 75, ChargeValue 10, cycle 60, remaining 20: 25/10 = 2, so 2 × 60
		// + 20 = 140. ChargeValue must be non-zero.
		if (DB_Character.I == null)			return 0;
		if (DB_Character.O == null)			return 0;

		Charger c = DB_Character.I._Cahrgers[0];
		if (c == null)						return 0;
		if ((int)DB_Character.O.Ki.Value < DB_Character.O.GetTotalKi())
		{
			int q = DB_Character.O.GetTotalKi() - (int)DB_Character.O.Ki.Value;
			int r = q / c.ChargeValue;
			int s = r * c.UpdateCycle + c.GetRamainTime();
			return s;
		}

		return 0;
	}
	
	/// <summary>
	/// Adds the managers as components, then registers them in list order. The first null manager
	/// logs an error and returns, so the managers after it are never registered or initialized, and
	/// ProcessInitReady never starts. mgrLayer comes from the inspector rather than AddComponent.
	/// </summary>
	private void InitManager()
	{
		mgrVersion		= gameObject.AddComponent<sslVersionManager>();
		mgrResources	= gameObject.AddComponent<sslResourceManager>();
		mgrInput		= gameObject.AddComponent<sslInputManager>();
		mgrSound		= gameObject.AddComponent<sslSoundManager>();
		mgrConfig		= gameObject.AddComponent<sslConfigManager>();
		mgrTable		= gameObject.AddComponent<sslTableManager>();
		mgrTutorial		= gameObject.AddComponent<sslTutorialManager>();
		mgrSuddenDialog	= gameObject.AddComponent<sslSuddenDialogManager>();

		dataLocal		= new PRIRORA.StandAloneLocal();
		dataSingle		= new PRIRORA.NetDataSingle();
		dataClone		= new PRIRORA.NetDataClone(CloneDataCount);

		gameObject.AddComponent<WebPlugin>();

		// 관리자들 초기화
		if(mgrVersion == null)
		{
			Debug.LogError("VersionManager is Not valid !");
			return;
		}
		listManager.Add(mgrVersion);

		if(mgrResources == null)
		{
			Debug.LogError("ResourceManager is Not valid!");
			return;
		}
		listManager.Add(mgrResources);

		if(mgrInput == null)
		{
			Debug.LogError("InputManager is Not valid!");
			return;
		}
		listManager.Add(mgrInput);

		if(mgrSound == null)
		{
			Debug.LogError("SoundManager is Not valid!");
			return;
		}
		listManager.Add(mgrSound);

		if(mgrTable == null)
		{
			Debug.LogError("TableManager is Not valid!");
			return;
		}
		listManager.Add(mgrTable);
		
		if(mgrTutorial == null)
		{
			Debug.LogError("TutorialManager is Not valid!");
			return;
		}
		listManager.Add(mgrTutorial);

		if (mgrSuddenDialog == null)
		{
			Debug.LogError("SuddenDialogManager is Not valid!");
			return;
		}
		listManager.Add(mgrSuddenDialog);

		if(mgrConfig == null)
		{
			Debug.LogError("ConfigManager is Not valid !");
			return;
		}
		listManager.Add(mgrConfig);

		if(mgrLayer == null)
		{
			Debug.LogError("LayerManager is Not valid!");
			return;
		}
		listManager.Add(mgrLayer);
		 


		// Init runs only after every manager has been registered and created, so a manager's Init
		// can reach the others through I.
		foreach (var item in listManager)
			item.Init();

		// Set only after every Init has returned.
		SSL.sslMode.processManagerEnable = true;

		StartCoroutine(ProcessInitReady());
	}

	/// <summary>
	/// Runs two passes: every manager drops its data before any of them shuts down, so no manager
	/// is destroyed while another is still dropping data.
	/// </summary>
	private void ShutdownManager()
	{
		SSL.sslMode.processManagerEnable = false;

		for(int i = 0; i < listManager.Count; ++i) 
		{
			sslManager mgr = listManager[i];
			mgr.DataDrop();
		}

		for(int i = 0; i < listManager.Count; ++i) 
		{
			sslManager mgr = listManager[i];
			mgr.Shutdown();

			Destroy(mgr);
		}

		dataLocal			= null;
		dataSingle			= null;
		dataClone			= null;
	}

	/// <summary>
	/// A null verInfo skips the progress text. The error message table loads first, then the asset
	/// bundles if they aren't ready yet, then the tables, validation and optional local data wipes.
	/// Each manager's DataReady follows, and finally ProcessDataReady, the unlock and nextAction.
	/// </summary>
	public IEnumerator DataLoading(SSL.sslDownloadInfo verInfo, Action nextAction)
	{
		xDebug.Log("DataLoading1");

		// 표시될 문자열
		if (verInfo != null)
		{
			verInfo.percent		= 0.0f;
			verInfo.textDesc	= Localization.Get("sslProcess1");
		}

		// Started without a yield, so the wait lock runs alongside the loading below.
		StartCoroutine(I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait, true));

		// 에러 메세지 테이블 먼저 교체.
		yield return StartCoroutine(TableManager.I.ReloadErrorMessageTable());

		// 에셋 번들 매니저 초기화
		if (!xAssetBundleManager.IsInitialize)
		{
			var request = xAssetBundleManager.I.Initialize();
			if (request != null) yield return StartCoroutine(request);
		}

		//--------------------------------------------------------
		// 테이블
		var time = xTime.Now();
		yield return StartCoroutine(TableManager.I.LoadTables());
		xDebug.Log(string.Format("Tables load = {0:f4}sec", xTime.Now() - time));

		yield return StartCoroutine(TableManager.I.Validate());
		
		//Game data remove all.
		if (LocalDataManager.I.RemoveAll) LocalDataManager.I.RemoveAllLocalData();
		if (LocalDataManager.I.RemoveStory) QuestManager.I.RemoveAllLocalData();

		// Each manager adds an equal share of progress, for example 1/9 ≈ 0.111 with nine
		// managers. The value is then set to exactly 1.0 afterward, which absorbs rounding.
		float mgrCountRate = 1.0f / listManager.Count;

		foreach (var mgr in listManager)
		{
			if (verInfo != null)
			{
				verInfo.percent		+= mgrCountRate;
				verInfo.textDesc	= string.Format(Localization.Get("sslProcess2"), mgr.managerName);
			}

			// Yields to the end of the frame so a frame is drawn with the new progress text before
			// each DataReady.
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(mgr.DataReady());
		}

		if(verInfo != null)
		{
			verInfo.percent		= 1.0f;
			verInfo.textDesc	= Localization.Get("sslProcess3");
		}

		yield return StartCoroutine(ProcessDataReady());

		I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);

		if(nextAction != null) nextAction();

		yield return null;
	}

	//========================================================

	public IEnumerator ProcessInitReady()
	{
		switch(SSL.sslMode.modeDebug)
		{
		case SSL.eDebugMode.Debug:
			break;
		case SSL.eDebugMode.Release:
			break;
		}

		// isInitReadyEnable becomes true only after the layout manager's init step finishes.
		yield return StartCoroutine(Layer.ProcessInitReady());

		isInitReadyEnable = true;

		yield return null;
	}

	public IEnumerator ProcessDataReady()
	{
		switch(SSL.sslMode.modeDebug)
		{
		case SSL.eDebugMode.Debug:
			break;
		case SSL.eDebugMode.Release:
			break;
		}

		yield return StartCoroutine(Layer.ProcessDataReady());

		// Update handles Escape only once this flag is set.
		isDataReadyEnable = true;

		AndroidManager.I.SetBackButtonAction(OnClosePopup);

		yield return null;
	}
	
	void Update()
	{
		// Advances the CurrTime clock every frame.
		m_APK_incrementTime += Time.deltaTime;

		if (Application.platform == RuntimePlatform.Android)
		{
			// Escape is the Android back key. It runs the installed back action only when data is
			// ready, back clicks are allowed with no lock exception, and no tutorial is playing.
			if (Input.GetKeyDown(KeyCode.Escape) && isDataReadyEnable)
			{
				if (AndroidManager.I.IsBackClickAllow && !AndroidManager.I.IsBackLockException)
					if( !enableTutorial || !Tutorial.IsPlaying)
					{
						var func = AndroidManager.I.GetBackButtonAction();
						if (func != null) func();
					}
			}
		}

		if( I.IsPingMaintain && I.IsPingTimeAcc )
		{
			m_PingCheckingValue += Time.deltaTime;
			// The counter wraps to zero once it exceeds PingCheckingTerm.
			if( m_PingCheckingValue > PingCheckingTerm )
			{
				m_PingCheckingValue = 0.0f;
			}
		}
	}//Update()

	private DateTime applicationLastRunTime = DateTime.Now;

	public bool CheckMissingLevelUpContents
	{
		get { return checkMissingLevelUpContents; }
		set { checkMissingLevelUpContents = value; }
	}

	/// <summary>
	/// Installed as the back action by ProcessDataReady. It locks KEY_EVENT as a managed event,
	/// then asks to quit: OK goes to MsgQuitOK and cancel to MsgQuitCancel, which frees all clicks
	/// again.
	/// </summary>
	public void OnClosePopup()
	{
		I.GetInput.RegisterButton(sslInputManager.KEY_EVENT, SSL.eInputLock.ManagedEvent);
		I.GetInput.OnPressEvent(
			true,
			sslInputManager.KEY_EVENT,
			SSL.eInputLock.ManagedEvent
		);
		I.GetInput.IsAllowClickButton(sslInputManager.KEY_EVENT);

		StartCoroutine(mgrLayer.GetDialogAgent().ConfirmDialog(Localization.Get("sslProcess0"), Localization.Get("common0"), Localization.Get("common1")
			, new System.Action(MsgQuitOK), new System.Action(MsgQuitCancel)
			, Localization.Get("PE0451"), SSL.eNpcPopupT.NpcPopup_Tina));
	}

	public void MsgQuitOK()
	{
		AndroidManager.I.ClearBackButtonAction();

		// Also reached from AppBuildUpdateAndQuit after the store page is opened.
		ProjectManager.Quit();
	}

	public void MsgQuitCancel()
	{
		I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// Bytes are multiplied by 0.000001, giving decimal megabytes. For example, 123456789 allocated
	/// bytes prints as 123.46, and larger values get group separators, such as 1,234.5.
	/// </summary>
	public string printMemory(string prefix)
	{
		I.strBuilder.Length = 0;

		if (!string.IsNullOrEmpty(prefix))
		{
			I.strBuilder.Append(prefix);
		}

		I.strBuilder.Append(" Memory");
		I.strBuilder.Append("\n [");
		I.strBuilder.Append(((float)(Profiler.GetTotalAllocatedMemory()) * 0.000001f).ToString("###,#.0#"));
		I.strBuilder.Append(" Mb/");
		I.strBuilder.Append(((float)(Profiler.GetTotalReservedMemory()) * 0.000001f).ToString("###,#.0#"));
		I.strBuilder.Append(" Mb]");

		return I.strBuilder.ToString();
	}

	#region PrintingMemory
	void OnGUI()
	{
		GUI.Label(guiRect, ".");
	}
	#endregion

	public WebPlugin GetWebPlugin()
	{
		return this.GetComponent<WebPlugin>();
	}

	public iosResolutionObject GetIOSPlugin()
	{
		return this.gameObject.GetComponent<iosResolutionObject>();
	}

	//============================================
	// NCorporation 관련 함수들 
	//============================================
	
	public void OnResister()
	{
		I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
		I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);

		StartCoroutine(I.Layer.GetDialogAgent().Show(
			SSL.eDialogInst.Notifications
			, dialogID =>
		{
			unitDNotifications inst = I.Layer.GetDialogAgent().Find(dialogID) as unitDNotifications;
			if (inst != null)
			{
				inst.SetDialog(AcceptTermsofUsePopup, null);
			}
		})
		);
	}

	/// <summary>
	/// The terms dialog receives FirstJoin as its first callback and OnAcceptPopup as its second.
	/// </summary>
	public void AcceptTermsofUsePopup()
	{
		StartCoroutine(I.Layer.GetDialogAgent().Show(
			SSL.eDialogInst.AcceptTermsofUse
			, dialogID =>
		{
			unitDAcceptTermsofUse inst = I.Layer.GetDialogAgent().Find(dialogID) as unitDAcceptTermsofUse;
			if (inst != null)
			{
				inst.SetDialog(FirstJoin, I.OnAcceptPopup);
			}
		})
		);
	}
	/// <summary>
	/// Uses the same locked confirmation as OnClosePopup, but OK quits and cancel returns to login.
	/// </summary>
	public void OnAcceptPopup()
	{
		I.GetInput.RegisterButton(sslInputManager.KEY_EVENT, SSL.eInputLock.ManagedEvent);
		I.GetInput.OnPressEvent(
			true,
			sslInputManager.KEY_EVENT,
			SSL.eInputLock.ManagedEvent
		);
		I.GetInput.IsAllowClickButton(sslInputManager.KEY_EVENT);

		StartCoroutine(mgrLayer.GetDialogAgent().ConfirmDialog(Localization.Get("sslProcess0"), Localization.Get("common0"), Localization.Get("common1")
			, new System.Action(MsgAcceptOK), new System.Action(MsgAcceptCancel)
			, Localization.Get("PE0451"), SSL.eNpcPopupT.NpcPopup_Tina));
	}

	public void MsgAcceptOK()
	{
		AndroidManager.I.ClearBackButtonAction();

		ProjectManager.Quit();
	}

	public void MsgAcceptCancel()
	{
		NetworkManager.I.GotoLogin();
		I.GetInput.SetClickAllowAll();
	}


	public void FirstJoin()
	{
		I.Layer.Change(SSL.eLayOutInst.CreateAvata, false);
	}




	/// <summary>
	/// The wait lock is skipped while a tutorial is playing. After login succeeds, ReadUser starts
	/// the load chain and GCMInit runs next to it.
	/// </summary>
	public void Login()
	{
		if (!I.Tutorial.IsPlaying)
			StartCoroutine(I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait, true));

		RM.Login(DmmSdkManager.I.DMMAccountID)
			.RequestSuccess(rm =>
		{
			ReadUser();
			AndroidManager.I.GCMInit();
		});
	}

	public void ReadUser()
	{
		RM.GetUser(DB_Account.I.MID, null)
			.RequestSuccess(rm =>
		{
			ReadCharacter();
		});
	}

	public void ReadCharacter()
	{
		RM.GetCharacter(0L)
			.RequestSuccess(rm =>
		{
			AchievementManager.I.LoadOrdinaryAchievements();
			QuestManager.I.CreateDataList();
			ReadTutorial();
		});
	}

	public void ReadTutorial()
	{
		RM.GetTutorial().RequestSuccess(rm =>
		{
			CheckLevel();
		});
	}

	/// <summary>
	/// A character below level 1 is levelled up on the server before the chain moves on.
	/// </summary>
	public void CheckLevel()
	{
		if (DB_Character.O.Level.Value < 1)
		{
			RM.LevelUp()
				.RequestSuccess(rm =>
			{
				CheckCardInvenSize();
			});
		}
		else
		{
			CheckCardInvenSize();
		}
	}

	public void CheckCardInvenSize()
	{
		// A missing card capacity is set on the server with SetMaxCard(11, 100) before continuing.
		if (DB_Character.O.MaxCard.Value < 1)
		{
			RM.SetMaxCard(11, 100)
				.RequestSuccess(rm =>
			{
				CheckKi();
			});
		}
		else
		{
			CheckKi();
		}
	}

	public void CheckKi()
	{
		if (DB_Character.O.Holy.Value < 1)
		{
			RM.SetKi(11, DB_Character.O.GetTotalKi())
				.RequestSuccess(rm =>
			{
				CheckHoly();
			});
		}
		else
		{
			CheckHoly();
		}
	}

	/// <summary>
	/// The branches differ. A Holy value below 1 saves tutorial step 2 and jumps straight to
	/// CheckTutorial, skipping the house check and every later read. Otherwise the chain continues
	/// with CheckHouse.
	/// </summary>
	public void CheckHoly()
	{
		if (DB_Character.O.Holy.Value < 1)
		{
			RM.SetTutorial(11, 2)
				.RequestSuccess(rm =>
			{
				CheckTutorial();
			});
		}
		else
		{
			CheckHouse();
		}
	}

	public void CheckHouse()
	{
		if (DB_Character.O.House.Value < 1)
		{
			RM.SetTutorial(11, 3)
				.RequestSuccess(rm =>
			{
				ReadCardList();
			});
		}
		else
		{
			ReadCardList();
		}
	}

	public void ReadCardList()
	{
		RM.GetCardList(0L)
			.RequestSuccess(rm =>
		{
			CheckBuyGacha();
		});
	}

	public void CheckBuyGacha()
	{
		// Saves tutorial progress 12,1 only when the tutorial value is exactly 5 and at least five
		// cards are owned.
		if (DB_Character.O.Tutorial.Value == 5
			&& DB_Character.O.Cards.Count >= 5)
		{
			RM.SetTutorial(12, 1)
				.RequestSuccess(rm =>
				{
					ReadDeckList();
				});
		}
		else
		{
			ReadDeckList();
		}
	}

	public void ReadDeckList()
	{
		RM.GetDeckList(DB_Account.I.MID)
			.RequestSuccess(rm =>
		{
			// With no decks, a default deck is built from owned cards: the first elemental, the
			// first artifact, and the first hero as both Leader and Main1, with up to four heroes
			// and four supports. Empty slots get 0. At least one elemental, one artifact and one
			// hero card must exist, or the [0] lookups throw.
			if (DB_Character.O.Decks.Count == 0)
			{
				var elemental = RO_Card.GetCards(CardItemType.Elemental, 0L);
				var artifact = RO_Card.GetCards(CardItemType.Artifact, 0L);
				var hero = RO_Card.GetCards(CardItemType.Main, 0L);
				var support = RO_Card.GetCards(CardItemType.Support, 0L);

				RO_Deck.Attributes attr = new RO_Deck.Attributes("");
				attr.Elemental = elemental[0].Idx;
				attr.Artifact = artifact[0].Idx;
				attr.Leader = hero[0].Idx;
				attr.Main1 = hero[0].Idx;
				attr.Main2 = hero.Count > 1 ? hero[1].Idx : 0;
				attr.Main3 = hero.Count > 2 ? hero[2].Idx : 0;
				attr.Main4 = hero.Count > 3 ? hero[3].Idx : 0;
				attr.Sub1 = support.Count > 0 ? support[0].Idx : 0;
				attr.Sub2 = support.Count > 1 ? support[1].Idx : 0;
				attr.Sub3 = support.Count > 2 ? support[2].Idx : 0;
				attr.Sub4 = support.Count > 3 ? support[3].Idx : 0;

				RO_Deck.SetCost(attr, 0);

				RM.SetDeck(0, 1, attr).RequestSuccess(setDeck =>
				{
					ReadItemList();
				});
			}
			else
			{
				ReadItemList();
			}
		});
	}

	public void ReadItemList()
	{
		RM.GetItemList()
			.RequestSuccess(rm =>
		{
			ReadEvents();
		});
	}

	public void ReadEvents()
	{
		// Fetches every listed event category in one request.
		RM.GetEventLists(
			"lobbybanner",
			"gatchabanner",
			"friendbanner",
			"EventDungeon",
			"ArenaDungeon",
			"DayDungeon",
			"GuerillaDungeon",
			"dairydata",
			"seasondata",
			"dairybuff",
			"outpostreward",
            "outpost",
            "event",
			"login",
			"friendhelper",
			"raid",
			"balance",
			"season",
			"SeasonImage",
			"cardmultiple",
			"luckyevent",
			"noti",
			"hottime",
			"recharge",
			"newmember",
			"backmember",
			"OutpostDungeon"
			)
			.RequestSuccess(rm =>
		{
			ReadMessageCount();
		});
	}

	public void ReadMessageCount()
	{
		// The reward, user and friend counts are read one after another, each in the previous
		// one's callback, and then ReadMessage runs as a coroutine.
		RM.GetMessageCount("reward", 1)
			.RequestSuccess(rm1 =>
		{
			DB_RewardMail.I.UnReadCnt = (int)(rm1 as RM_GetMessage).MsgCount;

			RM.GetMessageCount("user", 1)
				.RequestSuccess(rm2 =>
			{
				DB_UserMail.I.UnReadCnt = (int)(rm2 as RM_GetMessage).MsgCount;

				RM.GetMessageCount("friend", 0)
					.RequestSuccess(rm3 =>
				{
					DB_FriendMessage.I.MsgCount = (int)(rm3 as RM_GetMessage).MsgCount;

					StartCoroutine(ReadMessage());
				});
			});
		});
	}

	/// <summary>
	/// Polls a wait flag on each fixed update until the success callback clears it. A request that
	/// never succeeds keeps the coroutine waiting.
	/// </summary>
	IEnumerator ReadMessage()
	{
		bool wait = true;

		RM.GetMessageCount("notice", 0)
			.RequestSuccess(rm =>
		{
			DB_Notice.I.MsgCount = (int)(rm as RM_GetMessage).MsgCount;
			wait = false;
		});

		while (wait)
			yield return new WaitForFixedUpdate();

		// Pages through the notices 50 at a time. Each page's rows go into one SetMessage request
		// with mode 2, and the index advances only after that request succeeds. The do-while runs
		// at least once, even when the count is 0. For example, 120 notices use pages 0, 50 and
		// 100, then stop at 150.
		int index = 0;
		do
		{
			wait = true;

			RM.GetMessageList("notice", index, 50)
				.RequestSuccess(get =>
			{
				RM_SetMessage readDel = RM_SetMessage.I.CreateInstance();
				foreach (var row in get)
				{
					readDel.SetParams(2, ((RM_GetMessage.Row)row.Value).Idx);
				}

				readDel.RequestSuccess(remove =>
				{
					index += 50;
					wait = false;
				});
			});

			while (wait)
				yield return new WaitForFixedUpdate();
		}
		while (index < DB_Notice.I.MsgCount);
		
		I.Layer.GetDialogAgent().Noti.CheckRateMassage();
		StartCoroutine(DB_Notice.I.GetComponent<NoticeUpdater>().UpdateNotice());

		DB_Message.IsLoad = true;

		// Continues the load chain from the coroutine once every notice page is processed.
		ReadArchiveList();
	}

	public void ReadArchiveList()
	{
		RM.GetArchiveList(
			"cardrecord", "dungeonrecord", "monsterrecord", "storyrecord", "randboxrecord", "shoprecord", "craftrecord"
		)
		.RequestSuccess(rm =>
		{
			ReadLogs();
		});
	}

	public void ReadLogs()
	{
		// The five logs load strictly one after another, each inside the previous one's callback.
		RM.GetClearQuestLog().RequestSuccess(quest =>
		{
			RM.GetClearCollectionLog().RequestSuccess(collect =>
			{
				RM.GetClearAchievementLog().RequestSuccess(achiev =>
				{
					RM.GetClearTitleLog().RequestSuccess(title =>
					{
						RM.GetCollectionCoinLog().RequestSuccess(coin =>
						{
							ReadDungeonList();
						});
					});
				});
			});
		});
	}

	public void ReadDungeonList()
	{
		RM.GetDungeonList()
			.RequestSuccess(rm =>
			{
				ReadBattleList();
			});
	}

	public void ReadBattleList()
	{
		// GetBattle is sent for every cleared dungeon except arenas, without waiting for replies.
		// ReadFriend starts straight away, so those replies can arrive after later steps have
		// begun.
		if (DB_Dungeon.I != null && DB_Dungeon.I.Count > 0)
		{
			foreach (var item in DB_Dungeon.I)
			{
				DB_Dungeon.Row row = (DB_Dungeon.Row)item.Value;
				if (row.State == (int)DungeonState.Clear)
				{
					if (row.GetDungeonType() == DungeonType.Arena)
					{
						continue;
					}
					RM.GetBattle(item.Key).RequestSuccess(null);
				}
			}

			ReadFriend();
		}
		else
		{
			ReadFriend();
		}
	}

	public void ReadFriend()
	{
		RM.GetFriendList().RequestSuccess(rm =>
		{
			ReadHelper();
		});
	}

	public void ReadHelper()
	{
		RM.GetHelperInfo()
			.RequestSuccess(rm =>
		{
			ReadEquipItems();
		});
	}

	public void ReadEquipItems()
	{
		RM.GetequipItem().RequestSuccess(rm =>
		{
			ReadDeckShop();
		});
	}

	public void ReadDeckShop()
	{
		RM.GetShopList("DeckShop")
			.RequestSuccess(rm3 =>
		{
			ReadSocialRaid();
		});
	}

	public void ReadSocialRaid()
	{
		// The social raid lists are fetched only when a social raid row exists.
		DB_Event.Row row = DB_RaidInfo.I.Find<DB_Event.Row>("RaidType", "social");

		if (row != null)
		{
			RM.GetCreatedRaidList("social").RequestSuccess(rm1 =>
			{
				RM.GetOpenedRaidList("social").RequestSuccess(rm2 =>
				{
					ReadOutpostInfo();
				});
			});
		}
		else
		{
			ReadOutpostInfo();
		}
	}

	public void ReadOutpostInfo()
	{
		ReadCollectionCoin();
	}

	public void ReadCollectionCoin()
	{
		// Uses Request rather than RequestSuccess, so the chain goes on from these callbacks. A
		// season type of 2 selects SECOND, and any other type selects FIRST.
		RM.GetCollectionCoin("ALL").Request(all =>
		{
			string type = "FIRST";

			if (DB_Season.O.Attribute.Type == 1) { type = "FIRST"; }
			else if (DB_Season.O.Attribute.Type == 2) { type = "SECOND"; }

			RM.GetCollectionCoin(type).Request(season =>
			{
				StartCoroutine(DB_RewardCollectionCoinLog.I.CheckCollectionCoinReward(() => {
					ReadIntegratedData();
				}));
			});
		});
	}
	
	public void ReadIntegratedData()
	{
		RM.GetIntegratedDataList().RequestSuccess(rm =>
		{
			DB_IntegratedData.I.IsLoadData = true;
			// Marks the integrated data as loaded before the achievements update, which then leads
			// into LoadConfig.
			StartCoroutine(UpdateOrdinaryAchievements());
		});
	}

	IEnumerator UpdateOrdinaryAchievements()
	{
		yield return StartCoroutine(AchievementManager.I.UpdateOrdinaryAchievements());

		AchievementManager.I.CheckAchievementCountError();

		LoadConfig();
	}
	
	public void LoadConfig()
	{
		// Records the level before any battle, for later comparison.
		I.dataLocal.LvBeforeBattle = (int)DB_Character.O.Level.Value;

		CheckTutorial();

		// Sent without waiting, after the tutorial check has already run.
		RM.GetDevice().RequestSuccess(null);
	}

	public void CheckTutorial()
    {
		// A value below 10 means the tutorial isn't finished. A playing tutorial that is waiting
		// gets WaitOK. Otherwise the saved step resumes, or the server is set to 11,10 and the
		// check runs again. From 10 upward, the three chargers start, the tutorial is switched off
		// and the Main layout opens.
		if (DB_Character.O.Tutorial.Value < 10)
		{
			if (I.enableTutorial && I.Tutorial.IsPlaying)
			{
				if (I.Tutorial.IsWaiting())
					StartCoroutine(I.Tutorial.WaitSend(eTutWait.WaitOK));
			}
			else
			{
				var t = I.Tutorial.GetTutorialOnServerSaved();
				if (t != null)
				{
					I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
					I.Tutorial.RunDo(t);
				}
				else
				{
					RM.SetTutorial(11, 10)
					.RequestSuccess(rm =>
					{
						CheckTutorial();
					});
				}
			}
		}
		else
		{
			DB_Character.I._Cahrgers[0].Init("ki", DB_ChargeKi.O, 60, 10, 0, false);
			DB_Character.I._Cahrgers[1].Init("soulstone", DB_ChargeSoul.O, 10800, 1, (int)DB_App.I.MaxSoulStone, true);
			DB_Character.I._Cahrgers[2].Init("ap", DB_ChargeAp.O, 10800, 1, (int)DB_App.I.MaxAP, false);
			
			I.enableTutorial = false;
			I.Layer.Change(SSL.eLayOutInst.Main, false);

			Layer.GetDialogAgent().Noti.InitTopNotice();
			Layer.GetDialogAgent().Noti.InitBottom();

			(I.Config.GetConfig(sslConfigManager.ConfigT.Option) as sslConfigOption).LoadedApplyParam(3);
		}
	}
}
