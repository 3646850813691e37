/*
 * Fills a friend profile dialog from a FriendDetailData and handles its buttons. Setting writes
 * all the text labels at once and starts SetTextureDataAsync alongside them. That coroutine stores
 * the data in _data and loads the leader, elemental and artifact card images, plus the friend
 * deck's card bundles. The deck info, friend request and message handlers all read _data, so
 * Setting must run before those buttons are used. Sending a message opens a message window whose
 * ID is kept in MessageWindowID; MsgSend_DialogResult then validates the input, looks the
 * recipient up on the server and mails them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Dorvaria.Japan;

public class unitDFriendInfo : sslDialogUnit
{
	[SerializeField]
	UILabel input_Cost;
	[SerializeField]
	UILabel input_Friend;
	[SerializeField]
	UILabel input_Ki;
	[SerializeField]
	UILabel input_LastJoin;
	[SerializeField]
	UILabel input_Lv;
	[SerializeField]
	UILabel input_NickName;
	[SerializeField]
	UILabel input_Family;

	/// <summary>
	/// Stat labels for the friend's deck; each one except input_SR has a matching Buff label that
	/// SetLabelBuffInfo fills.
	/// </summary>
	[SerializeField]
	UILabel input_Atk;			
	[SerializeField]
	UILabel input_AtkBuff;		
	[SerializeField]
	UILabel input_Cri;		
	[SerializeField]
	UILabel input_CriBuff;		
	[SerializeField]
	UILabel input_Def;		
	[SerializeField]
	UILabel input_DefBuff;		
	[SerializeField]
	UILabel input_Hp;		
	[SerializeField]
	UILabel input_HpBuff;		
	[SerializeField]
	UILabel input_Resi;		
	[SerializeField]
	UILabel input_ResiBuff;		
	[SerializeField]
	UILabel input_SR;		

	[SerializeField]
	UILabel static_Res;

	[SerializeField]
	UIProgressBar layerExpBar;
	[SerializeField]
	UILabel input_NextExp;
	
	[SerializeField]
	UILabel input_Title; 

	[SerializeField]
	UILabel input_ArtiBuff;
	[SerializeField]
	UILabel input_ArtiName;
	[SerializeField]
	UILabel input_EleBuff;
	[SerializeField]
	UILabel input_EleName;
	[SerializeField]
	UILabel input_Introduce;


	[SerializeField]
	UITexture texArtifact;
	[SerializeField]
	UITexture texElemental;
	[SerializeField]
	UITexture texLeaderCard;

	/// <summary>
	/// Set at the start of SetTextureDataAsync; read by the deck info, friend request and message
	/// handlers.
	/// </summary>
	FriendDetailData _data;

	/// <summary>
	/// These title labels and buttons are not serialized; Awake finds them by path.
	/// </summary>
	private UILabel		lblEng;
	private UILabel		lblTitle;

	private GameObject	goFriendAdd;
	private GameObject	goMsgSend;

	public unitDFriendInfo()
	{

	}
	public override void GotoTop()
	{
		base.GotoTop();
	}

	/// <summary>
	/// Registers MsgClickBack for the Android back button after base initialization; Shutdown
	/// removes it again before base shutdown runs.
	/// </summary>
	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());
		AndroidManager.I.SetBackButtonAction(new Action(MsgClickBack));

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
	}


	protected override void Awake()
	{
		base.Awake();

		// Only the artifact, elemental, introduction and texture references are checked here; a
		// missing one is logged, and Awake carries on.
		if (input_ArtiBuff != null
			&& input_ArtiName != null
			&& input_EleBuff != null
			&& input_EleName != null
			&& input_Introduce != null
			&& texArtifact != null
			&& texElemental != null
			&& texLeaderCard != null)
		{
			//GOOD
		}
		else
		{
			Debug.LogError("unitDFriendInfo in not Valid");
		}

		Transform objRoot = transform;

		// The paths are relative to this dialog's transform, and each result is used without a
		// null check, so the child hierarchy must match them.
		lblEng			= objRoot.FindChild(("dlg_Root/AnchorLeft/layerTitle/lblEng")).GetComponent<UILabel>();
		lblTitle		= objRoot.FindChild(("dlg_Root/AnchorLeft/layerTitle/lblTitle")).GetComponent<UILabel>();

		goFriendAdd		= objRoot.FindChild(("dlg_Root/AnchorCenter/FriendAdd")).gameObject;
		goMsgSend		= objRoot.FindChild(("dlg_Root/AnchorCenter/MsgSend")).gameObject;
	}


	/// <summary>
	/// Blanks the title labels and shows both the add-friend and send-message objects; it relies on
	/// the references that Awake found.
	/// </summary>
	public void OnRankingInfo()
	{
		lblEng.text		= string.Empty;
		lblTitle.text	= string.Empty;

		goFriendAdd.SetActive(true);
		goMsgSend.SetActive(true);
	}


	/// <summary>
	/// Loads the image bundles one after another; each yield waits for LoadBundle to finish before
	/// the asset is read from the bundle. An elemental or artifact ID of 0 skips that slot, and a
	/// card ID missing from CT_CardInfos leaves its texture unchanged.
	/// </summary>
	IEnumerator SetTextureDataAsync(FriendDetailData data)
	{
		_data = data;

		CT_CardInfos.Row row = null;

		row = CT_CardInfos.I[data.LeaderCardID];
		if (row != null)
		{
			yield return base.StartCoroutine(LoadBundle(SSL.ePathT.CardPng, row.EncounterImage, true));
			Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, row.EncounterImage, true);
			if (mat != null)
			{
				texLeaderCard.material = mat;
				texLeaderCard.mainTexture = mat.mainTexture;
			}
		}

		if (data.ElementalID != 0)
		{
			row = CT_CardInfos.I[data.ElementalID];
			if (row != null)
			{
				yield return base.StartCoroutine(LoadBundle(SSL.ePathT.CardPng, row.EncounterImage, true));
				Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, row.EncounterImage, true);
				if (mat != null)
				{
					texElemental.material = mat;
					texElemental.mainTexture = mat.mainTexture;
				}
			}
		}

		if (data.ArtefactID != 0)
		{
			row = CT_CardInfos.I[data.ArtefactID];
			if (row != null)
			{
				yield return base.StartCoroutine(LoadBundle(SSL.ePathT.CardPng, row.EncounterImage, true));
				Material mat = null;
				mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, row.EncounterImage, true);
				if (mat != null)
				{
					texArtifact.material = mat;
					texArtifact.mainTexture = mat.mainTexture;
				}
			}
		}

		// The deck cards' NormalImage bundles are loaded here without being assigned to any
		// texture.
		foreach (InventoryData invenData in data.Deck_Friend.Values)
		{
			row = CT_CardInfos.I[invenData.CardID];
			if (row != null)
			{
				yield return base.StartCoroutine(LoadBundle(SSL.ePathT.CardPng, row.NormalImage, true));
			}
		}

		yield return null;
	}

	public IEnumerator Setting(FriendDetailData data)
	{
		// Started without a yield, so the labels below are filled right away and the textures
		// arrive later. _data is assigned before the coroutine's first yield, so it is already set
		// when this call returns.
		base.StartCoroutine(SetTextureDataAsync(data));

		CT_HouseInfos.Row searchHouseRow = CT_HouseInfos.I[data.HouseID];
		if (searchHouseRow != null)
		{
			input_Family.text = searchHouseRow.Name;
		}

		input_Lv.text = string.Format(
			Localization.Get("ctrlDailyDungeon_Item4"), data.Lv);

		input_NickName.text = data.NickName;

		DateTime lastLoginDate = data.UpdateTime;
		input_LastJoin.text = lastLoginDate.ToString("yyyy.MM.dd");

		// Ki is shown against the level's TotalKi: Ki 40 at a level with TotalKi 100 gives
		// "40/100". A level not in the table leaves the label unchanged.
		CT_CharExpInfos.Row charRow = CT_CharExpInfos.I[data.Lv];
		if (charRow != null)
		{
			input_Ki.text = string.Format("{0}/{1}", data.Ki, charRow.TotalKi);
		}

		input_Friend.text = string.Format(
			"{0}/{1}", data.FriendCount, data.FriendMaxCount);

		Table.PlayerInfos.Record balance = DB_Balance.GetPlayerInfo();
		UIProgressBar expProgress = layerExpBar.GetComponent<UIProgressBar>();

		// Below the max level from the balance data (MLL), the bar shows progress within the
		// current level. For example, Exp 1500 with TotalExp 1000 and NextExp 2000 gives a value
		// of 0.25 and the text "500/2000". At or above MLL the bar is full and a fixed localized
		// text replaces the numbers.
		if (expProgress != null && (data.Lv < balance.MLL))
		{
			CT_CharExpInfos.Row expRow = CT_CharExpInfos.I[data.Lv];
			if (expRow != null)
			{
				expProgress.value = (data.Exp - (float)expRow.TotalExp) / ((float)expRow.NextExp);
				input_NextExp.text = string.Format("{0}/{1}", data.Exp - (float)expRow.TotalExp, (float)expRow.NextExp);
			}
		}
		else
		{
			expProgress.value = 1.0f;
			input_NextExp.text = Localization.Get("ctrlTrophy_Item000");
		}

		input_Introduce.text = data.Introduction;

		// A title ID not in the table falls back to a localized default text.
		CT_TitleInfos.Row titleInfoR = CT_TitleInfos.I[data.TitleID];
		if (titleInfoR != null)
		{
			input_Title.text = string.Format("{0}", titleInfoR.Name);
		}
		else
		{
			input_Title.text = Localization.Get("unitDFriendInfo0");
		}


		// DeckUtil fills the displayed totals and buff rates from the friend data. Rates are
		// fractions, so a _CR of 0.125 shows as "12.50%".
		DeckUtil.DeckStat deckStat = new DeckUtil.DeckStat();
		DeckUtil.GetDeckStats(ref deckStat, data);

		// Cost is summed over the friend deck, skipping null entries. N0 adds group separators, so
		// 12345 shows as "12,345" under an English culture.
		int FriendCost = 0;
		foreach (InventoryData invenData in data.Deck_Friend.Values)
		{
			if (invenData != null)
			{
				FriendCost += invenData.GetCost;
			}
		}
		input_Cost.text = string.Format("{0:N0}", FriendCost);

		input_Hp.text = string.Format("{0:N0}", deckStat._HP);
		input_Atk.text = string.Format("{0:N0}", deckStat._ATK);
		input_Def.text = string.Format("{0:N0}", deckStat._DEF);
		input_Cri.text = string.Format("{0:F2}%", deckStat._CR * 100.0f);
		input_SR.text = string.Format("{0:F2}%", deckStat._SR * 100.0f);
		input_Resi.text = string.Format("{0:F2}%", deckStat._EVA * 100.0f);
		SetLabelBuffInfo(input_HpBuff, deckStat._incHpRate);
		SetLabelBuffInfo(input_AtkBuff, deckStat._incAtkRate);
		// The defense buff is passed with isInt, so it ends up as a whole number rather than a
		// percentage.
		SetLabelBuffInfo(input_DefBuff, deckStat._incDefValue, true);
		SetLabelBuffInfo(input_CriBuff, deckStat._incCrRate);
		SetLabelBuffInfo(input_ResiBuff, deckStat._incEvaRate);

		#region Elemental
		// The elemental's general skill group resolves to one skill list row, and that row's
		// SkillID selects the elemental skill whose RateDescription is shown. With no elemental
		// card, both labels are blanked.
		CT_CardInfos.Row eleInfo = CT_CardInfos.I[data.ElementalID];
		if(eleInfo != null)
		{
			input_EleName.text = eleInfo.Name;

			int GeneralSkillID = eleInfo.GeneralSkillID;
			CT_SkillListInfos.Row skill = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", GeneralSkillID);
			int skillID = skill.SkillID;

			CT_ElementalSkillInfos.Row skillData = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", skillID);
			if(skillData != null)
			{
				input_EleBuff.text = skillData.RateDescription;
			}
		}
		else
		{
			input_EleName.text = string.Empty;
			input_EleBuff.text = string.Empty; 
		}
		#endregion


		#region Artifact
		CT_CardInfos.Row artiCardInfo = CT_CardInfos.I[data.ArtefactID];
		List<CT_SkillListInfos.Row> skillLIstInfos = null;
		CT_ArtifactSkillInfos.Row artiInfosRList = null;
		string artiDesc = string.Empty;

		// The artifact's skill group can hold several skills; their descriptions are joined with
		// commas in list order, so two skills give "A,B".
		if (artiCardInfo != null)
		{
			input_ArtiName.text = artiCardInfo.Name;

			int GeneralSkillID = artiCardInfo.GeneralSkillID;
			skillLIstInfos = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", GeneralSkillID);
			if (skillLIstInfos != null)
			{
				for (int i = 0; i < skillLIstInfos.Count; i++)
				{
					artiInfosRList = CT_ArtifactSkillInfos.I.Find<CT_ArtifactSkillInfos.Row>("ArtifactSkillID", skillLIstInfos[i].SkillID);
					if (i == 0)
					{
						artiDesc = artiInfosRList.Description;
					}
					else
					{
						artiDesc = artiDesc + "," + artiInfosRList.Description;
					}
				}
				input_ArtiBuff.text = artiDesc;
			}
			else
			{
				xDebug.LogError("skillLIstInfos is Null");
			}
		}
		else
		{
			input_ArtiName.text = string.Empty; 
			input_ArtiBuff.text = string.Empty; 
		}
		#endregion

		yield return null;
	}

	#region Partial
	/// <summary>
	/// A nonzero value shows as a percentage with one decimal, so 0.05 becomes "▲5.0%"; zero hides
	/// the label instead. With isInt the text is then overwritten with the raw value, so 30 shows
	/// as "▲30".
	/// </summary>
	private void SetLabelBuffInfo(UILabel label, float buffValue, bool isInt = false)
	{
		if (buffValue != 0)
		{
			label.text = string.Format("▲{0:F1}%", buffValue * 100.0f);
		}
		else
		{
			label.gameObject.SetActive(false);
		}

		if (isInt)
		{
			label.text = string.Format("▲{0:N0}", buffValue);
		}
	}
	#endregion

	#region Message
	/// <summary>
	/// Back handler: plays the cancel sound and re-enables key-event clicks before hiding.
	/// </summary>
	public void MsgClickBack()
	{
		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.UICancel);

		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		Hide();
	}

	public void MsgClickDeckInfo()
	{
		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.UIConfirm);

		base.StartCoroutine(FriendDeckInfo());
	}

	/// <summary>
	/// Locks the dialog layer with a data loading view and waits for the deck info dialog to open.
	/// It then treats the most recently shown dialog ID as that dialog, hands it _data, and
	/// unlocks.
	/// </summary>
	IEnumerator FriendDeckInfo()
	{
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data));

		yield return base.StartCoroutine(
		sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.FriendDeckInfo));

		Guid dialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDFriendDeckInfo deckInfoDialog = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDFriendDeckInfo;
		if (deckInfoDialog != null)
		{
			base.StartCoroutine(deckInfoDialog.SetFriendDeckInfo(_data));
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
	}

	public void MsgClickFriendAdd()
	{
		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.UIConfirm);
		// The confirm text embeds the friend's nickname; NetSend_FriendSend and SetClickAllowAll
		// are passed as the dialog's two callbacks.
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
			string.Format(Localization.Get("ctrlDungeon_FriendAddEvent0"), _data.NickName),
			Localization.Get("common0"), Localization.Get("common1"), 
			new Action(NetSend_FriendSend), 
			new Action(sslProcess.I.GetInput.SetClickAllowAll),
			Localization.Get("common10"),SSL.eNpcPopupT.NpcPopup_Jena,false));
	}

	public void NetSend_FriendSend()
	{
		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.FriendRequest);

		// When the friend request succeeds, this dialog's GameObject is deactivated directly
		// rather than through Hide.
		RM.AskFriend(_data.FriendGID).RequestSuccess((rm) =>
		{
			base.gameObject.SetActive(false);
		});
	}

	public void MsgSend_Click()
	{
		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.UIConfirm);
		MsgSend_Open(string.Empty);
	}

	/// <summary>
	/// The given name prefills the window, and ShowReturn passes the new window's ID to
	/// SetDialog_MessageWindow.
	/// </summary>
	public void MsgSend_Open(string name)
	{
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ShowReturn<string>(
			SSL.eDialogInst.MessageWindow,
			(delegate(Guid id, string _name) { SetDialog_MessageWindow(id, _name); }),
			name));
	}
	protected void SetDialog_MessageWindow(Guid id, string name)
	{
		MessageWindowID = id;

		unitDMessageWindow dialog = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDMessageWindow;
		if (dialog != null)
		{
			// Passes this GameObject and the name of MsgSend_DialogResult, so this string must
			// stay in step with that method's name.
			dialog.Setting(gameObject, "MsgSend_DialogResult", name);
		}
	}

	Guid MessageWindowID = Guid.Empty;
	/// <summary>
	/// Checks run in order: empty recipient, empty text, then text of 5 characters or fewer. For
	/// example, "hello" is rejected and six characters pass. Each of these failures shows a notice
	/// whose callback re-enables clicks.
	/// </summary>
	public void MsgSend_DialogResult(unitDMessageWindow dialogWindow)
	{
		if (dialogWindow != null)
		{
			string sendName = dialogWindow.inputName.value;
			string sendText = dialogWindow.inputDesc.value;

			// 예외처리
			if (string.IsNullOrEmpty(sendName))
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				   Localization.Get("layoutMessenger2"), //너무 짧은 이름입니다.
				   Localization.Get("common0"), //안내
				   new Action(ClickAllow),
				   Localization.Get("PE0451"),
				   SSL.eNpcPopupT.NpcPopup_Madam
				   ));
			}
			else if (string.IsNullOrEmpty(sendText))
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
					Localization.Get("layoutMessenger3"), //내용을 입력해라
					Localization.Get("common0"), //안내
					new Action(ClickAllow),
					Localization.Get("PE0451"), 
					SSL.eNpcPopupT.NpcPopup_Madam
					));
			}
			else if (sendText.Length <= 5)
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
					Localization.Get("layoutMessenger4"), //내용이 너무 짧다!
					Localization.Get("common0"), //안내
					new Action(ClickAllow),
					Localization.Get("PE0451"),
					SSL.eNpcPopupT.NpcPopup_Madam
					));
			}
			else
			{
				// The server lookup by nickname fills DB_User, which is then queried locally. An
				// unknown name or the player's own nickname stops the send with a notice that has
				// no callback.
				RM.GetUser(0, sendName).RequestSuccess((rm1) =>
				{
					var data = DB_User.I.GetUser(sendName);

					if (data == null)
					{
						base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
							string.Format(Localization.Get("layoutMessenger8"), sendName), //이런  검색결과가 없는 데요.
							Localization.Get("common0"), //안내
							null, 
							Localization.Get("PE0580"),
							SSL.eNpcPopupT.NpcPopup_Madam
							));
					}
					else if (sendName == DB_User.O.NickName)
					{
						base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
							Localization.Get("layoutMessenger9"), //검색결과가 없는데요.
							Localization.Get("common0"), //안내
							null,
							Localization.Get("PE0580"),
							SSL.eNpcPopupT.NpcPopup_Madam
							));
					}
					else
					{
						// Once the mail is sent, the window found through MessageWindowID is
						// destroyed, and then the send sound and a confirmation notice follow.
						RM.SendUserMail(data.MID, sendText).RequestSuccess((rm2) =>
						{
							unitDMessageWindow dialog = sslProcess.I.Layer.GetDialogAgent().Find(MessageWindowID) as unitDMessageWindow;
							if (dialog != null)
							{
								dialog.windowDestroy();
							}

							sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.MessageSend);
							base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
								Localization.Get("layoutMessenger5"), //서신을 전달했어요.
								Localization.Get("common0"), //안내
								new Action(ClickAllow),
								Localization.Get("PE0580"),
								SSL.eNpcPopupT.NpcPopup_Madam
								));
						});
					}
				});
			}
		}
	}
	#endregion

	/// <summary>
	/// Re-enables key-event clicks; this is the callback for the validation and confirmation
	/// notices.
	/// </summary>
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
}
