using UnityEngine;

/// <summary>
/// Base of the movie players: the movie asset, loop and play flags, and the end/loop events that
/// the movie dialogs subscribe to.
/// </summary>
public class MoviePlayerBase : MonoBehaviour
{
	public delegate void MovieEvent(MoviePlayerBase caller);

	public event MovieEvent OnPlayEnd;
	public event MovieEvent OnLoop;

	public TextAsset	source;
	public bool			loop		= false;
	public bool			play		= false;

	/// <summary>
	/// Takes source again and rewinds to the start.
	/// </summary>
	public virtual void Reload()
	{
	}

	/// <summary>
	/// Drops the loaded movie; play stops.
	/// </summary>
	public virtual void Unload()
	{
		play = false;
	}

	protected void RaisePlayEnd()
	{
		if (null != OnPlayEnd)
		{
			OnPlayEnd(this);
		}
	}

	protected void RaiseLoop()
	{
		if (null != OnLoop)
		{
			OnLoop(this);
		}
	}
}
