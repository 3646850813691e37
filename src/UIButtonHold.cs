/*
 * Adds a long-press gesture to a button. Holding the pointer within 10 pixels of the press point
 * for termClickDuration fires onPopupEnter and disables any UIButton on the same object. Releasing
 * fires onPopupLeave and re-enables that UIButton half a second later through a pending-button
 * timer processed in Update. Dragging out also fires onPopupLeave but re-enables the UIButton at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/UIButtonHold")]
public class UIButtonHold : UIWidgetContainer
{
	/// <summary>
	/// Holds the sending component only while an event list executes, so handlers can identify the
	/// source.
	/// </summary>
	public static UIButtonHold current;

	protected bool mPressing = false;
	protected bool mStarted = false;
	
	public float	termClickDuration = 0.8f;
	public List<EventDelegate> onPopupEnter = new List<EventDelegate>();
	public List<EventDelegate> onPopupLeave = new List<EventDelegate>();
	
	public bool termClickEnable = false;
	private float	termClickCalcDuring = 0f;
	private bool	termClickActive = false;	
	private bool isPress = false;
	private Vector3 holdPos = Vector3.zero;

	private UIButton waitEnableBtn = null;
	private float waitEnableDelay = 0f;

	protected virtual void OnEnable ()
	{
		if (mStarted)
		{
		}
	}
	
	protected virtual void OnDisable ()
	{
		if (mStarted)
		{
		}
	}
	
	public virtual void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (!mStarted) Start();
		}
	}
	
	public virtual void OnDragStart()
	{
	}
	
	public virtual void OnDragOut (GameObject item)
	{
		if (enabled)
		{
			if (termClickEnable && termClickActive)
			{
				termClickCalcDuring = 0f;
				termClickActive = false;
				OnEventSend( ref onPopupLeave );

				UIButton btn = gameObject.GetComponent<UIButton>();
				if ( btn != null )
				{
					btn.enabled = true;
				}
			}
		}
	}
	
	public virtual void OnDragOver (GameObject item)
	{
	}
	
	public virtual void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (!mStarted) Start();
			isPress = isPressed ;

			if ( isPress == true ) 
			{
				holdPos = Input.mousePosition;

				if ( termClickEnable == true )
				{
					termClickCalcDuring = termClickDuration;
					// Each new press clears any open popup state before the countdown restarts.
					termClickActive = false;
				}
			}
			else
			{
				float sum = ( Input.mousePosition - holdPos ).magnitude;
				// A release fires onPopupLeave only after a completed hold; an ordinary short
				// press does nothing here and is left to the UIButton.
				if (  sum < 10f || termClickActive )
				{
					if (termClickEnable && termClickActive)
					{
						termClickCalcDuring = 0f;
						termClickActive = false;
						OnEventSend( ref onPopupLeave );

						UIButton btn = gameObject.GetComponent<UIButton>();
						if ( btn != null )
						{
							// Re-enabling is deferred by 0.5 seconds; Update counts this down,
							// then re-enables the button and clears the reference.
							waitEnableBtn = btn;
							waitEnableDelay = 0.5f;
						}
					}
				}
			}
		}
	}
	
	void Update()
	{
		if ( waitEnableBtn != null )
		{
			waitEnableDelay -= Time.deltaTime;
			if ( waitEnableDelay < 0f )
			{
				waitEnableBtn.enabled = true ;
				waitEnableDelay = 0;
				waitEnableBtn = null;
			}
		}

		if (termClickEnable)
		{
			float sum = ( Input.mousePosition - holdPos ).magnitude;
			if ( sum < 10f )
			{
				// The countdown keeps running after release; if it expires while not pressed, no
				// popup opens, and the now-negative timer stops further counting.
				if (termClickCalcDuring > 0f)
				{
					termClickCalcDuring -= Time.deltaTime;
					if (termClickCalcDuring < 0f)
					{
						if (isPress == true)
						{
							termClickCalcDuring = 0f;
							termClickActive = true;
							OnEventSend( ref onPopupEnter );

							UIButton btn = gameObject.GetComponent<UIButton>();
							if ( btn != null )
							{
								btn.enabled = false;
							}

							if ( btn != null && UICamera.currentTouch != null )
							{
								UICamera.currentTouch.touchBegan = false;
							}
						}
					}
				}
			}
		}
	}
	
	void OnEventSend ( ref List<EventDelegate> events )
	{
		// Events are sent only when both this component and a Collider on the object are enabled.
		if ( isEnabled == true )
		{
			current = this ;
			EventDelegate.Execute( events );
			current = null ;
		}
	}
	
	void Start()
	{
		if (!mStarted)
		{
			Init();
			mStarted = true;
		}
	}
	
	protected void Init()
	{
		if ( termClickEnable == true )
		{
			termClickCalcDuring = 0f;
			termClickActive = false;
		}	
	}
	
	public bool isEnabled
	{ 
		get 
		{ 
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return (col != null && col.enabled); 
		}
		set 
		{ 
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}
} 
