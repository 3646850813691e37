using UnityEngine;

/// <summary>
/// Stand-in for the movie texture player (no video decoding here). It records the movie it was
/// given and plays it for a fixed simulated length on the frame clock: at the end it loops
/// (OnLoop) or stops (OnPlayEnd). The screen dump shows the movie and its state.
/// </summary>
public class sslMoviePlayerTexture : MoviePlayerBase, IScreenInfo
{
	/// <summary>
	/// Simulated running time of one pass, in seconds.
	/// </summary>
	public float		length			= 1f;

	private string		_movieName		= string.Empty;
	private float		_position		= 0f;
	private bool		_loaded			= false;
	private int			_playCount		= 0;

	public string MovieName { get { return _movieName; } }
	public int PlayCount { get { return _playCount; } }

	public override void Reload()
	{
		_movieName	= (null != source) ? source.name : string.Empty;
		_position	= 0f;
		_loaded		= true;
	}

	public override void Unload()
	{
		base.Unload();
		_loaded		= false;
		_position	= 0f;
	}

	void Update()
	{
		if (false == play || false == _loaded)
		{
			return;
		}

		_position += Time.deltaTime;
		if (_position < length)
		{
			return;
		}

		++_playCount;
		_position = 0f;

		if (loop)
		{
			RaiseLoop();
		}
		else
		{
			play = false;
			RaisePlayEnd();
		}
	}

	public string ScreenInfo()
	{
		string state = (false == _loaded) ? "unloaded" : (play ? "playing" : "stopped");
		return string.Format("movie \"{0}\" {1}{2}", _movieName, state, loop ? " loop" : string.Empty);
	}
}
