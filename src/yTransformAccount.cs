/*
 * Account transfer flow. A click hides MyBtn and opens a login dialog; cancelling destroys that
 * dialog and shows the button again. A "success" response replaces the login dialog with a success
 * dialog that lists localized labels with values. MyDlg holds the dialog opened last, so the
 * callbacks remove the right one.
 */
using UnityEngine;

public class yTransformAccount : MonoBehaviour {
	private GameObject MyDlg;
	public	GameObject MyBtn;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClick()
	{
		MyBtn.SetActive(false);
		MyDlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.TransformAccountLogin));
		yDialogBase dlgcomp = MyDlg.GetComponent<yDialogBase>();
		dlgcomp.SetDialog(string.Empty, string.Empty, false, new MyCallback(MyDlgAccept), new MyCallback(MyDlgCancel));
	}

	void MyDlgCancel()
	{
		Destroy(MyDlg);
		MyBtn.SetActive(true);
	}

	void Accountmovesuccess()
	{
		Destroy(MyDlg);
	}
	
	void MyDlgAccept()
	{
		yLoginBox login = MyDlg.GetComponentInChildren<yLoginBox>();
		if(login != null)
		{
		}
	}

	void netResponse(string Data)
	{
		if(Data == "success")
		{
			Destroy(MyDlg);
			MyDlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.TransformAccountSuccess));
			yDialogBase dlgcomp = MyDlg.GetComponent<yDialogBase>();
			// Cancel here reuses MyDlgCancel, which also shows MyBtn again, while accept only
			// destroys the dialog.
			dlgcomp.SetDialog(string.Empty, string.Empty, false, new MyCallback(Accountmovesuccess), new MyCallback(MyDlgCancel));
			dlgcomp.AddMessage(Localization.Get("CL003")+": "+"우파루파");
			dlgcomp.AddMessage(Localization.Get("CL007")+": " + "35");
			dlgcomp.AddMessage(Localization.Get("CL008")+": " + "Google Play");
			dlgcomp.AddMessage(Localization.Get("CL009")+": " + "Apple App Store");
		}
		else if(Data == "failed")
		{
		}
	}
}
