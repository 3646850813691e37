/*
 * Shows a terms-of-use consent dialog that runs an optional accept or cancel callback and then
 * hides. It can also open a scrollable detail panel with localized text loaded from Resources.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class unitDAcceptTermsofUse : sslDialogUnit
{
	public GameObject Detail;
	public UIScrollView _scroll;
	public UILabel _title;
	public UILabel _detail;
	public BoxCollider _detailBox;
	public GameObject layerNormal;
	public GameObject layerAdult;

	private TextAsset _ta;

    private System.Action AcceptCallback;
    private System.Action CancelCallback;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// Every initialize shows the adult layer and hides the normal layer.
		layerNormal.SetActive(false);
		layerAdult.SetActive(true);

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();

		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Either callback may be null, and a null one is skipped. The detail panel starts closed.
	/// </summary>
	public void SetDialog(System.Action accept = null, System.Action cancel = null) {
		AcceptCallback = accept;
		CancelCallback = cancel;
		Detail.SetActive(false);
	}

    public void OnConfirm() {
        if (AcceptCallback != null) {
            AcceptCallback();
        }

        this.Hide();
    }

    public void OnCancel() {
        if (CancelCallback != null) {
            CancelCallback();
        }

        this.Hide();
    }

	public void MsgClickButton1() {
		OnDetail("CL016", "Localization/TermsofUse");
	}

	public void MsgClickButton2() {
		OnDetail("CL017", "Localization/PrivacyPolicy");
	}

	public void MsgClickButton3() {
		OnDetail("CL018", "Localization/Financingpaymentmethods");
	}

	public void MsgClickButton4() {
		OnDetail("CL019", "Localization/SpecifiedCommercialTransactionsLaw");
	}

	public void MsdgClickButton5() {
		Application.OpenURL("http://www.example-games.example/convention/");
	}

	/// <summary>
	/// name is a localization key used for the title, and info is a Resources path to a TextAsset
	/// used for the body.
	/// </summary>
	private void OnDetail(string name, string info) {
		Detail.SetActive(true);

		_scroll.ResetPosition();
		
		_title.text = Localization.Get(name);
		
		_ta = Resources.Load(info) as TextAsset;

		_detail.text = _ta.text;

		// Text shorter than the panel disables the scroll view and hides its bar. Longer text
		// enables both and fits the box collider to the label's size and center.
		if(_detail.height < _scroll.panel.height) {
			_scroll.verticalScrollBar.gameObject.SetActive(false);
			_scroll.enabled = false;
		} else {
			_scroll.verticalScrollBar.gameObject.SetActive(true);
			_scroll.enabled = true;
			_detailBox.size = new Vector3(_detail.localSize.x, _detail.localSize.y, 1);
			_detailBox.center = _detail.localCenter;
		}
	}

	public void OnclickDetailClose() {
		Detail.SetActive(false);
	}
}
