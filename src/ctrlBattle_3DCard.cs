using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;

/// <summary>
/// One card standing on the 3D battle field. The layout readies it (card art on the renderer,
/// hidden), spawns it in its row (index idx of tot cards), fades it in and out, tints it red while
/// it takes damage and hangs effects on it. Its animations run through AnimRoot, which reports back
/// to the layout; an enemy card may carry a ctrlBattle_3DCardStatus below it.
/// </summary>
public class ctrlBattle_3DCard : sslControlUnit
{
	public ctrlBattle_AnimCard AnimRoot;		// 카드 애니메이션
	public Renderer cardRenderer;				// 카드 이미지
	public GameObject effectRoot;				// 이펙트 부모

	public float cardSpace = 3.0f;				// 카드 간격

	[HideInInspector]
	public SSL.DeckSlotNum DeckSlot;

	private Vector3 basePosition;
	private Color baseColor = Color.white;
	private readonly List<GameObject> keepEffects = new List<GameObject>();
	private Coroutine fadeRoutine;
	private Coroutine damageRoutine;

	protected override void Awake()
	{
		base.Awake();
		basePosition = transform.localPosition;
	}

	public override IEnumerator Release()
	{
		RemoveEffect();
		if (cardRenderer != null && cardRenderer.material != null)
			cardRenderer.material.mainTexture = null;

		yield return StartCoroutine(base.Release());
	}

	/// <summary>
	/// Loads the card art of a battle card and keeps the card transparent until it fades in (the
	/// layout fades a monster leader in with CardFade alone and then looks for its status below it,
	/// so the card stays active).
	/// </summary>
	public IEnumerator ReadyBattleCard(BattleActor actor, BattleCard card, int idx, int tot)
	{
		if (card != null)
			yield return StartCoroutine(LoadCardArt(card.CardInfo));

		SetPosition(idx, tot);
		SetAlpha(0f);
	}

	/// <summary>
	/// Older pipeline: the card comes from a party slot of a sysBattlePlayer.
	/// </summary>
	public IEnumerator ReadyBattleCard(sysBattlePlayer user, KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party)
	{
		CT_CardInfos.Row cardInfo = party.Value != null ? party.Value._cardInfo : null;
		if (cardInfo == null && party.Value != null && party.Value._monsterInfo != null)
			cardInfo = CT_CardInfos.I[party.Value._monsterInfo.CardID];

		yield return StartCoroutine(LoadCardArt(cardInfo));

		DeckSlot = party.Key;
		gameObject.SetActive(false);
	}

	private IEnumerator LoadCardArt(CT_CardInfos.Row cardInfo)
	{
		if (cardInfo == null || string.IsNullOrEmpty(cardInfo.BattleCircle))
			yield break;

		yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.BattleCircle, true));
		Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.BattleCircle, true);
		if (mat != null && cardRenderer != null)
		{
			cardRenderer.material = mat;
			baseColor = mat.color;
		}
	}

	/// <summary>
	/// Places the card in its row: tot cards are centred, cardSpace apart.
	/// </summary>
	public void SpawnCard(BattleActor actor, int idx, int tot)
	{
		SetPosition(idx, tot);
		gameObject.SetActive(true);
	}

	public void SpawnCard(sysBattlePlayer user, int idx, int tot)
	{
		SetPosition(idx, tot);
		gameObject.SetActive(true);
	}

	private void SetPosition(int idx, int tot)
	{
		float offset = (Mathf.Max(1, tot) * 0.5f - 0.5f) * cardSpace;
		Vector3 pos = basePosition;
		pos.x = basePosition.x + idx * cardSpace - offset;
		transform.localPosition = pos;
	}

	public void ResetPosition()
	{
		transform.localPosition = basePosition;
		DamageColorEnd();
	}

	/// <summary>
	/// Fades the card in (isIn) or out over duration seconds.
	/// </summary>
	public void CardFade(bool isIn, float duration)
	{
		if (fadeRoutine != null)
			StopCoroutine(fadeRoutine);

		if (!gameObject.activeInHierarchy)
		{
			SetAlpha(isIn ? 1f : 0f);
			return;
		}
		fadeRoutine = StartCoroutine(Fade(isIn ? 0f : 1f, isIn ? 1f : 0f, duration));
	}

	private IEnumerator Fade(float from, float to, float duration)
	{
		float time = 0f;
		while (time < duration)
		{
			SetAlpha(Mathf.Lerp(from, to, time / duration));
			yield return null;
			time += Time.deltaTime;
		}
		SetAlpha(to);
		fadeRoutine = null;
	}

	private void SetAlpha(float alpha)
	{
		if (cardRenderer == null || cardRenderer.material == null)
			return;

		Color color = cardRenderer.material.color;
		color.a = alpha;
		cardRenderer.material.color = color;
	}

	/// <summary>
	/// Hangs an effect on the card. A kept effect stays until RemoveEffect; any other is destroyed
	/// after 3 seconds.
	/// </summary>
	public void AddEffect(GameObject prefab, bool isKeep)
	{
		if (prefab == null)
			return;

		GameObject obj = NGUITools.AddChild(effectRoot != null ? effectRoot : gameObject, prefab);
		if (obj == null)
			return;

		if (isKeep)
			keepEffects.Add(obj);
		else
			Destroy(obj, 3f);
	}

	public void RemoveEffect()
	{
		for (int i = 0; i < keepEffects.Count; i++)
		{
			if (keepEffects[i] != null)
				Destroy(keepEffects[i]);
		}
		keepEffects.Clear();
	}

	/// <summary>
	/// Blinks the card between its colour and color every interval seconds until DamageColorEnd.
	/// </summary>
	public void DamageColorStart(Color color, float interval)
	{
		DamageColorEnd();
		if (gameObject.activeInHierarchy)
			damageRoutine = StartCoroutine(DamageBlink(color, interval));
	}

	private IEnumerator DamageBlink(Color color, float interval)
	{
		bool on = true;
		while (true)
		{
			SetColor(on ? color : baseColor);
			on = !on;
			yield return new WaitForSeconds(interval);
		}
	}

	public void DamageColorEnd()
	{
		if (damageRoutine != null)
		{
			StopCoroutine(damageRoutine);
			damageRoutine = null;
		}
		SetColor(baseColor);
	}

	private void SetColor(Color color)
	{
		if (cardRenderer == null || cardRenderer.material == null)
			return;

		color.a = cardRenderer.material.color.a;
		cardRenderer.material.color = color;
	}

	public GameObject GetStatusObj()
	{
		ctrlBattle_3DCardStatus status = GetComponentInChildren<ctrlBattle_3DCardStatus>();
		return status != null ? status.gameObject : null;
	}

	public ctrlBattle_3DCardStatus GetStatusScript()
	{
		GameObject obj = GetStatusObj();
		return obj != null ? obj.GetComponentInChildren<ctrlBattle_3DCardStatus>() : null;
	}
}
