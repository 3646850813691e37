/*
 * Plays a movie rendered onto an in-dialog texture, optionally in step with a sound, and repeats
 * it a set number of times. PlayMovie locks the screen with a loading wait, then loads the movie
 * text asset from a bundle or from Resources and calls PlayInMovieData. PlayInMovieData configures
 * texMovie, starts the sound and unlocks the screen. The player's OnPlayEnd event, hooked in
 * Start, counts down the loop field and either replays through PlayInMovieData or finishes in
 * MovieEnd. MovieEnd runs the caller's callback and hides, unless clicks are disabled; Shutdown
 * stops any sound still playing.
 */
using SSL;
using System;
using System.Collections;
using UnityEngine;

public class unitDMoviePlayerPopup : sslDialogUnit
{
    //--------------------------------------------------------------------------
    private Action _callback_PlayEnd;
    private MOVIEDATA _movieData;
    private SOUNDDATA _soundData;
    /// <summary>
    /// Cached once loaded; while it is set, PlayInMovieData skips reloading and only restarts sound
    /// and playback.
    /// </summary>
    private TextAsset _movieTextAsset;
    
    [SerializeField] private sslMoviePlayerTexture texMovie;
    /// <summary>
    /// While false, MovieEnd ignores the back button and every other call until a playback pass
    /// ends.
    /// </summary>
    public bool _ClickEnable = true;
    //--------------------------------------------------------------------------
    public override void GotoTop()
    {
        base.GotoTop();
    }
    //--------------------------------------------------------------------------
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(MovieEnd);

        yield return null;
    }
    //--------------------------------------------------------------------------
    public override IEnumerator Shutdown()
    {
        // Stops the movie's sound so it does not keep playing after the window closes.
        if(_soundData != null)
        {
            sslProcess.I.Sound.Stop_Sound(_soundData);
            _soundData = null;
        }

        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // The texture starts paused and hidden; PlayInMovieData activates it once a source is
        // assigned.
        if (texMovie != null)
        {
            texMovie.play = false;
            texMovie.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("unitDMoviePlayerPopup in not Valid");
        }
    }
    //--------------------------------------------------------------------------
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // Handlers are attached only after the base Start finishes, and unlike Awake this does not
        // check that texMovie was assigned.
        texMovie.OnPlayEnd  += MovieEndSignal;
        texMovie.OnLoop     += MovieLoopSignal;
    }
    //--------------------------------------------------------------------------
    public void PlayMovie(MOVIEDATA movieData, Action endSignal = null, bool ClickEnable = true)
    {
        // The lock is released at the end of PlayInMovieData, which for bundled movies runs only
        // as the LoadBundle completion callback.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.DataWait, true));
        _movieData = movieData;
        _callback_PlayEnd = endSignal;
        _ClickEnable = ClickEnable;

        // 번들 처리
        if (_movieData.isBundle)
        {
            StartCoroutine(LoadBundle(ePathT.StreamingText, _movieData.moviefile, PlayInMovieData, true));
        }
        else
        {
            PlayInMovieData();
        }
    }

    //--------------------------------------------------------------------------
    public void PlayInMovieData()
    {
        // 초기화
        if (_movieTextAsset == null)
        {
            // 번들 처리
            if (_movieData.isBundle)
            {
                _movieTextAsset = GetBundleAsset<TextAsset>(ePathT.StreamingText, _movieData.moviefile, true);
            }
            else
            {
                _movieTextAsset = Resources.Load<TextAsset>(sslProcess.I.path.GetResPath(ePathT.StreamingText, _movieData.moviefile));
            }

            texMovie.source = _movieTextAsset;
            // A loop count of zero or less makes the player loop on its own; a positive count is
            // instead counted down in MovieEndSignal.
            texMovie.loop   = (_movieData.loop<=0);

            texMovie.Reload();
            texMovie.gameObject.SetActive(true);
        }

        if(!string.IsNullOrEmpty(_movieData.soundData))
        {
            // For table sounds, a numeric soundData is played by ID and any other text by name.
            // _loadedPlay is cleared so the sound does not start by itself, and PlayInSoundData
            // then starts sound and movie together once it has loaded.
            if(_movieData.isSoundTable)
            {
                int SoundID = 0;
                if(int.TryParse(_movieData.soundData, out SoundID))
                {
                    _soundData = sslProcess.I.Sound.Play_Sound(SoundID, PlayInSoundData, null);
                    if(_soundData != null)
                    {
                        _soundData._loadedPlay = false;
                    }
                }
                else
                {
                    _soundData = sslProcess.I.Sound.Play_Sound(_movieData.soundData, PlayInSoundData, null);
                    if(_soundData != null)
                    {
                        _soundData._loadedPlay = false;
                    }
                }
            }
            else
            {
                // Sound text that is not a table sound is not played at all; the movie just
                // starts.
                texMovie.play   = true;
            }
        }
        else if(_movieData.soundClip!=null)
        {
            // A directly supplied clip plays on the BG sound type alongside the movie.
            _soundData = sslProcess.I.Sound.Play_SoundClip(Table.Enumerations.SoundType.BG, _movieData.soundClip, false);
            texMovie.play   = true;
        }
        else
        {
            texMovie.play   = true;
        }
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.DataWait);
        
    }
    //--------------------------------------------------------------------------
    public void PlayInSoundData(SOUNDDATA soundData)
    {
        if(soundData!=null)
        {
            soundData.Play();
        }
        // The movie starts even when no sound data came back.
        texMovie.play   = true;
    }
    //--------------------------------------------------------------------------
    public void Stop()
    {
        if (texMovie.play)
        {
            texMovie.play = false;
        }
    }
    //--------------------------------------------------------------------------
    public void PauseToggle()
    {
        texMovie.play = !texMovie.play;
    }
    //--------------------------------------------------------------------------
    public void MovieEndSignal(MoviePlayerBase caller)
    {
        // Example: loop 2 ends the first pass at 1 and replays; the second pass reaches 0 and
        // calls MovieEnd. Setting _ClickEnable first lets MovieEnd through even for a movie
        // started with clicks disabled.
        _movieData.loop--;
        _ClickEnable = true;
        if(_movieData.loop == 0)
        {
            MovieEnd();
        }
        else
        {
            PlayInMovieData();
        }
    }
    //--------------------------------------------------------------------------
    public void MovieLoopSignal(MoviePlayerBase caller)
    {
    }
    //--------------------------------------------------------------------------
    public void MovieEnd()
    {
        if (_ClickEnable == false)  return;

        texMovie.play = false;
        texMovie.Unload();

        if (_callback_PlayEnd != null)
        {
            _callback_PlayEnd.Invoke();
        }
        Hide();
    }
}
