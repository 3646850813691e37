/*
 * Common behaviour of pop-up dialogs, built from prefabs whose parts are found by child path.
 * Awake finds those parts, applies modal or modeless input blocking and the background flag, and
 * lifts the dialog's panels above every panel under the dialog root. Callers then pick a SetDialog
 * overload to fill in the title and message codes, the background, an optional follow-up dialog,
 * the accept and cancel callbacks, and optionally a size. OnConfirm and OnCancel end the dialog,
 * either by running a callback or by destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class yDialogBase : MonoBehaviour {
	private UISprite 	MyBG;
	private UISprite 	MyFrame;
	public  bool		DontPanelSort;
	public 	yDialogType Type = yDialogType.MODAL;
	private UILabel 	MyTitleLabel;
	private BoxCollider	MyCollider;
	public  Vector2 	MySize;
	public 	string[] 	BtnsText;
	public 	string		MyTitleCode;
	public 	string		MyContentsCode;
	private yDIALOGUNIT	NextDialogBox = null;
	private MyCallback	CancelCallback = null;
	private MyCallback	AcceptCallback = null;
	public Transform	MyButtonRoot;
	public yMessageBox	MyMessageBox;
	public bool			ShowBG = true;
	
	public List<yButtonBase> MyBtns = new List<yButtonBase>();

	/// <summary>
	/// When false, an accept callback leaves the dialog in place and its owner must remove it.
	/// </summary>
	public bool AutoDestroy = true;
	void Awake()
	{
		AttachImage();
		InitDlg();
	}

	void AttachImage()
	{
		// Two prefab layouts are accepted: the background directly under Image or under
		// Image/Center. When neither exists, MyBG stays null and InitDlg skips the collider and
		// background setup.
		Transform bg = transform.Find("Image/BG");
		if(bg != null) {
			MyBG = bg.GetComponent<UISprite>();
		} else {
			bg = transform.Find("Image/Center/BG");
			if(bg != null) MyBG = bg.GetComponent<UISprite>();
		}
		bg = transform.Find("Image");
		if(bg != null) {
			MyCollider = bg.GetComponent<BoxCollider>();
		}
		bg = transform.Find("Image/Center/bg_frame");
		if(bg != null) MyFrame = bg.GetComponent<UISprite>();
		bg = transform.Find("Image/Center/Title");
		if(bg != null) MyTitleLabel = bg.GetComponent<UILabel>();
		
		MyButtonRoot = transform.Find("Image/Buttons");
	}

	void InitDlg()
	{
		if(MyBG != null)
		{
			switch(Type)
			{
			// MyCollider is only touched when MyBG was found, so such prefabs need a BoxCollider
			// on Image.
			case yDialogType.MODAL:		 MyCollider.enabled = true; break;
			case yDialogType.MODELESS:	 MyCollider.enabled = false; break;
			}
			MyBG.enabled = ShowBG;
		}

		if(MyTitleLabel != null)
		{
			MyTitleLabel.text = Localization.Get(MyTitleCode);
			MyTitleLabel.GetComponent<UILocalize>().key = MyTitleCode;
		}

		if(!DontPanelSort)
		{
			UIPanel[] RootPanels = yGamedata.I.DialogRoot.GetComponentsInChildren<UIPanel>();
			// Example: panels under the dialog root at depths 3 and 7 give LastDepth 7, so this
			// dialog's first two panels get depths 8 and 9. Starting at 0 means a negative depth
			// is never taken as the maximum.
			int LastDepth = 0;
			for(int i = 0 ; i < RootPanels.Length ; ++i)
			{
				if(RootPanels[i].depth > LastDepth)
				{
					LastDepth = RootPanels[i].depth;
				}
			}
			UIPanel[] RootPanels2 = gameObject.GetComponentsInChildren<UIPanel>();
			for(int i = 0 ; i < RootPanels2.Length ; ++i)
			{
				RootPanels2[i].depth = LastDepth + i + 1;
			}
		}
	}
	
	void SetDialogSize(Rect rc)
	{
		// Example for a 400 by 300 rect: the title sits at y 115, the message box is 380 by 160,
		// and the buttons sit at y -102.
		MySize = new Vector2(rc.width, rc.height);
		ResizeFrame();
		
		MyTitleLabel.transform.localPosition = new Vector3(0f, -35f + rc.height / 2f, 0f);
		MyMessageBox.SetSize(new Vector2(rc.width - 20f, rc.height - 140f));
		MyButtonRoot.localPosition = new Vector3(0f, 48f - rc.height / 2f, 0f);
	}

	/// <summary>
	/// Overloads that take bBG need MyBG to be set. Overloads that take a Rect need the frame,
	/// title label, message box and button root.
	/// </summary>
	public void SetDialog(Rect rc, int Tsize, string TitleCode, int Csize, string ContentsCode, bool bBG, yDIALOGUNIT NextDlg, MyCallback accept = null, MyCallback cancel = null)
	{
		SetTitletext(TitleCode, Tsize);
		AddMessage(ContentsCode, Csize);
		MyBG.enabled = bBG;
		NextDialogBox = NextDlg;
		AcceptCallback = accept;
		CancelCallback = cancel;
		SetDialogSize(rc);
	}

	public void SetDialog(int Tsize, string TitleCode, int Csize, string ContentsCode, bool bBG, yDIALOGUNIT NextDlg, MyCallback accept = null, MyCallback cancel = null)
	{
		SetTitletext(TitleCode, Tsize);
		AddMessage(ContentsCode, Csize);
		MyBG.enabled = bBG;
		NextDialogBox = NextDlg;
		AcceptCallback = accept;
		CancelCallback = cancel;
	}

	public void SetDialog(Rect rc, string TitleCode, string ContentsCode, bool bBG, MyCallback accept = null, MyCallback cancel = null)
	{
		SetTitletext(TitleCode);
		AddMessage(ContentsCode);
		MyBG.enabled = bBG;
		AcceptCallback = accept;
		CancelCallback = cancel;
		SetDialogSize(rc);
	}

	public void SetDialog(string TitleCode, string ContentsCode, bool bBG, MyCallback accept = null, MyCallback cancel = null)
	{
		SetTitletext(TitleCode);
		AddMessage(ContentsCode);
		MyBG.enabled = bBG;
		AcceptCallback = accept;
		CancelCallback = cancel;
	}

	/// <summary>
	/// These two overloads leave the background and callbacks as they were. They always send the
	/// contents code to the message box, even when it is empty.
	/// </summary>
	public void SetDialog(Rect rc, string TitleCode, string ContentsCode)
	{
		SetTitletext(TitleCode);
		MyContentsCode = ContentsCode;
		MyMessageBox.AddMessage(MyContentsCode, false, true);
		SetDialogSize(rc);
	}
	public void SetDialog(string TitleCode, string ContentsCode)
	{
		SetTitletext(TitleCode);
		MyContentsCode = ContentsCode;
		MyMessageBox.AddMessage(MyContentsCode, false, true);
	}

	private void SetTitletext(string tcode, int size = 0)
	{
		MyTitleCode = tcode;
		// A size of 0 keeps the label's font size, and an empty code keeps the label text and key.
		// tcode must not be null.
		if(size > 0 && MyTitleLabel != null)
		{
			MyTitleLabel.fontSize = size;
		}

		if(MyTitleLabel != null && tcode.Length > 0)
			MyTitleLabel.text = Localization.Get(MyTitleCode);
		if(MyTitleLabel != null && tcode.Length > 0)
			MyTitleLabel.GetComponent<UILocalize>().key = MyTitleCode;
	}

	/// <summary>
	/// Callers also use this after SetDialog to pass further messages; each call overwrites
	/// MyContentsCode with the latest code.
	/// </summary>
	public void AddMessage(string ccode, int size = 0)
	{
		MyContentsCode = ccode;
		if(size > 0 && MyMessageBox != null)
		{
			MyMessageBox.MyFontSize = size;
		}
		if(MyMessageBox != null && ccode.Length > 0)			MyMessageBox.AddMessage(ccode, false, true);
	}

	private void ClearBtns()
	{
		// DestroyImmediate removes the old buttons within this call, before CreateButton adds new
		// ones; null entries are skipped.
		for(int i = 0 ; i < MyBtns.Count ; ++i)
		{
			if(MyBtns[i] != null)
				DestroyImmediate(MyBtns[i].gameObject);
		}

		for(int i = 0 ; i < MyBtns.Count ; )
		{
			MyBtns.Remove(MyBtns[i]);
		}
		MyBtns.Clear();
	}

	public void CreateMassageBox()
	{
		if(MyMessageBox != null)
		{
			// The old message box is removed at once. A fresh one is then built from the prefab
			// and given the current contents code.
			DestroyImmediate(MyMessageBox.gameObject);
		}

		GameObject msgbox = NGUITools.AddChild(transform.Find("Image").gameObject, Resources.Load("Prefab/UI/MessageBox") as GameObject);
		msgbox.name = "MessageBox";
		MyMessageBox = msgbox.GetComponent<yMessageBox>();
		MyMessageBox.AddMessage(MyContentsCode, false, true);
	}

	void CreateButton()
	{
		ClearBtns();
		GameObject BtnObj = null;
		for(int i = 0 ; i < BtnsText.Length ; ++i)
		{
			BtnObj = NGUITools.AddChild(transform.Find("Image").gameObject, Resources.Load("Prefab/yPrefButtonBase") as GameObject);
			BtnObj.name = BtnsText[i];
			yButtonBase btns = BtnObj.GetComponent<yButtonBase>();
			MyBtns.Add(btns);
		}
	}

	void ResizeFrame()
	{
		// A zero MySize leaves the frame as laid out in the prefab. Example: 400 by 300 with the
		// frame at y 0 gives the rect (-200, -150, 400, 300).
		if(MySize.x != 0 || MySize.y != 0) {
			MyFrame.SetRect(-MySize.x / 2f,
			                MyFrame.transform.localPosition.y - MySize.y / 2f,
			                MySize.x, MySize.y);
		}
	}

	void Start () {}
	void Update () {}

	public void OnConfirm()
	{
		if(NextDialogBox != null)
		{
			// The follow-up dialog goes under the same parent, with an empty title and contents
			// and the callbacks stored in NextDialogBox.
			GameObject dlgbox = NGUITools.AddChild(transform.parent.gameObject ,NextDialogBox.obj);
			yDialogBase dlgbase = dlgbox.GetComponent<yDialogBase>();
			dlgbase.SetDialog(string.Empty, string.Empty, true, NextDialogBox.accept, NextDialogBox.cancel);
			if(AcceptCallback != null)
			{
				AcceptCallback();
				if(AutoDestroy)
					Destroy(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else if(AcceptCallback != null)
				{
					AcceptCallback();
					if(AutoDestroy)
						Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void OnCancel()
	{
		// With a cancel callback, the dialog is not destroyed here; the callback is responsible
		// for removing it.
		if(CancelCallback != null)
		{
			CancelCallback();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
