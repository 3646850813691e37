/*
 * Plays a scripted story scene inside a dialog. It loads a story row and that scene's rows by ID,
 * swaps the background music and loads the background and character textures from bundles. It then
 * either slides the roof and floor bars in and starts at once, or first plays an intro matinee
 * whose end callback starts playback. Each accepted click either speeds up the typewriter or
 * advances _curOrderNum to the next scene row; that row drives the background crossfade, character
 * placement and dimming, shake, name and speech text, speaker pointer and music. Initialize (which
 * fills the widget map and typewriter state) must run before Setting. After the last row,
 * ClosePopup slides the bars out, restores the saved music, sends the optional end message and
 * hides the popup outside the Title layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Table.Enumerations;
using Dorvaria.Japan;

/// <summary>
/// Hooks into the sslDialogUnit lifecycle by overriding Start, Awake, Initialize, Shutdown and
/// GotoTop.
/// </summary>
public class unitDStoryPopup : sslDialogUnit
{
    /// <summary>
    /// Disable means the speech label has no enabled unitTypewriter, so text appears at once.
    /// Otherwise a line goes Start, then Fast on a click, then End via MsgCompleteTyping. None is
    /// the state before the first line.
    /// </summary>
    private enum eTypeState { None, Start, Fast, End, Disable }
    private enum eCharSide { Left = 0, Right }
    private enum eFadeInState { None, FadeIn, FadeOut, }

    /// <summary>
    /// _minAlpha is the dimmed alpha for non-speaking characters in alpha-tween mode, and for every
    /// placed character on a narration row.
    /// </summary>
    [Header("Character Fade Setting")]
    [SerializeField] private float _minAlpha = 0.25f;
	/// <summary>
	/// One duration is shared by the bar slide, background crossfade, character fades and shakes;
	/// the speaker pointer slide uses half of it.
	/// </summary>
	[SerializeField] private float _tweenDuration = 0.5f;

    /// <summary>
    /// Characters snap to one of these two local positions by their StoryPosition, and the speaker
    /// pointer copies their x.
    /// </summary>
    [Header("Character Move Setting")]
    [SerializeField] private Vector3 _leftCharPos = Vector3.zero;
    [SerializeField] private Vector3 _rightCharPos = Vector3.zero;
    /// <summary>
    /// Card ID recorded per character type by SetEncounterTexture_New; SetNarration reads it back
    /// for the speaker's name.
    /// </summary>
    private Dictionary<CharacterType, int>          _dicCharIDList          = new Dictionary<CharacterType, int>();
    /// <summary>
    /// Keyed by CharacterType with value = texture array index + 1, so _charTextures[0] belongs to
    /// type 1.
    /// </summary>
    private Dictionary<CharacterType, UIWidget>     _dicCharTextureWidgets  = new Dictionary<CharacterType, UIWidget>();

    [Header("References")]
    [SerializeField] private UITexture[] _BG_Textures = null;
    [SerializeField] private UISprite _blackBG = null;
    [SerializeField] private UITexture[] _charTextures = null;
    [SerializeField] private UILabel _nameLabel = null;
    [SerializeField] private UILabel _speechLabel = null;
    /// <summary>
    /// These colours are used when _useTweenAlpha is false: speakers tween between _colorGlay and
    /// _colorDefault, and _colorTransparency hides characters at start.
    /// </summary>
    [SerializeField] private Color _colorDefault;
    [SerializeField] private Color _colorTransparency;
    [SerializeField] private Color _colorGlay;

    /// <summary>
    /// The speaker pointer, moved horizontally to the side of whoever is talking.
    /// </summary>
    [SerializeField] private TweenPosition _tpNarration = null;
    /// <summary>
    /// The roof and floor bars, moved relative to their current position by 100 and 200 units.
    /// </summary>
    [SerializeField] private TweenPosition _tpRoofPart = null;
    [SerializeField] private TweenPosition _tpFloorPart = null;

    /// <summary>
    /// Selects alpha tweens (TweenAlpha) or colour tweens (TweenColor) for highlighting the
    /// speaker.
    /// </summary>
    [SerializeField] private bool _useTweenAlpha = false;


    /// <summary>
    /// _introMatineeName is the bundle name of the intro prefab; Awake treats an empty value as
    /// invalid setup.
    /// </summary>
    [Header("Opening Animation")]
    [SerializeField] private string _introMatineeName = string.Empty;
    /// <summary>
    /// InitControls hides these, and they are shown again only once the bars have slid in.
    /// </summary>
    [SerializeField] private GameObject[] _hideObjectsIntialTime = null;

    [SerializeField] private GameObject _rootIntro = null;
    [SerializeField] private UIWidget   _rootWidget = null;

    [SerializeField] private UILabel labelChapter = null;
    [SerializeField] private UILabel labelTitle = null;
    [SerializeField] private float textScaleFrom = 1f;      // TweenScale From 값
    [SerializeField] private float textScaleTo   = 1.01f;   // TweenScale To 값

    [SerializeField] private TweenAlpha twaTweenPanel = null;
    [SerializeField] private TweenAlpha twaChapter = null;
    [SerializeField] private TweenAlpha twaTitle = null;
    [SerializeField] private TweenAlpha twaCenterLine = null;

    [SerializeField] private TweenScale twsChapter = null;
    [SerializeField] private TweenScale twsTitle = null;


    /// <summary>
    /// Index of the visible background slot; only ever 0 or 1.
    /// </summary>
    private int                 _activeBgIdx    = 0;
    /// <summary>
    /// Index into _sceneInfo of the row on screen; it starts at -1 so the first PlayNextLine
    /// pre-increments it to 0.
    /// </summary>
    private int                 _curOrderNum    = -1;

    private CT_QuestStoryInfos.Row  _storyInfo = null;
    private List<CT_QuestSceneInfos.Row> _sceneInfo = null;

    /// <summary>
    /// Stays Disable until InitControls inspects the speech label's typewriter.
    /// </summary>
    private eTypeState          _curTypeState   = eTypeState.Disable;
    /// <summary>
    /// Typewriter speed captured on the first Start, so Fast and End can scale and restore it.
    /// </summary>
    private int                 _defaultCPS     = 0;
    /// <summary>
    /// When both the target and the function name are set, ClosePopup calls SendMessage with them
    /// after the story ends.
    /// </summary>
    private GameObject          _endMsgTarget   = null;
    private string              _endMsgFunc     = string.Empty;

    /// <summary>
    /// soundBG is the channel now playing; soundBGInfoSave holds the music that was playing before
    /// the story, replayed by ClosePopup.
    /// </summary>
    private SOUNDDATA soundBG;
    private CT_SoundInfos.Row soundBGInfoSave;

    /// <summary>
    /// Two-way map of which character stands on which side. A character pushed off its side stays
    /// in the first map but leaves the second, and the second map decides visibility.
    /// </summary>
    private Dictionary<CharacterType, StoryPosition>           _dicCharTypeAndPosition    = new Dictionary<CharacterType, StoryPosition>();
    private Dictionary<StoryPosition, CharacterType>           _dicPositionAndCharType    = new Dictionary<StoryPosition, CharacterType>();
    /// <summary>
    /// Side the speaker pointer was last placed on, compared on each row to decide whether to slide
    /// it.
    /// </summary>
    private StoryPosition prevCharPosition;

    /// <summary>
    /// MsgClickNext ignores clicks unless this is true: it is set when the first line starts and
    /// cleared after the last row.
    /// </summary>
    private bool playingStory = false;

    /// <summary>
    /// Instance of the intro matinee prefab, destroyed by ClearIntroEffect.
    /// </summary>
    private GameObject _introGameObject = null;

    #region Sets
    /// <summary>
    /// Starts playback on its own only in the Title layout. There it polls every 0.25 s until
    /// process data is ready, initializes, then plays story 1001 scene 1002 with no end message. In
    /// other layouts it returns after base Start, and a caller must invoke Initialize and Setting.
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        if (sslProcess.I.Layer.GetLayoutType( ) != SSL.eLayOutInst.Title)
        {
            yield break;
        }

        while (!sslProcess.I.isDataReadyEnable)
        {
            yield return new WaitForSeconds(0.25f);
        }

        Debug.Log ( "----------------------------------------------------------------- Now, Look....!!" );

        yield return StartCoroutine(Initialize());

        Setting(1001, 1002, null, string.Empty);

    }

    

    /// <summary>
    /// In the Title layout the call is swallowed; elsewhere the base behaviour runs.
    /// </summary>
    public override void GotoTop()
    {
		if (sslProcess.I.Layer.GetLayoutType () == SSL.eLayOutInst.Title) 
		{
			return;
		}
        
        base.GotoTop();
    }

    /// <summary>
    /// InitControls must run here, before any Setting call, because later steps read the widget map
    /// and typewriter state it builds. The Android back button is mapped to skipping the story.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        InitControls();

        AndroidManager.I.SetBackButtonAction(MsgClickedSkipButton);

        yield return null;
    }

    /// <summary>
    /// In the dungeon layout auto exploration is resumed first. ClearPopup then empties and nulls
    /// the dictionaries and the scene list before base shutdown.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType( );
        
        if( CurrLayout == SSL.eLayOutInst.Dungeon )
        {
            //AutoExploration Resume
            AutoExplorationManager.I.AutoResume (true);	
        }

        ClearPopup();
        AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }
    #endregion


    /// <summary>
    /// Checks every serialized reference. If any is missing it only logs an error and leaves labels
    /// and tweens as authored. Otherwise it clears the texts and pins each intro tween to its start
    /// value, so the intro shows nothing until PlayIntroEffect drives it.
    /// </summary>
    protected override void Awake( )
    {
        base.Awake( );

        if (null == _BG_Textures
            || null == _blackBG
            || null == _charTextures
            || null == _nameLabel
            || null == _speechLabel
            || null == _tpNarration
            || null == _tpRoofPart 
            || null == _tpFloorPart
            || null == _hideObjectsIntialTime
            || string.IsNullOrEmpty(_introMatineeName)
            || null == _rootIntro
            || null == _rootWidget
            || null == labelChapter
            || null == labelTitle
            || null == twaTweenPanel
            || null == twaChapter
            || null == twaTitle
            || null == twaCenterLine
            || null == twsChapter
            || null == twsTitle)
        {
            Debug.LogError("unitDStoryPopup in not Valid");
        }
        else
        {
            // 텍스트 데이터 초기화
            _speechLabel.text   = string.Empty;
            _nameLabel.text     = string.Empty; 

            labelChapter .text = string.Empty;
            labelTitle   .text = string.Empty;

            // Tween 상태 초기화시킴
            twaTitle.from      = 0f;
            // With from and to both 0, ResetToBeginning holds the element at alpha 0 without
            // animating.
            twaTitle.to        = 0f;
            twaTitle.enabled   = true;
            twaTitle.ResetToBeginning();

            twaCenterLine.from = 0f;
            twaCenterLine.to   = 0f;
            twaCenterLine.enabled   = true;
            twaCenterLine.ResetToBeginning();

            twaChapter.from    = 0f;
            twaChapter.to      = 0f;
            twaChapter.enabled  = true;
            twaChapter.ResetToBeginning();

            twaTweenPanel.from = 0f;
            twaTweenPanel.to   = 0f;
            twaTweenPanel.enabled = true;
            twaTweenPanel.ResetToBeginning();

            // Scale tweens get from = to = current scale, so resetting them leaves the scale
            // unchanged.
            twsTitle.from   = twsTitle.transform.localScale;
            twsTitle.to     = twsTitle.transform.localScale;
            twsTitle.enabled = true;
            twsTitle.ResetToBeginning();

            twsChapter.from   = twsChapter.transform.localScale;
            twsChapter.to     = twsChapter.transform.localScale;
            twsChapter.enabled = true;
            twsChapter.ResetToBeginning();

            // 첫번째 이펙트 실행을 대기 시킨다.
            _rootIntro.SetActive(false);
        }
    }

    #region Setting
    /// <summary>
    /// Only starts the coroutine and returns at once; the story runs over later frames.
    /// </summary>
    public void Setting(int StoryID, int SceneNo, GameObject endMsgTarget = null, string endMsgFunc = "")
    {
        StartCoroutine(Setting_Enumerator(StoryID, SceneNo, endMsgTarget, endMsgFunc));
    }

    /// <summary>
    /// Follows the same path as the first overload.
    /// </summary>
    public void Setting(int StoryID, int SceneNo, Dorvaria.Japan.CT_QuestInfos.Row questInfosR, GameObject endMsgTarget = null, string endMsgFunc = "")
    {
        StartCoroutine(Setting_Enumerator(StoryID, SceneNo, endMsgTarget, endMsgFunc));
    }

    /// <summary>
    /// Locks the dialog with the data loading visual while rows and bundles load, and unlocks it
    /// before any animation starts. Playback begins only if InitData left a story row in
    /// _storyInfo.
    /// </summary>
    private IEnumerator Setting_Enumerator(int StoryID, int SceneNo, GameObject endMsgTarget, string endMsgFunc)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
        _endMsgTarget = endMsgTarget;
        _endMsgFunc = endMsgFunc;
        yield return StartCoroutine(InitData(StoryID, SceneNo));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
        if (_storyInfo != null)
        {
            // An empty SceneName means no intro: the bars slide in at once. Otherwise the intro
            // plays, and MsgEndOfIntroMatinee later continues through ClearIntroAndStartPlay.
            if (string.IsNullOrEmpty(_storyInfo.SceneName))
            {
                // SceneName이 없을 경우 가운데 플로어 효과 없이 바로 시작
                yield return StartCoroutine(MoveFloorAndRoof(true));
                // Same start sequence as ClearIntroAndStartPlay. playingStory is set before
                // PlayNextLine so clicks on the first line are accepted.
                foreach (GameObject item in _hideObjectsIntialTime)
                {
                    item.SetActive(true);
                }

                playingStory = true;
                PlayNextLine();
            }
            else
            {
                // 오프닝 연출 이펙트 재생 
                StartCoroutine(PlayIntroEffect());
            }
        }
    }
    #endregion

    #region Controls

    /// <summary>
    /// Sets the blur on each background, showing only slot _activeBgIdx, and makes every character
    /// texture invisible in both modes. It also fills _dicCharTextureWidgets. Because
    /// Dictionary.Add throws on a duplicate key, this may run only once per dictionary.
    /// </summary>
    private void InitControls()
    {
        for (int i = 0; i < _BG_Textures.Length; i++)
        {
            ShaderImageBlurCode blurcode = _BG_Textures[i].GetComponent<ShaderImageBlurCode>();
            if (blurcode != null)
            {
                blurcode.SetProcess(0f, 0.1f);
            }

            _BG_Textures[i].gameObject.SetActive(_activeBgIdx == i);
        }

        UIWidget charWidget = null;
        int charIndex = 0;
        foreach (UITexture charTexture in _charTextures)
        {
            charWidget = charTexture.GetComponent<UIWidget>();
            if (null == charWidget)
            {
                continue;
            }

            if (_useTweenAlpha)
            {
                charWidget.alpha = 0f;
            }
            else
            {
                charWidget.color = _colorTransparency;
            }

            // Pre-increment gives the first texture key 1; alpha is forced to 0 afterwards
            // whichever fade mode is used.
            _dicCharTextureWidgets.Add(((CharacterType)(++charIndex)), charWidget);
            charWidget.alpha = 0f;
        }

        if (null != _nameLabel)
        {
            _nameLabel.text = string.Empty; 
            _nameLabel.enabled = false;
        }

        if (null != _speechLabel)
        {
            _speechLabel.text = string.Empty;
            _speechLabel.enabled = false;

            unitTypewriter writer = _speechLabel.GetComponent<unitTypewriter>();
            // Without an enabled typewriter the state becomes Disable, so text is set instantly
            // and every click advances.
            if (null == writer || !writer.enabled)
            {
                _curTypeState = eTypeState.Disable;
            }
            else
            {
                _curTypeState = eTypeState.None;
            }
        }

        foreach (GameObject item in _hideObjectsIntialTime)
        {
            item.SetActive(false);
        }
    }
    #endregion

    #region initData
    /// <summary>
    /// Works only when both IDs are non-zero. It loads the rows, pauses the current music, saves
    /// its data and plays the story's music. It loads the background material into the active slot,
    /// then character textures for A–D from the story row. Player uses a fixed card in the Title
    /// layout and the deck leader's card elsewhere. Narration is passed 0, which
    /// SetEncounterTexture_New skips. DialogEnable runs in every case.
    /// </summary>
    private IEnumerator InitData(int StoryID, int SceneNo)
    {
        if (StoryID != 0 && SceneNo != 0)
        {
            _storyInfo = CT_QuestStoryInfos.I[StoryID];
            _sceneInfo = CT_QuestSceneInfos.I.Finds<CT_QuestSceneInfos.Row>("SceneNo", SceneNo);
            if (_sceneInfo != null && _storyInfo != null)
            {
                soundBG = sslProcess.I.Sound.GetSoundBGChannel();
                if (soundBG != null)
                {
                    soundBG.Pause();

                    // Saved before soundBG is replaced, so ClosePopup can bring back the music
                    // playing before the story.
                    soundBGInfoSave = soundBG._data;

                    // soundBG now points at the story's channel, which SetSound later pauses when
                    // a row changes the music.
                    soundBG = sslProcess.I.Sound.Play_SoundBG((int)_storyInfo.BGSoundID);
                }
                yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, _storyInfo.Background, true));
                Material bgMat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, _storyInfo.Background, true);
                if (null != bgMat)
                {
                    _BG_Textures[_activeBgIdx].material = bgMat;
                    _BG_Textures[_activeBgIdx].mainTexture = bgMat.mainTexture;
                }

                if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Title)
                {
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.A, (int)_storyInfo.CharacterA));
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.B, (int)_storyInfo.CharacterB));
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.C, (int)_storyInfo.CharacterC));
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.D, (int)_storyInfo.CharacterD));
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.Player, 300040));
                    yield return StartCoroutine(SetEncounterTexture_New(CharacterType.Narration, 0));
                }
                else 
                {
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.A, (int)_storyInfo.CharacterA));
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.B, (int)_storyInfo.CharacterB));
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.C, (int)_storyInfo.CharacterC));
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.D, (int)_storyInfo.CharacterD));
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.Player, (int)RO_Deck.GetLeader(0).GetLeaderCard(0).CardID));
                yield return StartCoroutine(SetEncounterTexture_New(CharacterType.Narration, 0));
                }
            }            
        }

		DialogEnable();
    }

    /// <summary>
    /// Skips types outside 1–6 and card ID 0. Only the first load per type counts: a later call for
    /// a type already in _dicCharIDList returns without change. A missing card row logs an error
    /// and records nothing. The ID is recorded even when no material is found, so names still
    /// resolve.
    /// </summary>
    private IEnumerator SetEncounterTexture_New(CharacterType charType, int cardID)
    {
        if (0 >= (int)charType ||
            7 <= (int)charType ||
            0 == cardID)
        {
            yield break;
        }

        if (_dicCharIDList.ContainsKey(charType))
        {
            yield break;
        }

        CT_CardInfos.Row cardR = CT_CardInfos.I[cardID];

        if( cardR == null )
        {
            Debug.LogError( "카드를 찾을 수 없습니다. cardID=" + cardID );
        }
        else
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardR.EncounterImage, true));

            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardR.EncounterImage, true);

            _dicCharIDList[charType] = cardID;

            if (null != mat)
            {
                // Texture slot is type - 1, matching the key scheme used in InitControls.
                _charTextures[(int)charType - 1].material = mat;
                _charTextures[(int)charType - 1].mainTexture = mat.mainTexture;
            }
        }

        yield return null;
    }

    #endregion

    #region move
    /// <summary>
    /// Runs from the matinee's end callback: it hides and destroys the intro, then follows the same
    /// start sequence as the no-intro branch of Setting_Enumerator.
    /// </summary>
    private IEnumerator ClearIntroAndStartPlay()
    {
        _rootIntro.SetActive(false);
        ClearIntroEffect();

        yield return StartCoroutine(MoveFloorAndRoof(true));

        foreach (GameObject item in _hideObjectsIntialTime)
        {
            item.SetActive(true);
        }

        playingStory = true;
        PlayNextLine();
    }

    /// <summary>
    /// Moves are relative to the current positions: in lowers the roof by 100 and raises the floor
    /// by 200, and out reverses that. For example, a roof at y 400 ends at 300 after in and back at
    /// 400 after out, so a pair of in and out calls is needed to return to start. The wait lets
    /// callers continue only after the slide.
    /// </summary>
    private IEnumerator MoveFloorAndRoof(bool isIn)
    {
        Vector3 localRoof = _tpRoofPart.gameObject.transform.localPosition;
        Vector3 localFloor = _tpFloorPart.gameObject.transform.localPosition;
        if (isIn)
        {
            _tpRoofPart.from     = localRoof;
            _tpRoofPart.to       = new Vector3(localRoof.x, localRoof.y - 100f, localRoof.z);
            _tpFloorPart.from    = localFloor;
            _tpFloorPart.to      = new Vector3(localFloor.x, localFloor.y + 200f, localFloor.z);
        }
        else
        {
            _tpRoofPart.from     = localRoof;
			_tpRoofPart.to       = new Vector3(localRoof.x, localRoof.y + 100f, localRoof.z);
			_tpFloorPart.from    = localFloor;
			_tpFloorPart.to      = new Vector3(localFloor.x, localFloor.y - 200f, localFloor.z);
        }
        _tpRoofPart.duration  = _tweenDuration;
        _tpRoofPart.enabled   = true;
        _tpRoofPart.ResetToBeginning();
        
        _tpFloorPart.duration = _tweenDuration;
        _tpFloorPart.enabled  = true;
        _tpFloorPart.ResetToBeginning();

        yield return new WaitForSeconds(_tweenDuration);
    }

    /// <summary>
    /// Same movement as MoveFloorAndRoof(false).
    /// </summary>
    private IEnumerator MoveOutFloorAndRoof()
    {
		Vector3 localRoof    = _tpRoofPart.gameObject.transform.localPosition;
		Vector3 localFloor   = _tpFloorPart.gameObject.transform.localPosition;
		_tpRoofPart.from     = localRoof;
		_tpRoofPart.to       = new Vector3(localRoof.x, localRoof.y + 100f, localRoof.z);
		_tpFloorPart.from    = localFloor;
		_tpFloorPart.to      = new Vector3(localFloor.x, localFloor.y - 200f, localFloor.z);

        _tpRoofPart.duration  = _tweenDuration;
        _tpRoofPart.enabled   = true;
        _tpRoofPart.ResetToBeginning();

        _tpFloorPart.duration = _tweenDuration;
        _tpFloorPart.enabled  = true;
        _tpFloorPart.ResetToBeginning();

        yield return new WaitForSeconds(_tweenDuration);
    }
    #endregion

    #region Util

    /// <summary>
    /// Returns 0 when no card was recorded; SetNarration then falls back to the enum name.
    /// </summary>
    private int GetCharacterCardID(CharacterType charType)
    {
        if (_dicCharIDList.ContainsKey(charType))
        {
            return _dicCharIDList[charType];
        }

        return 0;
    }

    private UIWidget GetWidget(CharacterType charType)
    {
        if (_dicCharTextureWidgets.ContainsKey(charType))
        {
            return _dicCharTextureWidgets[charType];
        }

        return null;
    }

    /// <summary>
    /// Maps a type to texture slot type - 1, returning null outside the array, for example for type
    /// 0.
    /// </summary>
    private UITexture GetTexture(CharacterType charType)
    {
        int texIdx = (int)charType - 1;
        if (0 > texIdx || _charTextures.Length <= texIdx)
        {
            return null;
        }
        return _charTextures[texIdx];
    }

    /// <summary>
    /// Card ID 0 returns null without a table lookup.
    /// </summary>
    private CT_CardInfos.Row GetCardInfo(int cardID)
    {
        if (cardID == 0)
        {
            return null;
        }

        return CT_CardInfos.I[cardID];
    }

    /// <summary>
    /// Does nothing, not even record the state, when the label has no enabled typewriter. Start
    /// caches the speed the first time it sees a non-zero cached value is missing and restarts
    /// typing. Fast multiplies it by 100, so 20 becomes 2000 characters per second. End restores
    /// the cached speed. Other states are only recorded.
    /// </summary>
    private void SetTypeWriterState(UILabel targetLabel, eTypeState state)
    {
        if (null == targetLabel)
        {
            return;
        }

        unitTypewriter writer = targetLabel.GetComponent<unitTypewriter>();
        if (null == writer || !writer.enabled)
        {
            return;
        }

        switch (state)
        {
            case eTypeState.Start:
                if (0 == _defaultCPS)
                {
                    _defaultCPS = writer.charsPerSecond;
                }
                writer.Reset();
                break;

            case eTypeState.Fast:
                writer.charsPerSecond = _defaultCPS * 100;
                break;
            
            case eTypeState.End:
                writer.charsPerSecond = _defaultCPS;
                break;
        }

        _curTypeState = state;
    }

    /// <summary>
    /// Empties and nulls every map and the scene list; Shutdown calls this before base shutdown.
    /// </summary>
    private void ClearPopup()
    {
        if (null != _dicCharTextureWidgets)
        {
            _dicCharTextureWidgets.Clear();
            _dicCharTextureWidgets = null;
        }

        if (null != _dicCharIDList)
        {
            _dicCharIDList.Clear();
            _dicCharIDList = null;
        }

        if (null != _dicCharTypeAndPosition)
        {
            _dicCharTypeAndPosition.Clear();
            _dicCharTypeAndPosition = null;
        }

        if (null != _dicPositionAndCharType)
        {
            _dicPositionAndCharType.Clear();
            _dicPositionAndCharType = null;
        }

        if (null != _sceneInfo)
        {
            _sceneInfo.Clear();
            _sceneInfo = null;
        }
    }

    /// <summary>
    /// Order matters: the bars slide out and the dialog is disabled before the saved music returns,
    /// the data lock from MsgClickedSkipButton is released and key clicks are allowed again. The
    /// end message goes out last, and the popup hides except in the Title layout.
    /// </summary>
    private IEnumerator ClosePopup()
    {
        yield return StartCoroutine(MoveFloorAndRoof(false));

        DialogDisable();

        if (null != soundBGInfoSave)
        {
            sslProcess.I.Sound.Play_SoundBG(soundBGInfoSave);
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);

        if (null != _endMsgTarget && !string.IsNullOrEmpty(_endMsgFunc))
        {
            _endMsgTarget.SendMessage(_endMsgFunc);
        }

        if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Title)
            Hide();
    }

    private void CloseStoryPopup()
    {
        StartCoroutine(ClosePopup());
    }

    /// <summary>
    /// Bounds-checked neighbours of _curOrderNum; for example, at index 0 the previous index is -1
    /// and the result is null.
    /// </summary>
    private CT_QuestSceneInfos.Row GetPreviousSceneInfos()
    {
        int prevIndex = _curOrderNum - 1;
        if (null == _sceneInfo || 0 > prevIndex || _sceneInfo.Count <= prevIndex)
        {
            return null;
        }

        return _sceneInfo[prevIndex];
    }

    private CT_QuestSceneInfos.Row GetCurrentSceneInfos()
    {
        if (null == _sceneInfo || 0 > _sceneInfo.Count || _sceneInfo.Count <= _curOrderNum)
        {
            return null;
        }
        return _sceneInfo[_curOrderNum];
    }

    private CT_QuestSceneInfos.Row GetNextSceneInfos()
    {
        int nextIndex = _curOrderNum + 1;
        if (null == _sceneInfo || 0 > nextIndex || _sceneInfo.Count <= nextIndex)
        {
            return null;
        }

        return _sceneInfo[nextIndex];
    }

    /// <summary>
    /// Reads the BackGround field of the row. "BLANK" hides every background slot. An empty value
    /// keeps the current image and re-shows the active slot. Any other name swaps slots and
    /// crossfades.
    /// </summary>
    private IEnumerator SetBackgroungImage(CT_QuestSceneInfos.Row sceneInfoR)
    {
        if (null == sceneInfoR)
        {
            yield break;
        }

        // BackGround 값이 "BLANK"인 경우 배경 텍스쳐를 모두 끈다.
        if(!string.IsNullOrEmpty(sceneInfoR.BackGround) && sceneInfoR.BackGround.CompareTo("BLANK") == 0)
        {
            for (int index = 0; index < _BG_Textures.Length; index++)
            {
                _BG_Textures[index].gameObject.SetActive(false);
            }
            yield break;
        }

        if (!_BG_Textures[_activeBgIdx].gameObject.activeSelf)
        {
            _BG_Textures[_activeBgIdx].gameObject.SetActive(true);
        }

        if (string.IsNullOrEmpty(sceneInfoR.BackGround))
        {
            // 백그라운드 교체 없이 캐릭터의 상대변화만 있을 경우
            yield break;
        }
        else
        {
            // 교체
            _activeBgIdx = (_activeBgIdx == 0) ? (1) : (0);
        }

        // With a new name and _activeBgIdx 0, the index becomes 1. Slot 1 loads the material and
        // fades 0→1 while slot 0 fades 1→0; slots without a TweenAlpha simply switch visibility.
        for (int index = 0; index < _BG_Textures.Length; index++)
        {
            if (index == _activeBgIdx)
            {
                yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, sceneInfoR.BackGround, true));
                Material bgMat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, sceneInfoR.BackGround, true);
                if (null != bgMat)
                {
                    _BG_Textures[_activeBgIdx].material = bgMat;
                    _BG_Textures[_activeBgIdx].mainTexture = bgMat.mainTexture;
                }

                if (!_BG_Textures[_activeBgIdx].gameObject.activeSelf)
                {
                    _BG_Textures[_activeBgIdx].gameObject.SetActive(true);
                }
            }

            TweenAlpha tweenAlpha = _BG_Textures[index].GetComponent<TweenAlpha>();
            if (null == tweenAlpha)
            {
                _BG_Textures[index].gameObject.SetActive(index == _activeBgIdx);
                continue;               // 트위너가 없으면 체인지가 안될것 같으니 그냥 바로 갱신
            }

            tweenAlpha.from = (index == _activeBgIdx) ? 0f : 1f;
            tweenAlpha.to = (index == _activeBgIdx) ? 1f : 0f;
            tweenAlpha.duration = _tweenDuration;
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
        }
    }

    /// <summary>
    /// Ignores null or inactive widgets and widgets lacking the needed tweener. Fade in goes from
    /// _minAlpha to 1, or gray to default colour; fade out is the reverse.
    /// </summary>
    private void SetFade(UIWidget targetWidget, eFadeInState fadeInState)
    {
        if (null == targetWidget || !targetWidget.gameObject.activeSelf)
        {
            return;
        }

        if (_useTweenAlpha)
        {
            TweenAlpha tweenAlpha = targetWidget.gameObject.GetComponent<TweenAlpha>();
            if (null == tweenAlpha)
            {
                return;
            }

            if (fadeInState == eFadeInState.FadeIn)
            {
                tweenAlpha.from  = _minAlpha;
                tweenAlpha.to    = 1f;
            }
            else
            {
                tweenAlpha.from  = 1f;
                tweenAlpha.to    = _minAlpha;
            }
            tweenAlpha.duration  = _tweenDuration;
            tweenAlpha.enabled   = true;
            tweenAlpha.ResetToBeginning();
        }
        else
        {
            TweenColor tweenColor = targetWidget.gameObject.GetComponent<TweenColor>();
            if (null == tweenColor)
            {
                return;
            }

            if (fadeInState == eFadeInState.FadeIn)
            {
                tweenColor.from  = _colorGlay;
                tweenColor.to    = _colorDefault;
            }
            else
            {
                tweenColor.from  = _colorDefault;
                tweenColor.to    = _colorGlay;
            }
            tweenColor.duration  = _tweenDuration;
            tweenColor.enabled   = true;
            tweenColor.ResetToBeginning();
        }
    }

    /// <summary>
    /// A row with position None re-registers the speaker on its last known side, evicting whoever
    /// stood there. A row with a position records it, and on a scene's first row (the only time
    /// nextSceneInfoR is passed) the next row's placement is recorded too, so both sides are set
    /// from the start.
    /// </summary>
    private IEnumerator SetPlayerTextures(CT_QuestSceneInfos.Row currSceneInfoR, CT_QuestSceneInfos.Row nextSceneInfoR = null)
    {
        if (null == currSceneInfoR)
        {
            yield break;
        }

        if (currSceneInfoR.StoryPosition == StoryPosition.None)
        {
            if ( _dicCharTypeAndPosition.ContainsKey( currSceneInfoR.CharacterType ) )
                _dicPositionAndCharType[ _dicCharTypeAndPosition[currSceneInfoR.CharacterType] ] = currSceneInfoR.CharacterType;
        }
        else
        {
            _dicCharTypeAndPosition[currSceneInfoR.CharacterType] = currSceneInfoR.StoryPosition;
            _dicPositionAndCharType[currSceneInfoR.StoryPosition] = currSceneInfoR.CharacterType;

            if (null != nextSceneInfoR)
            {
                if (nextSceneInfoR.StoryPosition == StoryPosition.None)
                {
                    if ( _dicCharTypeAndPosition.ContainsKey( currSceneInfoR.CharacterType ) )
                        _dicPositionAndCharType[ _dicCharTypeAndPosition[currSceneInfoR.CharacterType] ] = currSceneInfoR.CharacterType;
                }
                else
                {
                    _dicCharTypeAndPosition[nextSceneInfoR.CharacterType] = nextSceneInfoR.StoryPosition;
                    _dicPositionAndCharType[nextSceneInfoR.StoryPosition] = nextSceneInfoR.CharacterType;
                }
            }
        }

        // 배치 변경
        for (int i = 1; i < 7; i++)
        {
            // Placed characters snap to their side; any position other than Left is treated as
            // right.
            if (!_dicCharTypeAndPosition.ContainsKey((CharacterType)i))
            {
                continue;
            }

            UITexture charTex = GetTexture((CharacterType)i);
            if (null != charTex)
            {
                if (_dicCharTypeAndPosition[(CharacterType)i] == StoryPosition.Left)
                {
                    charTex.gameObject.transform.localPosition = _leftCharPos;
                }
                else
                {
                    charTex.gameObject.transform.localPosition = _rightCharPos;
                }
            }
        }

        // current 체크
        if (currSceneInfoR.CharacterType == CharacterType.Narration)
        {
            // Narraton 이면 모두 기본값
            for (int i = 1; i < 7; i++)
            {
                // On a narration row, characters holding a side are dimmed to _minAlpha and all
                // others are hidden, with no tweening.
                if (_dicPositionAndCharType.ContainsValue((CharacterType)i))
                {
                    UITexture charTex = GetTexture((CharacterType)i);
                    charTex.alpha = _minAlpha;
                }
                else // Position 사용여부 체크
                {
                    UITexture charTex = GetTexture((CharacterType)i);
                    if (null != charTex)
                        charTex.alpha = 0f;
                }
            }
            yield break;
        }

        // For types 1–5, the speaker fades in unless it also spoke the previous row. Other placed
        // characters fade out only if they spoke the previous row or there is none, and unplaced
        // ones are hidden. For example, with rows A, B, B, row 2 lights B and dims A, and row 3
        // changes nothing.
        CT_QuestSceneInfos.Row prevSceneInfoR = GetPreviousSceneInfos();

        for (int i = 1; i <= 5; i++)
        {
            if (i == (int)currSceneInfoR.CharacterType)
            {
                if (null == prevSceneInfoR || (null != prevSceneInfoR && (int)prevSceneInfoR.CharacterType != i))
                {
                    SetFade(GetWidget((CharacterType)i), eFadeInState.FadeIn);
                }
            }
            else if (_dicPositionAndCharType.ContainsValue((CharacterType)i))
            {
                if (null == prevSceneInfoR || (null != prevSceneInfoR && (int)prevSceneInfoR.CharacterType == i))
                {
                    SetFade(GetWidget((CharacterType)i), eFadeInState.FadeOut);
                }
            }
            else
            {
                UITexture charTex = GetTexture((CharacterType)i);
                if (null != charTex)
                {
                    charTex.alpha = 0f;
                }
            }
        }
    }

    /// <summary>
    /// The name is the user nickname for Player, the enum name when no card was recorded, the
    /// card's name when its row exists, and empty otherwise. The label is always enabled
    /// afterwards.
    /// </summary>
    private IEnumerator SetNarration(CT_QuestSceneInfos.Row sceneInfoR)
    {
        if (null == sceneInfoR)
        {
            yield break;
        }

        if (null != _nameLabel)
        {
            if (sceneInfoR.CharacterType == CharacterType.Player)
            {
                _nameLabel.text = DB_User.O.NickName;
            }
            else
            {
                int cardID = GetCharacterCardID(sceneInfoR.CharacterType);
                if (0 == cardID)
                {
                    // Character 값이 CharacterType 에 매핑되는 값이 없을 경우 Character 이름을 그대로 사용
                    _nameLabel.text = sceneInfoR.CharacterType.ToString();
                }
                else
                {
                    CT_CardInfos.Row cardInfo = GetCardInfo(cardID);
                    if (null == cardInfo)
                    {
                        _nameLabel.text = string.Empty;
                    }
                    else
                    {
                        _nameLabel.text = cardInfo.Name;
                    }
                }
            }

            _nameLabel.enabled = true;
        }

        if (null != _speechLabel)
        {
            _speechLabel.enabled = true;

            // Text is read from _sceneInfo[_curOrderNum], which is the same row as sceneInfoR when
            // called from PlayNextLine, and passed through NetUtil.CheckingTextString before
            // display.
            string Description = _sceneInfo[_curOrderNum].Description;

            string newDescription = NetUtil.CheckingTextString(Description);

            // The text is assigned in both branches; only the typewriter branch also restarts
            // typing and moves the state to Start.
            if (_curTypeState == eTypeState.Disable)
            {
                _speechLabel.text = newDescription;               
            }
            else
            {
                _speechLabel.text = newDescription;
                SetTypeWriterState(_speechLabel, eTypeState.Start);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Reads the speaker's side with the dictionary indexer, so the speaker must already be placed.
    /// PlayNextLine starts SetPlayerTextures first, and it records positions before its first
    /// yield.
    /// </summary>
    private void SetSpeecherPointer(CT_QuestSceneInfos.Row sceneInfoR)
    {
        if (null == sceneInfoR)
        {
            return;
        }

        StoryPosition charPos   = _dicCharTypeAndPosition[sceneInfoR.CharacterType];
        // OderNum is a string and is parsed each time; a value of 1 marks a scene's first row,
        // where the pointer snaps with no tween.
        if(int.Parse(sceneInfoR.OderNum) == 1)
        {
            Vector3 currPos     = _tpNarration.transform.localPosition;
            currPos.x = (charPos == StoryPosition.Left) ? _leftCharPos.x : _rightCharPos.x;
            _tpNarration.transform.localPosition = currPos;

            sslProcess.I.Sound.Play_Sound(209);

            prevCharPosition = charPos;
        }
        else if (prevCharPosition != charPos)
        {
            _tpNarration.from.x = prevCharPosition == StoryPosition.Left ? _leftCharPos.x : _rightCharPos.x;
            _tpNarration.to.x = charPos == StoryPosition.Left ? _leftCharPos.x : _rightCharPos.x;
            _tpNarration.duration = _tweenDuration * 0.5f;
            _tpNarration.enabled = true;
            _tpNarration.ResetToBeginning();

            sslProcess.I.Sound.Play_Sound(209);

            prevCharPosition = charPos;
        }
    }

    /// <summary>
    /// Char shakes the speaker's texture, BothChar and All shake every character texture for types
    /// 1–6, and All also shakes the backgrounds. The branches never overlap, so no texture is added
    /// to a map twice.
    /// </summary>
    private IEnumerator SetVibration(CT_QuestSceneInfos.Row sceneInfoR)
    {
        if (null == sceneInfoR)
        {
            yield break;
        }

        Dictionary<UITexture, TweenPosition> charVibTweenList = new Dictionary<UITexture, TweenPosition>();
        Dictionary<UITexture, TweenPosition> bgVibTweenList = new Dictionary<UITexture, TweenPosition>();

        if (sceneInfoR.StoryVibration == StoryVibration.Char)
        {
            UITexture charTex = GetTexture(sceneInfoR.CharacterType);
            if (null != charTex)
            {
                TweenPosition tp = charTex.GetComponent<TweenPosition>();
                if (null != tp)
                {
                    charVibTweenList.Add(charTex, tp);
                }
            }
        }

        if (sceneInfoR.StoryVibration == StoryVibration.BothChar ||
            sceneInfoR.StoryVibration == StoryVibration.All)
        {
            for (int i = 1; i < 7; i++)
            {
                UITexture charTex = GetTexture((CharacterType)i);
                if (null != charTex)
                {
                    TweenPosition tp = charTex.GetComponent<TweenPosition>();
                    if (null != tp)
                    {
                        charVibTweenList.Add(charTex, tp);
                    }
                }
            }
        }

        if (sceneInfoR.StoryVibration == StoryVibration.All)
        {
            for (int i = 0; i < _BG_Textures.Length; i++)
            {
                UITexture bgTex = _BG_Textures[i];
                TweenPosition tp = bgTex.GetComponent<TweenPosition>();
                if (null != tp)
                {
                    bgVibTweenList.Add(bgTex, tp);
                }
            }
        }

        // Backgrounds are offset 50 units up and characters 50 units right from their current
        // local position, each over _tweenDuration.
        foreach (var pos in bgVibTweenList)
        {
            Vector3 fromPos  = pos.Key.gameObject.transform.localPosition;
            pos.Value.from   = fromPos;
            pos.Value.to     = new Vector3(fromPos.x, fromPos.y + 50f, fromPos.z);
            pos.Value.duration = _tweenDuration;
            pos.Value.enabled = true;
            pos.Value.ResetToBeginning();
        }

        foreach (var pos in charVibTweenList)
        {
            Vector3 fromPos  = pos.Key.gameObject.transform.localPosition;
            pos.Value.from   = fromPos;
            pos.Value.to     = new Vector3(fromPos.x + 50f, fromPos.y, fromPos.z);
            pos.Value.duration = _tweenDuration;
            pos.Value.enabled = true;
            pos.Value.ResetToBeginning();
        }

        charVibTweenList.Clear();
        charVibTweenList = null;

        bgVibTweenList.Clear();
        bgVibTweenList = null;

        
    }

    /// <summary>
    /// A row with BGSoundID 0 keeps the current music. A switch happens only if a music channel
    /// existed when InitData ran.
    /// </summary>
    private IEnumerator SetSound(CT_QuestSceneInfos.Row sceneInfoR)
    {
        if (null == sceneInfoR ||
            0 == sceneInfoR.BGSoundID)
        {
            yield break;
        }

        if (soundBG != null)
        {
            soundBG.Pause();

            soundBG = sslProcess.I.Sound.Play_SoundBG((int)sceneInfoR.BGSoundID);
        }
    }
    #endregion

    #region OpenAnimation

    /// <summary>
    /// Fills the chapter and title labels, shows the intro root and loads and instantiates the
    /// matinee prefab under it. It passes _rootWidget for render queue handling and registers
    /// MsgEndOfIntroMatinee as the end callback. Labels then fade 0→1 while scaling from
    /// textScaleFrom to textScaleTo times their current scale, for example 1.0 to 1.01 at scale 1.
    /// </summary>
    private IEnumerator PlayIntroEffect()
    {
        labelChapter .text = _storyInfo.SceneName;
        labelTitle   .text = _storyInfo.QuestName;
        _rootIntro.SetActive(true);

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, _introMatineeName, true));

        GameObject matinee = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, _introMatineeName, true);
       
        if (matinee != null)
        {
            _introGameObject = NGUITools.AddChild(_rootIntro, matinee);
            if (null != _introGameObject)
            {
                ctrlRenderQueuePack rq = _introGameObject.GetComponent<ctrlRenderQueuePack>();
                if (null != rq) { rq.SetWidget(_rootWidget); }

                matineeQuestIntro matineeScript = _introGameObject.GetComponent<matineeQuestIntro>();
                if (null != matineeScript)
                {
                    matineeScript.SetMatinee(this.gameObject, "MsgEndOfIntroMatinee");
                }
            }
        }

        // Title TweenAlpha
        twaTitle.from    = 0f;
        twaTitle.to      = 1f;
		twaTitle.enabled = true;
		twaTitle.ResetToBeginning();

        // CenterLine TweenAlpha
        twaCenterLine.from    = 0f;
        twaCenterLine.to      = 1f;
		twaCenterLine.enabled = true;
		twaCenterLine.ResetToBeginning();
        
        // Chapter TweenAlpha
        twaChapter.from    = 0f;
        twaChapter.to      = 1f;
        twaChapter.enabled = true;
        twaChapter.ResetToBeginning();

        // TweenPanel TweenAlpha
        twaTweenPanel.from    = 0f;
        twaTweenPanel.to      = 1f;
       	twaTweenPanel.enabled = true;
        twaTweenPanel.ResetToBeginning();

        twsTitle.from   = twsTitle.transform.localScale * textScaleFrom;
        twsTitle.to     = twsTitle.transform.localScale * textScaleTo;
        twsTitle.enabled = true;
        twsTitle.ResetToBeginning();

        twsChapter.from = twsChapter.transform.localScale * textScaleFrom;
        twsChapter.to     = twsChapter.transform.localScale * textScaleTo;
        twsChapter.enabled = true;
        twsChapter.ResetToBeginning();
    }

    /// <summary>
    /// Stops and clears a ParticleSystem on this popup's own object, if it has one, and then
    /// destroys the matinee instance.
    /// </summary>
    private void ClearIntroEffect()
    {
        if (_introGameObject != null)
        {
            ParticleSystem particle = GetComponent<ParticleSystem>();
            if (particle != null)
            {
                particle.Stop();
                particle.Clear();
            }
            Destroy(_introGameObject);
            _introGameObject = null;
        }
    }
    #endregion

    /// <summary>
    /// Advances by pre-incrementing _curOrderNum; once it passes the last row, the story ends and
    /// the popup closes. All per-row coroutines start in the same frame, and each runs
    /// synchronously up to its first yield, so positions set in SetPlayerTextures are in place
    /// before SetSpeecherPointer reads them.
    /// </summary>
    private void PlayNextLine()
    {
        if (_sceneInfo.Count <= ++_curOrderNum)
        {
            playingStory = false;
            CloseStoryPopup();
            return;
        }

        CT_QuestSceneInfos.Row sceneInfo = GetCurrentSceneInfos();
        if (null == sceneInfo)
        {
            return;
        }
        CT_QuestSceneInfos.Row nextSceneInfo = null;

        // The next row is read ahead only on a scene's first row, so SetPlayerTextures can place
        // both characters at once.
        if (int.Parse(sceneInfo.OderNum) == 1 && _curOrderNum + 1 < _sceneInfo.Count )
        {
            nextSceneInfo = GetNextSceneInfos();
        }

        // 백그라운드 이미지 교체
        StartCoroutine(SetBackgroungImage(sceneInfo));
        // 플레이어 변경
        StartCoroutine(SetPlayerTextures(sceneInfo, nextSceneInfo));
        // 배경/캐릭터 진동
        StartCoroutine(SetVibration(sceneInfo));
        // 나레이션 변경
        StartCoroutine(SetNarration(sceneInfo));
        // 스피쳐 포인터 변경
        SetSpeecherPointer(sceneInfo);
        // 연관 음원 변경
        StartCoroutine(SetSound(sceneInfo));
    }

    /// <summary>
    /// With typing under way (Start), a click only switches to Fast. In End or Disable it advances
    /// a line. In None or Fast it only plays the click sound. preventClick is held for the duration
    /// of the call.
    /// </summary>
    public void Proc_ClickNext()
    {
        preventClick = true;

        // SE 100
        sslProcess.I.Sound.Play_Sound(100);

        if (_curTypeState == eTypeState.Start)
        {
            SetTypeWriterState(_speechLabel, eTypeState.Fast);
            preventClick = false;
            return;
        }
        else if (_curTypeState == eTypeState.End || _curTypeState == eTypeState.Disable)
        {
            PlayNextLine();
        }

        preventClick = false;
    }

    private bool preventClick = false;
    private float nextClickableTime = 0f;
    private float clickTerm = 0.5f;
    /// <summary>
    /// Debounce: a click at 3.0 s sets the next allowed time to 3.5 s, so a click at 3.2 s is
    /// dropped.
    /// </summary>
    public void MsgClickNext()
    {
        if (!playingStory || preventClick) 
            return;

        if (Time.time < nextClickableTime) return;
        nextClickableTime = Time.time + clickTerm;

        Proc_ClickNext();
    }

    /// <summary>
    /// Marks typing finished and restores the default speed, so the next click advances.
    /// </summary>
    public void MsgCompleteTyping()
    {
        SetTypeWriterState(_speechLabel, eTypeState.End);
    }

    /// <summary>
    /// Locks the dialog with the loading visual, which ClosePopup releases, and closes immediately
    /// even in the middle of a line.
    /// </summary>
    public void MsgClickedSkipButton()
    {
        sslProcess.I.Sound.Play_Sound(100);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
        CloseStoryPopup();
    }


    // Animation Call Back
    public void MsgEndOfIntroMatinee()
    {
        // Receives the callback registered through SetMatinee in PlayIntroEffect; the method name
        // must stay equal to that string.
        StartCoroutine(ClearIntroAndStartPlay());
    }

} // end of class
