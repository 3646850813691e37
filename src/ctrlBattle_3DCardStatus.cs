using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;

/// <summary>
/// The status shown on an enemy's 3D card: its damage numbers, buff messages and bars. It works
/// like the player's status panel (ctrlBattle_PlayerStatus) but sits on the card and is readied
/// without an owner; BattleStart shows it when the fight begins.
/// </summary>
public class ctrlBattle_3DCardStatus : ctrlBattle_PlayerStatus
{
	public GameObject layerStatus;		// 전투 중에만 보이는 부분

	/// <summary>
	/// Prepares the critical sprites and the number widgets and hides the status until BattleStart.
	/// </summary>
	public IEnumerator ReadyStatus()
	{
		if (sprCritical != null)
		{
			foreach (UISprite sprite in sprCritical)
			{
				if (sprite == null)
					continue;

				TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
				if (TAlpha == null)
				{
					TAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
					TAlpha.enabled = false;
					TAlpha.style = UITweener.Style.PingPong;
					TAlpha.duration = 0.2f;
					TAlpha.from = 0.5f;
					TAlpha.to = 1f;
				}
				sprite.gameObject.SetActive(false);
			}
		}

		UIAtlas atlasNumber = GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
		if (atlasNumber != null)
		{
			if (totalNumber != null)
				totalNumber.Init(atlasNumber);
			if (divideNumber != null)
			{
				foreach (ctrlNumberBattle number in divideNumber)
				{
					if (number != null)
						number.Init(atlasNumber);
				}
			}
		}

		if (layerStatus != null)
			layerStatus.SetActive(false);

		yield return null;
	}

	public void BattleStart()
	{
		if (layerStatus != null)
			layerStatus.SetActive(true);
	}
}
