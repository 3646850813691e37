// NGUI stand-in: the controls that hold a value. UIProgressBar (with UISlider and UIScrollBar),
// UIToggle, UIInput (typed text arrives through UICamera's type handler), UIPopupList and
// UILocalize (a label's text from the language table).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer, IScreenInfo
{
	public delegate void OnDragFinished ();

	/// The bar whose onChange list is running.
	static public UIProgressBar current;

	[SerializeField] protected float mValue = 1f;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	/// 0..1 (snapped to the steps when numberOfSteps > 1); a change runs onChange.
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// Sets the value without running onChange (the scroll view moving its bars).
	public void SetValueSilently (float v) { mValue = Mathf.Clamp01(v); }

	public string ScreenInfo () { return "value " + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }

public class UIToggle : UIWidgetContainer, IScreenInfo
{
	static public List<UIToggle> list = new List<UIToggle>();

	/// The toggle whose onChange list is running.
	static public UIToggle current;

	/// Toggles of the same group (other than 0) are radio buttons: one is on at a time.
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	/// The toggle of the group that is on.
	static public UIToggle GetActiveToggle (int group)
	{
		foreach (UIToggle t in list)
			if (t != null && t.group == group && t.mIsActive) return t;
		return null;
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnClick ()
	{
		if (enabled) value = !value;
	}

	void Set (bool state)
	{
		if (!mStarted)
		{
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	public string ScreenInfo () { return value ? "toggle on" : "toggle off"; }
}

public class UIInput : UIWidgetContainer, IScreenInfo
{
	/// The input whose onSubmit / onChange list is running.
	static public UIInput current;

	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	[System.NonSerialized] string mDefaultText = "";

	static UIInput () { UICamera.RegisterHooks(); }

	/// The label's text at start is the hint shown while the value is empty.
	void Awake ()
	{
		UICamera.RegisterHooks();
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			mDefaultText = label.text;
			if (!string.IsNullOrEmpty(mValue)) label.text = mValue;
		}
	}

	/// The text; setting it shows it on the label and runs onChange.
	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (value == this.value) return;
			mValue = value;
			if (label != null) label.text = value.Length > 0 ? value : mDefaultText;
			Run(onChange);
		}
	}

	/// What typing does: the text becomes the value, then the input is submitted as by the
	/// keyboard's done key.
	public void Type (string text)
	{
		value = text;
		Run(onSubmit);
	}

	void Run (List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	public string ScreenInfo () { return "input \"" + value + "\""; }
}

public class UIPopupList : UIWidgetContainer, IScreenInfo
{
	/// The popup whose onChange list is running.
	static public UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public void AddItem (string text) { items.Add(text); }

	/// The selected item; a change runs onChange.
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	public string ScreenInfo () { return "popup \"" + mSelectedItem + "\" of " + string.Join("|", items); }
}

public class UILocalize : MonoBehaviour
{
	/// The language-table key whose text the label shows (applied when the object starts or is
	/// enabled again).
	public string key;
	bool mStarted = false;

	/// Text shown directly on the label (or sprite name), bypassing the table.
	public string value
	{
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			UIWidget w = GetComponent<UIWidget>();
			UILabel lbl = w as UILabel;
			UISprite sp = w as UISprite;
			if (lbl != null) lbl.text = value;
			else if (sp != null) sp.spriteName = value;
		}
	}

	void OnEnable () { if (mStarted) OnLocalize(); }

	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize ()
	{
		if (string.IsNullOrEmpty(key))
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) key = lbl.text;
		}
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
