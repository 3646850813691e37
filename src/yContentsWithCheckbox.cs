/*
 * One terms entry with a localized title and a yCheckBox child, which forwards the check state set
 * by its parent. It can also open a notifications dialog through the dialog agent and find that
 * dialog again by the Guid passed to the callback.
 */
using UnityEngine;
using SSL;
using System;
public class yContentsWithCheckbox : MonoBehaviour {
	public UILocalize Title;
	public string MyTitleCode;
	public string MyContents;
	public int MyIndex;
	private yCheckBox		MyCheckbox;
	public bool isCheckd
	{ get { return MyCheckbox.isChecked; } }
	public GameObject Notify;
	public string NotifyMethod;
	
	void Awake()
	{
		AttachChild();
	}
	
	void Start () 
	{
	}
	
	private void AttachChild()
	{
		// A child named CheckBox holding a yCheckBox is required, because isCheckd and OnCheck use
		// it.
		MyCheckbox = transform.Find("CheckBox").GetComponent<yCheckBox>();
	}
	
	void Update () {}

	void Checked()
	{
		if(Notify != null)
		{
			Notify.SendMessage(NotifyMethod);
		}
	}

	public void SetText(string titlecode, string contentscode)
	{
		Title.key = MyTitleCode = titlecode;
		MyContents = contentscode;
	}

	public void OnCheck(bool value)
	{
		MyCheckbox.OnCheck(value);
	}

	public void CreateContentsPopup()
	{
		StartCoroutine(		
			sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.Notifications, delegate(Guid dialogSet) {
				unitDNotifications dialog = sslProcess.I.Layer.GetDialogAgent().Find(dialogSet) as unitDNotifications;
				if (dialog != null) {
				}
			}, true)
		);
	}
}
