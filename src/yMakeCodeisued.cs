/*
 * Account code form. It copies the ID field to the clipboard, checks the password pair and shows
 * localized results in monitor labels, and switches its buttons to step 1 on a response.
 */
using UnityEngine;

public class yMakeCodeisued : MonoBehaviour {

	public UIInput 	ID, PW, REPW;
	public UILocalize ST_Monitor;
	public UILocalize PW_Monitor;
	public UILocalize REPW_Monitor;
	
	public yDialogBtnManager MyBtnControl;
	
	private GameObject MySubDlg;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnCopyCodeAtClipboard()
	{
		ClipboardHelper.clipBoard = ID.value;
	}

	public void OnConfirm()
	{
		PW_Monitor.value = string.Empty;
		REPW_Monitor.value = string.Empty;

		// Checks run in order and stop at the first failure: a 5-character password shows only the
		// length message, even if the retype differs.
		if(PW.value.Length < 6) {
			PW_Monitor.value = Localization.Get("CL023");
			return;
		}

		if(PW.value != REPW.value) {
			REPW_Monitor.value = Localization.Get("CL024");
			return;
		}
		
		REPW_Monitor.value = Localization.Get("CL022");
	}

	void ResponseCodeisue(string data)
	{
		ST_Monitor.value = Localization.Get("CL021");
		MyBtnControl.ChangeStep(1);
	}

	void OnSuccess()
	{
		if(MySubDlg != null)	Destroy(MySubDlg);
		Destroy(gameObject);
	}

	public void OnChangePW()
	{
		PW_Monitor.value = " ";
	}

	public void OnChangeREPW()
	{
		REPW_Monitor.value = " ";
	}
}
