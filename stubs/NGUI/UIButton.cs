// NGUI stand-in: the things a player presses. UIWidgetContainer, UIButtonColor (state colours),
// UIButton (state sprites, onClick list), UIButtonMessage (click -> SendMessage), UIPlayTween
// (click -> play tweens) and UIEventListener (click -> delegate). Clicks arrive through UICamera's
// click handler.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
	static UIWidgetContainer () { UICamera.RegisterHooks(); }
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// The object whose widget changes colour (this object unless set).
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	[System.NonSerialized] protected State mState = State.Normal;
	[System.NonSerialized] protected Color mDefaultColor;
	[System.NonSerialized] protected bool mInitDone = false;
	[System.NonSerialized] protected UIWidget mWidget;

	public State state { get { return mState; } set { SetState(value, false); } }

	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			if (mState == State.Normal && mWidget != null) mWidget.color = value;
		}
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void OnInit ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected virtual void OnEnable ()
	{
		if (!mInitDone) OnInit();
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable ()
	{
		if (mInitDone && mWidget != null) mWidget.color = mDefaultColor;
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnDragOver ()
	{
		if (isEnabled) SetState(State.Pressed, false);
	}

	protected virtual void OnDragOut ()
	{
		if (isEnabled) SetState(State.Normal, false);
	}

	/// Puts the button into the state and gives its widget that state's colour.
	public virtual void SetState (State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		if (mWidget == null) return;
		// The colour is set at once here, and duration and instant are ignored, whereas NGUI
		// tweens the widget's colour over duration unless instant is set.
		switch (state)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}
}

public class UIButton : UIButtonColor
{
	/// The button whose onClick list is running.
	static public UIButton current;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public Sprite hoverSprite2D;
	public Sprite pressedSprite2D;
	public Sprite disabledSprite2D;
	public bool pixelSnap = false;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[System.NonSerialized] UISprite mSprite;
	[System.NonSerialized] string mNormalSprite;

	/// Enabled, and its collider (if it has one) is on.
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else enabled = value;
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
		}
	}

	protected override void OnInit ()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	protected override void OnDragOver ()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOver();
	}

	protected override void OnDragOut ()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOut();
	}

	/// Runs the onClick list, once at a time, while the button is enabled.
	protected virtual void OnClick ()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}

	public override void SetState (State state, bool immediate)
	{
		base.SetState(state, immediate);
		if (mSprite == null) return;
		// Only sprite names are swapped here; the Sprite2D fields are never read, unlike NGUI,
		// which also swaps them on a 2D sprite widget.
		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? mNormalSprite : pressedSprite); break;
			case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite); break;
		}
	}

	void SetSprite (string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
		{
			mSprite.spriteName = sp;
			if (pixelSnap) mSprite.MakePixelPerfect();
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren = false;

	/// Sends functionName (with this object) to the target, or to this object when none is set.
	void OnClick ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPlayTween : MonoBehaviour
{
	/// The object whose tweens play (this object unless set).
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool includeChildren = false;
	public bool resetOnPlay = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	/// <summary>
	/// Every click plays forward here; NGUI's trigger, play direction and disable-when-finished
	/// options have no counterpart in this stub.
	/// </summary>
	void OnClick ()
	{
		if (enabled) Play(true);
	}

	/// Plays the target's tweens of this group forward or in reverse; onFinished runs when the
	/// last of them ends.
	public void Play (bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		mActive = 0;
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (!tw.gameObject.activeInHierarchy) tw.gameObject.SetActive(true);
			++mActive;
			if (resetOnPlay) tw.ResetToBeginning();
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
			tw.Play(forward);
		}
		if (mActive == 0) EventDelegate.Execute(onFinished);
	}

	void OnTweenFinished ()
	{
		if (--mActive == 0) EventDelegate.Execute(onFinished);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);

	/// <summary>
	/// Only clicks are passed on here, while NGUI's listener also has hover, press, drag and other
	/// delegates.
	/// </summary>
	public VoidDelegate onClick;

	void OnClick () { if (onClick != null) onClick(gameObject); }

	/// The listener on the object, added if missing.
	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
