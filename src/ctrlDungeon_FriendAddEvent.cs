/*
 * Panel for a friend candidate met during exploration. SetFriendAddEvent must run first, because
 * it stores the DiceEndData that both buttons read. The info button stops auto exploration, loads
 * the candidate's user, character, deck, leader cards and titles in a chain, and then opens the
 * FriendInfo dialog. The add button pauses auto exploration and asks for confirmation. Confirming
 * sends a friend request and hides the panel; cancelling leaves the panel open. Either path
 * re-enables clicks and resumes auto exploration.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System;
using SSL;
using Dorvaria.Japan;

public class ctrlDungeon_FriendAddEvent : sslControlUnit {
	// Friend Info

	public UILabel input_introduce;
	

	public UILabel input_Lv;
	public UILabel input_NickName;


	public UITexture inputTexFriend ;


	DiceEndData _data;

	//------------------------------------------------------------------------------
	// Input Function 
	//------------------------------------------------------------------------------
	public void SetFriendAddEvent(DiceEndData data) {
		_data = data;
		input_introduce.text = data.SearchIntroduction;
		// The localized format string receives the candidate's level as its only argument.
		input_Lv.text = string.Format(Localization.Get("ctrlDungeon_FriendAddEvent1"),data.SearchLv);
		input_NickName.text = data.SearchNickName;
	}


	public void SetFriendCard(Material material)
	{
		if(this.inputTexFriend != null)
		{
			this.inputTexFriend.material = material;
			// The texture is read from the material, so a non-null material is required when the
			// texture widget exists.
			this.inputTexFriend.mainTexture = material.mainTexture;
		}
	}

	public void Enter() {
		sslProcess.I.Sound.Play_Sound(108);
		ControlEnable();
	}

	public void MsgClickFriendInfo(){
		sslProcess.I.Sound.Play_Sound(100);
		// Auto exploration is stopped here, not paused, and nothing in this path resumes it.
		if(AutoExplorationManager.I.TurnOnAuto){
			AutoExplorationManager.I.AutoStop();
		}
		
		// Each request is issued only inside the previous request's success callback, so the
		// dialog opens only after all five have succeeded.
		Dorvaria.Japan.RM.GetUser(this._data.SearchGID).RequestSuccess((Dorvaria.Japan.RM_Base rm0) => {
			Dorvaria.Japan.RM.GetCharacter(this._data.SearchGID).RequestSuccess((Dorvaria.Japan.RM_Base rm1) => {
				Dorvaria.Japan.RM.GetDeckList(this._data.SearchGID).RequestSuccess((Dorvaria.Japan.RM_Base rm2) => {
					// The leader deck loaded by GetDeckList supplies the ten card IDs that the
					// next request fetches.
					Dorvaria.Japan.RO_Deck deck = Dorvaria.Japan.RO_Deck.GetLeader(this._data.SearchGID);
					Dorvaria.Japan.RM.GetCard(this._data.SearchGID, new long[] { deck.Attribute.Elemental, deck.Attribute.Artifact ,deck.Attribute.Main1, deck.Attribute.Main2, deck.Attribute.Main3, deck.Attribute.Main4, deck.Attribute.Sub1, deck.Attribute.Sub2, deck.Attribute.Sub3, deck.Attribute.Sub4 }).RequestSuccess((Dorvaria.Japan.RM_Base rm3) => {
						Dorvaria.Japan.RM.GetTitleList(this._data.SearchGID).RequestSuccess((Dorvaria.Japan.RM_Base rm4) => {
							
							// Detail data is built from the user cache that the chained requests
							// filled.
							FriendDetailData friendMateInfo = DB_User.I[this._data.SearchGID].GetFriendDetailData();
							base.StartCoroutine(this.IEnumFriendInfoOk(friendMateInfo));
						});
					});
				});
			});
		});
	}


	private IEnumerator IEnumFriendInfoOk(FriendDetailData fDetailData)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.FriendInfo, null,true));
		// The just-shown dialog is found through the last ID issued after Show.
		Guid dialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();			
		unitDFriendInfo friendInst = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDFriendInfo;
		if(friendInst != null)
		{	
			yield return StartCoroutine(friendInst.Setting(fDetailData));
		}
	}

	//-------------------------------------------------------------------------------------------
	// net Msg
	public void MsgClickFriendAdd() {
		
		if(AutoExplorationManager.I.TurnOnAuto){
			AutoExplorationManager.I.AutoPause();
		}
		sslProcess.I.Sound.Play_Sound(100);

		// OK calls NetSend_FriendSend and cancel calls FriendAdd_Cancel; auto exploration stays
		// paused until one of them runs.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
			string.Format(Localization.Get("ctrlDungeon_FriendAddEvent0"),this._data.SearchNickName),
			Localization.Get("common0"),
			Localization.Get("common1"),
			NetSend_FriendSend,
			FriendAdd_Cancel,
			Localization.Get("common10"),
			eNpcPopupT.NpcPopup_Jena));
	}

	// ok
	public void NetSend_FriendSend() {
		sslProcess.I.Sound.Play_Sound(108);

		// The panel hides and input and auto exploration resume when the request answers, whether
		// the server accepts or refuses it.
		Dorvaria.Japan.RM.AskFriend(this._data.SearchGID).Request((Dorvaria.Japan.RM_Base rm) => {
			this.gameObject.SetActive(false);
			sslProcess.I.GetInput.SetClickAllowAll();
			if(AutoExplorationManager.I.TurnOnAuto){
				AutoExplorationManager.I.AutoResume(false);
			}
		});
	}

	// cancel
	public void FriendAdd_Cancel() {
		// Cancel restores input and auto exploration but leaves the panel visible.
		sslProcess.I.GetInput.SetClickAllowAll();
		if(AutoExplorationManager.I.TurnOnAuto){
			AutoExplorationManager.I.AutoResume(false);
		}
	}
}
