/*
 * Plays the card-acquired presentation. A background movie runs together with a timed sequence of
 * a spinning card, particle effects and a sliding "get" banner, and it ends on the real card view.
 * Initialize builds the card, banner and effect instances and the result card. A
 * SetBattleGetCardPopup overload then fills the card and calls PlayMovie. That path loads and
 * starts the movie and its sound and runs GetCardActive. Only after GetCardActive sets _bEndEffect
 * can a click or the back button finish the dialog, through either a callback or a SendMessage
 * target. An adult-event button appears when the card table lists an event for the card.
 */
using System.Collections;

using UnityEngine;
using static Table.Enumerations;
using SSL;
using Dorvaria.Japan;

public class unitDBattleGetCard : sslDialogUnit
{
    [SerializeField] private GameObject card;
    [SerializeField] private GameObject pos;
    [SerializeField] private GameObject cardGetText;
    [SerializeField] private GameObject cardFrame;
    [SerializeField] private GameObject prefDialogCard;
    /// <summary>
    /// Slot 0 is spawned fresh for each reveal run and slots 1 to 3 are built once in Initialize.
    /// instEffect has four slots, so indices past 3 would not fit.
    /// </summary>
    [SerializeField] private GameObject[] effect;
    [SerializeField] private Material[] carImage;
    [SerializeField] private GameObject disable;
    [SerializeField] private UIButtonManaged _btnEroEvent;
    [SerializeField] private GameObject layerEffect;
    [SerializeField] private sslMoviePlayerTexture texMovie;
    [SerializeField] private UISprite texRoot;
    private SOUNDDATA _soundData = null;
    private GameObject _target = null;
    /// <summary>
    /// loop counts movie plays. A positive value means that many plays counted in MovieEndSignal,
    /// while zero or less leaves looping to the player.
    /// </summary>
    [SerializeField] private SSL.MOVIEDATA movieData = new SSL.MOVIEDATA();
    private string _targetFunction = string.Empty;
    private TextAsset _movieTextAsset = null;
    
    private GameObject instCard;
	private GameObject instCardGetText;
	private GameObject[] instEffect = new GameObject[4];

	private TweenRotation twrInstCard;
	private TweenPosition twpInstCard;
	private TweenPosition twpInstCardGetText;
	private TweenScale twsInstEffect;

	/// <summary>
	/// Start and end values for the tweens in GetCardActive. The card spins a full turn on Y while
	/// rising from y = -640 to the centre. The banner enters from x = 910, pauses at 0 and leaves
	/// to -910. It then comes back at half scale along y = 300, from x = -910 to -63.
	/// </summary>
	private Vector3 strInstCardR = new Vector3( 0, 0, 0 );
    private Vector3 endInstCardR = new Vector3(0, 360, 0);

	private Vector3 strInstCardp = new Vector3( 0, -640, 0);
	private Vector3 endInstCardp = new Vector3( 0, 0, 0);

    private Vector3 strInstCardGet = new Vector3(910, 0, -20);
	private Vector3 midInstCardGet = new Vector3(0,0,-20);
    private Vector3 endInstCardGet = new Vector3(-910, 0, -20);
	private Vector3 strInstCardGetSmallP = new Vector3( -910, 300, -20 );
	private Vector3 endInstCardGetSmallP = new Vector3( -63, 300, -20);
	private Vector3 endInstCardGetS = new Vector3( 0.5f, 0.5f, 0.5f );
	private Vector3 strInstCardGetS = new Vector3(1, 1, 1);
	private Vector3 startInstEffect = new Vector3( 0.5f, 0.5f, 0.5f  );
	private Vector3 endInstEffect = new Vector3( 2f, 2.5f, 2f );
	private Vector3 spawnEffect = new Vector3(0,-360,0);

	private SOUNDDATA effSound;

    private InventoryData _invenData;
    private System.Action _callBack;
	/// <summary>
	/// Seconds between the start of a reveal and the appearance of the burst effects.
	/// </summary>
	private float matineeActive = 1.6f;

	/// <summary>
	/// Gate for MovieClickSkip. It stays false while a reveal sequence is running.
	/// </summary>
	private bool _bEndEffect = false;
    private ctrlCard resultCard = null;

	protected override void Awake()
	{
        base.Awake();

        // Stops and hides the movie only when every serialized reference is assigned.
        if (card != null &&
            pos != null &&
            cardGetText != null &&
            cardFrame != null &&
            prefDialogCard != null &&
            effect.Length > 0 &&
            carImage.Length > 0 &&
            texMovie != null &&
            disable != null)
        {
            texMovie.play = false;
            texMovie.gameObject.SetActive(false);
        }
    }

	public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        // During a running tutorial, the root button and the adult-event button start disabled.
        // ActiveEro later re-enables the adult-event button.
        if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
        {
            UIButtonManaged btn = texRoot.GetComponent<UIButtonManaged>();
            btn.isEnabled = false;
            _btnEroEvent.isEnabled = false;
        }

        yield return StartCoroutine(base.Initialize());

        instCard = NGUITools.AddChild(pos, card);
        if (instCard == null)
        {
            yield break;
        }
        ctrlRenderQueue_Mesh rqMesh = instCard.GetComponent<ctrlRenderQueue_Mesh>();
        if (rqMesh != null)
        {
            rqMesh.SetWidget(texRoot);
        }

        Renderer rnd = instCard.GetComponent<Renderer>();
        if (rnd != null)
        {
            rnd.material.SetTexture("_MainTex", carImage[0].mainTexture);
        }
        instCard.transform.localPosition = strInstCardp;

        instCardGetText = NGUITools.AddChild(pos, cardGetText);
        ctrlRenderQueuePack rqPack = instCardGetText.GetComponent<ctrlRenderQueuePack>();
        if (rqPack != null)
        {
            rqPack.SetWidget(texRoot);
        }

		// Starts at 1 because effect 0 is spawned anew in GetCardActive. Each effect is tied to
		// texRoot's render queue and starts hidden.
		for( int i = 1; i < effect.Length; i++)
		{
            instEffect[i] = NGUITools.AddChild(pos, effect[i]);
            ctrlRenderQueuePack effRqPack = instEffect[i].GetComponent<ctrlRenderQueuePack>();
            if (effRqPack != null)
            {
                effRqPack.SetWidget(texRoot);
            }
            instEffect[i].SetActive(false);
		}

		twrInstCard = instCard.GetComponent<TweenRotation>();
		twpInstCard = instCard.GetComponent<TweenPosition>();
		twpInstCardGetText = instCardGetText.GetComponent<TweenPosition>();
		// The scale tween drives effect 2, so effect 2 is the one that grows during the reveal.
		twsInstEffect = instEffect[2].GetComponent<TweenScale>();

		instCard.transform.localPosition = strInstCardp;
		instCardGetText.transform.localPosition = strInstCardGet;
        instEffect[2].transform.localPosition = spawnEffect;
				
		instCard.SetActive(false);
		cardFrame.SetActive(false);
		instCardGetText.SetActive(false);
		disable.SetActive(false);

        GameObject prefCard = AddChild(pos, prefDialogCard, true);

        if (prefCard != null)
        {
            resultCard = prefCard.GetComponent<ctrlCard>();
            if (resultCard != null)
            {
                resultCard.transform.localScale = new Vector3(0.94f, 0.99f, 1.0f);
                // Restore must finish before the click registration and the disabling. The card
                // stays non-interactive until the reveal enables it.
                yield return StartCoroutine(resultCard.Restore());
                resultCard.RegistryClickEvent(this.gameObject, "MovieClickSkip");
                resultCard.ControlDisable();

                // Hold handlers are switched off so pressing the card only reaches MovieClickSkip.
                UIButtonHold[] scriptsHold = resultCard.GetComponentsInChildren<UIButtonHold>();
                foreach (UIButtonHold hold in scriptsHold)
                {
                    hold.enabled = false;
                }
            }
        }

        AndroidManager.I.SetBackButtonAction(MovieClickSkip);

        yield return null;
    }

    // 닫기버튼, Android 뒤로가기
    public override IEnumerator Shutdown()
    {
        // Stops the movie soundtrack, if one was started, before the dialog tears down.
        if (_soundData != null)
        {
            sslProcess.I.Sound.Stop_Sound(_soundData);
            _soundData = null;
        }
        AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// Callback variant: MovieClickSkip later calls callback. The card data must load before the
    /// render queues are bound to its name label.
    /// </summary>
    public IEnumerator SetBattleGetCardPopup(InventoryData invenData, System.Action callback)
    {
        _invenData = invenData;
        _callBack = callback;
        if (resultCard != null)
        {
            yield return StartCoroutine(resultCard.CardSetting(invenData));

            ctrlRenderQueuePack rqPack = layerEffect.GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(resultCard.textCardName);
            }

            ctrlRenderQueuePack rqPack1 = instEffect[1].GetComponent<ctrlRenderQueuePack>();
            if (rqPack1 != null)
            {
                rqPack1.SetWidget(resultCard.textCardName);
            }

            ctrlRenderQueuePack rqPack2 = cardGetText.GetComponent<ctrlRenderQueuePack>();
            if (rqPack2 != null)
            {
                rqPack2.SetWidget(resultCard.textCardName);
            }
        }
        
        PlayMovie();
    }
    /// <summary>
    /// Message variant: MovieClickSkip later sends targetFunc to target with this dialog as the
    /// argument.
    /// </summary>
    public IEnumerator SetBattleGetCardPopup(InventoryData invenData, GameObject target, string targetFunc)
    {
        _invenData = invenData;
        _target = target;
        _targetFunction = targetFunc;
        if (resultCard != null)
        {
            yield return StartCoroutine(resultCard.CardSetting(invenData));

            ctrlRenderQueuePack rqPack = layerEffect.GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(resultCard.textCardName);
            }

            ctrlRenderQueuePack rqPack1 = instEffect[1].GetComponent<ctrlRenderQueuePack>();
            if (rqPack1 != null)
            {
                rqPack1.SetWidget(resultCard.textCardName);
            }

            ctrlRenderQueuePack rqPack2 = cardGetText.GetComponent<ctrlRenderQueuePack>();
            if (rqPack2 != null)
            {
                rqPack2.SetWidget(resultCard.textCardName);
            }
        }

        PlayMovie();
    }

	/// <summary>
	/// The reveal timeline. At 0 s the card, effect 3, a new effect 0 and sound 216 start. At 1.6 s
	/// effects 1 and 2 and the blocker appear and effect 2 scales up. At 2.1 s the card spins and
	/// rises. At 2.5 s the 3D card hides, the real card is enabled and the banner slides in. At 4.0
	/// s the banner slides out. At 4.5 s the banner returns small. At 4.8 s the skip gate opens.
	/// </summary>
	private IEnumerator GetCardActive()
	{

		_bEndEffect = false;

		instCard.SetActive(true);

		instEffect[3].SetActive(true);
        if (effect[0] != null)
        {
            instEffect[0] = NGUITools.AddChild(pos, effect[0]);
            ctrlRenderQueuePack rqPack = instEffect[0].GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(texRoot);
            }
        }
		effSound = sslProcess.I.Sound.Play_Sound( 216 );

		yield return new WaitForSeconds( matineeActive );

		instEffect[1].SetActive(true);
		instEffect[2].SetActive(true);
		disable.SetActive(true);
		
		twsInstEffect.from = startInstEffect;
		twsInstEffect.to = endInstEffect;
		twsInstEffect.enabled = true;
 		// ResetToBeginning replays the tween from its new from value even if it ran before.
 		twsInstEffect.ResetToBeginning();

		yield return new WaitForSeconds( 0.5f );
        
		twrInstCard.from = strInstCardR;
		twrInstCard.to = endInstCardR;
		twrInstCard.enabled = true;
		twrInstCard.ResetToBeginning();

		twpInstCard.from = strInstCardp;
		twpInstCard.to = endInstCardp;
        twpInstCard.enabled = true;
		twpInstCard.ResetToBeginning();

        yield return new WaitForSeconds(0.4f);
        
		effSound = sslProcess.I.Sound.Play_Sound( 217 );
		instCard.gameObject.SetActive(false);
        resultCard.ControlEnable();
        

		instCardGetText.SetActive( true );
		cardFrame.SetActive( true );
		twpInstCardGetText.from = strInstCardGet;
        twpInstCardGetText.to = midInstCardGet;
		twpInstCardGetText.enabled = true;
		twpInstCardGetText.ResetToBeginning();

		yield return new WaitForSeconds(1.5f);
		
        twpInstCardGetText.from = midInstCardGet;
		twpInstCardGetText.to = endInstCardGet;
		twpInstCardGetText.enabled = true;
		twpInstCardGetText.ResetToBeginning();

        yield return new WaitForSeconds(0.5f);
		
		instEffect[2].SetActive(false);
        // The half scale set here is undone only by ReActive.
        instCardGetText.transform.localScale = endInstCardGetS;
		twpInstCardGetText.from = strInstCardGetSmallP;
		twpInstCardGetText.to = endInstCardGetSmallP;
		twpInstCardGetText.enabled = true;
		twpInstCardGetText.ResetToBeginning();

        yield return new WaitForSeconds( 0.3f );

		// Opens the gate before the adult-event and tutorial checks so the card can be dismissed
		// from then on.
		_bEndEffect = true;

        CheckEroScene();

        AdultTutorial();   
	}

	/// <summary>
	/// Resets every object to its pre-reveal state and replays the timeline. It destroys effect 0
	/// first because GetCardActive spawns a new one each run.
	/// </summary>
	private void ReActive()
	{
		instEffect[1].SetActive(false);
		instEffect[2].SetActive(false);
		instEffect[3].SetActive(false);
        
		cardFrame.SetActive( false );
		disable.SetActive( false );
		instCard.SetActive( false );
		Renderer rnd = instCard.GetComponent<Renderer>();
		if( rnd != null )
		{
			rnd.material.SetTexture( "_MainTex", carImage[0].mainTexture );
		}
		instCard.transform.localPosition = strInstCardp;
		instCardGetText.SetActive( false );
		instCardGetText.transform.localScale = strInstCardGetS;
        GameObject.Destroy(instEffect[0]);
		StartCoroutine( GetCardActive() );
	}

    //에로 카르 구분 및 버튼 활성화 비활성화
    private void CheckEroScene()
    {
		// A None result from the card table hides the button, and any other result shows it.
		eEroValidType _eType = CT_CardInfos.I.GetEroEvent(eEroEventType.CardGet, _invenData.CardID);

        if (_eType == eEroValidType.None)
        {
            _btnEroEvent.gameObject.SetActive(false);
        }
        else
        {
            _btnEroEvent.gameObject.SetActive(true);
        }            
    }

    //에로씬 시작
    public void OnClickEroEvent()
    {
        sslProcess.I.Sound.Play_Sound(105);
        sslDialogAgent dlgMng = sslProcess.I.Layer.GetDialogAgent();
        // The popup receives _callBack, which only the callback overload sets. This dialog hides
        // once the popup is found and its data load has started.
        dlgMng.StartCoroutine(dlgMng.Show(SSL.eDialogInst.EroIntroPopup, (System.Guid guid) =>
        {
            unitDEroIntroPopup dlg = dlgMng.Find(guid) as unitDEroIntroPopup;
            if (dlg != null)
            {
				int _id = CT_CardInfos.I.GetEroEventID( eEroEventType.CardGet, _invenData.CardID );
				dlg.StartCoroutine(dlg.InitData(_id, _callBack));
                this.Hide();
            }
        }));
    }

    private void LoadMoive(System.Action action)
    {
        // Loads from Resources by the bundle-style name. On a miss, _movieTextAsset keeps whatever
        // it held before. The action runs either way.
        string _path01 = Mosframe.AssetBundle.xAssetBundleBehaviour.GetAssetBundleName(ePathT.StreamingText, "movie_getCard", true);
        TextAsset loadFile = Resources.Load<TextAsset>(_path01);
        if (loadFile != null)
        {
            _movieTextAsset = loadFile;
        }

        if (action != null)
        {
            action();
        }
    }

    public void PlayMovie()
    {
        if (movieData.isBundle)
        {
            LoadMoive(() =>
                {
                    PlayInMovieData();
                }
            );
        }
        else
        {
            PlayInMovieData();
        }
    }

    public void PlayInMovieData()
    {
        texMovie.source = _movieTextAsset;
        // A positive loop count turns off the player's own looping so MovieEndSignal can count
        // plays.
        texMovie.loop = movieData.loop > 0 ? false : true;
        texMovie.Reload();
        // Removing the handler before adding it keeps exactly one subscription, since this method
        // runs again for every counted replay. Each call also starts another GetCardActive run.
        texMovie.OnPlayEnd -= MovieEndSignal;
        texMovie.OnPlayEnd += MovieEndSignal;
        texMovie.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(movieData.soundData) == false)
        {
            // A table sound is found by numeric ID when the string parses as one, and by name
            // otherwise. _loadedPlay is cleared so the sound does not start by itself when loaded.
            // PlayInSoundData then starts sound and movie together.
            if (movieData.isSoundTable)
            {
                int _soundID = 0;
                if (int.TryParse(movieData.soundData, out _soundID))
                {
                    _soundData = sslProcess.I.Sound.Play_Sound(_soundID, PlayInSoundData);
                    if (_soundData != null)
                    {
                        _soundData._loadedPlay = false;
                    }
                }
                else
                {
                    _soundData = sslProcess.I.Sound.Play_Sound(movieData.soundData, PlayInSoundData);
                    if (_soundData != null)
                    {
                        _soundData._loadedPlay = false;
                    }
                }
            }
            else
            {
                // Sound text that is not a table entry plays no sound; the movie starts alone.
                texMovie.play = true;
            }
        }
        else
        {
            if (movieData.soundClip != null)
            {
                // A direct clip plays as background sound and the movie starts at once without
                // waiting for it.
                _soundData = sslProcess.I.Sound.Play_SoundClip(SoundType.BG, movieData.soundClip);
                texMovie.play = true;
            }
            else
            {
                texMovie.play = true;
            }
        }

        StartCoroutine(GetCardActive());
    }

    /// <summary>
    /// Load-complete callback for table sounds. The movie starts even when no sound data arrives.
    /// </summary>
    public void PlayInSoundData(SOUNDDATA soundData)
    {
        if (soundData != null)
        {
            soundData.Play();
        }
        texMovie.play = true;
    }

    public void Stop()
    {
        if (texMovie.play)
        {
            texMovie.play = false;
        }
    }

    public void PauseToggle()
    {
        if (texMovie.play == true)
        {
            texMovie.play = false;
        }
        else
        {
            texMovie.play = true;
        }
    }

    /// <summary>
    /// Example: loop = 2 means the first end leaves 1 and replays, and the second end leaves 0 and
    /// calls MovieEnd.
    /// </summary>
    public void MovieEndSignal(MoviePlayerBase caller)
    {
        movieData.loop -= 1;
        if (movieData.loop == 0)
        {
            MovieEnd();
        }
        else
        {
            PlayInMovieData();
        }
    }

    public void MovieLoopSignal(MoviePlayerBase caller)
    {

    }

    public void MovieClickSkip()
	{
		// Clicks and back presses are ignored until the reveal timeline has finished.
		if( _bEndEffect == false )
			return;

        if (effSound != null)
        {
            sslProcess.I.Sound.Stop_Sound(effSound);
        }

        instCard.SetActive(false);
        cardFrame.SetActive(false);
        instCardGetText.SetActive(false);
        disable.SetActive(false);
        texMovie.play = false;
        texMovie.Unload();
        // The movie asset is released here, so a later PlayInMovieData needs PlayMovie to load it
        // again.
        Resources.UnloadAsset(_movieTextAsset);

        // Target and callback are checked separately, so whichever one the chosen overload set
        // handles the finish.
        if (_target != null && string.IsNullOrEmpty(_targetFunction) == false)
        {
            _target.SendMessage(_targetFunction, gameObject);
            this.Hide();
        }

        if (_callBack != null)
        {
            _callBack();
            this.Hide();
        }        
    }

    public void MovieEnd()
    {

    }

    public void AdultTutorial()
    {
        // Acts only while a tutorial step is waiting. It signals OK and raises the tutorial popup,
        // disabling the result card's controls around the GotoTop call.
        if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
        {
            StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
            sslDialogUnit dlgTut = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.TutorialPopup);
            if (null != dlgTut)
            {
                resultCard.ControlDisable();                
                dlgTut.GotoTop();
                resultCard.ControlEnable();
            }
            // Invoke finds the method by its name string, so renaming ActiveEro silently breaks
            // this delay.
            Invoke("ActiveEro", 0.5f);
        }
    }

    //에로시 버튼 활성화
    public void ActiveEro()
    {
        // Re-enables the button that Initialize disabled during the tutorial.
        _btnEroEvent.isEnabled = true;
    }
}
