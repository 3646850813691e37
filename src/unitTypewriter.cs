using UnityEngine;
using System;

/// <summary>
/// Types the text of the UILabel on the same object out at charsPerSecond. NGUI colour and
/// symbol tags ([ff0000], [-], ...) are shown whole. When the text is complete the Action given
/// to StartTypewrite runs, the target gets its message, and eventReceiver gets callWhenFinished.
/// </summary>
public class unitTypewriter : MonoBehaviour
{
	public int			charsPerSecond		= 20;
	public GameObject	eventReceiver;
	public string		callWhenFinished	= string.Empty;

	private UILabel		_label;
	private string		_text				= string.Empty;
	private int			_offset				= 0;
	private float		_elapsed			= 0f;
	private bool		_typing				= false;

	private Action		_onFinished			= null;
	private GameObject	_target				= null;
	private string		_targetFunc			= string.Empty;

	public bool IsTyping { get { return _typing; } }

	void Awake()
	{
		_label = GetComponent<UILabel>();
	}

	/// <summary>
	/// Types the label's current text again from the start.
	/// </summary>
	public void Reset()
	{
		if (null == _label)
		{
			_label = GetComponent<UILabel>();
		}
		Begin((null != _label) ? _label.text : string.Empty);
	}

	public void StartTypewrite(string text, int cps, Action onFinished)
	{
		_onFinished	= onFinished;
		_target		= null;
		_targetFunc	= string.Empty;
		charsPerSecond = cps;
		Begin(text);
	}

	public void StartTypewrite(string text, int cps, GameObject target, string targetFunc)
	{
		_onFinished	= null;
		_target		= target;
		_targetFunc	= targetFunc;
		charsPerSecond = cps;
		Begin(text);
	}

	private void Begin(string text)
	{
		if (null == _label)
		{
			_label = GetComponent<UILabel>();
		}

		_text		= (null != text) ? text : string.Empty;
		_offset		= 0;
		_elapsed	= 0f;
		_typing		= true;

		if (null != _label)
		{
			_label.text = string.Empty;
		}

		if (0 == _text.Length)
		{
			Finish();
		}
	}

	void Update()
	{
		if (false == _typing)
		{
			return;
		}

		// Read each frame, so a caller raising charsPerSecond speeds up the rest of the line.
		float delay = 1f / Mathf.Max(1, charsPerSecond);
		_elapsed += Time.deltaTime;

		while (_elapsed >= delay && _offset < _text.Length)
		{
			_elapsed -= delay;
			_offset = NextOffset(_offset);
		}

		if (null != _label)
		{
			_label.text = _text.Substring(0, _offset);
		}

		if (_offset >= _text.Length)
		{
			Finish();
		}
	}

	/// <summary>
	/// One visible character further; a bracketed tag at the position is passed over with it.
	/// </summary>
	private int NextOffset(int offset)
	{
		while (offset < _text.Length && '[' == _text[offset])
		{
			int close = _text.IndexOf(']', offset);
			if (close < 0 || close - offset > 10)
			{
				break;
			}
			offset = close + 1;
		}
		return Mathf.Min(offset + 1, _text.Length);
	}

	private void Finish()
	{
		_typing = false;

		if (null != _label)
		{
			_label.text = _text;
		}

		Action onFinished = _onFinished;
		_onFinished = null;
		if (null != onFinished)
		{
			onFinished();
		}

		if (null != _target && false == string.IsNullOrEmpty(_targetFunc))
		{
			_target.SendMessage(_targetFunc, SendMessageOptions.DontRequireReceiver);
		}

		if (null != eventReceiver && false == string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}
}
