/*
 * Shows a popup in which the player types a code, with title and description texts chosen by
 * SetPopupType, and on OK sends the code to the server through RM.UseCoupon when the type is
 * UseCoupon. Awake checks that every serialized reference is set and records the result in
 * isValid. InitializeAsync reads isValid before it loads the NPC material from a bundle and scales
 * the NPC in. Initialize registers OnCloseClick as the Android back-button action and Shutdown
 * removes it. Closing goes through AllowAllAndClose, which first re-allows clicks on all input and
 * then hides the popup.
 */
using Dorvaria.Japan;
using SSL;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class unitDCouponUsePopup : sslDialogUnit
{
	/// <summary>
	/// Each value is also an index into the four static text arrays, and Max is the upper bound
	/// that SetPopupType checks.
	/// </summary>
	public enum eRegisterationType
	{
		UseCoupon,
		RecommendFriend,
		Max
	}

	[SerializeField]
	private UITexture NpcTex;

	[SerializeField]
	private UILabel lblTitle;

	[SerializeField]
	private UIInput inputCoupon;

	[SerializeField]
	private UILabel lbl_1stDesc;

	[SerializeField]
	private UILabel lbl_2ndDesc;

	[SerializeField]
	private UILabel lbl_Hidden;

	/// <summary>
	/// Bundle asset name of the NPC material; if it is empty, isValid stays false and no NPC image
	/// is loaded.
	/// </summary>
	[SerializeField]
	private string NpcName = string.Empty;

	private bool isValid;

	private unitDCouponUsePopup.eRegisterationType registerationType;

	/// <summary>
	/// These text arrays are indexed by (int)eRegisterationType: entry 0 is for UseCoupon and entry
	/// 1 for RecommendFriend, so each array needs one entry per value below Max.
	/// </summary>
	private static string[] strTitle = new string[]
	{
		Localization.Get("unitDCouponUsePopup2"),
		Localization.Get("unitDCouponUsePopup5")
	};

	private static string[] strDesc1 = new string[]
	{
		Localization.Get("unitDCouponUsePopup3"),
		Localization.Get("unitDCouponUsePopup6")
	};

	/// <summary>
	/// UseCoupon has no second description and no hidden text, so its entries here are empty.
	/// </summary>
	private static string[] strDesc2 = new string[]
	{
		string.Empty,
		Localization.Get("unitDCouponUsePopup7")
	};

	private static string[] strHidden = new string[]
	{
		string.Empty,
		Localization.Get("unitDCouponUsePopup8")
	};

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());
		// InitializeAsync is started without waiting on it, so Initialize finishes and the back
		// button is registered while the NPC bundle may still be loading.
		base.StartCoroutine(this.InitializeAsync());
		AndroidManager.I.SetBackButtonAction(new Action(this.OnCloseClick));
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		// isValid is set only when NpcName is non-empty and every serialized reference is
		// assigned.
		if (!string.IsNullOrEmpty(this.NpcName) && this.NpcTex != null && this.lblTitle != null && this.inputCoupon != null && this.lbl_1stDesc != null && this.lbl_2ndDesc != null && this.lbl_Hidden != null)
		{
			this.isValid = true;
		}
		else
		{
			Debug.LogError("unitDCouponPopup in not Valid");
		}
		// The labels start hidden, and SetPopupType fills them in and shows them.
		this.lblTitle.gameObject.SetActive(false);
		this.lbl_1stDesc.gameObject.SetActive(false);
		this.lbl_2ndDesc.gameObject.SetActive(false);
		this.lbl_Hidden.gameObject.SetActive(false);
	}

	private IEnumerator InitializeAsync()
	{
		if (!this.isValid)
		{
			yield break;
		}
		if (this.NpcTex != null && !string.IsNullOrEmpty(this.NpcName))
		{
			// The bundle must finish loading before GetBundleAsset can return the material.
			yield return base.StartCoroutine(this.LoadBundle(ePathT.Tex2DNpc, this.NpcName, true));
			Material matNpc = this.GetBundleAsset<Material>(ePathT.Tex2DNpc, this.NpcName, true);
			if (matNpc != null)
			{
				// The added TweenScale grows the NPC from zero to full size over 0.1 seconds, and
				// ResetToBeginning starts it from the zero scale.
				TweenScale TScale = this.NpcTex.gameObject.AddComponent<TweenScale>();
				TScale.enabled = true;
				TScale.duration = 0.1f;
				TScale.from = Vector3.zero;
				TScale.to = Vector3.one;
				TScale.ResetToBeginning();
				this.NpcTex.material = matNpc;
				this.NpcTex.mainTexture = matNpc.mainTexture;
			}
		}
		yield return null;
	}

	private void AllowAllAndClose()
	{
		sslProcess.I.GetInput.SetClickAllowAll();
		this.Hide();
	}

	public void SetPopupType(unitDCouponUsePopup.eRegisterationType targetType)
	{
		// Types outside UseCoupon..Max-1 are ignored, which leaves the labels hidden and
		// registerationType at its previous value, UseCoupon by default.
		if (eRegisterationType.UseCoupon <= targetType && targetType < unitDCouponUsePopup.eRegisterationType.Max)
		{
			this.registerationType = targetType;
			this.lblTitle.text = unitDCouponUsePopup.strTitle[(int)targetType];
			this.lbl_1stDesc.text = unitDCouponUsePopup.strDesc1[(int)targetType];
			this.lbl_2ndDesc.text = unitDCouponUsePopup.strDesc2[(int)targetType];
			this.lbl_Hidden.text = unitDCouponUsePopup.strHidden[(int)targetType];
			if (targetType == unitDCouponUsePopup.eRegisterationType.UseCoupon)
			{
				this.lbl_2ndDesc.gameObject.SetActive(false);
			}
			else if (targetType == unitDCouponUsePopup.eRegisterationType.RecommendFriend)
			{
				this.lbl_2ndDesc.gameObject.SetActive(true);
			}
			this.lblTitle.gameObject.SetActive(true);
			this.lbl_1stDesc.gameObject.SetActive(true);
			this.lbl_2ndDesc.gameObject.SetActive(true);
			this.lbl_Hidden.gameObject.SetActive(true);
		}
	}

	public void OnOKClick()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		// With an empty input, a notice for the current type is shown and nothing is sent; the
		// popup stays enabled so the player can type again.
		if (this.inputCoupon.value == string.Empty)
		{
			if (this.registerationType == unitDCouponUsePopup.eRegisterationType.UseCoupon)
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDCouponUsePopup0"), Localization.Get("common0"), null, null, eNpcPopupT.NpcPopup_Tina));
			}
			else if (this.registerationType == unitDCouponUsePopup.eRegisterationType.RecommendFriend)
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDCouponUsePopup9"), Localization.Get("common0"), null, null, eNpcPopupT.NpcPopup_Tina));
			}
		}
		else
		{
			if (this.registerationType == unitDCouponUsePopup.eRegisterationType.UseCoupon)
			{
				this.NetSend_CouponUse();
			}
			else if (this.registerationType == unitDCouponUsePopup.eRegisterationType.RecommendFriend)
			{
				this.NetSend_RecommendFriend();
			}
			// The dialog is disabled after a send starts, and the success notice's action then
			// closes it.
			base.DialogDisable();
		}
	}

	public void OnCloseClick()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		this.AllowAllAndClose();
	}

	private void NetSend_CouponUse()
	{
		// On success, a notice is shown whose confirm action is AllowAllAndClose, so confirming it
		// closes this popup.
		RM.UseCoupon(this.inputCoupon.value).RequestSuccess(delegate(RM_Base rm)
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDCouponUsePopup10"), Localization.Get("common0"), new Action(this.AllowAllAndClose), Localization.Get("unitDCouponUsePopup11"), eNpcPopupT.NpcPopup_Tina));
		}, true, 0f);
	}

	private void NetSend_RecommendFriend()
	{
	}
}
