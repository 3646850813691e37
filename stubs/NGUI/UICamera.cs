// NGUI stand-in: UICamera, NGUI's input dispatcher. Here it is how typed commands reach widgets:
// it sets UnityPlayer.ClickHandler (a tap: OnPress(true), OnPress(false), OnClick, with
// currentTouch/current/hoveredObject set while they run) and UnityPlayer.TypeHandler (UIInput, UIPopupList).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
		public GameObject pressed;
		public bool touchBegan = true;
	}

	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;

	/// The camera handling the current event.
	static public UICamera current;
	/// The touch being handled (null between events).
	static public MouseOrTouch currentTouch;
	static public int currentTouchID = -100;
	static public GameObject hoveredObject;

	static UICamera () { RegisterHooks(); }

	/// Points the player's click and type commands at NGUI (called again whenever NGUI objects
	/// wake, so a player reset does not lose them).
	static public void RegisterHooks ()
	{
		UnityPlayer.ClickHandler = Click;
		UnityPlayer.TypeHandler = Type;
	}

	void Awake () { RegisterHooks(); }

	/// The camera that takes input for the object: one in the same root hierarchy. Null when the
	/// hierarchy has UI cameras and all of them are switched off or ignore touches (the game locks
	/// input this way during screen changes); the first UICamera found when it has none.
	static bool FindCamera (GameObject go, out UICamera cam)
	{
		cam = null;
		Transform root = go.transform;
		while (root.parent != null) root = root.parent;
		UICamera[] cams = root.GetComponentsInChildren<UICamera>(true);
		if (cams.Length == 0)
		{
			cam = Object.FindObjectOfType<UICamera>();
			return true;
		}
		foreach (UICamera c in cams)
		{
			if (c.enabled && c.gameObject.activeInHierarchy && (c.useTouch || c.useMouse))
			{
				cam = c;
				return true;
			}
		}
		return false;
	}

	static void Click (GameObject go)
	{
		if (go == null) return;
		UICamera cam;
		if (!FindCamera(go, out cam))
		{
			Debug.Log("click " + go.name + ": ignored, input is locked");
			return;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			Debug.Log("click " + go.name + ": ignored, its collider is off");
			return;
		}

		MouseOrTouch touch = new MouseOrTouch();
		touch.pos = Input.mousePosition;
		touch.current = go;
		touch.pressed = go;
		current = cam;
		currentTouch = touch;
		currentTouchID = -1;
		hoveredObject = go;
		try
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			touch.touchBegan = false;
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			current = null;
			currentTouch = null;
			currentTouchID = -100;
		}
	}

	static void Type (GameObject go, string text)
	{
		if (go == null) return;
		UIPopupList popup = go.GetComponent<UIPopupList>();   // a popup list: picks the item of that text
		if (popup != null)
		{
			if (popup.items.Contains(text)) popup.value = text;
			else Debug.LogWarning("type " + go.name + ": no item '" + text + "' in the list");
			return;
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) input = go.GetComponentInParent<UIInput>();
		if (input == null) input = go.GetComponentInChildren<UIInput>();
		if (input == null)
		{
			Debug.LogWarning("type " + go.name + ": no UIInput there");
			return;
		}
		UICamera cam;
		FindCamera(go, out cam);
		current = cam;
		hoveredObject = input.gameObject;
		try { input.Type(text); }
		finally { current = null; }
	}
}
