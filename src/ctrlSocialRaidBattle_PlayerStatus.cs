/*
 * Drives the player's status panel in a social raid battle: level and name labels, HP and momentum
 * bars, buff and bad-condition icons, floating buff and damage-over-time pop-ups, split damage
 * numbers, a ranking change icon and a skill banner. Awake sets isValid only when the key widget
 * references are present, and ReadyStatus and SetStatus do nothing without it. ReadyStatus should
 * run first, because it prepares the critical-hit tweens and the number atlas that the damage
 * coroutines rely on. Two parallel sets of entry points exist. One is fed by sysBattlePlayer,
 * BattleTurnContent and BattleHistory, and the other by BattleActor and plain numbers. Both drive
 * the SetHP and SetMomentum overloads, which either snap the visible bar or set a target that
 * Update slides toward each frame. Most pop-ups follow one pattern on inputPoint: build child
 * rows, fade in while moving, fade out, then destroy the rows.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dorvaria.Japan;

using Mosframe;

using static Table.Enumerations;

using SSL.Battle;

/// <summary>
/// Public widget references are checked once in Awake, and most methods below then use them without
/// null tests.
/// </summary>
public class ctrlSocialRaidBattle_PlayerStatus : sslControlUnit
{
    #region Var
    /// <summary>
    /// Number of times TweenAlphaComplete restarts the ranking icon fade before hiding it; with 2,
    /// the fade plays three times in all.
    /// </summary>
    const int					TWEEN_RANKINGICON_COUNT			= 2;

    // components
    public GameObject			buffIconPos			    = null;
    /// <summary>
    /// Parent for the bad-condition effect instances created by AddBadConditionIE.
    /// </summary>
    public GameObject           badConditionPos         = null;
    public UILabel              inputLv                 = null;
    public UILabel              inputName               = null;
    public UILabel              inputHP                 = null;
    public UILabel              inputMomentum           = null;
    /// <summary>
    /// Pop-up label. Its TweenAlpha and TweenPosition, when present, animate buff text and the
    /// temporary rows parented under it.
    /// </summary>
    public UILabel              inputPoint              = null;
    public UISprite[]           sprCritical             = null; // 치명타
    public UIProgressBar        progressHP              = null;
    /// <summary>
    /// Target HP bar, set at once by SetHP; progressHP is the visible bar that Update slides toward
    /// it.
    /// </summary>
    public UIProgressBar        progressHPAlpha         = null;
    public UIProgressBar        progressMomentum        = null;
    /// <summary>
    /// Target momentum bar, paired with progressMomentum the same way as the HP bars.
    /// </summary>
    public UIProgressBar        progressMomentumAlpha   = null;
    public GameObject			layerDamage			    = null;
	/// <summary>
	/// One number widget per damage hit. DamageMatinee indexes it by hit, so it needs at least as
	/// many entries as the largest hit count.
	/// </summary>
	public ctrlNumberBattle[]	totalNumber             = null;
	/// <summary>
	/// Only initialized with the number atlas in this class; Awake requires exactly five entries.
	/// </summary>
	public ctrlNumberBattle[]	divideNumber            = null;

	public UILabel				inputRanking			= null;
	/// <summary>
	/// Hidden in Awake, then shown, rotated and faded by SetUserRanking.
	/// </summary>
	public UISprite				inputRankingIcon		= null;
    public UISprite             inputBonusAttack        = null;

    /// <summary>
    /// Skill banner, hidden in Awake and shown for about 1.5 seconds by SetSkillIcon.
    /// </summary>
    public GameObject           layerSkill              = null;
    public UILabel              inputSkillName          = null;
    public ctrlSkillIcon        inputSkillIcon          = null;

    // value
    const float					RAISE_GUAGE_SPEED		= 0.4f;
	
	/// <summary>
	/// Set only in Awake when the required widgets exist; guards ReadyStatus and SetStatus.
	/// </summary>
	bool						isValid					= false;
	/// <summary>
	/// Set by the animated paths of SetMomentum and SetHP, and cleared by Update once the visible
	/// bar reaches its target.
	/// </summary>
	bool						isRaisingMomentum		= false;
	bool						isRaisingHP				= false;
	/// <summary>
	/// Counts ranking icon fade completions; reset to 0 by SetUserRanking.
	/// </summary>
	int							tweenCount				= 0;

    /// <summary>
    /// Buff icon width and height in pixels; each icon's x step is SkillSize + SkillOff, which is
    /// 60 with the defaults.
    /// </summary>
    public int SkillSize = 50;
    public int SkillOff = 10;
    /// <summary>
    /// Icons created under buffIconPos; every rebuild destroys and clears them first.
    /// </summary>
    public List<ctrlAffactIcon> buffIcons = new List<ctrlAffactIcon>();
    /// <summary>
    /// Holds at most one effect instance per SkillAffectType, so a repeated type that is already
    /// shown adds nothing.
    /// </summary>
    public Dictionary<SkillAffectType, GameObject> badConditions = new Dictionary<SkillAffectType, GameObject>();
    public List<GameObject> InstTurn = new List<GameObject>();
	/// <summary>
	/// Per-hit percentages of the damage, refilled by each DamageMatinee call; the entries sum to
	/// 100.
	/// </summary>
	List<int> damageDiv							= new List<int>();
    #endregion
    
    #region MonoBehaviour
    protected override void Awake()
    {
        // The base Awake runs before the widget checks below, which decide isValid. If any listed
        // reference is missing, the panel stays inert and layerSkill and the ranking icon keep
        // their scene state.
        base.Awake();

        // animation
        if (buffIconPos != null && layerDamage != null && inputName != null && inputLv != null &&
            inputHP != null && inputMomentum != null &&
            progressHP != null && progressMomentum != null && progressHPAlpha != null && progressMomentumAlpha != null &&
			totalNumber != null && divideNumber.Length == 5 && sprCritical.Length > 0 && inputPoint != null)
        {
            isValid			            = true;

            // The skill banner and ranking icon start hidden; SetSkillIcon and SetUserRanking show
            // them on demand.
            layerSkill.SetActive(false);

            inputRankingIcon.gameObject.SetActive(false);
        }
    }

    public UIWidget GetTopUI()
    {
        return null;
    }
    #endregion

    #region PlayerStatus
    /// <summary>
    /// Prepares the panel for a sysBattlePlayer: fills level and name, sets up the critical sprites
    /// and number atlases, then snaps both bars to the current values. The single yield at the end
    /// makes a caller using yield return wait one frame.
    /// </summary>
    public IEnumerator ReadyStatus(sysBattlePlayer user)
    {
        if (!isValid)
            yield break;

        // Level and name are written only when the elemental slot exists and its data is an
        // InventoryData; otherwise the labels keep their previous text.
        if (user.partys.ContainsKey(SSL.DeckSlotNum.ElementalSlot))
        {
            sysBattleParty elemental = user.partys[SSL.DeckSlotNum.ElementalSlot];
            InventoryData eleData = elemental.data as InventoryData;
            if (eleData != null)
            {
                inputLv.text            = user.figure.Level.ToString();
                // The name is read from DB_User.O.NickName, not from the passed player.
                inputName.text          = DB_User.O.NickName;
            }
        }

        // CriticalEffect
        foreach (UISprite sprite in sprCritical)
        {
            // The ping-pong tween is added only once per sprite, so repeated ReadyStatus calls
            // reuse it. It is created disabled and pulses alpha between 0.5 and 1 every 0.2
            // seconds once DamageMatinee enables it.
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
            // Critical sprites stay hidden until a critical hit turns them on.
            sprite.gameObject.SetActive(false);
        }

        // Every number widget needs the number atlas. If the atlas cannot be loaded, Init is
        // skipped and the widgets stay as they were.
        UIAtlas atlasNumber = this.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
        if (atlasNumber != null)
        {
            foreach (ctrlNumberBattle number in totalNumber)
                number.Init(atlasNumber);

            foreach (ctrlNumberBattle number in divideNumber)
                number.Init(atlasNumber);
        }

        // Immediately = true snaps the visible bars, so the panel opens without a slide.
        SetHP(user.figure, true);
        SetMomentum(user.figure, true);

        yield return null;
    }

    /// <summary>
    /// BattleActor variant of the same setup. The bars come from CurHp/MaxHp and CurMMT/MaxMMT, and
    /// the int casts drop the fractional part of the current values.
    /// </summary>
    public IEnumerator ReadyStatus(SSL.Battle.BattleActor player)
    {
        if (!isValid)
            yield break;

        SSL.Battle.BattleCard elementalCard = player.GetElementalCard();

        // The labels are written only when the elemental card, its data and its card info are all
        // present; the level itself comes from player.Lv.
        if (elementalCard != null && elementalCard.Data != null && elementalCard.CardInfo != null)
        {
            InventoryData data = elementalCard.Data as InventoryData;
            CT_CardInfos.Row cardinfo = elementalCard.CardInfo;

            inputLv.text = player.Lv.ToString();
            inputName.text = DB_User.O.NickName;
        }
        // CriticalEffect
        foreach (UISprite sprite in sprCritical)
        {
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

        UIAtlas atlasNumber = this.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
        if (atlasNumber != null)
        {
            foreach (ctrlNumberBattle number in totalNumber)
                number.Init(atlasNumber);

            foreach (ctrlNumberBattle number in divideNumber)
                number.Init(atlasNumber);
        }


        SetHP((int)player.CurHp, player.MaxHp, true);
        SetMomentum((int)player.CurMMT, player.MaxMMT, true);

        yield return null;
    }

	/// <summary>
	/// Slides each flagged bar toward its target at RAISE_GUAGE_SPEED per second, in the direction
	/// of the gap. When the bar reaches or passes the target it is set exactly onto it and the flag
	/// is cleared. Example: bar 0.8, target 0.5 at 60 fps subtracts about 0.0067 per frame and
	/// lands on 0.5 after about 0.75 seconds.
	/// </summary>
	void Update()
	{
		// RaisingEffect
		if (isRaisingHP)
		{
            float direction = 0f;
            // Equal values pick direction +1, so the check below finds value >= target on that
            // same frame and stops at once.
            if (progressHP.value <= progressHPAlpha.value)
            {
                direction = 1f;
            }
            else
            {
                direction = -1f;
            }
            progressHP.value += Time.deltaTime * direction * RAISE_GUAGE_SPEED;

            // Testing the crossing against the chosen direction lets one code path stop both
            // rising and falling bars; without the assignment the bar would end slightly past the
            // target.
            if (direction > 0f && progressHP.value >= progressHPAlpha.value)
            {
                isRaisingHP = false;
                progressHP.value = progressHPAlpha.value;
            }
            else if (direction < 0f && progressHP.value <= progressHPAlpha.value)
            {
                isRaisingHP = false;
                progressHP.value = progressHPAlpha.value;
            }
		}

		if (isRaisingMomentum)
		{	
            float direction = 0f;
            if (progressMomentum.value <= progressMomentumAlpha.value)
            {
                direction = 1f;
            }
            else
            {
                direction = -1f;
            }
            progressMomentum.value += Time.deltaTime * direction * RAISE_GUAGE_SPEED;
				
			if (direction > 0f && progressMomentum.value >= progressMomentumAlpha.value)
			{
				isRaisingMomentum	= false;
				progressMomentum.value = progressMomentumAlpha.value;
			}
            else if (direction < 0f && progressMomentum.value <= progressMomentumAlpha.value)
            {
                isRaisingMomentum = false;
                progressMomentum.value = progressMomentumAlpha.value;
            }
		}
	}
	
	/// <summary>
	/// Caps figure.statPlay.HP at statBase.HP in the figure itself before display, so an overheal
	/// is removed from the stat, not only from the label. Example: HP 1300 with base 1200 becomes
	/// 1200, shows "1200 / 1200" and targets 1.0. A null figure is ignored.
	/// </summary>
	void SetHP(sysBattleFigure figure, bool Immediately = false)
	{
        if (figure == null)
            return;
        
        figure.statPlay.HP = System.Math.Min(figure.statPlay.HP, figure.statBase.HP);
    
		inputHP.text = string.Format("{0} / {1}", figure.statPlay.HP, figure.statBase.HP);
		
        // Animated path: only the target bar moves now, and Update slides the visible bar after
        // it.
        if (!Immediately)
        {
            progressHPAlpha.value = ((float)figure.statPlay.HP / (float)figure.statBase.HP);

			isRaisingHP			            = true;
        }
        else 
        {
            // Immediate path: both bars take the ratio, so nothing slides.
            progressHPAlpha.value = ((float)figure.statPlay.HP / (float)figure.statBase.HP);
			progressHP.value	            = progressHPAlpha.value;
		}
	}

    /// <summary>
    /// The label shows the raw values before clamping, so a negative curHp appears as passed while
    /// the bar uses the clamped value. Example: curHp -50 with maxHp 1000 shows "-50 / 1000" and
    /// targets 0.
    /// </summary>
    public void SetHP(int curHp, int maxHp, bool Immediately = false)
    {
        inputHP.text = string.Format("{0} / {1}", curHp, maxHp);

        // The curHp clamp uses the maxHp passed in. maxHp is then raised to at least 1, so a zero
        // maximum divides by 1 instead of 0.
        curHp = Mathf.Clamp(curHp, 0, maxHp + 1);
        maxHp = Mathf.Max(1, maxHp);

        if (!Immediately)
        {
            progressHPAlpha.value = ((float)curHp / (float)maxHp);

            isRaisingHP = true;
        }
        else
        {
            progressHPAlpha.value = ((float)curHp / (float)maxHp);
            progressHP.value = progressHPAlpha.value;
        }
    }
		
	/// <summary>
	/// Momentum is shown as a truncated percent of statBase.MMT rather than as a count. Example:
	/// MMT 37 of 120 gives a ratio of 0.308, shown as "30 %". Unlike SetHP, the stat itself is not
	/// capped.
	/// </summary>
	void SetMomentum(sysBattleFigure figure, bool Immediately = false)
	{
        if (figure == null)
            return;
        
		inputMomentum.text						= string.Format ("{0} %", (int)(((float)figure.statPlay.MMT / (float)figure.statBase.MMT) * 100f));

        if (!Immediately)
        {
            progressMomentumAlpha.value         = ((float)figure.statPlay.MMT / (float)figure.statBase.MMT);

            isRaisingMomentum			        = true;
        }
        else
        {
            progressMomentumAlpha.value             = ((float)figure.statPlay.MMT / (float)figure.statBase.MMT);
			progressMomentum.value		            = progressMomentumAlpha.value;
		}
	}

    public void SetMomentum(int curMmt, int maxMmt, bool Immediately = false)
    {
        // Unlike the int SetHP, the clamps run before the label, so the percent uses clamped
        // values. Example: curMmt 150 of 100 is clamped to 101 and shown as "101 %".
        curMmt	= Mathf.Clamp(curMmt, 0, maxMmt + 1);
        maxMmt	= Mathf.Max(1, maxMmt);
        
		inputMomentum.text = string.Format("{0} %", (int)(((float)curMmt / (float)maxMmt) * 100f));

        if (!Immediately)
        {
            progressMomentumAlpha.value = ((float)curMmt / (float)maxMmt);

            isRaisingMomentum = true;
        }
        else
        {
            progressMomentumAlpha.value = ((float)curMmt / (float)maxMmt);
            progressMomentum.value = progressMomentumAlpha.value;
        }
    }
    #endregion

    #region Buff
	// 버프 설치할 주인
	sysBattlePlayer GetOwner(BattleTurnContent turnData)
	{
		// The figure drawn by the callers is chosen by whether the turn owner is the User player:
		// if so, the owner is used, otherwise the enemy.
		return turnData.turnOwner.playerT == SSL.eBattlePlayerT.User ? turnData.turnOwner : turnData.turnEnemy;
	}

    /// <summary>
    /// Destroys every icon object and empties the list. Unity's Destroy takes effect at the end of
    /// the frame, so the objects linger until then while the list is already empty.
    /// </summary>
    public void BuffIconClear()
    {
        foreach (ctrlAffactIcon ctrlSkill in buffIcons)
        {
            Destroy(ctrlSkill.gameObject);
        }
        buffIcons.Clear();
    }

    /// <summary>
    /// Rebuilds the buff icon row from the owner's applyBuff. On Player formation turns it then
    /// shows a floating text of stat changes, and finally it animates both bars toward the owner's
    /// figure. The text part lasts during seconds: a fade-in over during/2 while the position tween
    /// runs for during, then a fade-out over during/2.
    /// </summary>
    public IEnumerator SetBuff(BattleTurnContent turnData, bool turnPlay = true, float during = 1f)
    {
        if (turnData == null)
            yield break;

        // Ends without touching the icons or bars when no owner is found.
        sysBattlePlayer playUser = GetOwner(turnData);
        if (playUser == null)
            yield break;

        // clear
        foreach (ctrlAffactIcon ctrlSkill in buffIcons)
        {
            Destroy(ctrlSkill.gameObject);
        }
        // The row is rebuilt from scratch on each call, so icons of buffs no longer in applyBuff
        // disappear.
        buffIcons.Clear();
        
        // 새롭게 추가
        foreach (sysBuffInfo buff in playUser.applyBuff)
        {
            // Each icon is a new child of buffIconPos, and its type comes from the skill effect
            // table row of the buff's skill.
            ctrlAffactIcon ctrlAffact   = NGUITools.AddChild(buffIconPos).AddComponent<ctrlAffactIcon>();
            ctrlAffact.SkillID          = (int)buff.skillR.SkillID;
            ctrlAffact.IconWidth        = this.SkillSize;
            ctrlAffact.IconHeight       = this.SkillSize;
                
            CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)buff.skillR.SkillEffectID];
            ctrlAffact.BuffIconType     = skillEffectInfos.BuffIcon;
            ctrlAffact.TurnCount        = buff.remainTurn;
            buffIcons.Add(ctrlAffact);
        }

        // Icons are laid out left to right from x = 0, and only z is kept from buffIconPos' own
        // local position. With SkillSize 50 and SkillOff 10 the x values are 0, 60, 120.
        for (int i = 0; i < buffIcons.Count; i++)
        {
            Vector3 pos = buffIconPos.transform.localPosition;
            pos.x = i * (this.SkillSize + this.SkillOff);
            pos.y = 0;

            buffIcons[i].transform.localPosition = pos;
        }

        if (turnData.Turn == SSL.eBattleFormationT.Player)
        {
            string inputText = string.Empty;
            // With turnPlay set, the one-shot buffOnce values are consumed: each non-zero one is
            // appended and reset to 0, so it shows only once. Otherwise the persistent buff values
            // are shown and left unchanged.
            if (turnPlay)
            {
                if (turnData.buffOnceATK != 0f)
                {
                    // Each localized format receives the text so far, a color tag chosen by the
                    // sign of the value and the value itself, so the six stats chain into one
                    // string.
                    inputText = System.String.Format(Localization.Get("status0"), inputText, (turnData.buffOnceATK < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceATK);
                    turnData.buffOnceATK = 0f;
                }
                if (turnData.buffOnceDEF != 0f)
                {
                    inputText = System.String.Format(Localization.Get("status1"), inputText, (turnData.buffOnceDEF < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceDEF);
                    turnData.buffOnceDEF = 0f;
                }
                if (turnData.buffOnceHP != 0f)
                {
                    inputText = System.String.Format(Localization.Get("status2"), inputText, (turnData.buffOnceHP < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceHP);
                    turnData.buffOnceHP = 0f;
                }
                if (turnData.buffOnceCP != 0f)
                {
                    // CP, SR and RES are fractions, shown times 100 and truncated, so 0.155 shows
                    // as 15.
                    inputText = System.String.Format(Localization.Get("status3"), inputText, (turnData.buffOnceCP < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceCP * 100f));
                    turnData.buffOnceCP = 0f;
                }
                if (turnData.buffOnceSR != 0f)
                {
                    inputText = System.String.Format(Localization.Get("status4"), inputText, (turnData.buffOnceSR < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceSR * 100f));
                    turnData.buffOnceSR = 0f;
                }
                if (turnData.buffOnceRES != 0f)
                {
                    inputText = System.String.Format(Localization.Get("status5"), inputText, (turnData.buffOnceRES < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceRES * 100f));
                    turnData.buffOnceRES = 0f;
                }
            }
            else
            {
                if (turnData.buffATK != 0f)
                    inputText = System.String.Format(Localization.Get("status0"), inputText, (turnData.buffATK < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffATK);

                if (turnData.buffDEF != 0f)
                    inputText = System.String.Format(Localization.Get("status1"), inputText, (turnData.buffDEF < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffDEF);
                
                if (turnData.buffHP != 0f)
                    inputText = System.String.Format(Localization.Get("status2"), inputText, (turnData.buffHP < 0f ? "[851E85]" : "[FFFF00]"), (int)turnData.buffHP);
                
                if (turnData.buffCP != 0f)
                    inputText = System.String.Format(Localization.Get("status3"), inputText, (turnData.buffCP < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffCP * 100f));
                
                if (turnData.buffSR != 0f)
                    inputText = System.String.Format(Localization.Get("status4"), inputText, (turnData.buffSR < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffSR * 100f));
                
                if (turnData.buffRES != 0f)
                    inputText = System.String.Format(Localization.Get("status5"), inputText, (turnData.buffRES < 0f ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffRES * 100f));
            }
            
			// Nothing is animated when no stat changed, and the coroutine goes straight to the bar
			// update.
			if (string.IsNullOrEmpty(inputText) == false)
			{
				inputPoint.text = inputText.ToString();
				
				// Both tweens are optional components on inputPoint; if one is missing, that part
				// of the animation is skipped.
				TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
				TweenPosition TPos	= inputPoint.gameObject.GetComponent<TweenPosition>();
				if (TAlpha != null)
				{
					TAlpha.enabled	= true;
					TAlpha.duration		= during * 0.5f;
					TAlpha.style			= UITweener.Style.Once;
					TAlpha.from			    = 0f;
					TAlpha.to			    = 1f;
					// ResetToBeginning restarts the tween from its from value with the settings
					// just assigned.
					TAlpha.ResetToBeginning();
				}
				if (TPos != null)
				{
					TPos.enabled		    = true;
					TPos.duration			= during;
					TPos.style				= UITweener.Style.Once;
					TPos.ResetToBeginning();
				}
				
				// The fade-out starts halfway through, while the position tween is still running.
				yield return new WaitForSeconds(during * 0.5f);
				
				if (TAlpha != null)
				{
					TAlpha.enabled		    = true;
					TAlpha.duration		    = during * 0.5f;
					TAlpha.style			= UITweener.Style.Once;
					TAlpha.from			    = 1f;
					TAlpha.to			    = 0f;
					TAlpha.ResetToBeginning();
				}

				yield return new WaitForSeconds(during * 0.5f);
			}
        }

        // The bars animate after the pop-up text, if any, so the HP and momentum changes slide in
        // once it has faded.
        SetHP(playUser.figure);
        SetMomentum(playUser.figure);
    }

    /// <summary>
    /// Drains actor.BuffMsgQueue into stacked icon-and-text rows under inputPoint, plays
    /// ShowInputPoint once for all of them, then destroys them. With an empty queue it returns
    /// without animating; the queue is empty afterwards either way.
    /// </summary>
    public IEnumerator SetBuff(BattleActor actor)
    {
        List<GameObject> Buffobject = new List<GameObject>();
        while (actor.BuffMsgQueue.Count > 0)
        {
            BuffMsg buff = actor.BuffMsgQueue.Dequeue();

            // Buffobject.Count before the Add is the row index, so the rows stack 100 pixels
            // apart.
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, buff.Msg, buff.IconName)
                    );
        }
        if (Buffobject.Count > 0)
        {
            // The rows are children of inputPoint, so its position tween carries them, and waiting
            // for ShowInputPoint keeps them alive for its full second.
            yield return StartCoroutine(ShowInputPoint(string.Empty));

            for (int i = 0; i < Buffobject.Count; i++)
                DestroyImmediate(Buffobject[i].gameObject, true);

            Buffobject.Clear();
            Buffobject = null;
        }
    }

    /// <summary>
    /// BattleActor version of the icon rebuild. Entries flagged IsDelete are skipped, the icon type
    /// comes from each entry's SkillEffectInfo and the turn count from its Count. It has no waiting
    /// step, so it finishes on the coroutine's first step.
    /// </summary>
    public IEnumerator SetBuffIcon(BattleActor player, int turn)
    {
        if (player == null)
            yield break;

        // clear
        foreach (ctrlAffactIcon ctrlSkill in buffIcons)
        {
            Destroy(ctrlSkill.gameObject);
        }
        buffIcons.Clear();

        List<BattleSkill_Continuous> buffList = player.BuffAndDebuffList;
        for (int i = 0; i < buffList.Count; i++)
        {
            // 버프
            if (buffList[i].IsDelete)
                continue;

            // 새롭게 추가
            ctrlAffactIcon ctrlAffact = NGUITools.AddChild(buffIconPos).AddComponent<ctrlAffactIcon>();
            ctrlAffact.SkillID = buffList[i].SkillID;
            ctrlAffact.IconWidth = this.SkillSize;
            ctrlAffact.IconHeight = this.SkillSize;
            
            ctrlAffact.BuffIconType = buffList[i].SkillEffectInfo.BuffIcon;
            ctrlAffact.TurnCount = buffList[i].Count;
            buffIcons.Add(ctrlAffact);
        }

        for (int i = 0; i < buffIcons.Count; i++)
        {
            Vector3 pos = buffIconPos.transform.localPosition;
            pos.x = i * (this.SkillSize + this.SkillOff);
            pos.y = 0;

            buffIcons[i].transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Sets inputPoint to the localized text for msg and plays the shared pop-up with fixed timing:
    /// a fade-in over 0.5 s while moving for 1 s, then a fade-out over 0.5 s. The coroutine lasts
    /// one second.
    /// </summary>
    public IEnumerator ShowInputPoint(string msg = "")
    {
        inputPoint.text = Localization.Get(msg);
        
        TweenAlpha TAlpha   = inputPoint.gameObject.GetComponent<TweenAlpha>();
        TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
        if (TAlpha != null)
        {
            TAlpha.enabled                              = true;
            TAlpha.duration                             = 0.5f;
            TAlpha.style                                = UITweener.Style.Once;
            TAlpha.from                                 = 0f;
            TAlpha.to                                   = 1f;
            TAlpha.ResetToBeginning();
        }
        if (TPos != null)
        {
            TPos.enabled                                = true;
            TPos.duration                               = 1f;
            TPos.style                                  = UITweener.Style.Once;
            TPos.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.5f);

        if (TAlpha != null)
        {
            TAlpha.enabled                              = true;
            TAlpha.duration                             = 0.5f;
            TAlpha.style                                = UITweener.Style.Once;
            TAlpha.from                                 = 1f;
            TAlpha.to                                   = 0f;
            TAlpha.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.5f);
    }

    public void AddBadCondition(SkillAffectType skillType, int skillID)
    {
        // Fire-and-forget wrapper; the effect appears only after its bundle has finished loading.
        StartCoroutine(AddBadConditionIE(skillType, skillID));
    }

    public IEnumerator AddBadConditionIE(SkillAffectType skillType, int skillID)
    {
        // Adds the effect for skillType only once. The skill row gives the effect row, whose
        // BadCondition names the effect asset to load and instantiate under badConditionPos. If a
        // row is missing, nothing is added. If the asset does not load, the type stays
        // unregistered, so a later call tries again.
        if (badConditions.ContainsKey(skillType) == false)
        {
            CT_SkillInfos.Row skillR = CT_SkillInfos.I[skillID];
            if (skillR == null)
                yield break;

            CT_SkillEffectInfos.Row effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
            if (effectR == null)
                yield break;

            // load badConditionPS
            string fxName = effectR.BadCondition;
            // The bundle must finish loading before GetBundleAsset can return the prefab.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, fxName));
            GameObject badConditionFX = this.GetBundleAsset<GameObject>(SSL.ePathT.Effect, fxName, true);
            if (badConditionFX)
            {
                // add
                GameObject go = NGUITools.AddChild(badConditionPos, badConditionFX);

                // Registering the instance lets RemoveBadCondition and ClearBadCondition destroy
                // it later.
                badConditions.Add(skillType, go);
            }
        }
        
        yield return null;
    }

    public void ClearBadCondition()
    {
        // Destroys every effect object and empties the map; a null or empty map is left as it is.
        if (badConditions == null || badConditions.Count <= 0)
            return;

        foreach (KeyValuePair<SkillAffectType, GameObject> kv in badConditions)
        {
            Destroy(kv.Value);
        }
        badConditions.Clear();
    }

    public void RemoveBadCondition(SkillAffectType skillType)
    {
        // Removes the entry for skillType if present. Returning right after Remove ends the
        // foreach, because continuing to enumerate a Dictionary after changing it throws.
        foreach (KeyValuePair<SkillAffectType, GameObject> kv in badConditions)
        {
            if (kv.Key == skillType)
            {
                Destroy(kv.Value);

                badConditions.Remove(kv.Key);
                return;
            }
        }
    }

    public void RemoveTurnDownCondition(sysBattlePlayer player)
    {
        // Empties player.listRemoveBuff and removes the bad-condition effect for each entry's
        // skill type along the way. The i-- after each removal keeps the index at 0, so every
        // entry is processed in order and the list ends empty.
        for (int i = 0; i < player.listRemoveBuff.Count; i++)
        {
            RemoveBadCondition(player.listRemoveBuff[i].skillR.SkillType);
            player.listRemoveBuff.Remove(player.listRemoveBuff[i]);
            i--;
        }
    }
    #endregion


    #region MakeGameObject
    private GameObject MakeBuffGameObject(GameObject parent, int Index, string value, string iconString)
    {
        // Builds one pop-up row under parent: a 100x100 sprite from the icons atlas at x = -100, y
        // = Index * 100 (Index 2 gives y = 200), with a bold outlined label. The label sits 50
        // pixels right of the centered pivot, which is the sprite's right edge. The caller owns
        // the returned object and destroys it.
        UISprite sprIcon = NGUITools.AddWidget<UISprite>(parent);
        if (sprIcon != null)
        {
            sprIcon.pivot = UIWidget.Pivot.Center;
            sprIcon.width = 100;
            sprIcon.height = 100;
            sprIcon.depth = 2;

            sprIcon.transform.localPosition = new Vector3(-100f, Index * 100, 0);
            sprIcon.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
            sprIcon.spriteName = iconString;

            UILabel valueLabel = NGUITools.AddWidget<UILabel>(sprIcon.gameObject);
            if (valueLabel != null)
            {
                // The label is styled only if the font resource loads; otherwise it keeps its
                // default settings and the value text is not set.
                Font font = sslProcess.I.Resources.GetResFont("MALGUNBD");
                if (font != null)
                {
                    valueLabel.ambigiousFont                    = font;
                    valueLabel.fontSize                         = 70;
                    valueLabel.fontStyle                        = FontStyle.BoldAndItalic;
                    valueLabel.text                             = value;
                    valueLabel.pivot                            = UIWidget.Pivot.Left;
                    valueLabel.alignment                        = NGUIText.Alignment.Left;
                    valueLabel.width                            = 500;
                    valueLabel.height                           = 70;
                    valueLabel.effectStyle                      = UILabel.Effect.Outline;
                    valueLabel.overflowMethod                   = UILabel.Overflow.ClampContent;
                    valueLabel.depth                            = 3;
                    valueLabel.spacingX                         = 10;
                }

                valueLabel.transform.localPosition              = new Vector3(50f, 0, 0);
            }
        }
        return sprIcon.gameObject;
    }
    #endregion

    #region SetDot
    /// <summary>
    /// Rebuilds the buff icons like SetBuff, then shows one row per non-zero damage-over-time
    /// value, each with its own color and icon. The rows animate over during seconds (by default 1
    /// s fade-in and 1 s fade-out) and are then destroyed. Finally both bars slide toward the
    /// owner's figure.
    /// </summary>
    public IEnumerator SetDot(BattleTurnContent turnData, float during = 2f)
    {
        if (turnData == null)
            yield break;

        sysBattlePlayer playUser = GetOwner(turnData);
        
        // clear
        foreach (ctrlAffactIcon ctrlSkill in buffIcons)
        {
            Destroy(ctrlSkill.gameObject);
        }
        buffIcons.Clear();

        // 새롭게 추가
        foreach (sysBuffInfo buff in playUser.applyBuff)
        {
            ctrlAffactIcon ctrlAffact = NGUITools.AddChild(buffIconPos).AddComponent<ctrlAffactIcon>();
            ctrlAffact.SkillID = (int)buff.skillR.SkillID;
            ctrlAffact.IconWidth = this.SkillSize;
            ctrlAffact.IconHeight = this.SkillSize;

            CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)buff.skillR.SkillEffectID];
            ctrlAffact.BuffIconType = skillEffectInfos.BuffIcon;
            ctrlAffact.TurnCount = buff.remainTurn;
            buffIcons.Add(ctrlAffact);
        }

        for (int i = 0; i < buffIcons.Count; i++)
        {
            Vector3 pos = buffIconPos.transform.localPosition;
            pos.x = i * (this.SkillSize + this.SkillOff);
            pos.y = 0;

            buffIcons[i].transform.localPosition = pos;
        }

        // Row order follows the checks below: heal, blood, burns, sucking, frozen, poison, charm.
        // Only non-zero values get a row, so with only burns and poison set they take rows 0 and
        // 1. Values are truncated to int for display.
        List<GameObject> Buffobject = new List<GameObject>();
        if (turnData.dotHP != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FFFF00]{0}[-]", (int)turnData.dotHP), "DC_Heal")
                    );
        }
        if (turnData.dotBlood != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotBlood), "Dot_Blood")
                    );
        }
        if (turnData.dotBurns != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotBurns), "Burns_Magic")
                    );
        }
        if (turnData.dotSucking != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotSucking), "Sucking_Magic")
                    );
        }
        if (turnData.dotFrozen != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[0000FF]{0}[-]", (int)turnData.dotFrozen), "Frozen_Magic")
                    );
        }
        if (turnData.dotPoison != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[00FF00]{0}[-]", (int)turnData.dotPoison), "Dot_Poison")
                    );
        }
        if (turnData.dotCharm != 0f)
        {
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotCharm), "Charm_Attack")
                    );
        }

        if (Buffobject.Count != 0)
        {
            // The label text is cleared so that only the rows show; the position tween on
            // inputPoint still carries the child rows.
            inputPoint.text = string.Empty;

            TweenAlpha TAlpha   = inputPoint.gameObject.GetComponent<TweenAlpha>();
            TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
            if (TAlpha != null)
            {
                TAlpha.enabled                              = true;
                TAlpha.duration                             = during * 0.5f;
                TAlpha.style                                = UITweener.Style.Once;
                TAlpha.from                                 = 0f;
                TAlpha.to                                   = 1f;
                TAlpha.ResetToBeginning();
            }
            if (TPos != null)
            {
                TPos.enabled                                = true;
                TPos.duration                               = during;
                TPos.style                                  = UITweener.Style.Once;
                TPos.ResetToBeginning();
            }

            yield return new WaitForSeconds(during * 0.5f);

            if (TAlpha != null)
            {
                TAlpha.enabled                              = true;
                TAlpha.duration                             = during * 0.5f;
                TAlpha.style                                = UITweener.Style.Once;
                TAlpha.from                                 = 1f;
                TAlpha.to                                   = 0f;
                TAlpha.ResetToBeginning();
            }

            yield return new WaitForSeconds(during * 0.5f);
            
            // The rows are destroyed right after the fade, so they never outlive the animation.
            for (int i = 0; i < Buffobject.Count; i++)
                DestroyImmediate(Buffobject[i].gameObject, true);

            Buffobject.Clear();
            Buffobject = null;
        }

        SetHP(playUser.figure);
        SetMomentum(playUser.figure);
    }
    #endregion

    #region 
    public IEnumerator SetRecoveryHP(BattleTurnContent turnData, float during = 2f)
    {
        // Shows a single heal row for turnData.backSkill.recoveryHP when it is non-zero, then
        // animates the HP bar toward turnEnemy's figure. The stat is only displayed here, not
        // changed. With a zero value nothing happens.
        if (turnData == null)
            yield break;
    
        if (turnData.backSkill.recoveryHP != 0f)
        {
            List<GameObject> Buffobject = new List<GameObject>();
            Buffobject.Add(
                    MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FFFF00]{0}[-]", (int)turnData.backSkill.recoveryHP), "D_Heal")
                    );

            if (Buffobject.Count != 0)
            {
                inputPoint.text = string.Empty;

                TweenAlpha TAlpha   = inputPoint.gameObject.GetComponent<TweenAlpha>();
                TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
                if (TAlpha != null)
                {
                    TAlpha.enabled                              = true;
                    TAlpha.duration                             = during * 0.5f;
                    TAlpha.style                                = UITweener.Style.Once;
                    TAlpha.from                                 = 0f;
                    TAlpha.to                                   = 1f;
                    TAlpha.ResetToBeginning();
                }
                if (TPos != null)
                {
                    TPos.enabled                                = true;
                    TPos.duration                               = during;
                    TPos.style                                  = UITweener.Style.Once;
                    TPos.ResetToBeginning();
                }

                yield return new WaitForSeconds(during * 0.5f);

                if (TAlpha != null)
                {
                    TAlpha.enabled                              = true;
                    TAlpha.duration                             = during * 0.5f;
                    TAlpha.style                                = UITweener.Style.Once;
                    TAlpha.from                                 = 1f;
                    TAlpha.to                                   = 0f;
                    TAlpha.ResetToBeginning();
                }

                yield return new WaitForSeconds(during * 0.5f);

                for (int i = 0; i < Buffobject.Count; i++)
                    DestroyImmediate(Buffobject[i].gameObject, true);

                Buffobject.Clear();
                Buffobject = null;
            }

            SetHP(turnData.turnEnemy.figure);
        }
    }

    public IEnumerator SetAnimHP(BattleTurnContent turnData, int dmg, float during = 2f)
    {
        // Shows dmg in a green row with an empty sprite name. After the animation it subtracts dmg
        // from turnEnemy's play HP and slides the bar. Example: HP 500 with dmg 120 leaves 380; a
        // negative dmg raises HP, which SetHP then caps at the base HP.
        List<GameObject> Buffobject = new List<GameObject>();
        Buffobject.Add(
                MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[00FF00]{0}[-]", dmg), string.Empty)
                );

        if (Buffobject.Count != 0)
        {
            inputPoint.text = string.Empty;

            TweenAlpha TAlpha   = inputPoint.gameObject.GetComponent<TweenAlpha>();
            TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
            if (TAlpha != null)
            {
                TAlpha.enabled                              = true;
                TAlpha.duration                             = during * 0.5f;
                TAlpha.style                                = UITweener.Style.Once;
                TAlpha.from                                 = 0f;
                TAlpha.to                                   = 1f;
                TAlpha.ResetToBeginning();
            }
            if (TPos != null)
            {
                TPos.enabled                                = true;
                TPos.duration                               = during;
                TPos.style                                  = UITweener.Style.Once;
                TPos.ResetToBeginning();
            }

            yield return new WaitForSeconds(during * 0.5f);

            if (TAlpha != null)
            {
                TAlpha.enabled                              = true;
                TAlpha.duration                             = during * 0.5f;
                TAlpha.style                                = UITweener.Style.Once;
                TAlpha.from                                 = 1f;
                TAlpha.to                                   = 0f;
                TAlpha.ResetToBeginning();
            }

            yield return new WaitForSeconds(during * 0.5f);
            for (int i = 0; i < Buffobject.Count; i++)
                DestroyImmediate(Buffobject[i].gameObject, true);

            Buffobject.Clear();
            Buffobject = null;
        }
            
        // The HP change happens only after the pop-up finishes, so the bar moves once the number
        // has faded.
        turnData.turnEnemy.figure.statPlay.HP -= dmg;
        SetHP(turnData.turnEnemy.figure);
    }
    #endregion

	/* *
	 * 세팅
	 */
	public void SetStatus(sysBattlePlayer user)
	{
		// Ignored until Awake has validated the panel; otherwise slides both bars to the user's
		// current figure.
		if (!this.isValid)
			return;

		SetHP(user.figure);
        SetMomentum(user.figure);
	}

	public void SetDamage(sysBattlePlayer user, BattleHistory data)
	{
		// Starts the bar slides first, then plays the split damage numbers only for a positive
		// damagePoint, running alongside the slide.
		SetHP(user.figure);
        SetMomentum(user.figure);

        // Damage
        if (data.damagePoint > 0)
            StartCoroutine(DamageMatinee(data));
	}

    public void SetDamage(BattleActor actor, Dorvaria.Japan.CT_SkillInfos.Row skillR, int dmg, bool isCritical)
    {
        // Plays the split damage numbers for a BattleActor hit; the bars are not updated here.
        StartCoroutine(DamageMatinee(skillR, dmg, isCritical));
    }

	/* *
	 * Matinee
	 */
	IEnumerator DamageMatinee(BattleHistory data)
	{
        // Splits data.damagePoint into EffectDamageCnt hits with random shares and shows each on
        // its own totalNumber widget, 1/count seconds apart. It then holds for 1 second and hides
        // the critical sprites.
        if (data == null)
            yield break;
        
		int damage							= (int)data.damagePoint;
		int divShowCount					= 0;
        ctrlNumberBattle.eNumberColor colorT = ctrlNumberBattle.eNumberColor.Normal;
        // The hit count comes from the effect row of the skill, or else of the normal attack. With
        // neither, the count stays 0, no numbers are shown and only the 1 second hold runs. A
        // skill with deck links is colored LinkSkill, otherwise Skill; a normal attack keeps
        // Normal.
        if (data.ex_SkillR != null)
        {
            Dorvaria.Japan.CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(int)data.ex_SkillR.SkillEffectID];
            divShowCount = (int)skillEffectInfos.EffectDamageCnt;

            if (data.ex_DeckLinks.Count > 0)
                colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
            else
                colorT = ctrlNumberBattle.eNumberColor.Skill;
        }
        else if (data.ex_AttackR != null)
        {
            Dorvaria.Japan.CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(int)data.ex_AttackR.SkillEffectID];
            divShowCount = (int)skillEffectInfos.EffectDamageCnt;
        }

		// 치명타
		if (data.isCritical)
		{
			// Critical overrides any skill color and starts every critical sprite's ping-pong
			// tween prepared in ReadyStatus.
			colorT = ctrlNumberBattle.eNumberColor.Critical;
			
			foreach (UISprite sprite in sprCritical)
			{
				sprite.gameObject.SetActive(true);
				
				TweenAlpha TAlpha	= sprite.gameObject.GetComponent<TweenAlpha>();
				if (TAlpha != null)
				{
					TAlpha.enabled		= true;
					TAlpha.ResetToBeginning();
				}
			}
		}

		damageDiv.Clear();

		int percent							= 0;
		// Every hit but the last gets a random whole percent from 0 up to 100 / count, and the
		// last gets the remainder, so the shares add to 100. Example with 3 hits: 20 and 10, then
		// 70, so 1000 damage shows 200, 100 and 700.
		for (int i = 0; i < divShowCount; i++)
		{
			if (i == (divShowCount - 1))
			{
				damageDiv.Add(100 - percent);
			}
			else
			{
				damageDiv.Add(((int)Random.Range(0f, 100f / divShowCount)));
				percent						+= damageDiv[i];
			}
		}
		
        float showDuration                  = 1.0f / divShowCount;
		for (int i = 0; i < divShowCount; i++)
		{
            // Each hit's value is truncated, so the shown hits can add up to slightly less than
            // damage; 999 at 20 % shows 199.
            int divValue = (int)(damage * damageDiv[i] * 0.01f);
            totalNumber[i].unitShowDuring = showDuration;
            // Hit i uses totalNumber[i], so the hit count must not exceed the widget array length.
            totalNumber[i].Action(divValue, data.isCritical ? ctrlNumberBattle.eNumberAction.Critical : ctrlNumberBattle.eNumberAction.Once, colorT);
			
			yield return new WaitForSeconds(showDuration);
		}

		// The last number stays up for this hold before the critical sprites are hidden.
		yield return new WaitForSeconds(1.0f);

		foreach (UISprite sprite in sprCritical)
		{
			sprite.gameObject.SetActive(false);
		}

		yield return null;
	}

    IEnumerator DamageMatinee(CT_SkillInfos.Row skillR, int dmg, bool isCritical)
    {
        // Actor variant with at least one hit (EffectDamageCnt when it is above 0). The color
        // comes from the critical flag or the skill's UseType, the shares come from integer
        // Random.Range, and the final hold is 0.3 seconds.
        int damage = dmg;

        int divShowCount = 1;
        if (skillR != null)
        {
            CT_SkillEffectInfos.Row effectR = CT_SkillEffectInfos.I[(int)skillR.SkillEffectID];
            if (effectR != null)
            {
                if (effectR.EffectDamageCnt > 0)
                    divShowCount = (int)effectR.EffectDamageCnt;
            }
        }

        ctrlNumberBattle.eNumberColor colorT = ctrlNumberBattle.eNumberColor.Normal;
        if (isCritical)
        {
            colorT = ctrlNumberBattle.eNumberColor.Critical;
        }
        else
        {
            if (skillR != null)
            {
                if (skillR.UseType == Table.Enumerations.SkillType.MainLink)
                    colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
                else if (skillR.UseType == Table.Enumerations.SkillType.Main)
                    colorT = ctrlNumberBattle.eNumberColor.Skill;
            }
        }
        
        damageDiv.Clear();

        int percent = 0;
        for (int i = 0; i < divShowCount; i++)
        {
            if (i == (divShowCount - 1))
            {
                damageDiv.Add(100 - percent);
            }
            else
            {
                // Integer Random.Range excludes its maximum, so with 3 hits each early share is 0
                // to 32, since 100 / 3 is 33 in integer math.
                damageDiv.Add((int)Mathf.RoundToInt(UnityEngine.Random.Range(0, (100 / divShowCount))));
                percent += damageDiv[i];
            }
        }

        float showDuration = 1.0f / divShowCount;
        int divValue = 0;

        for (int i = 0; i < divShowCount; i++)
        {
            // Small damage is spread as ones: when damage is not above the hit count, the first
            // damage hits show 1 and the rest 0. Example: damage 2 over 3 hits shows 1, 1, 0.
            // Damage 10 over 3 hits with shares 20, 30 and 50 shows 2, 3, 5.
            if (damage > divShowCount)
                divValue = (int)Mathf.RoundToInt(damage * damageDiv[i] * 0.01f);
            else if (damage > i)
                divValue = 1;
            else
                divValue = 0;

            totalNumber[i].unitShowDuring = showDuration;
            totalNumber[i].Action(divValue, isCritical ? ctrlNumberBattle.eNumberAction.Critical : ctrlNumberBattle.eNumberAction.Once, colorT);

            yield return new WaitForSeconds(showDuration);
        }

        yield return new WaitForSeconds(0.3f);

        foreach (UISprite sprite in sprCritical)
        {
            sprite.gameObject.SetActive(false);
        }

        yield return null;
    }

	public void SetUserRanking(int ranking, int type, bool first = false)
	{
		// Writes the localized rank text, and with first set it stops there. Otherwise the change
		// icon is rotated by type (negative gives 180 degrees, zero gives 270, positive stays
		// unrotated), shown, and faded from 1 to 0.4, with TweenAlphaComplete chained as the
		// finish callback.
		inputRanking.text = string.Format(Localization.Get("ctrlBattleList_RaidRank0"), ranking);
		
		if (first)
			return;

        Quaternion angle = Quaternion.Euler(0, 0, 0);
		if (type < 0)
		{
            angle = Quaternion.Euler(0, 0, 180);
		}
        else if (type == 0)
        {
            angle = Quaternion.Euler(0, 0, 270);
        }

        inputRankingIcon.gameObject.transform.localRotation = angle;
		inputRankingIcon.gameObject.SetActive(true);

		// Resetting the counter restarts the repeat sequence, even if an earlier one is still
		// running.
		tweenCount = 0;
		// UITweener.Begin takes the icon's TweenAlpha, adding one if needed, and starts it with a
		// 0.4 second duration.
		TweenAlpha TAlpha	= UITweener.Begin<TweenAlpha>(inputRankingIcon.gameObject, 0.4f);
		TAlpha.from			    = 1f;
		TAlpha.to			    = 0.4f;
		TAlpha.method		    = UITweener.Method.EaseInOut;
		TAlpha.eventReceiver	= gameObject;
		TAlpha.callWhenFinished = "TweenAlphaComplete";
	}

	void TweenAlphaComplete()
	{
		// Called by name when each fade ends. With TWEEN_RANKINGICON_COUNT 2: after the first
		// fade, tweenCount 0 restarts it and becomes 1; after the second, 1 restarts it and
		// becomes 2; after the third, the icon is hidden. That makes three fades in all.
		if (tweenCount < TWEEN_RANKINGICON_COUNT)
		{
			TweenAlpha TAlpha	= UITweener.Begin<TweenAlpha>(inputRankingIcon.gameObject, 0.4f);
			TAlpha.from			    = 1f;
			TAlpha.to			    = 0.4f;
			TAlpha.method		    = UITweener.Method.EaseInOut;
			TAlpha.eventReceiver	= gameObject;
			TAlpha.callWhenFinished = "TweenAlphaComplete";
		}
		else
		{
			inputRankingIcon.gameObject.SetActive(false);
		}
		
		tweenCount++;
	}

    public IEnumerator SetSkillIcon(BattleHistory data)
    {
        // Shows the skill banner with the name as stored, not localized; the effect row is found
        // by looking up the skill table with the skill's ID.
        if (data.ex_SkillR == null)
            yield break;

        layerSkill.SetActive(true);

        inputSkillName.text = data.ex_SkillR.Name;

        Dorvaria.Japan.CT_SkillInfos.Row skillR = CT_SkillInfos.I[(int)data.ex_SkillR.SkillID];
        if (inputSkillIcon != null)
        {
            Dorvaria.Japan.CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[(int)skillR.SkillEffectID];

            // The 1.5 second hold starts only after ReadyIcon completes, so the banner can stay up
            // longer than 1.5 seconds.
            yield return StartCoroutine(inputSkillIcon.ReadyIcon(sslResourceManager.ATLAS_ICONS));
            
            inputSkillIcon.SkillIconType = skillEffectInfo.SkillIcon;
            inputSkillIcon.BuffIconType = skillEffectInfo.BuffIcon;
        }

        yield return new WaitForSeconds(1.5f);

        layerSkill.SetActive(false);
        
        yield return null;
    }

    public IEnumerator SetSkillIcon(CT_SkillInfos.Row skillR)
    {
        // Table-row variant: localizes the name and skips setting the icon types when the effect
        // row is missing.
        if (skillR == null)
            yield break;

        layerSkill.SetActive(true);

        inputSkillName.text = Localization.Get(skillR.Name);

        if (inputSkillIcon != null)
        {
            yield return StartCoroutine(inputSkillIcon.ReadyIcon(sslResourceManager.ATLAS_ICONS));

            Dorvaria.Japan.CT_SkillEffectInfos.Row effectR = CT_SkillEffectInfos.I[(int)skillR.SkillEffectID];
            if (effectR != null)
            {
                inputSkillIcon.SkillIconType = effectR.SkillIcon;
                inputSkillIcon.BuffIconType = effectR.BuffIcon;
            }
        }

        yield return new WaitForSeconds(1.5f);

        layerSkill.SetActive(false);

        yield return null;
    }
}
