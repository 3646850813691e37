/*
 * Shows a deck card's battle thumbnail and moves it for battle events: raise and lower, a scale
 * pulse, a shake with a red tint while hit, and a grey drop on a raid dodge. Each motion is
 * measured from a rest pose (basePosition, baseScale), which ReadyThumbnail records after loading,
 * or CheckBase records from the current transform on the first action if no rest pose exists yet.
 * Damage is a pair of calls: Active_DamageStart sets isDamaged and starts Shake, and
 * Active_DamageEnd stops it and puts colour, layer and position back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using static Table.Enumerations;

/// <summary>
/// A card of the player's deck at the bottom of the battle screen. It shows the card's battle
/// thumbnail and plays the small actions of the deck: raising the acting card, pulsing the deck,
/// and shaking or dimming when the deck is hit or dodges in a raid.
/// </summary>
public class ctrlBattle_CardThumbnail : sslControlUnit
{
	public UITexture inputThumbnail;	// 카드 썸네일
	public GameObject layerDamage;		// 피격 표시

	public float ActionScaleDuring = 0.2f;	// 크기 핑퐁 한 방향 시간
	public float ActionRaiseDuring = 0.2f;	// 올라가고 내려가는 시간
	public float RaiseHeight = 30f;
	public float PingPongScale = 1.1f;
	public float ShakeWidth = 8f;
	public Color DamageColor = Color.red;
	public Color AvoidColor = Color.gray;

	/// <summary>
	/// Moves aim at basePosition, not at the current position, so an interrupted raise still ends
	/// at the same spot.
	/// </summary>
	private Vector3 basePosition;
	private Vector3 baseScale = Vector3.one;
	/// <summary>
	/// Once true, CheckBase no longer re-reads the transform; only ReadyThumbnail records the rest
	/// pose again.
	/// </summary>
	private bool isReady;
	private bool isDamaged;
	/// <summary>
	/// Holds the running Shake, or null when none is running; Active_DamageStart checks this so it
	/// never starts a second shake.
	/// </summary>
	private Coroutine damageRoutine;

	public override IEnumerator Release()
	{
		StopAllCoroutines();
		if (inputThumbnail != null)
		{
			inputThumbnail.material = null;
			inputThumbnail.mainTexture = null;
		}
		yield return StartCoroutine(base.Release());
	}

	public IEnumerator ReadyThumbnail(InventoryData data, ItemType type)
	{
		if (data == null)
			yield break;

		yield return StartCoroutine(ReadyThumbnail(data.CardID, type));
	}

	public IEnumerator ReadyThumbnail(int cardID, ItemType type)
	{
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[cardID];
		if (cardInfo != null && inputThumbnail != null && !string.IsNullOrEmpty(cardInfo.BattleThumbnail))
		{
			yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.BattleThumbnail, true));
			Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.BattleThumbnail, true);
			if (mat != null)
			{
				inputThumbnail.material = mat;
				inputThumbnail.mainTexture = mat.mainTexture;
			}
		}

		if (layerDamage != null)
			layerDamage.SetActive(false);

		// Recorded after the load, so it replaces any rest pose CheckBase took earlier.
		basePosition = transform.localPosition;
		baseScale = transform.localScale;
		isReady = true;
	}

	private void CheckBase()
	{
		if (!isReady)
		{
			basePosition = transform.localPosition;
			baseScale = transform.localScale;
			isReady = true;
		}
	}

	// 공격하는 카드를 올린다.
	public IEnumerator Active_CardRaiseUp(BattleTurnContent turnData)
	{
		yield return StartCoroutine(MoveTo(RaiseHeight, ActionRaiseDuring));
	}

	public IEnumerator Active_CardRaiseUp(BattleActor actor, CT_SkillInfos.Row skillR)
	{
		yield return StartCoroutine(MoveTo(RaiseHeight, ActionRaiseDuring));
	}

	public IEnumerator Active_CardRaiseDown()
	{
		yield return StartCoroutine(MoveTo(0f, ActionRaiseDuring));
	}

	/// <summary>
	/// Lerps from wherever the card is now to basePosition raised by height. With RaiseHeight 30 it
	/// ends 30 units above rest, and height 0 returns it to rest. If during is 0 or less, the loop
	/// is skipped and the card snaps.
	/// </summary>
	private IEnumerator MoveTo(float height, float during)
	{
		CheckBase();
		Vector3 from = transform.localPosition;
		Vector3 to = basePosition + new Vector3(0f, height, 0f);
		float time = 0f;
		while (time < during)
		{
			transform.localPosition = Vector3.Lerp(from, to, time / during);
			yield return null;
			time += Time.deltaTime;
		}
		// time / during stays below 1 inside the loop, so this line lands exactly on the target.
		transform.localPosition = to;
	}

	// 덱 전체가 한 번 커졌다 돌아온다 (ActionScaleDuring * 2).
	public IEnumerator Active_CardSizePingPong()
	{
		CheckBase();
		// Takes 2 × ActionScaleDuring in total. With scale 1, PingPongScale 1.1 and 0.2 s, it
		// grows to 1.1 over 0.2 s and shrinks back over 0.2 s.
		yield return StartCoroutine(ScaleTo(baseScale * PingPongScale, ActionScaleDuring));
		yield return StartCoroutine(ScaleTo(baseScale, ActionScaleDuring));
	}

	private IEnumerator ScaleTo(Vector3 to, float during)
	{
		Vector3 from = transform.localScale;
		float time = 0f;
		while (time < during)
		{
			transform.localScale = Vector3.Lerp(from, to, time / during);
			yield return null;
			time += Time.deltaTime;
		}
		transform.localScale = to;
	}

	// 공격이 끝나면 제자리로.
	public IEnumerator Active_AttackEnd()
	{
		CheckBase();
		// Snaps the scale back first, so a pulse that was cut off does not leave the card
		// enlarged.
		transform.localScale = baseScale;
		yield return StartCoroutine(MoveTo(0f, ActionRaiseDuring));
	}

	public void Active_DamageStart()
	{
		CheckBase();
		isDamaged = true;
		SetColor(DamageColor);
		if (layerDamage != null)
			layerDamage.SetActive(true);
		// Unity cannot start a coroutine on an inactive object, so the tint and layer still show
		// but no shake runs.
		if (damageRoutine == null && gameObject.activeInHierarchy)
			damageRoutine = StartCoroutine(Shake());
	}

	public void Active_DamageEnd()
	{
		isDamaged = false;
		if (damageRoutine != null)
		{
			StopCoroutine(damageRoutine);
			damageRoutine = null;
		}
		SetColor(Color.white);
		if (layerDamage != null)
			layerDamage.SetActive(false);
		// Without a recorded rest pose, basePosition is still zero, so the card is not moved.
		if (isReady)
			transform.localPosition = basePosition;
	}

	/// <summary>
	/// Jumps ±ShakeWidth around rest every 0.05 s. With 8 it goes +8, −8, +8… while isDamaged stays
	/// true.
	/// </summary>
	private IEnumerator Shake()
	{
		int dir = 1;
		while (isDamaged)
		{
			transform.localPosition = basePosition + new Vector3(ShakeWidth * dir, 0f, 0f);
			dir = -dir;
			yield return new WaitForSeconds(0.05f);
		}
		transform.localPosition = basePosition;
		damageRoutine = null;
	}

	public IEnumerator Active_RaidDamageStart()
	{
		Active_DamageStart();
		// Gives the shake ActionScaleDuring seconds to run before the raid sequence goes on.
		yield return new WaitForSeconds(ActionScaleDuring);
	}

	public IEnumerator Active_RaidDamageEnd()
	{
		Active_DamageEnd();
		yield return null;
	}

	public IEnumerator Active_RaidAvoidStart()
	{
		SetColor(AvoidColor);
		// Drops the card below rest by half the raise height: 15 units when RaiseHeight is 30.
		yield return StartCoroutine(MoveTo(-RaiseHeight * 0.5f, ActionRaiseDuring));
	}

	public IEnumerator Active_RaidAvoidEnd()
	{
		SetColor(Color.white);
		yield return StartCoroutine(MoveTo(0f, ActionRaiseDuring));
	}

	private void SetColor(Color color)
	{
		if (inputThumbnail != null)
			inputThumbnail.color = color;
	}
}
