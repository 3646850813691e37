/*
 * Shows a terms dialog with a selection panel and a detail panel. Each of the four buttons opens
 * the detail with a localized title and text loaded from a Resources text asset. OK returns to the
 * selection panel, and cancel or Android back hides the dialog.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class unitDTermsofUse : sslDialogUnit
{
	private GameObject _selectobj;
	private GameObject _detailobj;
	private UIScrollView _scroll;

	private UILabel _title;
	private UILabel _detail;
	private BoxCollider _detailBox;
	private TextAsset _ta;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override System.Collections.IEnumerator Initialize()
	{
		yield return StartCoroutine( base.Initialize() );
		AndroidManager.I.SetBackButtonAction(MsgClickButtonCancel);
		yield return null;
	}

	public override System.Collections.IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine( base.Shutdown() );
	}

	protected override void Awake()
	{
		base.Awake();
		_selectobj = transform.FindChild("dlg_Root/Select").gameObject;
		_detailobj = transform.FindChild("dlg_Root/Detail").gameObject;
		_scroll = transform.FindChild("dlg_Root/Detail/LabelBack/ScrollView").GetComponent<UIScrollView>();

		_title = transform.FindChild("dlg_Root/Detail/LabelBack/Title").GetComponent<UILabel>();
		_detail = transform.FindChild("dlg_Root/Detail/LabelBack/ScrollView/Label").GetComponent<UILabel>();
		_detailBox = transform.FindChild("dlg_Root/Detail/LabelBack/ScrollView/Label").GetComponent<BoxCollider>();
		// The dialog opens on the selection panel, and the detail stays hidden until a button
		// opens it.
		_detailobj.SetActive(false);
	}

	//規約
	public void MsgClickButton1()
	{
		OnDetail("CL016","Localization/TermsofUse");
	}
	
	//個人情報
	public void MsgClickButton2 ()
	{
		OnDetail("CL017","Localization/PrivacyPolicy");
	}

	//決済
	public void MsgClickButton3()
	{
		OnDetail("CL018","Localization/Financingpaymentmethods");
	}

	//特定
	public void MsgClickButton4()
	{
		OnDetail("CL019","Localization/SpecifiedCommercialTransactionsLaw");
	}
	// 詳細を開く
	private void OnDetail(string name, string info)
	{
		_selectobj.SetActive(false);
		_detailobj.SetActive(true);
		
		// Returns the scroll view to its start, so a new document does not open at the previous
		// offset.
		_scroll.ResetPosition();
		
		_title.text = Localization.Get(name);
		_ta = Resources.Load(info) as TextAsset;
		_detail.text = _ta.text;
		
		//スクロールバーの設定
		if(_detail.height < _scroll.panel.height)
		{
			// Text shorter than the panel needs no scrolling, so the bar is hidden and dragging is
			// turned off.
			_scroll.verticalScrollBar.gameObject.SetActive(false);
			_scroll.enabled = false;
		}
		else
		{
			_scroll.verticalScrollBar.gameObject.SetActive(true);
			_scroll.enabled = true;
			// Fits the label's collider to the full text size so that drags anywhere on long text
			// reach the scroll view.
			_detailBox.size = new Vector3(_detail.localSize.x,_detail.localSize.y,1);
			_detailBox.center = _detail.localCenter;
		}
	}

	//詳細を閉じる
	public void MsgClickButtonOK()
	{
		// Swaps back to the selection panel without closing the dialog.
		_selectobj.SetActive(true);
		_detailobj.SetActive(false);
	}
	
	//ヘルプを詳細、規約を閉じる
	public void MsgClickButtonCancel()
	{
		Hide();
	}
}
