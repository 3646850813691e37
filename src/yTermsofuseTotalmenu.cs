/*
 * Four handlers each open a Confirm dialog under the dialog root, named Termsofuse. They differ
 * only in the title code and in the contents key looked up through yGamedata.
 */
using UnityEngine;
public class yTermsofuseTotalmenu : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickTermsofuse01()
	{
		GameObject dlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm));
		// Every such dialog gets the same name, so several open at once cannot be told apart by
		// name.
		dlg.name = "Termsofuse";
		yDialogBase dlgcomp = dlg.GetComponent<yDialogBase>();
		// Title and message font size are both 30, with the background on and no follow-up dialog.
		// There are no callbacks, so OnConfirm and OnCancel on the dialog just destroy it.
		dlgcomp.SetDialog(30, Localization.Get("CL016"),30, yGamedata.I.GetLocalizeCode("TUC1"), true, null);
	}

	public void OnClickTermsofuse02()
	{
		GameObject dlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm));
		dlg.name = "Termsofuse";
		yDialogBase dlgcomp = dlg.GetComponent<yDialogBase>();
		dlgcomp.SetDialog(30, Localization.Get("CL017"), 30, yGamedata.I.GetLocalizeCode("TUC2"), true, null);
	}

	public void OnClickTermsofuse03()
	{
		GameObject dlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm));
		dlg.name = "Termsofuse";
		yDialogBase dlgcomp = dlg.GetComponent<yDialogBase>();
		dlgcomp.SetDialog(30, Localization.Get("CL018"), 30, yGamedata.I.GetLocalizeCode("TUC3"), true, null);
	}

	public void OnClickTermsofuse04()
	{
		GameObject dlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm));
		dlg.name = "Termsofuse";
		yDialogBase dlgcomp = dlg.GetComponent<yDialogBase>();
		dlgcomp.SetDialog(30, Localization.Get("CL019"), 30, yGamedata.I.GetLocalizeCode("TUC4"), true, null);
	}
}
