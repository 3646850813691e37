/*
 * Plays full-screen cut-in effects in battle: a season matinee that fades in and out, and a skill
 * cut-in that slides card thumbnails and the skill name across the screen before tearing itself
 * down. Restore fills a pool of hidden thumbnails that the skill paths reuse by index. Each public
 * coroutine stores the caller's GameObject and method name, then reports back through SendMessage
 * with this object once its step ends. Season and skill effects both go into InsObjs, so the end
 * of a skill cut or a season fade-out destroys every effect instance recorded there. Season
 * fade-out needs the matinee script that fade-in found.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SSL;
using SSL.Battle;
using PRIRORA.Battle;

/// <summary>フルスクリーンマテチネエフェクト用
/// 
/// </summary>
public class ctrlBattle_Splash : sslControlUnit
{
	/// <summary>
	/// Receiver and method name for the SendMessage callback. Every entry point overwrites them, so
	/// a call made while a cut is still running changes who gets that cut's callback.
	/// </summary>
	private GameObject target = null;
	private string targetFunc = string.Empty;
	
	/// <summary>
	/// Asset names loaded from the Matinee bundle path; the skill cut uses the player name or the
	/// enemy name depending on the side.
	/// </summary>
	public string prefMatineeSeasonCut = string.Empty;
	
	public string prefEffectCutSkillPlayer = string.Empty;
	public string prefEffectCutSkillEnemy = string.Empty;
	
	public GameObject prefCardCut = null;
	
	/// <summary>
	/// Only x is read. It is the horizontal spacing between thumbnails when they are centred around
	/// zero.
	/// </summary>
	public Vector2 cutSize = new Vector2(216, 300);
	/// <summary>
	/// Number of thumbnails pooled in Restore, and so the number of InstCards indexes the skill
	/// paths can use.
	/// </summary>
	public int maxCount = 5;
	
	public GameObject rootCard = null;
	public GameObject rootSeason = null;
	public UISprite rootSeasonEffect = null;
	
	protected matineeSeasonBoss scriptSeason = null;

	// スキル切り替え挙動
	public GameObject rootSkill = null;
	public GameObject rootSkillEffect = null;
	
	public float CutSlideTime = 0.1f;
	public float CutStopTime = 1.5f;
	
	public TweenPosition labelTPos = null;
	public UILabel inputLabel = null;
	
	/// <summary>
	/// Effect instances destroyed together when a skill cut ends, a season fade-out ends, or
	/// Release runs.
	/// </summary>
	protected List<GameObject> InsObjs = new List<GameObject>();
	/// <summary>
	/// Pooled thumbnails reused from index 0 for each cut. They are hidden, not destroyed, when a
	/// cut ends.
	/// </summary>
	public List<ctrlBattle_CutThumbnail> InstCards = new List<ctrlBattle_CutThumbnail>();
	
	/// <summary>
	/// Set only in Awake when the required references and both skill effect names are present.
	/// Restore and the skill entry points do nothing while it is false.
	/// </summary>
	private bool isValid = false;
	
	/// <summary>
	/// Creates maxCount thumbnails under rootCard and hides them until a cut positions them, then
	/// finishes with the base restore.
	/// </summary>
	public override IEnumerator Restore (Action SetFunction = null)
	{
		if(isValid == false)
			yield break;
		
		for(int i=0; i<maxCount; i++)
		{
			GameObject CardCut = NGUITools.AddChild(rootCard, prefCardCut);
			if(null != CardCut)
			{
				ctrlBattle_CutThumbnail scriptCut = CardCut.GetComponent<ctrlBattle_CutThumbnail>();
				InstCards.Add(scriptCut);
				scriptCut.Visible(false);
			}
		}
		yield return StartCoroutine(base.Restore(SetFunction));
	}
	
	/// <summary>
	/// Destroys both the effect instances and the pooled thumbnails, so Restore must run again
	/// before another skill cut.
	/// </summary>
	public override IEnumerator Release ()
	{
		for(int i=0; i<InsObjs.Count; i++)
			GameObject.DestroyImmediate(InsObjs[i].gameObject, true);
		for(int i=0; i<InstCards.Count; i++)
			GameObject.DestroyImmediate(InstCards[i].gameObject, true);
		InsObjs.Clear();
		InstCards.Clear();
		
		yield return StartCoroutine(base.Release());
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		if(null != prefCardCut
		&& null != rootCard
		&& null != rootSkillEffect
		&& null != labelTPos
		&& null != inputLabel
		&& false == string.IsNullOrEmpty(prefEffectCutSkillPlayer)
		&& false == string.IsNullOrEmpty(prefEffectCutSkillEnemy))
		{
			isValid = true;
			// Both roots start hidden. The end of each cut turns them off again.
			rootSeason.gameObject.SetActive(false);
			rootSkill.gameObject.SetActive(false);
		}
	}
	
	// 攻撃側6枚カットシーン＝＞表示
	public IEnumerator SeasonSplashFadeIn (GameObject sender, string function, BattleTurnContent turnData)
	{
		// Attacker-side fade-in: loads the matinee, parents an instance under rootSeason, aligns
		// its render queue with rootSeasonEffect and runs the matinee's fade-in with the turn
		// data. The callback fires even when the asset or script is missing, so the caller is
		// never left waiting.
		target = sender;
		targetFunc = function;
		
		// The asset fetch below assumes this load has finished, so the load is awaited.
		yield return StartCoroutine(LoadBundle(ePathT.Matinee, prefMatineeSeasonCut));
		// 背景出現マテチネ
		GameObject prefSeaonMatinee = GetBundleAsset<GameObject>(ePathT.Matinee, prefMatineeSeasonCut);
		if(null != prefSeaonMatinee)
		{
			GameObject InstSeasonMatinee = NGUITools.AddChild(rootSeason.gameObject, prefSeaonMatinee);
			InsObjs.Add(InstSeasonMatinee);
			// レンダリングキューを指定のパネルに合わせる
			ctrlRenderQueuePack packRQ = InstSeasonMatinee.GetComponent<ctrlRenderQueuePack>();
			if(null != packRQ)
				packRQ.SetWidget(rootSeasonEffect);
			// Kept so a later SeasonSplashFadeOut can run the matching fade-out. If it is null
			// here, fade-out returns at once.
			scriptSeason = InstSeasonMatinee.GetComponent<matineeSeasonBoss>();
			if(null != scriptSeason)
				yield return StartCoroutine(scriptSeason.SeasonFadeIn ( turnData));
		}
		
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		
		yield return null;
	}
	// 防御側6枚カットシーン＝＞表示
	public IEnumerator SeasonSplashFadeIn (GameObject sender, string function, BattleActor actor, BattleCard card)
	{
		// Defender-side variant of the fade-in above. It differs only in passing the actor and
		// card to the matinee's fade-in.
		target = sender;
		targetFunc = function;
		
		yield return StartCoroutine(LoadBundle(ePathT.Matinee, prefMatineeSeasonCut));
		// 背景出現マテチネ
		GameObject prefSeaonMatinee = GetBundleAsset<GameObject>(ePathT.Matinee, prefMatineeSeasonCut);
		if(null != prefSeaonMatinee)
		{
			GameObject InstSeasonMatinee = NGUITools.AddChild(rootSeason.gameObject, prefSeaonMatinee);
			InsObjs.Add(InstSeasonMatinee);
			// レンダリングキューを指定のパネルに合わせる
			ctrlRenderQueuePack packRQ = InstSeasonMatinee.GetComponent<ctrlRenderQueuePack>();
			if(null != packRQ)
				packRQ.SetWidget(rootSeasonEffect);
			scriptSeason = InstSeasonMatinee.GetComponent<matineeSeasonBoss>();
			if(null != scriptSeason)
				yield return StartCoroutine(scriptSeason.SeasonFadeIn (actor, card));
		}
		
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		
		yield return null;
	}
	
	// 攻撃側6枚カットシーン＝＞非表示
	public IEnumerator SeasonSplashFadeOut (GameObject sender, string function, BattleTurnContent turnData)
	{
		// Without a prior fade-in there is nothing to fade, and no callback is sent.
		if(null == scriptSeason)
			yield break;
		
		target = sender;
		targetFunc = function;
		
		// FadeOut演出
		yield return StartCoroutine(scriptSeason.SeasonFadeOut (turnData));
		
		// The callback fires before the instances are destroyed, so the receiver still sees the
		// matinee objects.
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		
		// This also removes any skill effect that is still recorded in InsObjs.
		for(int i=0; i<InsObjs.Count; i++)
			GameObject.DestroyImmediate(InsObjs[i].gameObject, true);
		InsObjs.Clear();
		
		scriptSeason = null;
		rootSeason.gameObject.SetActive(false);
		
		yield return null;
	}
	// 防御側6枚カットシーン＝＞非表示
	public IEnumerator SeasonSplashFadeOut (GameObject sender, string function, BattleActor actor)
	{
		// Defender-side fade-out. It follows the same order as the attacker version: fade,
		// callback, destroy, hide.
		if(null == scriptSeason)
			yield break;
		target = sender;
		targetFunc = function;
		
		// FadeOut演出
		yield return StartCoroutine(scriptSeason.SeasonFadeOut (actor));
		
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		
		for(int i=0; i<InsObjs.Count; i++)
			GameObject.DestroyImmediate(InsObjs[i].gameObject, true);
		InsObjs.Clear();
		
		scriptSeason = null;
		rootSeason.gameObject.SetActive(false);
		
		yield return null;
	}
	
	/// <summary>
	/// Builds the card list from the current history entry of the turn and starts the skill cut
	/// without waiting for it, so this coroutine ends before the cut's callback is sent.
	/// </summary>
	public IEnumerator SkillSplashFadeInOut(GameObject sender, string function, BattleTurnContent turnData)
	{
		if(isValid == false || null == turnData)
			yield break;
		// HistoryIndex must be a valid index into Historys.
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		sysBattlePlayer User = turnData.turnOwner;
		if(null == User || null == battledata)
			yield break;
		
		target = sender;
		targetFunc = function;
		
		List<int> CardIDs = new List<int>();
		// On the user side, the acting slot's card comes first, then each linked slot's card in
		// order. On the monster side, only the acting slot's monster card is used.
		switch(battledata.playerT)
		{
		case eBattlePlayerT.User:
			if(null != User.partys[battledata.deckSlotNum]._cardInfo)
				CardIDs.Add((int)User.partys[battledata.deckSlotNum]._cardInfo.CardID);
			if(0 < battledata.ex_DeckLinks.Count)
			{
				foreach(DeckSlotNum deckSlot in battledata.ex_DeckLinks)
				{
					if(null != User.partys[deckSlot]._cardInfo)
						CardIDs.Add((int)User.partys[deckSlot]._cardInfo.CardID);
				}
			}
			break;
		case eBattlePlayerT.Monster:
			if(null != User.partys[battledata.deckSlotNum]._monsterInfo)
				CardIDs.Add((int)User.partys[battledata.deckSlotNum]._monsterInfo.CardID);
			break;
		}
		
#region スキルカット初期化
		// Without skill data the thumbnails are not prepared, but the cut below still runs with
		// the collected IDs.
		if(null != battledata.ex_SkillR)
		{
			inputLabel.text = battledata.ex_SkillR.Name;
			// Centres the row of thumbnails. With 3 cards and a spacing of 216, offset is (1.5 −
			// 0.5) × 216 = 216, so the positions are −216, 0 and 216. A single card sits at 0.
			float offset = (CardIDs.Count*0.5f - 0.5f) * cutSize.x;
			for(int i=0; i<CardIDs.Count; i++)
			{
				ctrlBattle_CutThumbnail scriptCut = InstCards[i];
				Dorvaria.Japan.CT_CardInfos.Row cardinfo = Dorvaria.Japan.CT_CardInfos.I[CardIDs[i]];
				float pos = i*cutSize.x - offset;
				// Only the first thumbnail, the user's card, receives the skill info.
				yield return StartCoroutine(scriptCut.ReadyThumbnail(cardinfo, pos, (i==0)? battledata.ex_SkillR: null));
			}
		}
#endregion スキルカット初期化
		
		// The effect side is the enemy one only when the formation is Enemy.
		StartCoroutine(StartSkillCut(CardIDs, (battledata.formationT == eBattleFormationT.Enemy)));
	}
	
	/// <summary>
	/// Actor-based variant. Unlike the turn-data version, it waits for the whole cut to finish.
	/// </summary>
	public IEnumerator SkillSplashFadeInOut(GameObject sender, string function, BattleActor actor, BattleCard card, bool isLinkSkill)
	{
		if(isValid == false || null == actor)
			yield break;
		
		target = sender;
		targetFunc = function;
		
		List<int> CardIDs = new List<int>();
		// Player and enemy-user actors show the user's card and, for link skills, each linked card
		// once. Contains skips duplicates. Raid bosses show no cards. Other actors show the card
		// they were given.
		if(actor is BattleActor_Player || actor is BattleActor_Enemy_User)
		{
			// カードのスキル演出の場合、無条件で使用者カードの表示
			if(null != card.CardInfo)
				CardIDs.Add((int)card.CardInfo.CardID);
			if(isLinkSkill)
			{
				// リンクカード表示
				List<BattleCard> cards = card.GetLinkCards();
				for(int i=0; i<cards.Count; i++)
				{
					if(null != cards[i].CardInfo
					&& false == CardIDs.Contains((int)cards[i].CardInfo.CardID))
						CardIDs.Add((int)cards[i].CardInfo.CardID);
				}
			}
		}
		else if(actor is BattleActor_Enemy_RaidBoss)
		{
			// ボススキル演出はカードなし
		}
		else
		{
			// エネミー演出時はターゲットカードが保持されている
			if(null != card.CardInfo)
				CardIDs.Add((int)card.CardInfo.CardID);
		}
		
		// 0 .カード演出に必要な情報取得
		
		// スキル情報取得。selectSkillIndexはActor側が把握
		BattleSkill skill = actor.SelectedSkill;
		
		// Thumbnails are prepared only for skill attacks that have a selected skill. Otherwise
		// only the effect and label run.
		if(actor.IsSkillAttack && skill != null)
		{
			inputLabel.text = skill.Name;
			float offset = (CardIDs.Count*0.5f - 0.5f) * cutSize.x;
			for(int i=0; i<CardIDs.Count; i++)
			{
				ctrlBattle_CutThumbnail scriptCut = InstCards[i];
				Dorvaria.Japan.CT_CardInfos.Row cardinfo = Dorvaria.Japan.CT_CardInfos.I[CardIDs[i]];
				float pos = i*cutSize.x - offset;
				yield return StartCoroutine(scriptCut.ReadyThumbnail(cardinfo, pos, (i==0)? skill.SkillInfo: null));
			}
		}
		
		// The side is chosen by the actor's type, not by formation.
		yield return StartCoroutine(StartSkillCut(CardIDs, (actor is BattleActor_Enemy)));
	}
	
	/// <summary>
	/// Runs the cut itself. It loads and instantiates the side's effect, staggers the thumbnail
	/// slides, slides the label in, holds it, slides it out, then sends the callback and tears
	/// everything down.
	/// </summary>
	private IEnumerator StartSkillCut(List<int> CardIDs, bool isEnemy = false)
	{
		string CutEffectName = string.Empty;
		if(false == isEnemy)
			CutEffectName = prefEffectCutSkillPlayer;
		else
			CutEffectName = prefEffectCutSkillEnemy;
		
		// 2. カットイン開始
		yield return StartCoroutine(LoadBundle(ePathT.Matinee, CutEffectName));
		// 背景出現マテチネ
		GameObject prefEffect = GetBundleAsset<GameObject>(ePathT.Matinee, CutEffectName);
		// The effect's render queue is matched to inputLabel so the label draws in order with the
		// effect.
		if(null != prefEffect)
		{
			GameObject InstEffect = NGUITools.AddChild(rootSkillEffect, prefEffect);
			InsObjs.Add(InstEffect);
			// レンダリングキューを指定のパネルに合わせる
			ctrlRenderQueuePack packRQ = InstEffect.GetComponent<ctrlRenderQueuePack>();
			if(null != packRQ)
				packRQ.SetWidget(inputLabel);
		}
		
		for(int i=0; i<CardIDs.Count; i++)
		{
			ctrlBattle_CutThumbnail scriptCut = InstCards[i];
			// Each thumbnail starts one slide time after the previous one. With the default 0.1
			// and 3 cards, the delays are 0, 0.1 and 0.2 seconds.
			StartCoroutine(scriptCut.ActionStart(i*CutSlideTime, CutStopTime, CutSlideTime, isEnemy));
		}
		
		if(null != labelTPos)
		{
			// 2.1 テキストを流して待つ
			labelTPos.from = new Vector3(-830, 0, 0);
			labelTPos.to = new Vector3(0, 0, 0); 
			labelTPos.duration = CutSlideTime;
			labelTPos.enabled = true;
			labelTPos.ResetToBeginning();
			// The hold covers the stop time plus one slide per card. With the defaults and 3
			// cards, that is 1.5 + 0.1 × 3 = 1.8 seconds.
			yield return new WaitForSeconds(CutStopTime + CutSlideTime*CardIDs.Count);
			// 2.2 テキストを流して転換
			labelTPos.from = new Vector3(0, 0, 0);
			labelTPos.to = new Vector3(830, 0, 0);
			labelTPos.duration = CutSlideTime;
			labelTPos.enabled = true;
			labelTPos.ResetToBeginning();
		}
		// Waits out the label's exit tween before the callback and teardown.
		yield return new WaitForSeconds(CutSlideTime);
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		for(int i=0; i<CardIDs.Count; i++)
		{
			ctrlBattle_CutThumbnail scriptCut = InstCards[i];
			scriptCut.Visible(false);
		}
		// Destroys every recorded instance, including a season matinee if one is still in the
		// list.
		for(int i=0; i<InsObjs.Count; i++)
			GameObject.DestroyImmediate(InsObjs[i].gameObject, true);
		InsObjs.Clear();
		rootSkill.gameObject.SetActive(false);
		
		yield return null;
	}
	
	
	// 例外用
	public IEnumerator ExceptionFadeInOut(List<int> CardIDs, GameObject sender, string function)
	{
		// Shows a fixed list of cards with the enemy effect and no skill info. Unlike the other
		// skill paths, it does not check isValid, and it does not wait for the cut.
		target = sender;
		targetFunc = function;
		
		// Caps the count at the pooled thumbnails. With 5 pooled and 7 IDs, only the first 5 are
		// shown.
		int cardNum = Mathf.Min(InstCards.Count, CardIDs.Count);
		List<int> cardIdList = new List<int>();
		float offset = (cardNum*0.5f - 0.5f) * cutSize.x;
		for(int i=0; i<cardNum; i++)
		{
			ctrlBattle_CutThumbnail scriptCut = InstCards[i];
			cardIdList.Add(CardIDs[i]);
			Dorvaria.Japan.CT_CardInfos.Row cardinfo = Dorvaria.Japan.CT_CardInfos.I[CardIDs[i]];
			float pos = i*cutSize.x - offset;
			yield return StartCoroutine(scriptCut.ReadyThumbnail(cardinfo, pos, null));
		}

		// 例外は敵
		StartCoroutine(StartSkillCut(cardIdList, true));
	}
}
