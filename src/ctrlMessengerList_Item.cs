/*
 * Drives one row of the messenger list: it fills sender, thumbnail, summary, send date and
 * remaining lifetime from a MessageData, and in the expanded state builds a reward grid from the
 * message's rewards. Awake checks the serialized widgets and sets isValid, which MessengerSetting
 * requires. MessengerSetting stores the owning layoutMessengerList and the message, which the
 * click handlers then use. Clicks send RM requests whose success callbacks read the local mail
 * tables, ask the parent window to expand, collapse or recheck its list, and open notice dialogs.
 * Claiming rewards records before and after levels on the parent window for its RewardAfterCheck
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class ctrlMessengerList_Item : sslControlUnit
{
	#region UI widget datas.

	[SerializeField]	[Tooltip("サムネィル")]		UITexture			inputThumbnail;
	[SerializeField]	[Tooltip("差出人")]			UILabel				lblSender;
	[SerializeField]	[Tooltip("概要")]			UILabel				lblSummary;
	[SerializeField]	[Tooltip("拡張テキスト")]	UILabel				lblExtend;
	[SerializeField]	[Tooltip("送信日時")]		UILabel				input_Date;
	[SerializeField]	[Tooltip("期限残り時間")]	UILabel				input_RemainTime;
	[SerializeField]	[Tooltip("Lv")]				UILabel				input_lv;
	[SerializeField]	[Tooltip("ジャンル")]		UILabel				input_systemType;
	[SerializeField]	[Tooltip("未読レイヤー")]	GameObject			layerNew;
	[SerializeField]	[Tooltip("Lvレイヤー")]		GameObject			layerLv;
	
	[SerializeField]	[Tooltip("概要背景")]		GameObject			Summary;

	[SerializeField]	[Tooltip("詳細背景に持ってる子供のオブジェクト")]
														GameObject			Extend;

	/// <summary>
	/// Its first onClick entry is re-pointed to MsgRewardClick in MessengerSetting, so the button
	/// needs at least one onClick entry.
	/// </summary>
	[SerializeField]	[Tooltip("受取ボタン")]		UIButtonManaged		btnReward;
	[SerializeField]	[Tooltip("報酬レイアウト")]	GameObject			rootReward;
	[SerializeField]	[Tooltip("コンテンツ背景")]	UISprite			bg_Contents;
	/// <summary>
	/// Shown when the message has no rewards and hidden when it has some.
	/// </summary>
	[SerializeField]	[Tooltip("削除ボタン")]		GameObject			btn_delete;

	#endregion
	/// <summary>
	/// Resource prefab name for the reward grid; it must be non-empty for Awake to set isValid.
	/// </summary>
	[SerializeField]	[Tooltip("報酬グリッドファイル名")]
	string prefRewardGridName = string.Empty;

	/// <summary>
	/// Created lazily by the first MessengerSetting and reused for later messages; destroyed in
	/// Release.
	/// </summary>
	ctrlRewardGrid rewardGrid;

	/// <summary>
	/// Set in MessengerSetting; most click handlers dereference it directly, so they assume
	/// MessengerSetting has already run.
	/// </summary>
	layoutMessengerList parentWindow;
	MessageData msgData;

	/// <summary>
	/// True only after Awake found every checked widget assigned; while false, MessengerSetting
	/// does nothing.
	/// </summary>
	bool isValid = false;
	/// <summary>
	/// Number of Card-type rewards in the current message, counted by MessengerSetting and compared
	/// against card capacity in MsgRewardClick.
	/// </summary>
	int cardRewardCount;


	///// =============================================== <summary>
	///// Restore 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Restore //// +++++++++++++++++++++++++++++++++++++++++++++++ //


	///// =============================================== <summary>
	///// Release 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Release()
	{
		// Without a grid there is nothing extra to release, and only the base release runs.
		if(rewardGrid != null)
		{
			// Extend is switched on first so the grid's hierarchy is active while its Release
			// coroutine runs; Extend is left active afterwards.
			Extend.gameObject.SetActive(true);
			yield return StartCoroutine(rewardGrid.Release());
			// Destroys the ctrlRewardGrid component, with the second argument permitting asset
			// destruction; clearing the field lets a later MessengerSetting build a fresh grid.
			DestroyImmediate(rewardGrid, true);
			rewardGrid = null;
		}
		yield return StartCoroutine(base.Release());
	}
    ////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Release //// +++++++++++++++++++++++++++++++++++++++++++++ //
	
	///// =============================================== <summary>
	///// Awake 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	protected override void Awake()
	{
		base.Awake();

		// Serialize値のセットアップ状況に問題がないかチェック。
		if(	inputThumbnail	  != null
		&&	lblSender		  != null
		&&	lblSummary		  != null
		&&	lblExtend		  != null
		&&	input_Date		  != null
		&&	input_RemainTime  != null
		&&	input_lv		  != null
		&&	input_systemType  != null
		&&	layerNew		  != null
		&&	layerLv			  != null
		&&	Summary			  != null
		&&	Extend			  != null
		&&	btnReward		  != null
		&&	!string.IsNullOrEmpty(prefRewardGridName)
		&&	rootReward	!= null
		&&	bg_Contents	!= null
		)
		{
			// Labels are cleared and the unread marker hidden only when validation passes.
			isValid	= true;
			// ラベルをクリア.
			lblSender.text			= string.Empty;
			lblSummary.text			= string.Empty;
			lblExtend.text			= string.Empty;
			input_Date.text			= string.Empty;
			input_RemainTime.text	= string.Empty;
			input_lv.text			= string.Empty;
			input_systemType.text	= string.Empty;
			layerNew.SetActive(false);
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Awake //// +++++++++++++++++++++++++++++++++++++++++++++ //

	#region Public関数

	///// =============================================== <summary>
	///// MessengerSetting 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator MessengerSetting(layoutMessengerList window, MessageData data, bool extend = false)
	{
		// An unvalidated row is left untouched.
		if(!isValid)
		{
			yield break;
		}

		// Built on first use under rootReward from the named resource prefab; later calls reuse
		// the same grid.
		if(rewardGrid == null)
		{
			GameObject prefRewardGrid	= sslProcess.I.Resources.GetResPrefabControl(prefRewardGridName);
			GameObject RG				= NGUITools.AddChild(rootReward, prefRewardGrid);
			if(RG != null)
			{
				rewardGrid	= RG.GetComponent<ctrlRewardGrid>();
			}
		}

		// Exactly one of the collapsed summary and the expanded body is active, chosen by extend.
		Summary.SetActive(extend == false);
		Extend.SetActive(extend == true);

		// The row can be reused for another message, so old reward items are removed before any
		// new ones are added below.
		rewardGrid.ItemClear();

		parentWindow	= window;
		msgData			= data;
		
		// Sprite on the button's tween target; it is resized to its pixel size after the normal
		// sprite changes.
		UISprite sprIcon	= btnReward.tweenTarget.GetComponent<UISprite>();
		// A FromGID of 1000 takes this branch, which shows a genre label and a thumbnail picked by
		// MessageSubType and hides the level layer. Any other sender shows the leader card's
		// thumbnail and level instead.
		if(data.FromGID == 1000L)
		{
			input_systemType.gameObject.SetActive(true);
			layerLv.SetActive(false);

			string			thumbnail	= string.Empty;
			string			systemType	= string.Empty;
			Color			typeColor	= new Color();
			// Subtypes fall into three groups: Khali_* map to Thumbnail_Battle in red, Marie_* to
			// Thumbnail_Quest in yellow, and Tina_* to Thumbnail_System in blue. Tina_GM,
			// Tina_Check and Tina_CouponReward show the literal text GM. An unlisted subtype
			// leaves thumbnail empty and typeColor at new Color(), which is all zeros, so the
			// label is empty and transparent.
			switch(data.MessageSubType)
			{
			case SSL.MessageSubType.Khali_Battle:
				{
					thumbnail	= "Thumbnail_Battle";
					typeColor	= Color.red;
					systemType	= Localization.Get("ctrlMessengerList_Item0");
					break;
				}
			case SSL.MessageSubType.Khali_Raid:
				{
					thumbnail	= "Thumbnail_Battle";
					typeColor	= Color.red;
					systemType	= Localization.Get("ctrlMessengerList_Item1");
					break;
				}
			case SSL.MessageSubType.Khali_OutPost:
				{
					thumbnail	= "Thumbnail_Battle";
					typeColor	= Color.red;
					systemType	= Localization.Get("PE0968");
					break;
				}
			case SSL.MessageSubType.Marie_Quest:
				{
					thumbnail	= "Thumbnail_Quest";
					typeColor	= Color.yellow;
					systemType	= Localization.Get("ctrlMessengerList_Item2");
					break;
				}
			case SSL.MessageSubType.Marie_Collection:
				{
					thumbnail	= "Thumbnail_Quest";
					typeColor	= Color.yellow;
					systemType	= Localization.Get("ctrlMessengerList_Item3");
					break;
				}
			case SSL.MessageSubType.Marie_Achivement:
				{
					thumbnail	= "Thumbnail_Quest";
					typeColor	= Color.yellow;
					systemType	= Localization.Get("ctrlMessengerList_Item4");
					break;
				}
			case SSL.MessageSubType.Tina_GM:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= "GM";
					break;
				}
			case SSL.MessageSubType.Tina_Reward:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= Localization.Get("ctrlMessengerList_Item5");
					break;
				}
			case SSL.MessageSubType.Tina_Check:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= "GM";
					break;
				}
			case SSL.MessageSubType.Tina_CollectCoin:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= Localization.Get("ctrlMessengerList_Item6");
					break;
				}
			case SSL.MessageSubType.Tina_CouponReward:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= "GM";
					break;
				}
			case SSL.MessageSubType.Tina_LevelupReward:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= Localization.Get("ctrlMessengerList_Item7");
					break;
				}
			case SSL.MessageSubType.Tina_LoginReward:
				{
					thumbnail	= "Thumbnail_System";
					typeColor	= Color.blue;
					systemType	= Localization.Get("ctrlMessengerList_Item8");
					break;
				}
			}
			input_systemType.text	= systemType;
			input_systemType.color	= typeColor;

			// コレクションサムネイル情報.
			if(!string.IsNullOrEmpty(thumbnail))
			{
				// Sender text is only set inside this block, so with no thumbnail lblSender keeps
				// whatever it held before.
				yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, thumbnail));
				Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, thumbnail);
				if(mat != null)
				{
					inputThumbnail.material		= mat;
					inputThumbnail.mainTexture	= mat.mainTexture;
				}
				lblSender.text		= data.Subject;
			}
			// With rewards the delete button is hidden. Without rewards the button stays visible
			// but its collider is disabled, so it cannot be clicked, and the delete button
			// appears.
			if(data.RewardCount != 0)
			{
				btnReward.normalSprite		= "Receive";
				btn_delete.SetActive(false);
			}
			else
			{
				btn_delete.SetActive(true);
				btnReward.normalSprite		= "Receive";
				BoxCollider collider		= btnReward.GetComponent<BoxCollider>();
				if(collider != null)
				{
					collider.enabled	= false;
				}
			}
			// Set whether or not the message has rewards in this branch.
			btnReward.onClick[0].methodName = "MsgRewardClick";
			if(sprIcon != null)
			{
				sprIcon.MakePixelPerfect();
			}
		}
		else
		{
			layerLv.SetActive(true);
			input_systemType.gameObject.SetActive(false);
			// ユーザーサムネイル情報.
			CT_CardInfos.Row cardinfo = CT_CardInfos.I[data.FromLeaderCardID];
			// If the leader card is not found, thumbnail, level and sender name are not updated.
			if(cardinfo != null)
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail));
				Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail);
				if(mat != null)
				{
					inputThumbnail.material		= mat;
					inputThumbnail.mainTexture	= mat.mainTexture;
				}
				input_lv.text		= string.Format("{0}", data.FromLv);
				lblSender.text		= data.FromNickName;
			}

			if (data.RewardCount != 0)
			{
				btnReward.normalSprite = "Receive";
				btnReward.onClick[0].methodName = "MsgRewardClick";
				if(sprIcon != null)
				{
					sprIcon.MakePixelPerfect();
				}
				btn_delete.SetActive(false);
			}
			else
			{
				// Unlike the GID 1000 branch, a message without rewards hides the receive button
				// entirely.
				btnReward.gameObject.SetActive(false);
				btn_delete.SetActive(true);
			}
		}

		//25文字以上送られてきたら、文章が大きくなるためカット。
		if(data.Content.ToString().Length > 25)
		{
			// The summary keeps the first 25 characters plus "...", so a 30-character message
			// becomes 28 characters, while one of exactly 25 is shown whole. The expanded label
			// below always gets the full text.
			lblSummary.text		= string.Format("{0}...", data.Content.ToString().Substring(0,25));
		}
		else
		{
			lblSummary.text		= data.Content;
		}		
		
		lblExtend.text		= data.Content;//メッセージ内容
		
		// The new-marker is shown for any read state other than READ.
		layerNew.SetActive(data.IsRead != DB_Message.READ.READ);
		// The date format string itself comes from localization.
		input_Date.text		= data.RegDate.ToString(Localization.Get("ctrlMessengerList_Item12"));		// 送信日時.
		// Remaining lifetime is RegDate plus SAVE_MSG_7DAY days, minus the server time held in
		// DB_Result.
		TimeSpan expirationDate		= (data.RegDate.AddDays(SSL.Message.CONST.SAVE_MSG_7DAY) - DB_Result.I.ServerTime);	// 期限残り時間.
		// The largest unit with at least one whole unit is shown, using that component only. For
		// example, 2 days 5 hours shows 2 days, 3 hours 20 minutes shows 3 hours, and 40 seconds
		// shows 40. After expiry the span is negative, every test fails, and the seconds branch
		// shows the negative seconds component.
		if(expirationDate.TotalDays >= 1.0f)
		{
			input_RemainTime.text	= string.Format(Localization.Get("ctrlMessengerList_Item13"), expirationDate.Days);
		}
		else if(expirationDate.TotalHours >= 1.0f)
		{
			input_RemainTime.text	= string.Format(Localization.Get("ctrlMessengerList_Item14"), expirationDate.Hours);
		}
		else if(expirationDate.TotalMinutes >= 1.0f)
		{
			input_RemainTime.text	= string.Format(Localization.Get("ctrlMessengerList_Item15"), expirationDate.Minutes);
		}
		else
		{
			input_RemainTime.text	= string.Format(Localization.Get("ctrlMessengerList_Item16"), expirationDate.Seconds);
		}

		// Reset on each call; every Card reward is counted whether or not the row is expanded, but
		// grid items are only added when extend is true.
		cardRewardCount = 0;
		foreach(KeyValuePair<int, MessageRewardData> item in data.rewardList)
		{
			MessageRewardData rData = item.Value;

			Table.Enumerations.RewardType rewardType = rData.m_RewardType;
			if(rewardType == Table.Enumerations.RewardType.Card)
			{
				// カード数カウント
				cardRewardCount++;
			}

			if(extend)
			{
				// Items are added one at a time, each awaited before the next.
				yield return StartCoroutine(rewardGrid.ItemAdd(rData));
			}
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MessengerSetting //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgUserClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgUserClick()
	{
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgUserClick //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgPopupExtendClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgPopupExtendClick()
	{
		// The sound plays even when no parent window is set.
		sslProcess.I.Sound.Play_Sound(208, null, null);
		
		MessageData MailRewardData = null;
		
		if(parentWindow != null)
		{
			// For an unread message the info is fetched first, and the read request is only sent
			// after the info request succeeds.
			if(msgData.IsRead == DB_Message.READ.UNREAD)
			{
				RM.GetMessageInfo(msgData.Idx)
				.RequestSuccess(
				(RM_Base rm)=>
				{
					RM.ReadMessage(msgData.Idx)
					.RequestSuccess(
					(RM_Base rm1)=>
					{
						// The reward mailbox is checked before the user mailbox; if neither holds
						// the index, ItemExtend receives null.
						if(DB_RewardMail.I.ContainsKey(msgData.Idx))
						{
							MailRewardData = DB_RewardMail.I[msgData.Idx].GetMessageData();
						}
						else if(DB_UserMail.I.ContainsKey(msgData.Idx))
						{
							MailRewardData = DB_UserMail.I[msgData.Idx].GetMessageData();
						}
						
						// Only this unread path hides the new-marker.
						layerNew.SetActive(false);
						StartCoroutine(parentWindow.ItemExtend(MailRewardData));
					});
				});
			}
			else
			{
				// An already read message only needs the info request before expanding.
				RM.GetMessageInfo(msgData.Idx)
				.RequestSuccess(
				(RM_Base rm)=>
				{
					if(DB_RewardMail.I.ContainsKey(msgData.Idx))
					{
						MailRewardData = DB_RewardMail.I[msgData.Idx].GetMessageData();
					}
					else if(DB_UserMail.I.ContainsKey(msgData.Idx))
					{
						MailRewardData = DB_UserMail.I[msgData.Idx].GetMessageData();
					}
					
					StartCoroutine(parentWindow.ItemExtend(MailRewardData));
				});
			}
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgPopupExtendClick //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgPopupCollapseClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgPopupCollapseClick()
	{
		sslProcess.I.Sound.Play_Sound(208, null, null);
		
		if(parentWindow != null)
		{
			// Only the parent collapses rows; this row just forwards the click.
			StartCoroutine(parentWindow.ItemCollapse());
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgPopupCollapseClick //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgRewardClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgRewardClick()
	{
		// Blocks claiming when the card rewards would exceed capacity. With MaxCard 100, 98 cards
		// and 3 card rewards, 101 exceeds 100, so no request is sent and a popup opens instead.
		if(DB_Character.O.MaxCard.Value < DB_Character.O.Cards.Count + cardRewardCount)
		{
			// カード上限が超えるので、拡張出来るかチェック
			if(SSLUtil.GetRestSlotExtendItemCount() > 0)
			{
				// The item-use popup opens while slot-extension items remain; otherwise the
				// slot-extension popup opens.
				sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
			}
			else
			{
				sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
			}
		}
		else
		{
			// The level before claiming is stored on the parent so it can be compared with
			// _afterLv after the reward.
			parentWindow._beforeLv			= (int)DB_Character.O.Level.Value;

			// At or above the parent's playerInfoR.MLL the trophy level is tracked instead.
			// _beforeLv becomes the level of the first trophy marked IsTraining in the
			// dictionary's enumeration order, or 0 when none is training or there is no data.
			if(parentWindow._beforeLv >= parentWindow.playerInfoR.MLL)
			{
				// 報酬を受け取った場合にレベルアップしてしまいます.
				parentWindow.isTrophyLevelUp = true;
				Dictionary<int, CharacterRefTrophyData> characterTrophyData = DB_Character.O.TrophyExp.GetCharacterRefTrophyData();
				if(characterTrophyData != null)
				{
					foreach(CharacterRefTrophyData TrophyData in characterTrophyData.Values)
					{
						if(TrophyData.IsTraining)
						{
							parentWindow._beforeLv = TrophyData.Lv;
							break;
						}
						else
						{
							parentWindow._beforeLv = 0;
						}
					}
				}
				else
				{
					parentWindow._beforeLv = 0;
				}
			}
			else
			{
				parentWindow.isTrophyLevelUp = false;
			}
			// Only a successful response continues; it is cast to RM_SetMessage for the handler.
			RM.ReceiptMessageItem(msgData.Idx)
			.RequestSuccess(
			(RM_Base rm)=>
			{
				NetResponse_MessageReward((RM_SetMessage)rm);
			});
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgRewardClick //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// NetResponse_MessageReward 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void NetResponse_MessageReward(RM_SetMessage rm)
	{
		// Mirrors MsgRewardClick: it uses the plain character level when isTrophyLevelUp is false,
		// otherwise the training trophy's level, falling back to _beforeLv when none is found.
		if(!parentWindow.isTrophyLevelUp)
		{
			parentWindow._afterLv		= (int)DB_Character.O.Level.Value;
		}
		else
		{
			Dictionary<int, CharacterRefTrophyData> characterTrophyData = DB_Character.O.TrophyExp.GetCharacterRefTrophyData();
			if(characterTrophyData != null)
			{
				foreach(CharacterRefTrophyData TrophyData in characterTrophyData.Values)
				{
					if(TrophyData.IsTraining)
					{
						parentWindow._afterLv = TrophyData.Lv;
						
						// Reaching the last index of the trophy level table flags a notice; for
						// example, a table of 50 rows flags level 49.
						if(parentWindow._afterLv == (CT_TrophyLevelInfos.I.Count - 1))
						{
							parentWindow.isTrophyMaxLvNotice = true;
						}
						break;
					}
					else
					{
						parentWindow._afterLv = parentWindow._beforeLv;
					}
				}
			}
			else
			{
				parentWindow._afterLv = parentWindow._beforeLv;
			}
		}
		sslProcess.I.Sound.Play_Sound(302, null, null);
		
		// parentWindow.RewardAfterCheck is passed as the dialog's callback, by which time both
		// stored levels are set.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
									Localization.Get("ctrlMessengerList_Item9"),
									Localization.Get("common0"),
									parentWindow.RewardAfterCheck, Localization.Get("PE0588"), SSL.eNpcPopupT.NpcPopup_Madam));
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of NetResponse_MessageReward //// +++++++++++++++++++++++++++++++++++++++++++++ //
	
	///// =============================================== <summary>
	///// MsgDeleteClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgDeleteClick()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		
		// MsgConfirmDeleteMessage is passed as the first callback and ClickAllow as the second, so
		// both dialog outcomes have a handler.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
										Localization.Get("ctrlMessengerList_Item10"),
										Localization.Get("common0"), Localization.Get("common1"),
										MsgConfirmDeleteMessage, ClickAllow, Localization.Get("ctrlMessengerList_Item02"), SSL.eNpcPopupT.NpcPopup_Madam));
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgDeleteClick //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgConfirmDeleteMessage 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgConfirmDeleteMessage()
	{
		// Once the server confirms deletion, the notice dialog, whose callback is DelMsg, and the
		// parent's collapse with true start together.
		RM.DelMessage(msgData.Idx)
		.RequestSuccess(
		(RM_Base rm)=>
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
										Localization.Get("ctrlMessengerList_Item11"),
										Localization.Get("common0"),
										DelMsg, Localization.Get("PE0588"), SSL.eNpcPopupT.NpcPopup_Madam));

			StartCoroutine(parentWindow.ItemCollapse(true));
		});
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgConfirmDeleteMessage //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// MsgLongTermClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void MsgLongTermClick()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);

		// Opens the parent's send dialog addressed to this message's sender nickname.
		parentWindow.MsgSend_Open(msgData.FromNickName);
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgLongTermClick //// +++++++++++++++++++++++++++++++++++++++++++++ //
	
	///// =============================================== <summary>
	///// DelMsg 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void DelMsg()
	{
		// Rechecks the parent's list after deletion, then re-enables clicks.
		parentWindow.CheckListItem();

		ClickAllow();
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of DelMsg //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// ClickAllow 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void ClickAllow()
	{
		// Re-enables click input for sslInputManager.KEY_EVENT; both DelMsg and the second
		// callback of the delete dialog end here.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of ClickAllow //// +++++++++++++++++++++++++++++++++++++++++++++ //

	#endregion /// ======================================= End of Public関数 ========================================= //
}
