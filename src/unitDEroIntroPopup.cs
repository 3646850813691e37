/*
 * Plays a short intro scene before an event popup. InitData looks up the event row, caches
 * background and character materials, sorts the scene rows by OrderNum, opens the event popup and
 * then starts the intro matinee. When the matinee reports its end through MsgEndOfIntroMatinee,
 * the intro layer is removed, background slot 1 fades in and the rows are shown one per tap by
 * UpdateData, until a Question row or the end brings up a question with two answers. Answer1 hands
 * control to the event popup. Answer2 or the Android back button opens a confirm dialog whose
 * Cancel restores the saved BGM and runs the callback. _currIntroIdx, _typingDesc and the sound
 * channels are the state shared between these steps.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using Dorvaria.Japan;
using static Table.Enumerations;

//--------------------------------------------------------------------------------
#region class unitDEroIntroPopup
public class unitDEroIntroPopup : sslDialogUnit
{
    /// <summary>
    /// Awake reads a UITexture, TweenAlpha and TweenPosition from each entry, so all three must
    /// exist on every background. Slot 0 shows the event's IntroBG and slot 1 shows the per-row
    /// scene backgrounds.
    /// </summary>
    public GameObject[] _goBackgrounds;

    // intro
    public UILabel _lblEroTitle;
    public UILabel _lblEroName;

    public GameObject _rootIntro;
    public UIWidget _rootWidget;
    public TweenAlpha _twaTweenPanel;
    public TweenAlpha _twaChapter;
    public TweenAlpha _twaTitle;
    public TweenAlpha _twaCenterLine;
    public TweenScale _twsChapter;
    public TweenScale _twsTitle;
    public TweenPosition _twpFloorPart;
    public GameObject _goSkipButton;

    public TweenPosition _twpRoofPart;

    /// <summary>
    /// A row's StoryPosition minus one is used as an index into this array and into _posNarr. Awake
    /// writes three narration positions, so at least three characters are required.
    /// </summary>
    public GameObject[] _goCharacters;
    public GameObject _goTalk;
    public GameObject _goQuestion;
    public TweenPosition _twpNarr;
    /// <summary>
    /// Asset name of the intro matinee, loaded from the Matinee bundle path in PlayIntroEffect.
    /// </summary>
    public string _introMatineeName = string.Empty;
    private GameObject _goMatinee;

    public UILabel _lblNarr;
    public unitTypewriter _twDesc;
    public UILabel[] _lblSkip;

    /// <summary>
    /// Passed to the event popup and invoked by Cancel. OnClickAnswer1 clears it so a later Cancel
    /// will not run it.
    /// </summary>
    private Action _callBack;

    private UITexture[] _texBackgrounds;
    private TweenAlpha[] _twaBackgrounds;
    private TweenPosition[] _twpBackgrounds;
    private int _activeBgIdx;

    /// <summary>
    /// Set to 0.5 seconds in Awake and shared by every background, character, fade, roof and floor
    /// tween.
    /// </summary>
    private float _tweenDuration;
    /// <summary>
    /// Title and chapter scale from their current scale to 1.01 times it; for example (1,1,1)
    /// becomes (1.01,1.01,1.01).
    /// </summary>
    private float _textScaleFrom = 1.0f;
    private float _textScaleTo = 1.01f;

    private Dictionary<string, Material> _dicBack = new Dictionary<string, Material>();
    private Dictionary<string, Material> _dicChar = new Dictionary<string, Material>();
    /// <summary>
    /// Filled by AddTexChar for types A to D. SetFloor and SetCharacter use it to find the card
    /// name and encounter image for a row's CharacterType.
    /// </summary>
    private Dictionary<CharacterType, CT_CardInfos.Row> _dicCard = new Dictionary<CharacterType, CT_CardInfos.Row>();
    private UITexture[] _texChar;
    private TweenPosition[] _twpChar;
    private TweenColor[] _twcChar;

    private Color _colorDefault = Color.white;
    /// <summary>
    /// Tint for characters who are on screen but not speaking; the speaker tweens back to
    /// _colorDefault.
    /// </summary>
    private Color _colorGlay = Color.gray;
    /// <summary>
    /// Index of the next row UpdateData shows; it is incremented only after that row has been
    /// displayed.
    /// </summary>
    private int _currIntroIdx = 0;
    /// <summary>
    /// True while the typewriter is running. SetFloor sets it and EndTyping clears it, and
    /// OnClickNextText reads it to choose between speeding up the text and advancing.
    /// </summary>
    private bool _typingDesc = false;

    private Vector3[] _posNarr;
    private List<CT_EroIntroSceneInfos.Row> _eroIntroInfos = new List<CT_EroIntroSceneInfos.Row>();

    private CT_EroEventInfos.Row _eroEventInfo = null;

    private unitDEroEventPopup _eroEvent = null;

    //BGM
    private SOUNDDATA _soundBG;
    private SOUNDDATA _soundVoice;
    /// <summary>
    /// BGM data playing before the intro started. It is handed to the event popup and replayed by
    /// Cancel; OnClickAnswer1 sets it to null.
    /// </summary>
    private CT_SoundInfos.Row _soundBGInfoSave;
    //--------------------------------------------------------------------------------
    #region void GotoTop()
    public override void GotoTop()
    {
        base.GotoTop();
    }
    #endregion

    #region IEnumerator Initialize()
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
    }
    #endregion

    #region IEnumerator Shutdown()
    public override IEnumerator Shutdown()
    {
        // Undoes the click restriction and the back button action that LoadEventPopup registered.
        sslProcess.I.GetInput.SetClickAllowAll();
        AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }
    #endregion
    //--------------------------------------------------------------------------------
    #region void Awake()
    protected override void Awake()
    {
        base.Awake();

        _activeBgIdx = 0;
        _tweenDuration = 0.5f;
        _currIntroIdx = 0;
        _typingDesc = false;

        _texBackgrounds = new UITexture[_goBackgrounds.Length];
        _twaBackgrounds = new TweenAlpha[_goBackgrounds.Length];
        _twpBackgrounds = new TweenPosition[_goBackgrounds.Length];

        for (int i = 0; i < _goBackgrounds.Length; ++i)
        {
            _texBackgrounds[i] = _goBackgrounds[i].GetComponent<UITexture>();
            _twaBackgrounds[i] = _goBackgrounds[i].GetComponent<TweenAlpha>();
            _twpBackgrounds[i] = _goBackgrounds[i].GetComponent<TweenPosition>();

            // Each background's shake tween runs from its placed position to 50 units higher, for
            // example y 0 to y 50 over 0.5 s. SetVibration replays it.
            Vector3 localPosition = _twpBackgrounds[i].gameObject.transform.localPosition;
            _twpBackgrounds[i].from = localPosition;
            _twpBackgrounds[i].to = new Vector3(localPosition.x, localPosition.y + 50.0f, localPosition.z);
            _twpBackgrounds[i].duration = _tweenDuration;
            _twpBackgrounds[i].enabled = false;

            // The blur component is optional, so a background without it is simply not processed.
            ShaderImageBlurCode isbc = _goBackgrounds[i].GetComponent<ShaderImageBlurCode>();
            if (isbc != null)
                isbc.SetProcess(0.0f, 0.1f);

            // Every background starts hidden. InitData shows slot 0 and ActiveBackground shows
            // slot 1.
            _goBackgrounds[i].SetActive(false);
        }

        _texChar = new UITexture[_goCharacters.Length];
        _twpChar = new TweenPosition[_goCharacters.Length];
        _twcChar = new TweenColor[_goCharacters.Length];

        for (int c = 0; c < _goCharacters.Length; ++c)
        {
            _texChar[c] = _goCharacters[c].GetComponent<UITexture>();
            _twcChar[c] = _goCharacters[c].GetComponent<TweenColor>();
            _twpChar[c] = _goCharacters[c].GetComponent<TweenPosition>();

            Vector3 localPosition = _twpChar[c].gameObject.transform.localPosition;
            _twpChar[c].from = localPosition;
            // The character shake moves 50 units to the right of the placed position and is
            // replayed by SetVibration.
            _twpChar[c].to = new Vector3(localPosition.x + 50.0f, localPosition.y, localPosition.z);
            _twpChar[c].duration = _tweenDuration;
            _twpChar[c].enabled = false;
        }

        // StoryPosition 1 maps to index 0 (left, x -365), 2 maps to index 1 (right, x 365) and 3
        // maps to index 2 (centre, x 0), all at y 82.
        _posNarr = new Vector3[_goCharacters.Length];
        _posNarr[0] = new Vector3(-365.0f, 82.0f, 0.0f);
        _posNarr[1] = new Vector3(365.0f, 82.0f, 0.0f);
        _posNarr[2] = new Vector3(0.0f, 82.0f, 0.0f);
    }
    #endregion

    #region IEnumerator InitData(int eroEventID, Action callBack = null)
    public IEnumerator InitData(int eroEventID, Action callBack = null)
    {
        // If no event row exists for the ID, the dialog hides itself and nothing is loaded.
        _eroEventInfo = CT_EroEventInfos.I[eroEventID];
        if (_eroEventInfo == null)
        {
            Hide();
            yield break;
        }

        _callBack = callBack;

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        yield return StartCoroutine(AddTexBG(_eroEventInfo.IntroBG));

        // Slot 0 receives IntroBG only when AddTexBG actually cached a material for it.
        if (_texBackgrounds[0] != null && _dicBack.ContainsKey(_eroEventInfo.IntroBG))
        {
            _goBackgrounds[0].SetActive(true);
            _texBackgrounds[0].material = _dicBack[_eroEventInfo.IntroBG];
            _texBackgrounds[0].mainTexture = _dicBack[_eroEventInfo.IntroBG].mainTexture;
        }

        _eroIntroInfos = CT_EroIntroSceneInfos.I.Finds<CT_EroIntroSceneInfos.Row>("IntroSceneID", _eroEventInfo.IntroSceneID);
        // Sorts the scene rows in ascending OrderNum, which is the order UpdateData plays them in.
        _eroIntroInfos.Sort((r1, r2) => { return r1.OrderNum < r2.OrderNum ? -1 : 1; });
        for (int i = 0; i < _eroIntroInfos.Count; ++i)
        {
            // Rows that share a background load it only once, because AddTexBG skips keys that are
            // already cached.
            yield return StartCoroutine(AddTexBG(_eroIntroInfos[i].BackGround));
        }

        yield return StartCoroutine(AddTexChar(CharacterType.A, (int)_eroEventInfo.IntroCharacterA));
        yield return StartCoroutine(AddTexChar(CharacterType.B, (int)_eroEventInfo.IntroCharacterB));
        yield return StartCoroutine(AddTexChar(CharacterType.C, (int)_eroEventInfo.IntroCharacterC));
        yield return StartCoroutine(AddTexChar(CharacterType.D, (int)_eroEventInfo.IntroCharacterD));

        // Requires at least one row. Row 0's background is put into slot 1 here, but slot 1 stays
        // hidden until ActiveBackground.
        ChangeBackground(_eroIntroInfos[0]);

        //BGM
        _soundBG = sslProcess.I.Sound.GetSoundBGChannel();
        // Records the BGM that is playing now, before PlayIntroEffect replaces it, so it can be
        // restored later.
        _soundBGInfoSave = _soundBG._data;

        yield return StartCoroutine(LoadEventPopup());

        // Not awaited, so InitData returns while the intro keeps playing.
        StartCoroutine(PlayIntroEffect());
        yield return null;
    }
    #endregion
    //--------------------------------------------------------------------------------
    #region IEnumerator AddTexBG(string key)
    private IEnumerator AddTexBG(string key)
    {
        // Empty keys, the literal "NULL" and keys that are already cached are skipped.
        if (string.IsNullOrEmpty(key) || key.Equals("NULL") || _dicBack.ContainsKey(key) == true)
            yield break;

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, key));

        // If the bundle has no material under this key, nothing is cached, and later lookups for
        // the key quietly skip.
        Material mat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, key);
        if (null != mat)
        {
            _dicBack.Add(key, mat);
        }
    }
    #endregion

    #region IEnumerator AddTexChar(CharacterType type, int key)
    private IEnumerator AddTexChar(CharacterType type, int key)
    {
        var cardinfo = CT_CardInfos.I[key];
        if (cardinfo == null)
            yield break;

        // The card is recorded even when its material later fails to load. SetCharacter then skips
        // it because the image key is absent from _dicChar.
        _dicCard.Add(type, cardinfo);

        // A card whose image is already cached is recorded in _dicCard but not loaded again, so
        // character types that share an image share one material.
        if (_dicChar.ContainsKey(cardinfo.EncounterImage) == true)
            yield break;

        yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.EncounterImage));

        Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.EncounterImage);
        if (null != mat)
        {
            _dicChar.Add(cardinfo.EncounterImage, mat);
        }
    }
    #endregion

    private IEnumerator LoadEventPopup()
    {
        var agent = sslProcess.I.Layer.GetDialogAgent();
                
        // Show runs on the dialog agent, and the callback resolves the new popup through the GUID
        // it receives.
        agent.StartCoroutine(agent.Show(SSL.eDialogInst.EroEventPopup, (Guid guid) => 
        {
            _eroEvent = agent.Find(guid) as unitDEroEventPopup;

            if (_eroEvent != null)
            {
                // The popup receives this event row, the callback and DisableBackDialog, which
                // hides every other dialog.
                agent.StartCoroutine(_eroEvent.SetData(_eroEventInfo, _callBack, DisableBackDialog));

                if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
                {
                    agent.StartCoroutine(_eroEvent.SetTutorial());                    
                }
            }
        }));

        // Polls on every fixed update until the popup exists and saved BGM data is present, then
        // hands that data to the popup.
        while(true)
        {
            if(_soundBGInfoSave != null && _eroEvent != null)
            {
                _eroEvent.SaveSound(_soundBGInfoSave);
                break;
            }

            yield return new WaitForFixedUpdate();
        }

        // The back button is bound only after the event popup is ready; Shutdown removes it.
        AndroidManager.I.SetBackButtonAction(OnclickBackButton);
    }

    private void DisableBackDialog()
    {
        // Deactivates every dialog the agent holds except this one, compared by ID.
        foreach (var item in sslProcess.I.Layer.GetDialogAgent().dicDialogs)
        {
            sslDialogUnit unit = item.Value.GetComponent<sslDialogUnit>();

            if(unit.ID.Equals(this.ID) == false)
            {
                item.Value.SetActive(false);
            }
        }
    }

    #region IEnumerator PlayIntroEffect()
    private IEnumerator PlayIntroEffect()
    {
        // Pauses the current BGM and starts the event's intro BGM. From here on, _soundBG refers
        // to the new channel.
        _soundBG = sslProcess.I.Sound.GetSoundBGChannel();
        if(_soundBG != null)
        {
            _soundBG.Pause();
            _soundBG = sslProcess.I.Sound.Play_SoundBG((int)_eroEventInfo.IntroBGM);
        }

        _lblEroTitle.text = _eroEventInfo.EventTitle;
        _lblEroName.text = Localization.Get(_eroEventInfo.EventName);

        _rootIntro.SetActive(true);

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, _introMatineeName));

        GameObject matinee = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, _introMatineeName);
        if (matinee != null)
        {
            // The matinee is added as a child of _rootIntro, so hiding that root also hides it.
            _goMatinee = NGUITools.AddChild(_rootIntro, matinee);

            if (_goMatinee != null)
            {
                ctrlRenderQueuePack rq = _goMatinee.GetComponent<ctrlRenderQueuePack>();
                // Ties the matinee's render queue to _rootWidget so it draws in this dialog's
                // order.
                if (rq != null)
                    rq.SetWidget(_rootWidget);

                var matineeScript = _goMatinee.GetComponent<matineeQuestIntro>();
                // The matinee is given this object and the name MsgEndOfIntroMatinee to report
                // when it has finished.
                if (matineeScript != null)
                    matineeScript.SetMatinee(gameObject, "MsgEndOfIntroMatinee");
            }
        }

        // Title, centre line, chapter and panel each fade from 0 to 1, and ResetToBeginning
        // restarts them from "from".
        _twaTitle.from = 0.0f;
        _twaTitle.to = 1.0f;
        _twaTitle.enabled = true;
        _twaTitle.ResetToBeginning();

        _twaCenterLine.from = 0.0f;
        _twaCenterLine.to = 1.0f;
        _twaCenterLine.enabled = true;
        _twaCenterLine.ResetToBeginning();

        _twaChapter.from = 0.0f;
        _twaChapter.to = 1.0f;
        _twaChapter.enabled = true;
        _twaChapter.ResetToBeginning();

        _twaTweenPanel.from = 0.0f;
        _twaTweenPanel.to = 1.0f;
        _twaTweenPanel.enabled = true;
        _twaTweenPanel.ResetToBeginning();

        // The scale tweens are built from the current localScale, so each run starts from whatever
        // scale the label already has.
        _twsTitle.from = _twsTitle.transform.localScale * _textScaleFrom;
        _twsTitle.to = _twsTitle.transform.localScale * _textScaleTo;
        _twsTitle.enabled = true;
        _twsTitle.ResetToBeginning();

        _twsChapter.from = _twsChapter.transform.localScale * _textScaleFrom;
        _twsChapter.to = _twsChapter.transform.localScale * _textScaleTo;
        _twsChapter.enabled = true;
        _twsChapter.ResetToBeginning();

        DialogEnable();
    }
    #endregion

    #region IEnumerator ClearIntroAndStartPlay()
    private IEnumerator ClearIntroAndStartPlay()
    {
        if (_goMatinee != null)
        {
            // The matinee instance is destroyed at once before the scene view replaces the intro
            // layer.
            DestroyImmediate(_goMatinee);
            _goMatinee = null;
        }

        _rootIntro.SetActive(false);

        // Cross-fades from the intro background to slot 1.
        ActiveBackground();

        // Preloads the second row's character into its position slot so it is ready before that
        // row plays.
        if(_eroIntroInfos.Count >= 2)
            SetCharacter(_eroIntroInfos[1], (int)_eroIntroInfos[1].StoryPosition - 1);
        
        // Places the name plate at row 0's position when that position is set and is not Max.
        // Otherwise it uses the first row whose position is not None.
        if((byte)_eroIntroInfos[0].StoryPosition != 0 && _eroIntroInfos[0].StoryPosition != StoryPosition.Max)
            _twpNarr.transform.localPosition = _posNarr[(int)_eroIntroInfos[0].StoryPosition - 1];
        else
        {
            for (int i = 0; i < _eroIntroInfos.Count; ++i)
            {
                if(_eroIntroInfos[i].StoryPosition != StoryPosition.None )
                {
                    _twpNarr.transform.localPosition = _posNarr[(int)_eroIntroInfos[i].StoryPosition - 1];
                    break;
                }
            }
        }

        sslProcess.I.GetInput.SetClickAllowAll();

        // _typingDesc is false at this point, so this call runs UpdateData and shows row 0.
        OnClickNextText();

        yield return StartCoroutine(MoveFloorAndRoof());
    }
    #endregion
    
    #region void ActiveBackground()
    private void ActiveBackground()
    {
        // Slot 1 fades from 0 to 1 and every other slot fades from 1 to 0. With two backgrounds,
        // slot 0 fades out while slot 1 fades in.
        _activeBgIdx = 1;

        for (int i = 0; i < _twaBackgrounds.Length; ++i)
        {
            _twaBackgrounds[i].from = i != _activeBgIdx ? 1.0f : 0.0f;
            _twaBackgrounds[i].to = i != _activeBgIdx ? 0.0f : 1.0f;
            _twaBackgrounds[i].duration = _tweenDuration;
            _twaBackgrounds[i].enabled = true;
            _twaBackgrounds[i].ResetToBeginning();
        }

        // Slot 1 must be activated here because Awake hid it.
        _goBackgrounds[_activeBgIdx].SetActive(true);
    }
    #endregion

    #region IEnumerator MoveFloorAndRoof()
    private IEnumerator MoveFloorAndRoof()
    {
        Vector3 localRoof = _twpRoofPart.gameObject.transform.localPosition;
        _twpRoofPart.from = localRoof;
        // The roof moves down 100 units and the floor moves up 200, both measured from their
        // current positions.
        _twpRoofPart.to = new Vector3(localRoof.x, localRoof.y - 100.0f, localRoof.z);
        _twpRoofPart.duration = _tweenDuration;

        _twpRoofPart.enabled = true;
        _twpRoofPart.ResetToBeginning();

        Vector3 localFloor = _twpFloorPart.gameObject.transform.localPosition;
        _twpFloorPart.from = localFloor;
        _twpFloorPart.to = new Vector3(localFloor.x, localFloor.y + 200.0f, localFloor.z);
        _twpFloorPart.duration = _tweenDuration;

        _twpFloorPart.enabled = true;
        _twpFloorPart.ResetToBeginning();

        // Waits one tween duration so the caller resumes after the move has finished.
        yield return new WaitForSeconds(_tweenDuration);
    }
    #endregion

    #region void SetFade(int idx, bool fadeIn)
    /// <summary>
    /// A fade-in tints from gray to white, which marks the speaker. A fade-out tints from white to
    /// gray, which marks a listener.
    /// </summary>
    private void SetFade(int idx, bool fadeIn)
    {
        if (fadeIn)
        {
            _twcChar[idx].from = _colorGlay;
            _twcChar[idx].to = _colorDefault;
        }
        else
        {
            _twcChar[idx].from = _colorDefault;
            _twcChar[idx].to = _colorGlay;
        }
        _twcChar[idx].duration = _tweenDuration;
        _twcChar[idx].enabled = true;
        _twcChar[idx].ResetToBeginning();
    }
    #endregion

    #region void SetVibration(CT_EroIntroSceneInfos.Row row)
    private void SetVibration(CT_EroIntroSceneInfos.Row row)
    {
        if (row.StoryVibration == StoryVibration.None)
            return;

        // Char shakes only the speaker's slot, chosen by StoryPosition minus one.
        if (row.StoryVibration == StoryVibration.Char)
        {
            int idx = (int)row.StoryPosition - 1;
            _twpChar[idx].enabled = true;
            _twpChar[idx].ResetToBeginning();
        }
        else if (row.StoryVibration == StoryVibration.BothChar)
        {
            // BothChar shakes every character slot that is currently active.
            for (int i = 0; i < _twpChar.Length; ++i)
            {
                if (_twpChar[i].gameObject.activeSelf == true)
                {
                    _twpChar[i].enabled = true;
                    _twpChar[i].ResetToBeginning();
                }
            }
        }
        else if (row.StoryVibration == StoryVibration.All)
        {
            for (int i = 0; i < _twpChar.Length; ++i)
            {
                if (_twpChar[i].gameObject.activeSelf == true)
                {
                    _twpChar[i].enabled = true;
                    _twpChar[i].ResetToBeginning();
                }
            }

            // All also shakes every active background.
            for (int i = 0; i < _twpBackgrounds.Length; ++i)
            {
                if (_twpBackgrounds[i].gameObject.activeSelf == true)
                {
                    _twpBackgrounds[i].enabled = true;
                    _twpBackgrounds[i].ResetToBeginning();
                }
            }
        }
    }
    #endregion

    #region void SetCharacter(CT_EroIntroSceneInfos.Row row, int idx)
    private void SetCharacter(CT_EroIntroSceneInfos.Row row, int idx)
    {
        // Nothing changes unless the type has a card, that card's image is cached and the slot has
        // a texture.
        if (_dicCard.ContainsKey(row.CharacterType) == false || _dicChar.ContainsKey(_dicCard[row.CharacterType].EncounterImage) == false || _texChar[idx] == null)
            return;

        _texChar[idx].material = _dicChar[_dicCard[row.CharacterType].EncounterImage];
        _texChar[idx].material.mainTexture = _dicChar[_dicCard[row.CharacterType].EncounterImage].mainTexture;
    }
    #endregion

    #region void SetFloor(CT_EroIntroSceneInfos.Row row)
    private void SetFloor(CT_EroIntroSceneInfos.Row row)
    {
        // Narration rows hide the name plate; other rows show it with the speaker's name.
        if (row.CharacterType == CharacterType.Narration)
        {
            _twpNarr.gameObject.SetActive(false);
        }
        else
        {
            _twpNarr.gameObject.SetActive(true);

            // Player rows show the user's nickname. Every other type must be in _dicCard, or the
            // lookup throws.
            if (row.CharacterType == CharacterType.Player)
                _lblNarr.text = DB_User.O.NickName;
            else
                _lblNarr.text = _dicCard[row.CharacterType].Name;

            // The name plate slides only when the row sets a position that differs from the
            // current one.
            if ((byte)row.StoryPosition != 0 && _twpNarr.transform.localPosition != _posNarr[(int)row.StoryPosition - 1])
            {
                _twpNarr.from = _twpNarr.transform.localPosition;
                _twpNarr.to = _posNarr[(int)row.StoryPosition - 1];
                _twpNarr.enabled = true;
                _twpNarr.ResetToBeginning();
            }
        }

        // The flag is set before typing starts so that a tap during typing speeds up the text
        // instead of advancing.
        _typingDesc = true;

        string convertX = Localization.Get(row.Description);
        convertX = NetUtil.CheckingTextString(convertX);

        // Types at 25 characters per second. OnClickNextText raises the rate to 1000 to finish
        // almost at once, and EndTyping runs when typing completes.
        _twDesc.StartTypewrite(convertX, 25, EndTyping);

        // The previous line's voice is paused so two voices never overlap.
        if(_soundVoice != null)
            _soundVoice.Pause();

        _soundVoice = sslProcess.I.Sound.Play_Sound(row.Voice.Value);
    }
    #endregion

    #region void ChangeBackground(CT_EroIntroSceneInfos.Row row)
    private void ChangeBackground(CT_EroIntroSceneInfos.Row row)
    {
        // Slot 1 changes only for a background that is set, not "NULL" and already cached.
        // Otherwise the previous background stays.
        if (string.IsNullOrEmpty(row.BackGround) || row.BackGround.Equals("NULL") || _dicBack.ContainsKey(row.BackGround) == false || _texBackgrounds[1] == null)
            return;

        _texBackgrounds[1].material = _dicBack[row.BackGround];
        _texBackgrounds[1].mainTexture = _dicBack[row.BackGround].mainTexture;
    }
    #endregion

    #region void ActiveSkip()
    private void ActiveSkip()
    {
        // Swaps the talk area for the question area and hides the skip button.
        _goTalk.SetActive(false);
        _goQuestion.SetActive(true);
        _goSkipButton.SetActive(false);

        var query = from row in _eroIntroInfos
                    where row.OrderType == EroIntroType.Question
                    select row;

        // Single throws unless exactly one Question row exists, and the same applies to Answer1
        // and Answer2 below.
        _lblSkip[0].text = query.Single().Description;

        query = from row in _eroIntroInfos
                where row.OrderType == EroIntroType.Answer1
                select row;

        _lblSkip[1].text = query.Single().Description;

        query = from row in _eroIntroInfos
                where row.OrderType == EroIntroType.Answer2
                select row;

        _lblSkip[2].text = query.Single().Description;

        sslProcess.I.GetInput.SetClickAllowAll();
    }
    #endregion

    #region void OnClickSkip()
    public void OnClickSkip()
    {
        sslProcess.I.Sound.Play_Sound(101);

        ActiveSkip();
    }
    #endregion

    #region void OnClickNextText()
    public void OnClickNextText()
    {
        // While text is typing, a tap speeds it up; the next tap advances to the next row.
        if (_typingDesc == false)
            UpdateData();
        else
            _twDesc.charsPerSecond = 1000;
    }
    #endregion

    #region void OnClickAnswer1()
    public void OnClickAnswer1()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Clearing these before hiding keeps this intro from running the callback or restoring the
        // old BGM, since the event popup takes over.
        _callBack = null;
        _soundBGInfoSave = null;

        if(_soundBG != null)
        {
            _soundBG.Pause();
        }

        if(_soundVoice != null)
        {
            sslProcess.I.Sound.Stop_Sound(_soundVoice);
        }

        if(_eroEvent != null)
        {
            _eroEvent.ActiveOn();
        }

        Hide();
    }
    #endregion

    #region void OnClickAnswer2()
    public void OnClickAnswer2()
    {
        sslProcess.I.Sound.Play_Sound(101);

        // During a tutorial a confirm dialog with tutorial text is shown. Otherwise the same exit
        // confirm as the back button is used.
        if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("TutorialEroeventPopup"),
            Localization.Get("common0"), Localization.Get("common1"), Cancel, sslProcess.I.GetInput.SetClickAllowAll,
            Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Tina, false));
        }
        else
        {
            OnclickBackButton();
        }
    }

    /// <summary>
    /// Stops the intro audio, restores the saved BGM, runs the callback, then hides the event popup
    /// and this dialog.
    /// </summary>
    public void Cancel()
    {
        if(_soundBG != null)
        {
            _soundBG.Pause();
        }

        if(_soundVoice != null)
        {
            sslProcess.I.Sound.Stop_Sound(_soundVoice);
        }

        if(_soundBGInfoSave != null)
        {
            sslProcess.I.Sound.Play_SoundBG(_soundBGInfoSave);
        }

        if(_callBack != null)
        {
            _callBack();
        }

        if(_eroEvent != null)
        {
            _eroEvent.Hide();
        }

        Hide();
    }
    #endregion

    #region void UpdateData()
    public void UpdateData()
    {
        // Reaching the end of the rows or a Question row switches to the question view. For
        // example, with rows Talk, Talk, Question, index 2 triggers ActiveSkip.
        if (_currIntroIdx >= _eroIntroInfos.Count || _eroIntroInfos[_currIntroIdx].OrderType == EroIntroType.Question)
        {
            ActiveSkip();
            return;
        }

        CT_EroIntroSceneInfos.Row row = _eroIntroInfos[_currIntroIdx];

        // The slot that matches the row's position gets the character and fades in, and any other
        // visible slot fades to gray.
        for (int i = 0; i < _goCharacters.Length; ++i)
        {
            if ((int)row.StoryPosition - 1 == i)
            {
                SetCharacter(row, i);
                SetFade(i, true);
            }
            else if (_goCharacters[i].activeSelf == true)
            {
                SetFade(i, false);
            }
        }

        SetVibration(row);
        SetFloor(row);

        // A nonzero BGSoundID replaces the current BGM from this row onward.
        if(row.BGSoundID != 0)
        {
            _soundBG.Pause();
            _soundBG = sslProcess.I.Sound.Play_SoundBG((int)row.BGSoundID);
        }

        ++_currIntroIdx;
    }
    #endregion

    #region void EndTyping()
    public void EndTyping()
    {
        _typingDesc = false;
    }
    #endregion

    #region void MsgEndOfIntroMatinee()
    public void MsgEndOfIntroMatinee()
    {
        StartCoroutine(ClearIntroAndStartPlay());
    }
    #endregion

    public void OnclickBackButton()
    {
        // Asks for confirmation before leaving. Cancel is bound to one button and SetClickAllowAll
        // to the other.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("EroeventExit"),
        Localization.Get("common0"), Localization.Get("common1"), Cancel, sslProcess.I.GetInput.SetClickAllowAll,
        Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Madam, false));
    }
}
#endregion
