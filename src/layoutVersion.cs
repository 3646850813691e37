using System;
using System.Collections;
using System.Collections.Generic;
using SSL;
using static Table.Enumerations;
using UnityEngine;
using Mosframe;
using Dorvaria.Japan;


/// <summary>
/// Startup screen driven by SetState: logo, title, server select, version check, DLC check and
/// download, data load, login button, start movie, then login.
/// </summary>
public class layoutVersion : sslLayoutUnit
{
  public GameObject matineeVersion;

  public UITexture texBackground;

  public UILabel textVersion;

  public UILabel textNoticeMain;

  public UILabel textNoticeSub;

  public GameObject layerTitle;

  public GameObject layerIntroConcept;

  public GameObject layerDesc;

  public UIButton btnNext;

  public sslDownloadInfo downloadInfo;

  public AudioClip StartBG;

  public MOVIEDATA movieData = new MOVIEDATA();

  public GameObject LogoLayer;

  public GameObject LoginLayer;

  public GameObject NeoLogoLayer;

  protected ctrlMatineeVersionRR scriptVersionTouch;

  protected ctrlIntroContents scriptContents;

  protected bool isGameFirst;

  public SOUNDDATA soundBG;

  private List<GameObject> InstObj = new List<GameObject>();

  public UIButtonManaged btnDataSuccesion;

  public UISlider progressBar;

  private State currentState;

  private bool IsDownLoading;

  private unitDMovieAndroidPopup dialogMovie;

  private unitTypewriter typeWriter;

  /// <summary>
  /// Order matches the startup flow; Check_PmangBanner and Check_PmangPlus are not entered from the
  /// logo path and only forward to Check_SelectServer.
  /// </summary>
  private enum State
  {
    None,
    Logo,
    Title,
    Check_PmangBanner,
    Check_PmangPlus,
    Check_SelectServer,
    Check_Version,
    Check_DLCVersionFromAPK,
    Check_DLCUpdate,
    Check_DataReady,
    Check_CodeWait,
    Check_Ncorporation,
    WaitButton,
    MoviePlay,
    GameStart
  }

  public override IEnumerator Initialize()
  {
    xDebug.Log("layoutVersion.Initialize");
    yield return StartCoroutine(base.Initialize());
    string.Format("layoutVersion:{0}", "Restore");
    // Starts the chain; every later state is reached from a coroutine or callback started by the
    // one before it.
    SetState(State.Logo);
    yield return null;
  }

  /// <summary>
  /// Destroys every prefab instance this screen added (title matinee, intro concept) and stops the
  /// title music if it is still playing.
  /// </summary>
  public override IEnumerator Shutdown()
  {
    int i = 0;
    while (i < InstObj.Count)
    {
      GameObject gameObject = InstObj[i];
      UnityEngine.Object.Destroy(gameObject);
      gameObject = null;
      i++;
    }
    InstObj.Clear();
    if (soundBG != null && soundBG._channel.isPlaying)
    {
      sslProcess.I.Sound.Stop_Sound(soundBG);
    }
    string.Format("layoutVersion:{0}", "Release");
    yield return StartCoroutine(base.Shutdown());
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    matineeVersion = null;
    texBackground = null;
    textVersion = null;
    textNoticeMain = null;
    textNoticeSub = null;
    layerTitle = null;
    layerIntroConcept = null;
    layerDesc = null;
    btnNext = null;
    downloadInfo = null;
    StartBG = null;
    LogoLayer = null;
    LoginLayer = null;
    NeoLogoLayer = null;
    scriptVersionTouch = null;
    scriptContents = null;
    movieData = null;
    soundBG = null;
    btnDataSuccesion = null;
    InstObj = null;
    dialogMovie = null;
    typeWriter = null;
  }

  public override void LayoutEnable()
  {
    base.LayoutEnable();
  }

  public override void LayoutDisable()
  {
    base.LayoutDisable();
  }

  protected override void Awake()
  {
    base.Awake();
    // If any scene reference is unassigned, the whole initial layout setup is skipped;
    // btnDataSuccesion and progressBar are not part of this check.
    if (!(textVersion != null) || !(textNoticeMain != null) || !(textNoticeSub != null) || !(texBackground != null) || !(matineeVersion != null) || !(btnNext != null) || !(layerIntroConcept != null) || !(layerDesc != null) || !(layerTitle != null) || !(LogoLayer != null) || !(LoginLayer != null) || !(NeoLogoLayer != null))
    {
      return;
    }
    layerTitle.SetActive(value: true);
    layerDesc.SetActive(value: true);
    layerIntroConcept.SetActive(value: false);
    textNoticeMain.gameObject.SetActive(value: true);
    textNoticeSub.gameObject.SetActive(value: false);
    btnNext.gameObject.SetActive(value: false);
    btnDataSuccesion.gameObject.SetActive(value: false);
    LogoLayer.SetActive(value: false);
    LoginLayer.SetActive(value: false);
    // A fresh download record is created here, and every later DLC and data-loading call shares
    // it.
    downloadInfo = new sslDownloadInfo();
    typeWriter = textNoticeMain.GetComponent<unitTypewriter>();
    progressBar.value = 0f;
  }

  /// <summary>
  /// Sets currentState first so Update sees the new state; some cases call SetState again at once,
  /// so the final state can differ from the argument.
  /// </summary>
  private void SetState(State state)
  {
    currentState = state;
    switch (currentState)
    {
      case State.Logo:
        DmmSdkManager.I.DMMInit();
        StartCoroutine(LogoMatinee());
        break;
      case State.Title:
        StartCoroutine(TitleMatinee());
        break;
      case State.Check_PmangBanner:
        SetState(State.Check_SelectServer);
        break;
      case State.Check_PmangPlus:
        SetState(State.Check_SelectServer);
        break;
      // Leaving Check_SelectServer here also stops Update from calling this again every frame.
      case State.Check_Version:
        textNoticeMain.text = Localization.Get("layoutVersion0");
        RM.GetApp().RequestSuccess(delegate(RM_Base rm)
        {
          xDebug.Log(xDebug.eLogLevel.Last, string.Concat("Client.AppVer=", ProjectManager.I.AppVer, ",Server.AppVer=", DB_App.I.AppVer));
          // Matching app versions continue to the APK DLC check; a mismatch in the editor shows
          // error 10032 and stops.
          if (ProjectManager.I.AppVer == DB_App.I.AppVer)
          {
            SetState(State.Check_DLCVersionFromAPK);
          }
          else if (UnityEngine.Application.isEditor)
          {
            rm.OpenErrorMessage(10032);
          }
          else
          {
            // On a device, a mismatch switches to host entry 4 and asks once more; a second
            // mismatch shows the same error, so there is only one retry.
            UnityHttpConnection.I.HostID = 4;
            UnityHttpConnection.I.ConnectURL = UnityHttpConnection.I.Hosts[UnityHttpConnection.I.HostID].Value;
            RM.GetApp().RequestSuccess(delegate(RM_Base rm2)
            {
              if (ProjectManager.I.AppVer == DB_App.I.AppVer)
              {
                SetState(State.Check_DLCVersionFromAPK);
              }
              else
              {
                rm2.OpenErrorMessage(10032);
              }
            });
          }
        });
        break;
      case State.Check_DLCVersionFromAPK:
        // Makes Update call UpdateProgressInformation every frame until Check_DataReady clears it.
        IsDownLoading = true;
        if (typeWriter != null)
        {
          typeWriter.StartTypewrite(Localization.Get("layoutVersion1"), 5, base.gameObject, "MsgTypeWriterOnFinished");
        }
        // The APK version is cast to uint for the build check; a negative value would wrap to a
        // large number.
        downloadInfo.appversion = (uint)sslProcess.I.GetAPKVersion();
        StartCoroutine(sslProcess.I.Version.DLC_BuildCheck(downloadInfo, AppCheckComplete));
        break;
      case State.Check_DLCUpdate:
        IsDownLoading = true;
        if (typeWriter != null)
        {
          typeWriter.StartTypewrite(Localization.Get("layoutVersion1"), 5, base.gameObject, "MsgTypeWriterOnFinished");
        }
        // Three callbacks in order: intro pack, game pack, and done; the first two move on to the
        // next step by themselves.
        StartCoroutine(sslProcess.I.Version.DLC_PackingCheck(downloadInfo, UpdateIntroDLC, UpdateGameDLC, UpdateCompleteDLC));
        break;
      case State.Check_DataReady:
        IsDownLoading = false;
        if (typeWriter != null)
        {
          typeWriter.StartTypewrite(Localization.Get("layoutVersion2"), 5, base.gameObject, "MsgTypeWriterOnFinished");
        }
        // Saves the server patch version locally before game data loads.
        LocalDataManager.I.SetDLCVersion(DB_App.I.ResPatchVer);
        StartCoroutine(sslProcess.I.DataLoading(downloadInfo, DataInitComplete));
        break;
      case State.Check_CodeWait:
        break;
      case State.WaitButton:
        ProjectManager.I.ReLoadLanguage();
        ActiveLoginButton();
        break;
      case State.Check_Ncorporation:
        sslProcess.I.Login();
        break;
      case State.MoviePlay:
        break;
      case State.GameStart:
        break;
    }
  }

  /// <summary>
  /// The login button only becomes usable here, after data loading ends.
  /// </summary>
  public void ActiveLoginButton()
  {
    layerDesc.gameObject.SetActive(value: false);
    btnNext.gameObject.SetActive(value: true);
    if (scriptVersionTouch != null)
    {
      scriptVersionTouch.TouchBtnActive(true);
    }
    DmmSdkManager.I.ShowDmmNavi(result: true);
    btnDataSuccesion.gameObject.SetActive(value: false);
  }

  /// <summary>
  /// Logo fades from 0.5 to 1 alpha over 0.5s, holds until 1s, then fades back over 0.5s; the whole
  /// thing takes about 1.5s before the title.
  /// </summary>
  private IEnumerator LogoMatinee()
  {
    NeoLogoLayer.SetActive(value: false);
    LogoLayer.SetActive(value: true);
    // A new TweenAlpha is added every time this runs; the second fade reuses that same component.
    TweenAlpha TAlpha = LogoLayer.gameObject.AddComponent<TweenAlpha>();
    if (TAlpha != null)
    {
      TAlpha.enabled = true;
      TAlpha.from = 0.5f;
      TAlpha.to = 1f;
      TAlpha.duration = 0.5f;
      TAlpha.ResetToBeginning();
    }
    yield return new WaitForSeconds(1f);
    if (TAlpha != null)
    {
      TAlpha.enabled = true;
      TAlpha.from = 1f;
      TAlpha.to = 0.5f;
      TAlpha.duration = 0.5f;
      TAlpha.ResetToBeginning();
    }
    yield return new WaitForSeconds(0.5f);
    LogoLayer.SetActive(value: false);
    NeoLogoLayer.SetActive(value: false);
    LoginLayer.SetActive(value: true);
    SetState(State.Title);
    yield return null;
  }

  private IEnumerator TitleMatinee()
  {
    if (matineeVersion != null)
    {
      // The stored BGM option set to 1 means no title music, so soundBG stays null in that case.
      if (CryptUtil.GetInt(eConfigOption.Opt_Sound_BGM.ToString()) != 1)
      {
        soundBG = sslProcess.I.Sound.Play_SoundClip(SoundType.BG, StartBG);
      }
      GameObject gameObject = NGUITools.AddChild(layerTitle, matineeVersion);
      if (gameObject != null)
      {
        scriptVersionTouch = gameObject.GetComponent<ctrlMatineeVersionRR>();
        InstObj.Add(gameObject);
        ctrlRenderQueuePack component = gameObject.GetComponent<ctrlRenderQueuePack>();
        // Sets the instance's render queue from the background texture so it draws in the right
        // order with it.
        component.SetWidget(texBackground);
        scriptVersionTouch.VersionActive();
      }
    }
    yield return new WaitForSeconds(1f);
    // Update then waits until ProjectManager.I.IsReady before the version check.
    SetState(State.Check_SelectServer);
    yield return null;
  }

  public void UpdateProgressInformation()
  {
    if (downloadInfo != null && downloadInfo.isProgress)
    {
    }
  }

  private void Update()
  {
    if (currentState == State.Check_SelectServer && ProjectManager.I.IsReady)
    {
      SetState(State.Check_Version);
    }
    if (IsDownLoading)
    {
      UpdateProgressInformation();
    }
    // Update runs every frame, so this null check keeps the version label from throwing before
    // these singletons exist.
    if (ProjectManager.I != null && DB_App.I != null && UnityHttpConnection.I != null)
    {
      // Hosts[HostID] must exist; HostID 4 set during the version retry has to be a valid index.
      textVersion.text = $"APP:{ProjectManager.I.AppVer}, BUILD:{ProjectManager.I.ClientVersion}, DLC:{DB_App.I.ResPatchVer}, HOST:{UnityHttpConnection.I.Hosts[UnityHttpConnection.I.HostID].Key}";
    }
  }

  public void AppUpdate()
  {
    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().SystemDialog(Localization.Get("layoutVersion4"), sslProcess.I.AppBuildUpdateAndQuit));
  }

  public void AppCheckComplete()
  {
    SetState(State.Check_DLCUpdate);
  }

  public void UpdateIntroDLC()
  {
    xDebug.Log("UpdateIntroDLC");
    // Downloads the intro pack if there is anything to fetch or the saved pack is not complete;
    // both paths end in UpdateGameDLC.
    if (sslProcess.I.Version.UpdateList_Intro._count > 0 || !sslProcess.I.Version.DLC_DownloadCompleteCheck(sslDLC.PACK_DLC_INTRO))
    {
      string text = Localization.Get("layoutVersion5");
      textNoticeSub.text = text;
      textNoticeSub.gameObject.SetActive(value: true);
      downloadInfo.isGameDLC = false;
      downloadInfo.packversion = sslProcess.I.Version.UpdateVersion_Intro;
      StartCoroutine(sslProcess.I.Version.DownLoading(downloadInfo, sslProcess.I.Version.UpdateList_Intro, UpdateGameDLC));
    }
    else
    {
      UpdateGameDLC();
    }
  }

  public void UpdateGameDLC()
  {
    xDebug.Log("UpdateGameDLC");
    // Pending game bundles show the intro concept during the download; if there are none, the
    // intro is skipped and the game goes straight to completion.
    if (Mosframe.AssetBundle.xAssetBundleDownloader.I.totalCount > 0)
    {
      layerTitle.gameObject.SetActive(value: false);
      downloadInfo.isGameDLC = true;
      downloadInfo.packversion = sslProcess.I.Version.UpdateVersion_Game;
      StartCoroutine(IntroPlaying(UpdateGameDownload));
    }
    else
    {
      UpdateCompleteDLC();
    }
  }

  public void UpdateGameDownload()
  {
    StartCoroutine(sslProcess.I.Version.DownLoading(downloadInfo, sslProcess.I.Version.UpdateList_Game, UpdateWaitDLC));
  }

  /// <summary>
  /// After the game download, the intro is left to the player's skip, which calls UpdateCompleteDLC
  /// by name; without scriptContents the flow stops here.
  /// </summary>
  public void UpdateWaitDLC()
  {
    layerDesc.gameObject.SetActive(value: false);
    if (scriptContents != null)
    {
      scriptContents.SkipOn(base.gameObject, "UpdateCompleteDLC");
    }
  }

  public void UpdateCompleteDLC()
  {
    layerIntroConcept.SetActive(value: false);
    layerDesc.gameObject.SetActive(value: true);
    layerTitle.gameObject.SetActive(value: true);
    SetState(State.Check_DataReady);
  }

  public void DataInitComplete()
  {
    SetState(State.WaitButton);
  }

  /// <summary>
  /// actionNext runs even when the intro prefab fails to load, so the download still starts.
  /// </summary>
  private IEnumerator IntroPlaying(Action actionNext)
  {
    yield return StartCoroutine(LoadBundle(ePathT.Prefab, "prefIntroConcept"));
    GameObject bundleAsset = GetBundleAsset<GameObject>(ePathT.Prefab, "prefIntroConcept");
    if (bundleAsset != null)
    {
      // Waits one frame before showing the layer and adding the prefab to it.
      yield return new WaitForEndOfFrame();
      layerIntroConcept.SetActive(value: true);
      GameObject gameObject = NGUITools.AddChild(layerIntroConcept, bundleAsset);
      if (gameObject != null)
      {
        InstObj.Add(gameObject);
        scriptContents = gameObject.GetComponent<ctrlIntroContents>();
        if (scriptContents != null)
        {
          scriptContents.SettingIntro(downloadInfo);
        }
      }
    }
    actionNext?.Invoke();
    yield return null;
  }

  private IEnumerator MoviePopupStart()
  {
    // The start movie plays only once; after that it goes straight to MoviePopupEnd.
    if (!LocalDataManager.I.IsOpenedStartMovie())
    {
      yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MovieAndroidPopup));
      dialogMovie = (sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MovieAndroidPopup) as unitDMovieAndroidPopup);
      if (dialogMovie != null)
      {
        if (soundBG != null)
        {
          // Music is muted during the movie, and MoviePopupEnd sets it back to full volume.
          soundBG._channel.volume = 0f;
        }
        dialogMovie.PlayMovie(movieData, MoviePopupEnd, lockDialog: true);
        dialogMovie = null;
      }
    }
    else
    {
      MoviePopupEnd();
    }
  }

  public void MoviePopupEnd()
  {
    if (soundBG != null)
    {
      soundBG._channel.volume = 1f;
    }
    // The movie is marked as seen even when it was skipped, so it is never shown again.
    LocalDataManager.I.SetOpenedStartMovie();
    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.DataWait);
    sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    SetState(State.Check_Ncorporation);
  }

  public void ErrorAppQuit()
  {
    sslProcess.I.MsgQuitOK();
  }

  public void MsgClick_StartTouch()
  {
    DmmSdkManager.I.DMMAccountLogin(default(Guid), eGCReceive.DMMLogin, StartTouchCallback);
  }

  public void DMMLogin()
  {
    DmmSdkManager.I.DMMAccountLogin(default(Guid), eGCReceive.DMMLogin, StartTouchCallback);
  }

  public void NoticeGuest()
  {
    sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
    StartCoroutine(agent.Show(eDialogInst.GCNotice, delegate(Guid guid)
    {
      unitDGCNotice unitDGCNotice = agent.Find(guid) as unitDGCNotice;
      unitDGCNotice.SetCallback(StartTouchCallback);
    }));
  }

  public void LoginGuest()
  {
    string text = LocalDataManager.I.GetAccountID();
  }

  public void LoginGameCenter()
  {
    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.DataWait));
    AndroidManager.I.InitializeGPGS(default(Guid), eGCReceive.None, StartTouchCallback);
  }

  /// <summary>
  /// All login paths end here; it hides the login controls so the player cannot press them twice,
  /// then starts the movie step.
  /// </summary>
  public void StartTouchCallback()
  {
    if (CT_SoundInfos.I != null)
    {
      sslProcess.I.Sound.Play_Sound(104);
    }
    DmmSdkManager.I.ShowDmmNavi(result: false);
    btnNext.gameObject.SetActive(value: false);
    btnDataSuccesion.gameObject.SetActive(value: false);
    if (scriptVersionTouch != null)
    {
      scriptVersionTouch.TouchBtnActive(false);
    }
    StartCoroutine(MoviePopupStart());
  }

  public void MsgTypeWriterOnFinished()
  {
    if (typeWriter != null)
    {
      typeWriter.Reset();
    }
  }

  public void OnClickDataSuccesion()
  {
    AndroidManager.I.LogoutGPGS();
    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.GCLogin));
  }
}
