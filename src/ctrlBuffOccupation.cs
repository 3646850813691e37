/*
 * Shows buff icons in the layout that is currently active. It chooses the slot array for that
 * layout, collects icons from outpost rewards and then from equipped charms until the slots are
 * full, and clones a template sprite into each slot. Each call first destroys the icons the
 * previous call created.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;

/// <summary>
/// Pairs an icon's sprite name with the slot object it is parented under.
/// </summary>
class buffInconObject
{
	public GameObject parentPos;
	public string iconName = string.Empty;
}

public class ctrlBuffOccupation : sslControlUnit
{
	[SerializeField]
	private GameObject Obj_Buff = null;
	
	[SerializeField]
	private GameObject posPlayerLevel = null;

	[SerializeField]
	private GameObject posLayoutBattle = null;

	[SerializeField]
	private GameObject posLayoutSocialRaid = null;
	
	/// <summary>
	/// The position.経験値バーのアイコン
	/// </summary>
	[SerializeField]
	private GameObject[] posArrayLevel = null;
	
	/// <summary>
	/// The position battle. バトルのダメージエフェクト
	/// </summary>
	[SerializeField]
	private GameObject[] posArrayBattle = null;
	
	/// <summary>
	/// The position.ソーシャルレイドバー_アイコン
	/// </summary>
	[SerializeField]
	private GameObject[] posArraySocialRaid = null;
	
	
	/// <summary>
	/// Icon data and the clones made from it. Both are rebuilt on every SetBuffOccupation call.
	/// </summary>
	private List<buffInconObject> buffIconList = new List<buffInconObject>();
	private List<GameObject> InstList = new List<GameObject>();
	
	public override IEnumerator Restore (Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}
	
	public override IEnumerator Release ()
	{
		yield return StartCoroutine(base.Release());
	}

	
	public void SetBuffOccupation()
	{
		BuffClear();
		// The template is active while it is cloned so the clones start active. It is deactivated
		// again at the end.
		Obj_Buff.SetActive(true);
		
		posPlayerLevel.SetActive(false);
		posLayoutBattle.SetActive(false);
		posLayoutSocialRaid.SetActive(false);
		
		GameObject[] posBuff = null;
		
		// Main and Dungeon use the level bar slots, the two battle layouts use the battle slots,
		// and the two social raid layouts use the raid slots.
		switch (sslProcess.I.Layer.CurrentLayoutUnit.instType) {
		case eLayOutInst.Main:
		case eLayOutInst.Dungeon:
			posBuff = posArrayLevel;
			posPlayerLevel.SetActive(true);
			break;
		case eLayOutInst.Battle:
		case eLayOutInst.NewBattle:
			posBuff = posArrayBattle;
			posLayoutBattle.SetActive(true);
			break;
		case eLayOutInst.SocialRaid:
		case eLayOutInst.NewSocialRaid:
			posBuff = posArraySocialRaid;
			posLayoutSocialRaid.SetActive(true);
			break;
		}
		
		
		var outPostDatas = DB_Outpost.I.GetOutpostData();
		if(outPostDatas != null){
			for (int i = 0; i < outPostDatas.Count; i++) {
			
				var outPostData = outPostDatas[i];
				
				// Outposts qualify only if they have ended, were won by the player's house, and
				// their buff end date has not passed the server time.
				if( outPostData.Status == OutpostStatus.End &&
				outPostData.WinHouseID == DB_Character.O.House.Value &&
				outPostData.BuffEndDate >= DB_Result.I.ServerTime)
				{
					// The icon is skipped when a battle in progress is at the landmark the player
					// currently has selected.
					BattleData battleData = Dorvaria.Japan.DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);
			
					if(battleData != null)
					{
						if(sslProcess.I.dataLocal.current_LandMark != null)
						{
							if(sslProcess.I.dataLocal.current_LandMark.LandMarkID == battleData.LandMarkID)
							{
								continue;
							}
						}
					}
			
					buffInconObject buff = new buffInconObject();
					buff.iconName = outPostData.BuffIcon;
			
					buffIconList.Add(buff);
				}
				// Stops once the icon count reaches the number of slots. For example, with 3
				// slots, the loop breaks as soon as 3 outpost icons exist.
				if(posBuff.Length <= buffIconList.Count) break;
			}
		}
		
		
		
		//装備バフ
		var charmSlot = RO_Charm.GetEquipItems();
		if(charmSlot != null && 0 < charmSlot.Count)
		{
			// Checks charm slots 1 and 2 only.
			for (int i = 1; i < 3; ++i) {
				ItemSlotNum slotNum = (ItemSlotNum)i;
			
				if(!charmSlot.ContainsKey(slotNum)) continue;
			
				// An expired charm gets an unequip request and shows no icon.
				if(SSLUtil.IsExpiredItem(charmSlot[slotNum]))
				{
					NetSend_ItemRelease(charmSlot[slotNum]);
					continue;
				}
			
				var itemInfo = CT_ItemInfos.I[charmSlot[slotNum].ItemID];			
				if(itemInfo == null) continue;
			
				var buffInfo = CT_ItemBuffInfos.I[itemInfo.ItemBuffID];				
				if(buffInfo == null || string.IsNullOrEmpty(buffInfo.IconName)) continue;
			
				if(posBuff.Length <= buffIconList.Count) break;
				buffInconObject buff = new buffInconObject();
				buff.iconName = buffInfo.IconName;
			
				buffIconList.Add (buff);				
				// Checks capacity again after adding. With 3 slots and 2 outpost icons, the first
				// charm fills the last slot and the loop breaks before the second charm.
				if(posBuff.Length <= buffIconList.Count) break;
			}
		}
		
		// Icons take slots in collection order, so outpost icons fill the first slots.
		for (int i = 0; i < buffIconList.Count; i++) {
			buffIconList[i].parentPos = posBuff[i];
		}
		
		for (int i = 0; i < buffIconList.Count; i++) {
			var bufflcon = NGUITools.AddChild(buffIconList[i].parentPos , Obj_Buff);
			if (bufflcon != null) {
				InstList.Add(bufflcon);
				var sprite = bufflcon.GetComponent<UISprite>();
				if (sprite != null) {
					sprite.spriteName = buffIconList[i].iconName;
				}
			}
		}
		// Hides the template so only the clones are visible.
		Obj_Buff.SetActive(false);
	}
	
	/// <summary>
	/// Clears the icon data and destroys the clones, so repeated calls do not stack icons.
	/// </summary>
	private void BuffClear()
	{
		buffIconList.Clear();
		for (int i = 0; i < InstList.Count; i++) {
			GameObject.Destroy(InstList[i].gameObject);
		}
		InstList.Clear();
	}
	
	//アイテム装備解除処理
	public void NetSend_ItemRelease(ItemData ReleaseItem)
	{
		// Sends an unequip request for the item's slot with a waiting indicator shown. Nothing
		// happens on success.
		RM.UnequipItem(ReleaseItem.SlotNum)
		.RequestSuccess(rm =>
		{
		}, IsShowWaiting:true);
	}
}
