/*
 * Turns NGUI press and release callbacks into click and long-press events. A release within 10
 * pixels of the press point fires onClick. With clickChangeEnable, that release instead swaps
 * Target for clickTarget, and Update fires onClick when it restores them after clickDuration. With
 * termClickEnable, holding still for termClickDuration fires onPopupEnter, and the next release or
 * drag-out fires onPopupLeave instead of a click. Init runs lazily on the first hover or press if
 * Unity has not yet called Start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button functionality with nicely named functions.
/// </summary>
public class UIButtonEx_NoneUse : UIWidgetContainer
{
	/// <summary>
	/// Holds the sending button only while its event list executes, so handlers can find their
	/// source.
	/// </summary>
	public static UIButtonEx_NoneUse current;
	public float clickDuration = 0.25f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public GameObject Target;
	public bool clickChangeEnable = false;
	public GameObject clickTarget = null;

	private float clickCalcDuring = 0f;

	protected bool mPressing = false;
	protected bool mStarted = false;

	public bool termClickEnable = false;
	public float	termClickDuration = 0.8f;
	public List<EventDelegate> onPopupEnter = new List<EventDelegate>();
	public List<EventDelegate> onPopupLeave = new List<EventDelegate>();

	private float	termClickCalcDuring = 0f;
	private bool	termClickIsOpened = false;	
	private bool isPress = false;

	private Vector3 holdPos = Vector3.zero;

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
			// Start guards with mStarted, so Init runs once whether Unity or this method calls it.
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
			if (termClickEnable && termClickIsOpened)
			{
				termClickCalcDuring = 0f;
				termClickIsOpened = false;
				OnEventSend( ref onPopupLeave );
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
				// The press position is kept so the release and hold checks can measure pointer
				// drift in screen pixels.
				holdPos = Input.mousePosition;
				if ( clickChangeEnable == true )	
				{
					clickCalcDuring = 0f;
				}
				if ( termClickEnable == true )
				{
					// Arms the hold countdown; Update decrements it only while pressed and still
					// near holdPos.
					termClickCalcDuring = termClickDuration;
				}
			}
			else
			{
				float sum = ( Input.mousePosition - holdPos ).magnitude;
				// The popup-close path runs even after the pointer has moved, but the click paths
				// need a drift under 10 pixels.
				if (  sum < 10f || termClickIsOpened )
				{
					if (termClickEnable && termClickIsOpened)
					{
						termClickCalcDuring = 0f;
						termClickIsOpened = false;
						OnEventSend( ref onPopupLeave );
					}
					else if ( clickChangeEnable == true )
					{
						clickCalcDuring = clickDuration;
						// Init defaults Target to this object; deactivating that object would also
						// stop this component's Update timer, so it is hidden only when it is a
						// different object.
						if ( Target != this.gameObject ) Target.gameObject.SetActive(false);
						clickTarget.gameObject.SetActive(true);
					}
					else 
					{
						OnEventSend( ref onClick );
					}
				}
			}
		}
	}

	void Update()
	{
		if (clickChangeEnable == true)
		{
			if (clickCalcDuring > 0f)
			{
				// When the swap timer crosses below zero, the objects are restored and onClick
				// fires, so the click arrives clickDuration after the release.
				clickCalcDuring -= Time.deltaTime;
				if (clickCalcDuring < 0f)
				{
					clickCalcDuring = 0f;
					clickTarget.gameObject.SetActive(false);
					Target.gameObject.SetActive(true);
					OnEventSend( ref onClick );
				}
			}
		}
		
		if (termClickEnable)
		{
			// Moving the pointer 10 pixels or more pauses the hold countdown rather than
			// cancelling it.
			float sum = ( Input.mousePosition - holdPos ).magnitude;
			if ( sum < 10f )
			{
				if (isPress == true && termClickCalcDuring > 0f)
				{
					termClickCalcDuring -= Time.deltaTime;
					if (termClickCalcDuring < 0f)
					{
						termClickCalcDuring = 0f;
						termClickIsOpened = true;
						OnEventSend( ref onPopupEnter );
					}
				}
			}
		}
	}

	void OnEventSend ( ref List<EventDelegate> events )
	{
		// isEnabled needs both this component and an enabled Collider, so without a Collider no
		// event lists run.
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
		if ( Target == null )
		{
			Target = this.gameObject ;
		}

		if ( clickChangeEnable == true )
		{
			if ( clickTarget != null ) 
			{
				clickTarget.gameObject.SetActive(false);
			}
			clickCalcDuring = 0f;
		}
		
		if ( termClickEnable == true )
		{
			termClickCalcDuring = 0f;
			termClickIsOpened = false;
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
			// With no Collider, setting the property toggles this component itself.
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}
}
