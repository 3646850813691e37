using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;

/// <summary>
/// The enemy's status panel: name, level, HP and momentum bars, buff icons, damage numbers, and the
/// boss's speech bubble. It is the player's panel (ctrlBattle_PlayerStatus) filled from the enemy.
/// </summary>
public class ctrlBattle_EnemyStatus : ctrlBattle_PlayerStatus
{
	public GameObject layerBossMessage;
	public UILabel inputBossMessage;
	public float bossMessageTime = 2.0f;	// 말풍선 표시 시간

	/// <summary>
	/// Setup from the enemy actor: its leader's portrait, name, level and full bars.
	/// </summary>
	public IEnumerator ReadyStatus(BattleActor enemy)
	{
		if (enemy == null)
			yield break;

		BattleCard leader = enemy.GetElementalCard();
		if (leader != null && leader.CardInfo != null && inputElemental != null && !string.IsNullOrEmpty(leader.CardInfo.BattleCircle))
		{
			yield return StartCoroutine(LoadBundle(ePathT.CardPng, leader.CardInfo.BattleCircle, true));
			Material mat = GetBundleAsset<Material>(ePathT.CardPng, leader.CardInfo.BattleCircle, true);
			if (mat != null)
			{
				inputElemental.material = mat;
				inputElemental.mainTexture = mat.mainTexture;
			}
		}

		if (inputLv != null)
			inputLv.text = enemy.Lv.ToString();
		if (inputName != null)
			inputName.text = enemy is PRIRORA.Battle.BattleActor_Enemy_User user ? user.Nickname : (leader != null && leader.CardInfo != null ? leader.CardInfo.Name : string.Empty);
		if (inputFriend != null)
			inputFriend.gameObject.SetActive(false);
		if (layerBossMessage != null)
			layerBossMessage.SetActive(false);

		UIAtlas atlasNumber = GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
		if (atlasNumber != null && totalNumber != null)
		{
			totalNumber.Init(atlasNumber);
			foreach (ctrlNumberBattle number in divideNumber)
				number.Init(atlasNumber);
		}

		SetEnemyHp(enemy, true);
		SetEnemyMMT(enemy, true);
	}

	public void SetEnemyHp(BattleActor enemy, bool immediately = false)
	{
		SetHP((int)enemy.CurHp, enemy.MaxHp, immediately);
	}

	public void SetEnemyMMT(BattleActor enemy, bool immediately = false)
	{
		SetMomentum((int)enemy.CurMMT, enemy.MaxMMT, immediately);
	}

	/// <summary>
	/// Shows the boss's line for bossMessageTime seconds, then tells sender through function.
	/// </summary>
	public IEnumerator SetBossMsg(GameObject sender, string function, string msg)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			if (inputBossMessage != null)
				inputBossMessage.text = msg;
			if (layerBossMessage != null)
				layerBossMessage.SetActive(true);

			yield return new WaitForSeconds(bossMessageTime);

			if (layerBossMessage != null)
				layerBossMessage.SetActive(false);
		}

		if (sender != null && !string.IsNullOrEmpty(function))
			sender.SendMessage(function, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
