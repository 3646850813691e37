/*
 * Extends NGUI's UIButton so that clicks can be gated by a shared input manager according to
 * m_LockSupport. The first press fetches the manager from sslProcess.I and registers a key, which
 * is either the object's name or one of the manager's shared delay, event or dialog keys. Every
 * later press and release is reported to the manager, and OnClick consults it before passing the
 * click to the base button. Clicks are also dropped when a Unity EventSystem object named
 * "EventSystem" reports the pointer over a uGUI object or has a selected object.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/ButtonManaged")]
public class UIButtonManaged : UIButton
{
	/// <summary>
	/// Lock mode, read on the first press to choose the key and on each click to choose the gating
	/// rule.
	/// </summary>
	public SSL.eInputLock	m_LockSupport ;

	protected sslInputManager m_InputManager = null ;
	protected string		m_InputKey = string.Empty ;

	protected override void OnInit()
	{
		base.OnInit() ;
	}

	protected override void OnEnable()
	{
		base.OnEnable() ;
	}

	protected override void OnDragOver()
	{
		base.OnDragOver() ;
	}

	protected override void OnDragOut()
	{
		base.OnDragOut() ;
	}

	protected virtual void OnDestroy()
	{
		// The key is released on destroy only when a press has acquired the manager and the
		// process manager is enabled.
		if ( SSL.sslMode.processManagerEnable == true )
		{
			if ( m_InputManager != null )
				m_InputManager.DisableButton( m_InputKey ) ;
		}
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed) ;

		// The manager and key are resolved once; in None mode the key stays empty, but the press
		// is still reported.
		if ( m_InputManager == null )
		{
			m_InputManager = sslProcess.I.GetInput ;
			switch( m_LockSupport )
			{
			case SSL.eInputLock.None :
				break ;
			case SSL.eInputLock.Managed :
				m_InputKey = this.transform.name ;
				m_InputManager.RegisterButton( m_InputKey, m_LockSupport ) ;
				break ;
			case SSL.eInputLock.ManagedDelay :
				m_InputKey = sslInputManager.KEY_DELAY ;
				m_InputManager.RegisterButton( m_InputKey, m_LockSupport ) ;
				break ;
			case SSL.eInputLock.ManagedEvent :
				m_InputKey = sslInputManager.KEY_EVENT ;
				m_InputManager.RegisterButton( m_InputKey, m_LockSupport ) ;
				break ;
			case SSL.eInputLock.ManagedEventDialog :
				m_InputKey = sslInputManager.KEY_EVENTDIALOG ;
				m_InputManager.RegisterButton( m_InputKey, m_LockSupport ) ;
				break ;
			}
		}
		m_InputManager.OnPressEvent( isPressed, m_InputKey, m_LockSupport ) ;
	}

	protected override void OnClick()
	{
        // The object is looked up by name on every click; without it, the uGUI checks are skipped.
        GameObject obj = GameObject.Find("EventSystem");
        if (obj != null)
        {
            UnityEngine.EventSystems.EventSystem eventSystem = obj.GetComponent<UnityEngine.EventSystems.EventSystem>();
            if (eventSystem != null)
            {
                if (eventSystem.IsPointerOverGameObject() == true)
                    return;

                if (eventSystem.currentSelectedGameObject != null)
                    return;
            }
        }


        switch ( m_LockSupport )
		{
		case SSL.eInputLock.None :
			base.OnClick() ;
			break ;
		// Managed mode passes the click on only when the manager answers exactly false; a null or
		// true answer suppresses it.
		case SSL.eInputLock.Managed :
			{
				bool? allowinput = m_InputManager.IsPressButtonDown( m_InputKey ) ;
				if ( allowinput != null  )
				{
					if ( allowinput == false )
					{
						base.OnClick() ;
					}
				}
			}
			break ;
		case SSL.eInputLock.ManagedDelay :
		// The shared-key modes pass the click on only when the manager answers exactly true.
		case SSL.eInputLock.ManagedEvent :
		case SSL.eInputLock.ManagedEventDialog :
			{
				bool? allowinput = m_InputManager.IsAllowClickButton( m_InputKey ) ;
				if ( allowinput != null  )
				{
					if ( allowinput == true )
					{
						base.OnClick() ;
					}
				}
			}
			break ;
		}
	}

	public override void SetState (State state, bool immediate)
	{
		base.SetState(state, immediate) ;
	}
	
	/// <summary>
	/// Copies colours, sprites, tween settings, state and the onClick list from an existing
	/// UIButton so that this component can take its place.
	/// </summary>
	public void Editor_Copy( UIButton src )
	{
		tweenTarget		= src.tweenTarget;
		hover			= src.hover;
		pressed			= src.pressed;
		disabledColor	= src.disabledColor;
		normalSprite	= src.normalSprite;
		hoverSprite		= src.hoverSprite;
		pressedSprite	= src.pressedSprite;
		disabledSprite	= src.disabledSprite;
		pixelSnap		= src.pixelSnap;
		dragHighlight	= src.dragHighlight;
		
		duration		= src.duration;

		hoverSprite2D		= src.hoverSprite2D;
		pressedSprite2D		= src.pressedSprite2D;
		disabledSprite2D	= src.disabledSprite2D;
		
		state			= src.state;
		onClick			= src.onClick;
	}
}
