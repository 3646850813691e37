/*
 * Plays a movie full screen through Unity's Handheld player and reports when it is over. PlayMovie
 * stores the end callback and click flag, builds a file path from the movie data and starts
 * StartPlay. StartPlay finishes in MovieEnd whether playback started or failed. MovieEnd is also
 * bound to the Android back button while the window is open, and it runs the callback before
 * hiding the window.
 */
using SSL;
using System;
using System.Collections;

using UnityEngine;

public class unitDMovieAndroidPopup : sslDialogUnit
{
    //--------------------------------------------------------------------------
    public UIButtonManaged _btnRoot;
    //--------------------------------------------------------------------------
    private Action _callback_PlayEnd;
    private MOVIEDATA _movieData;
    /// <summary>
    /// When true the movie is cancelled by a screen touch; when false it plays with controls
    /// hidden.
    /// </summary>
    private bool _bClickFlag = true;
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
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }
    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
    }

    //--------------------------------------------------------------------------
    public void PlayMovie(MOVIEDATA movieData, Action endSignal = null, bool bClickFlag = true)
    {
        _movieData = movieData;
        _callback_PlayEnd = endSignal;
        _bClickFlag = bClickFlag;

        string filepath = string.Empty;

        // 번들일때
        if (movieData.isBundle)
        {
            string bundleFileName = Mosframe.AssetBundle.xAssetBundleBehaviour.GetAssetBundleName(ePathT.Streaming, _movieData.moviefile);
            filepath = string.Format("{0}/{1}/{2}{3}", UnityEngine.Application.persistentDataPath, "AssetBundles", bundleFileName, ".mp4");
        }
        else
        {
            if (string.IsNullOrEmpty(movieData.rootpath))
            {
                filepath = string.Format("{0}{1}", _movieData.moviefile, sslDLC.WORD_DLC_EXT);
            }
            else
            {
                filepath = string.Format("{0}/{1}{2}", movieData.rootpath.ToString(), _movieData.moviefile, sslDLC.WORD_DLC_EXT);
            }

        }

        StartCoroutine(StartPlay(filepath));


    }

    //--------------------------------------------------------------------------
    public IEnumerator StartPlay(string filename)
    {
        FullScreenMovieControlMode movieMode = FullScreenMovieControlMode.CancelOnInput;
        if (_bClickFlag)
        {
            movieMode   = FullScreenMovieControlMode.CancelOnInput;
        }
        else
        {
            movieMode   = FullScreenMovieControlMode.Hidden;
        }   

        // Both outcomes end in MovieEnd; a successful start waits for the end of a frame first,
        // while a failed start closes at once.
        if (Handheld.PlayFullScreenMovie(filename, Color.black, movieMode, FullScreenMovieScalingMode.AspectFit) == true)
        {
            yield return new WaitForEndOfFrame();
            MovieEnd();
        }
        else
        {
            MovieEnd();
        }

        yield return null;
    }
    //--------------------------------------------------------------------------
    public void MovieEnd()
    {
        if(_callback_PlayEnd != null)
        { 
            // The end callback fires before the window hides, on every path, including the back
            // button.
            _callback_PlayEnd.Invoke();
        }

        Hide();
    }
}
