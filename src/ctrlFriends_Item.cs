using Dorvaria.Japan;
using Mosframe;
using System;
using System.Collections;
using UnityEngine;

public class ctrlFriends_Item : sslControlUnit
{
	[SerializeField] private UILabel input_Lv;

	[SerializeField] private UILabel input_Name;

	[SerializeField] private UILabel input_Time;

	[SerializeField] private UILabel input_LatelyDate;

	[SerializeField] private UILabel input_FriendsCount;

	[SerializeField] private UILabel input_FriendsIntroduce;

	[SerializeField] private UITexture tex_eleThumbnail;

	[SerializeField] private UITexture tex_artiThumbnail;

	[SerializeField] private GameObject btn_confirm;

	[SerializeField] private GameObject btn_delete;

	[SerializeField] private GameObject btn_employ;

	[SerializeField] private GameObject btn_info;

	[SerializeField] private GameObject employTime;

	[SerializeField] private UIButtonManaged btnEmploy;

	[SerializeField] private GameObject btnReward1;

	[SerializeField] private GameObject btnReward2;

	private FriendCommonData _fData;

	private FriendRequestData _frData;

	private layoutFriends parentWindow;

	private bool isHelper;

	private Vector3 infoPos = new Vector3(328f, 57f, 0f);

	private Vector3 confirmPos = new Vector3(431f, 59.5f, 0f);

	public override IEnumerator Restore(Action SetFunction = null)
	{
		// Button visibility and layout depend on the parent's tab, so Init must have set
		// parentWindow before Restore runs.
		switch (parentWindow._tab)
		{
		case layoutFriends.TabType.List:
			btn_confirm.SetActive(value: false);
			btn_delete.SetActive(value: true);
			btn_employ.SetActive(value: true);
			btn_info.SetActive(value: true);
			btnPos(isSearch: false);
			break;
		case layoutFriends.TabType.Add:
			btn_confirm.SetActive(value: true);
			btn_delete.SetActive(value: true);
			btn_employ.SetActive(value: false);
			btn_info.SetActive(value: true);
			btnPos(isSearch: false);
			break;
		case layoutFriends.TabType.Search:
			btn_confirm.SetActive(value: true);
			btn_delete.SetActive(value: false);
			btn_employ.SetActive(value: false);
			btn_info.SetActive(value: true);
			btnPos(isSearch: true);
			break;
		}
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}

	protected override void Awake()
	{
		base.Awake();
		if (input_Lv != null && input_Name != null && input_Time != null && input_LatelyDate != null && input_FriendsCount != null && input_FriendsIntroduce != null && tex_eleThumbnail != null && tex_artiThumbnail != null && btn_confirm != null && btn_delete != null && btn_employ != null && btn_info != null && employTime != null && btnEmploy != null && btnReward1 != null && btnReward2 != null)
		{
			input_Lv.text = string.Empty;
			input_Name.text = string.Empty;
			input_Time.text = string.Empty;
			input_LatelyDate.text = string.Empty;
			input_FriendsCount.text = string.Empty;
			input_FriendsIntroduce.text = string.Empty;
		}
		else
		{
			Debug.LogError("ctrlFriends_Item in not Valid");
		}
	}

	private void LateUpdate()
	{
		if (isHelper && DB_Character.O.Helper.HelperMID != 0)
		{
			// The helper slot lasts 30 minutes from Helper.Modified; e.g. Modified 12:00 and
			// server time 12:10:20 leaves 19:40.
			DateTime dateTime = DB_Character.O.Helper.Modified.AddMinutes(30.0);
			TimeSpan timeSpan = dateTime - DB_Result.I.ServerTime;
			if (timeSpan.TotalSeconds > 0.0)
			{
				// Adding 0.5 before the int cast rounds to the nearest second, so 299.6 s shows
				// 05:00 rather than 04:59.
				TimeSpan timeSpan2 = TimeSpan.FromSeconds((int)(0.5 + (dateTime - DB_Result.I.ServerTime).TotalSeconds));
				// Only Minutes and Seconds are printed, which is enough while the span stays under
				// the 30-minute window.
				input_Time.text = $"{timeSpan2.Minutes:D2}:{timeSpan2.Seconds:D2}";
			}
			else
			{
				// Clearing isHelper stops further countdown updates once the slot has expired,
				// leaving the expired text in place.
				isHelper = false;
				input_Time.text = Localization.Get("ctrlFriends_Item0");
			}
		}
	}

	/// <summary>
	/// Must be called before Restore or any click handler, since they all read parentWindow.
	/// </summary>
	public void Init(layoutFriends window)
	{
		parentWindow = window;
		employTime.SetActive(value: false);
		btnReward1.SetActive(value: false);
		btnReward2.SetActive(value: false);
	}

	public IEnumerator FriendSetting(FriendCommonData fData)
	{
		_fData = fData;
		isHelper = false;
		CT_CardInfos.Row leaderCardInfo = CT_CardInfos.I[fData.FriendLeaderCardID];
		if (leaderCardInfo != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, leaderCardInfo.IconThumbnail, true));
			Material bundleAsset = GetBundleAsset<Material>(SSL.ePathT.CardPng, leaderCardInfo.IconThumbnail, true);
			if (bundleAsset != null)
			{
				tex_eleThumbnail.material = bundleAsset;
				tex_eleThumbnail.mainTexture = bundleAsset.mainTexture;
			}
		}
		CT_CardInfos.Row artiinfo = CT_CardInfos.I[fData.FriendArtefactCardID];
		if (artiinfo != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, artiinfo.EncounterImage, true));
			Material bundleAsset2 = GetBundleAsset<Material>(SSL.ePathT.CardPng, artiinfo.EncounterImage, true);
			if (bundleAsset2 != null)
			{
				tex_artiThumbnail.enabled = true;
				tex_artiThumbnail.material = bundleAsset2;
				tex_artiThumbnail.mainTexture = bundleAsset2.mainTexture;
			}
			else
			{
				tex_artiThumbnail.enabled = false;
			}
		}
		else
		{
			tex_artiThumbnail.enabled = false;
		}
		input_Lv.text = $"{fData.FriendLv}";
		input_Name.text = fData.FriendNickName;
		input_FriendsCount.text = $"{fData.FriendCheckCount}[969696]/{fData.FriendCheckMaxCount}[-]";
		// Introductions longer than 20 characters are cut to 20 and given an ellipsis.
		if (fData.FriendIntroduction.ToString().Length > 20)
		{
			input_FriendsIntroduce.text = string.Format("{0}...", fData.FriendIntroduction.ToString().Substring(0, 20));
		}
		else
		{
			input_FriendsIntroduce.text = fData.FriendIntroduction;
		}
		TimeSpan timeSpan = DB_Result.I.ServerTime - fData.FriendLastLoginDate;
		// Days since last login: over 99 uses one fixed text, over 1 shows the whole day count,
		// anything else uses the recent text.
		if (timeSpan.TotalDays > 99.0)
		{
			input_LatelyDate.text = Localization.Get("ctrlFriends_Item9");
		}
		else if (timeSpan.TotalDays > 1.0)
		{
			input_LatelyDate.text = string.Format(Localization.Get("ctrlFriends_Item8"), (int)timeSpan.TotalDays);
		}
		else
		{
			input_LatelyDate.text = Localization.Get("ctrlFriends_Item10");
		}
		UIButtonManaged component = btnEmploy.GetComponent<UIButtonManaged>();
		BoxCollider component2 = btnEmploy.GetComponent<BoxCollider>();
		RO_Helper helper = DB_Character.O.Helper;
		DateTime helperTime = fData.HelperTime;
		// A friend stays unhireable for one day after HelperTime; while that day runs, the employ
		// button is greyed and its collider disabled.
		TimeSpan timeSpan2 = helperTime.AddDays(1.0) - DB_Result.I.ServerTime;
		if (timeSpan2.TotalSeconds > 0.0)
		{
			isHelper = false;
			if (component != null)
			{
				component.normalSprite = "Icon_Employ_Impossible";
			}
			if (component2 != null)
			{
				component2.enabled = false;
			}
		}
		else
		{
			employTime.SetActive(value: false);
			if (component != null)
			{
				component.normalSprite = "Icon_Employ_Possible";
			}
			if (component2 != null)
			{
				component2.enabled = true;
			}
		}
		// Runs after the cooldown check so an active hire of this friend overrides the sprite with
		// the in-use icon and shows the timer.
		if (helper.HelperMID != 0 && helper.HelperMID == fData.FriendGID)
		{
			TimeSpan timeSpan3 = helper.Modified.AddMinutes(30.0) - DB_Result.I.ServerTime;
			if (timeSpan3.TotalSeconds > 0.0)
			{
				isHelper = true;
				employTime.SetActive(value: true);
				if (component != null)
				{
					component.normalSprite = "Icon_Employ_Ing";
				}
				if (component2 != null)
				{
					component2.enabled = false;
				}
			}
		}
		// Reward 1 appears only when IsReward is 1 and server time lies between HelperTime and
		// HelperTime plus one day.
		if (_fData.IsReward == 1)
		{
			TimeSpan timeSpan4 = _fData.HelperTime - DB_Result.I.ServerTime;
			if (timeSpan4.TotalSeconds < 0.0)
			{
				TimeSpan timeSpan5 = _fData.HelperTime.AddDays(1.0) - DB_Result.I.ServerTime;
				if (timeSpan5.TotalSeconds > 0.0)
				{
					btnReward1.SetActive(value: true);
				}
			}
		}
		yield return null;
	}

	public IEnumerator RequestItemSetting(FriendRequestData frData)
	{
		_frData = frData;
		isHelper = false;
		CT_CardInfos.Row leaderCardInfo = CT_CardInfos.I[frData.FromLeaderCardID];
		if (leaderCardInfo != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, leaderCardInfo.IconThumbnail, true));
			Material bundleAsset = GetBundleAsset<Material>(SSL.ePathT.CardPng, leaderCardInfo.IconThumbnail, true);
			if (bundleAsset != null)
			{
				tex_eleThumbnail.material = bundleAsset;
				tex_eleThumbnail.mainTexture = bundleAsset.mainTexture;
			}
		}
		CT_CardInfos.Row artiinfo = CT_CardInfos.I[frData.FromArtefactID];
		if (artiinfo != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, artiinfo.EncounterImage, true));
			Material bundleAsset2 = GetBundleAsset<Material>(SSL.ePathT.CardPng, artiinfo.EncounterImage, true);
			if (bundleAsset2 != null)
			{
				tex_artiThumbnail.enabled = true;
				tex_artiThumbnail.material = bundleAsset2;
				tex_artiThumbnail.mainTexture = bundleAsset2.mainTexture;
			}
			else
			{
				tex_artiThumbnail.enabled = false;
			}
		}
		else
		{
			tex_artiThumbnail.enabled = false;
		}
		input_Lv.text = $"{frData.FromLv}";
		input_Name.text = frData.FromNickName;
		input_FriendsCount.text = $"{frData.FromCheckCount}[969696]/{frData.FromCheckMaxCount}[-]";
		if (frData.FriendIntroduction.ToString().Length > 20)
		{
			input_FriendsIntroduce.text = string.Format("{0}...", frData.FriendIntroduction.ToString().Substring(0, 20));
		}
		else
		{
			input_FriendsIntroduce.text = frData.FriendIntroduction;
		}
		TimeSpan timeSpan = DB_Result.I.ServerTime - frData.FriendLastLoginDate;
		if (timeSpan.TotalDays > 99.0)
		{
			input_LatelyDate.text = Localization.Get("ctrlFriends_Item9");
		}
		else if (timeSpan.TotalDays > 1.0)
		{
			input_LatelyDate.text = string.Format(Localization.Get("ctrlFriends_Item8"), (int)timeSpan.TotalDays);
		}
		else
		{
			input_LatelyDate.text = Localization.Get("ctrlFriends_Item10");
		}
	}

	private void btnPos(bool isSearch)
	{
		if (isSearch)
		{
			btn_info.transform.localPosition = confirmPos;
			// In Search the delete button is hidden, so confirm takes its spot and info moves to
			// where confirm normally sits.
			btn_confirm.transform.localPosition = btn_delete.transform.localPosition;
		}
		else
		{
			btn_info.transform.localPosition = infoPos;
			btn_confirm.transform.localPosition = confirmPos;
		}
	}

	public void MsgClickFriendInfo()
	{
		sslProcess.I.Sound.Play_Sound(100);
		// Each tab fills a different data object: List and Search use _fData, Add uses _frData.
		// Any other tab sends GID 0.
		long sGID = 0L;
		if (parentWindow._tab == layoutFriends.TabType.List)
		{
			sGID = _fData.FriendGID;
		}
		else if (parentWindow._tab == layoutFriends.TabType.Add)
		{
			sGID = _frData.FromGID;
		}
		else if (parentWindow._tab == layoutFriends.TabType.Search)
		{
			sGID = _fData.SearchFriendGID;
		}
		NetSend_FriendFind(sGID);
	}

	/// <summary>
	/// The requests are chained so the leader deck is loaded before its cards are requested, and
	/// the detail dialog opens only after all four succeed.
	/// </summary>
	private void NetSend_FriendFind(long friendGID)
	{
		RM.GetCharacter(friendGID).RequestSuccess(delegate
		{
			RM.GetTitleList(friendGID).RequestSuccess(delegate
			{
				RM.GetDeckList(friendGID).RequestSuccess(delegate
				{
					RO_Deck leader = RO_Deck.GetLeader(friendGID);
					RM.GetCard(friendGID, leader.Attribute.Elemental, leader.Attribute.Artifact, leader.Attribute.Main1, leader.Attribute.Main2, leader.Attribute.Main3, leader.Attribute.Main4, leader.Attribute.Sub1, leader.Attribute.Sub2, leader.Attribute.Sub3, leader.Attribute.Sub4).RequestSuccess(delegate
					{
						StartCoroutine(IEnumMsgFriendInfoResult(DB_User.I[friendGID].GetFriendDetailData(IsArena: false)));
					});
				});
			});
		});
	}

	private IEnumerator IEnumMsgFriendInfoResult(FriendDetailData fDetailData)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.FriendInfo, null, true));
		Guid lastID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDFriendInfo friendInst = sslProcess.I.Layer.GetDialogAgent().Find(lastID) as unitDFriendInfo;
		if (friendInst != null)
		{
			yield return StartCoroutine(friendInst.Setting(fDetailData));
		}
	}

	public void MsgClickEmploy()
	{
		sslProcess.I.Sound.Play_Sound(100);
		// While HelperTime is still in the future only a notice is shown, so no hire request is
		// sent.
		if (_fData.HelperTime > DB_Result.I.ServerTime)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlFriends_Item1"), Localization.Get("common0"), ClickAllow, Localization.Get("common11"), SSL.eNpcPopupT.NpcPopup_Jena));
		}
		else
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("ctrlFriends_Item2"), Localization.Get("common0"), Localization.Get("common1"), NetSend_FriendHelper, ClickAllow, Localization.Get("common11"), SSL.eNpcPopupT.NpcPopup_Jena, isClose: false));
		}
	}

	public void NetSend_FriendHelper()
	{
		// The lock is released on both result branches of UseHelper. If an earlier request in the
		// chain fails, this code never unlocks it.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait, visible: true));
		RM.GetDeckList(_fData.FriendGID).RequestSuccess(delegate
		{
			RO_Deck leader = RO_Deck.GetLeader(_fData.FriendGID);
			RM.GetCard(_fData.FriendGID, leader.Attribute.Elemental, leader.Attribute.Artifact, leader.Attribute.Main1, leader.Attribute.Main2, leader.Attribute.Main3, leader.Attribute.Main4, leader.Attribute.Sub1, leader.Attribute.Sub2, leader.Attribute.Sub3, leader.Attribute.Sub4).RequestSuccess(delegate
			{
				RM.UseHelper(_fData.FriendGID).Request(delegate(RM_Base rm)
				{
					if (rm.Method.ResultCode == 0)
					{
						RM.GetHelperList().RequestSuccess(delegate
						{
							sslProcess.I.Sound.Play_Sound(108);
							// The list is refreshed from the helper list fetched just before, so
							// the row shows the new hire state.
							StartCoroutine(parentWindow.UpdateList(Initial: true));
							sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
							ClickAllow();
						});
					}
					else
					{
						sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
					}
				});
			});
		});
	}

	public void MsgClickConfirm()
	{
		sslProcess.I.Sound.Play_Sound(100);
		if (parentWindow._tab == layoutFriends.TabType.Add)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format(Localization.Get("ctrlFriends_Item3"), _frData.FromNickName), Localization.Get("common0"), Localization.Get("common1"), NetSend_FriendAccept, ClickAllow, Localization.Get("common13"), SSL.eNpcPopupT.NpcPopup_Jena, isClose: false));
		}
		else if (parentWindow._tab == layoutFriends.TabType.Search)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format(Localization.Get("ctrlFriends_Item4"), _fData.FriendNickName), Localization.Get("common0"), Localization.Get("common1"), NetSend_FriendSend, ClickAllow, Localization.Get("common10"), SSL.eNpcPopupT.NpcPopup_Jena, isClose: false));
		}
	}

	public void NetSend_FriendAccept()
	{
		sslProcess.I.Sound.Play_Sound(108);
		// Accepting and sending are blocked when either side is already at MaxFriends. The check
		// shows its own notice.
		if (!IsImpossibleFriendAdd(_frData.FromCheckCount))
		{
			// Accept and deny look up the request message by sender GID and send its Idx, not the
			// GID.
			DB_FriendMessage.Row messageFromMID = DB_FriendMessage.I.GetMessageFromMID(_frData.FromGID);
			RM.AcceptFriend(messageFromMID.Idx).RequestSuccess(delegate
			{
				RM.GetFriendList().RequestSuccess(delegate
				{
					RM.GetHelperList().RequestSuccess(delegate
					{
						StartCoroutine(parentWindow.UpdateList(Initial: true));
						ClickAllow();
					});
				});
			});
		}
	}

	private bool IsImpossibleFriendAdd(int otherFriendCount)
	{
		if (DB_Friend.I.Count >= DB_App.I.MaxFriends)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("PE0853"), DB_App.I.MaxFriends.Value), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena));
			return true;
		}
		// The other player's count comes from FromCheckCount or FriendCheckCount and is compared
		// with the same MaxFriends limit.
		if (otherFriendCount >= DB_App.I.MaxFriends)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0854"), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena));
			return true;
		}
		return false;
	}

	public void NetSend_FriendSend()
	{
		sslProcess.I.Sound.Play_Sound(108);
		if (!IsImpossibleFriendAdd(_fData.FriendCheckCount))
		{
			RM.AskFriend(_fData.SearchFriendGID).RequestSuccess(delegate
			{
				parentWindow.FriendSearchRefresh(_fData.SearchFriendGID);
				ClickAllow();
			});
		}
	}

	public void MsgClickDelete()
	{
		sslProcess.I.Sound.Play_Sound(100);
		if (parentWindow._tab == layoutFriends.TabType.List)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format(Localization.Get("ctrlFriends_Item5"), _fData.FriendNickName), Localization.Get("ctrlFriends_Item11"), Localization.Get("common1"), NetSend_FriendDelete, ClickAllow, Localization.Get("common12"), SSL.eNpcPopupT.NpcPopup_Jena, isClose: false));
		}
		else if (parentWindow._tab == layoutFriends.TabType.Add)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format(Localization.Get("ctrlFriends_Item6"), _frData.FromNickName), Localization.Get("ctrlFriends_Item12"), Localization.Get("common1"), NetSend_FriendDeny, ClickAllow, Localization.Get("common14"), SSL.eNpcPopupT.NpcPopup_Jena, isClose: false));
		}
	}

	public void NetSend_FriendDelete()
	{
		// A friend can be removed only once HelperTime has passed. Otherwise a notice is shown and
		// nothing is sent.
		if (_fData.HelperTime < DB_Result.I.ServerTime)
		{
			sslProcess.I.Sound.Play_Sound(101);
			RM.DeleteFriend(_fData.FriendGID).RequestSuccess(delegate
			{
				StartCoroutine(parentWindow.UpdateList(Initial: true));
				ClickAllow();
			});
		}
		else
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlFriends_Item13"), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena));
		}
	}

	public void NetSend_FriendDeny()
	{
		sslProcess.I.Sound.Play_Sound(101);
		DB_FriendMessage.Row messageFromMID = DB_FriendMessage.I.GetMessageFromMID(_frData.FromGID);
		RM.CancelFriend(messageFromMID.Idx).RequestSuccess(delegate
		{
			StartCoroutine(parentWindow.UpdateList(Initial: true));
			ClickAllow();
		});
	}

	public void MsgClickReward1()
	{
		sslProcess.I.Sound.Play_Sound(302);
		RM.GetHelperReward(_fData.FriendGID).RequestSuccess(delegate
		{
			StartCoroutine(parentWindow.UpdateList(Initial: true));
			ClickAllow();
		});
	}

	/// <summary>
	/// Only plays a sound; this button sends no request.
	/// </summary>
	public void MsgClickReward2()
	{
		sslProcess.I.Sound.Play_Sound(302);
	}

	/// <summary>
	/// Restores input after each dialog or request completes; success callbacks and dialog cancel
	/// paths call it.
	/// </summary>
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(click: true, sslInputManager.KEY_EVENT);
	}
}
