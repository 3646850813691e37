/*
 * Contact form with subject and contents inputs. OnResponse opens a Confirm dialog under the
 * shared dialog root, fills its title, contents and an extra message, then destroys this form.
 */
using UnityEngine;

public class yContactusDlg : MonoBehaviour {
	public UIInput Subject;
	public UIInput Contents;

	void Start () {
	
	}
	
	void Update () {
		
	}
	
	public void OnSubmit()
	{
	}

	void OnResponse()
	{
		GameObject dlg = NGUITools.AddChild(yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm));
		yDialogBase dlgcomp = dlg.GetComponent<yDialogBase>();
		dlgcomp.SetDialog("CL033", "CL034");
		dlgcomp.AddMessage("CL035");
		Destroy(gameObject);
	}
}
