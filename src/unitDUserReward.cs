/*
 * Shows the attendance reward calendar for new or returning members. Awake finds the seven reward
 * slots by child path. Initialize then fetches the reward row, preloads every atlas and card
 * material the rows need, fills each slot, sets the title and texts, and stamps the days already
 * earned, animating the newest stamp. Closing, by button or by the Android back key, runs the
 * action given to SetUserReward, re-enables input and hides the dialog.
 */
using UnityEngine;
using Dorvaria.Japan;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class unitDUserReward : sslDialogUnit 
{
	[SerializeField] UISprite  title;
	[SerializeField] UILabel   term;
	[SerializeField] UILabel   round;
	[SerializeField] UILabel   eventDes;

	[SerializeField] ctrlCard  rewardCard;	

	/// <summary>
	/// Holds references to one slot's components; because they are references, changing them
	/// through a copy of the struct still changes the scene objects.
	/// </summary>
	public struct Rewards
	{
		public GameObject go_Reward;
		public UILabel   lbl_Days;
		public UISprite  spr_Thumbnail;
		public UITexture tex_Thumbnail;
		public GameObject go_Stamp;
		public UILabel   lbl_Name;
		public UISprite count_box_get;
	}

	System.Action _action;

	Dictionary<string, UIAtlas>    dicAtlas;
	Dictionary<string, Material> dicMaterial;


	/// <summary>
	/// Number of slots built in Awake; reward rows are read by day index into this list, so
	/// rewardTermDays is assumed not to exceed it.
	/// </summary>
	const int UserReward_MAX = 7;

	Dorvaria.Japan.DB_UserReward.Row UserRewardInfo;
	List<Rewards> RewardList;

	#region INIT

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override System.Collections.IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(InitControls());
		// The back button is bound to close only after the controls are built, and Shutdown
		// removes the binding.
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
	}

	public override System.Collections.IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	protected override void Awake()
	{
		base.Awake();

		RewardList = new List<Rewards>();
		for (int i = 1; i <= UserReward_MAX; ++i)
		{
			// Slots are named reward1 to reward7, so list index 0 is day 1.
			string path = string.Format("dlg_Root/layerRewardList/reward{0}", i);
			Transform trfGroup = transform.FindChild(path);
			Rewards entry = new Rewards();
			entry.go_Reward	   = trfGroup.gameObject;
			entry.lbl_Days	   = trfGroup.FindChild("day").GetComponent<UILabel>();
			entry.spr_Thumbnail= trfGroup.FindChild("spr_item").GetComponent<UISprite>();
			entry.tex_Thumbnail= trfGroup.FindChild("tex_item").GetComponent<UITexture>();
			entry.go_Stamp	   = trfGroup.FindChild("stamp").gameObject;
			entry.lbl_Name	   = trfGroup.FindChild("itemcount").GetComponent<UILabel>();
			entry.count_box_get= trfGroup.FindChild("count_box_get").GetComponent<UISprite>();
            // Collected markers start hidden and are shown by SetAddendingStamps.
            entry.count_box_get.gameObject.SetActive(false);
			RewardList.Add(entry);
		}
		rewardCard.gameObject.SetActive(false);
	}

	#region INIT_HELPER

	IEnumerator InitControls()
	{
		UserRewardInfo = DB_UserReward.GetUserReward();
		// With no reward row, the dialog hides itself and nothing else is set up.
		if (UserRewardInfo == null)
		{
			Hide();
			yield break;
		}

		dicAtlas    = new Dictionary<string, UIAtlas>();
		dicMaterial = new Dictionary<string, Material>();

		long index			   = 0;
		UIAtlas atlas		   = null;
		Material mat		   = null;
		CT_ItemInfos.Row iteminfo = null;
		CT_CardInfos.Row cardinfo = null;
		for (int i = 0; i < UserRewardInfo.rewardTermDays; ++i)
		{
			var item = UserRewardInfo.Attribute.RewardList[i];
			if( item.ItemType.Equals("character", System.StringComparison.OrdinalIgnoreCase) || 
				item.ItemType.Equals("item", System.StringComparison.OrdinalIgnoreCase))
			{
				index = DB_Data.GetDataID(item.ItemType, item.ItemName);
				iteminfo = CT_ItemInfos.I[index];
				// Each atlas is loaded once and cached by name, so rows sharing an atlas reuse it
				// in InitUserReward.
				if (!dicAtlas.ContainsKey(iteminfo.Atlas))
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, iteminfo.Atlas));
					atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, iteminfo.Atlas);
					dicAtlas.Add(iteminfo.Atlas, atlas);
				}
			}
			else if( item.ItemType.Equals("card", System.StringComparison.OrdinalIgnoreCase))
			{
				// A card name that does not parse leaves index at 0.
				long.TryParse(item.ItemName, out index);
				cardinfo = CT_CardInfos.I[index];
				//7일차는 3D카드가 나오므로 PNG 3D 이미지를 받는다.
				if( i == UserRewardInfo.rewardTermDays - 1)
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.NormalImage));
				}
				else
				{
					if (!dicMaterial.ContainsKey(cardinfo.IconThumbnail))
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail));
						mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail);
						dicMaterial.Add(cardinfo.IconThumbnail, mat);
					}
				}
			}
		}
		
		yield return StartCoroutine(InitUserReward());

		// Any type other than newmember gets the returning-member title.
		if (UserRewardInfo.Type == "newmember")
		{
			title.spriteName = "newmember_reward";
		}
		else
		{
			title.spriteName = "backmember_reward";
		}

		round.text = string.Format(Localization.Get("PE0925"), UserRewardInfo.Reward);
		if (!string.IsNullOrEmpty(UserRewardInfo.Attribute.Attr.Date))
		{
			term.gameObject.SetActive(true);
			term.text = UserRewardInfo.Attribute.Attr.Date;
		}
		else
		{
			term.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(UserRewardInfo.Attribute.Attr.Main))
		{
			eventDes.gameObject.SetActive(true);
			eventDes.text = UserRewardInfo.Attribute.Attr.Main;
		}
		else
		{
			eventDes.gameObject.SetActive(false);
		}

		// Reward is used as the count of days already collected.
		SetAddendingStamps((int)UserRewardInfo.Reward);

		yield return null;

	}

	#endregion

	#endregion


	public void SetUserReward(System.Action action)
	{
		_action = action;
	}

	IEnumerator InitUserReward()
	{
		CT_ItemInfos.Row iteminfo = null;
		CT_CardInfos.Row cardinfo = null;
		long index = 0;
		for (int i = 0; i < UserRewardInfo.rewardTermDays; ++i)
		{
			// Day i uses reward row i and slot i, and the day label is built from the row's
			// ItemKey.
			var item   = UserRewardInfo.Attribute.RewardList[i];
			var Reward = RewardList[i];
			Reward.lbl_Days.text = string.Format(Localization.Get("unitDCardInfoPopup008"), item.ItemKey);

			if (item.ItemType.Equals("character", System.StringComparison.OrdinalIgnoreCase))
			{
				index		= DB_Data.GetDataID(item.ItemType, item.ItemName);
				iteminfo	= CT_ItemInfos.I[index];
				if (iteminfo != null && !string.IsNullOrEmpty(iteminfo.Normal))
				{
					if (dicAtlas.ContainsKey(iteminfo.Atlas))
					{
						Rewards rwd9 = RewardList[i];
						rwd9.spr_Thumbnail.atlas = dicAtlas[iteminfo.Atlas];
						Rewards rwd6 = RewardList[i];
						rwd6.spr_Thumbnail.spriteName = iteminfo.Thumbnail;
					}
					Rewards rwd8 = RewardList[i];
					// The count is formatted with grouping, so 1500 becomes 1,500, with the item
					// name on the next line.
					rwd8.lbl_Name.text = string.Format("{0:##,###0}\n{1}", item.ItemCnt, iteminfo.Name);
				}
				Rewards rwd7 = RewardList[i];
					// Sprite-based rows hide the texture thumbnail; card rows below hide the
					// sprite instead.
					rwd7.tex_Thumbnail.gameObject.SetActive(false);
			}
			else if( item.ItemType.CompareTo("item") == 0)
			{
				// Unlike the character test, this branch and the card branch match the type
				// case-sensitively.
				index		= DB_Data.GetDataID(item.ItemType, item.ItemName);
				iteminfo	= CT_ItemInfos.I[index];
				if (iteminfo != null && !string.IsNullOrEmpty(iteminfo.Normal))
				{
					if (dicAtlas.ContainsKey(iteminfo.Atlas))
					{
						Rewards rwd3 = RewardList[i];
						rwd3.spr_Thumbnail.atlas = dicAtlas[iteminfo.Atlas];
						Rewards rwd0 = RewardList[i];
						rwd0.spr_Thumbnail.spriteName = iteminfo.Thumbnail;
					}
					Rewards rwd2 = RewardList[i];
					rwd2.lbl_Name.text =  string.Format(Localization.Get("PE0753"), iteminfo.Name, item.ItemCnt);
				}
				Rewards rwd1 = RewardList[i];
					rwd1.tex_Thumbnail.gameObject.SetActive(false);
			}
			else if( item.ItemType.CompareTo("card") == 0)
			{
				long.TryParse(item.ItemName, out index);
				cardinfo = CT_CardInfos.I[index];
				if (cardinfo != null  && !string.IsNullOrEmpty(cardinfo.IconThumbnail))
				{
						if (dicMaterial.ContainsKey(cardinfo.IconThumbnail))
						{
							Rewards rwd = RewardList[i];
							rwd.tex_Thumbnail.material = dicMaterial[cardinfo.IconThumbnail];
							Rewards rwd15 = RewardList[i];
							rwd15.tex_Thumbnail.mainTexture = dicMaterial[cardinfo.IconThumbnail].mainTexture;
						}

						//7일자인 경우 카드를 펴준다.
						if (i == UserRewardInfo.rewardTermDays - 1)
						{
							// On the last day, the card is also restored and set up in rewardCard
							// before this slot's label is filled.
							rewardCard.gameObject.SetActive(true);
							yield return StartCoroutine(rewardCard.Restore(null));
							yield return StartCoroutine(rewardCard.CardSetting((int)cardinfo.CardID, 1));
						}

						Rewards rwd4 = RewardList[i];
					rwd4.lbl_Name.text = string.Format(Localization.Get("PE0752"), cardinfo.Name, item.ItemCnt);
					
				}
				Rewards rwd5 = RewardList[i];
					rwd5.spr_Thumbnail.gameObject.SetActive(false);
			}
		}
		yield return null;
	}

	/// <summary>
	/// 출석 스템프 찍어주기.
	/// </summary>
	void SetAddendingStamps(int addendingCount)
	{
		// Clamped to the term length: Reward 10 with a 7-day term stamps 7 slots, while Reward 3
		// stamps slots 0 to 2 and animates slot 2.
		addendingCount = Mathf.Min(addendingCount, (int)UserRewardInfo.rewardTermDays);
		for (int i = 0; i < addendingCount; ++i)
		{
			var Reward = RewardList[i];
			Reward.go_Stamp.SetActive(true);
			RewardList[i].count_box_get.gameObject.SetActive(true);
		}
		// Only the latest stamp is animated, and none with a count of 0.
		if (addendingCount > 0)
			StartCoroutine(SetAttendingEffect(addendingCount - 1));
	}

	IEnumerator SetAttendingEffect(int index)
	{
		// Enables whichever of the stamp's alpha, position and scale tweens exist. Only the alpha
		// tween's duration sets the wait, so without that tween neither sound plays.
		float		watingSec	= 0;
		var Reward = RewardList[index] ;
		TweenAlpha	ta			= Reward.go_Stamp.GetComponent<TweenAlpha>();
		var Reward2 = RewardList[index] ;
		TweenPosition tp		= Reward2.go_Stamp.GetComponent<TweenPosition>();
		TweenScale	ts			= RewardList[index].go_Stamp.GetComponent<TweenScale>();
		if (null != ta)
		{
			sslProcess.I.Sound.Play_Sound(210, null, null);
			ta.enabled = true;
			watingSec = ta.duration;
		}
		if (null != tp)
		{
			tp.enabled = true;
		}
		if (null != ts)
		{
			ts.enabled = true;
		}
		if (0 < watingSec)
		{
			yield return new WaitForSeconds(watingSec);
			sslProcess.I.Sound.Play_Sound(213, null, null);
		} 
	}

	public void MsgClickClose()
	{
		// The action runs before input is re-enabled and the dialog hides.
		if (_action != null)
		{
			_action.Invoke();
		}
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}
}
