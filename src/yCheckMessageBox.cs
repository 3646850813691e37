/*
 * One foldable entry in a yGroupMsgboxlist, holding a localized title and contents, a yCheckBox
 * child and its index in the group. Its open or closed state flips each time its tween finishes.
 * Opening reports to the manager, which closes the other entries. OnOpen and OnClosing start the
 * tween only when the state differs from the one asked for.
 */
using UnityEngine;
using SSL;

public class yCheckMessageBox : MonoBehaviour {
	public UILocalize Title;
	public UILocalize Contents;
	public string MyTitleCode;
	public string MyContentsCode;

	private enum CMB_STATE { CLOSE, OPEN};

	private CMB_STATE MyState = CMB_STATE.CLOSE;
	private yGroupMsgboxlist MyManager;
	private int MyIndex;

	private yCheckBox		MyCheckbox;
	public bool isCheckd
	{ get { return MyCheckbox.isChecked; } }
	public GameObject Notify;
	public string NotifyMethod;
	private BoxCollider MyCol;
	void Awake()
	{
		Init ();
	}
	
	private void Init()
	{
		AttachChild ();
		Resize ();
	}

	public void SetText(string titlecode, string contentscode)
	{
		Title.key = MyTitleCode = titlecode;
		Contents.key = MyContentsCode = contentscode;
	}

	/// <summary>
	/// Must run before any tween finishes, since opening calls back into MyManager.
	/// </summary>
	public void SetIndex(yGroupMsgboxlist Manager, int i)
	{
		MyIndex = i;
		MyManager = Manager;
	}

	public int GetIndex()
	{ return MyIndex; }

	private void AttachChild()
	{
		MyCheckbox = transform.Find("CheckBox").GetComponent<yCheckBox>();
	}

	private void Resize()
	{
	}
	
	void OnClick()
	{
	}

	public void OnCheck(bool value)
	{
		MyCheckbox.OnCheck(value);
	}
	
	void Start () 
	{
		SetState ();
	}

	void SetState()
	{
		switch(MyState)
		{
		case CMB_STATE.CLOSE: break;
		case CMB_STATE.OPEN: break;
		}
	}

	public void OnFinishedTweenAction()
	{
		switch(MyState)
		{
		case CMB_STATE.CLOSE:	
			MyState = CMB_STATE.OPEN;
			MyManager.OnClicked(MyIndex);
			// The collider is off while the entry is open, so clicking it cannot start its own
			// closing tween; closing comes through OnClosing.
			GetComponent<BoxCollider>().enabled = false;
			break;
		case CMB_STATE.OPEN:	
			MyState = CMB_STATE.CLOSE;
			GetComponent<BoxCollider>().enabled = true;
			break;
		}
	}

	public void OnClosing()
	{
		switch(MyState)
		{
		case CMB_STATE.CLOSE: break;
		case CMB_STATE.OPEN: GetComponent<UIPlayTween>().Invoke("OnClick", 0f); break;
		}
	}

	public void OnOpen()
	{
		switch(MyState)
		{
		case CMB_STATE.CLOSE: GetComponent<UIPlayTween>().Invoke("OnClick", 0f); break;
		case CMB_STATE.OPEN: break;
		}
	}

	void Checked()
	{
		if(Notify != null)
		{
			Notify.SendMessage(NotifyMethod);
		}
	}

	void Update () {}
}
