/*
 * Drives the raid boss status panel during battle. It fills in the boss's level, title, name and
 * holy mark, loads and spawns the boss prefab, animates the HP and momentum bars, lays out buff
 * icons, shows floating buff, damage-over-time and recovery rows, and plays split damage numbers.
 * One of the two ReadyStatus coroutines must run first: it loads the boss prefab into
 * targetBossPos, stores its script in scriptBossControl and computes the screen-mapped hit
 * positions, and later calls drive the boss only through SendMessage on that script. The SetHP and
 * SetMomentum overloads write target values into the alpha bars, and Update moves the visible bars
 * toward them each frame while the matching raising flag is set. Bad-condition effects are kept in
 * a dictionary with one effect object per affect type, and the buff icon list is destroyed and
 * rebuilt on every refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using static Table.Enumerations;

/// <summary>
/// 레이드 보스 상태 표시 제어 클래스
/// </summary>
public class ctrlSocialRaidBattle_EnemyStatus : sslControlUnit
{
    /// <summary>
    /// 스킬 아이콘 들어가는 곳
    /// </summary>
    [SerializeField]
    public GameObject inputSkillPos;

    /// <summary>
    /// 상태 이상 이펙트 들어가는 곳
    /// </summary>
    [SerializeField]
    public GameObject badConditionPos;

    /// <summary>
    /// 아이콘 사이즈
    /// </summary>
    public int SkillSize = 50;
    /// <summary>
    /// 아이콘 간격
    /// </summary>
    public int SkillOff = 10;

    /// <summary>
    /// 레벨
    /// </summary>
    public UILabel inputLv = null;

    /// <summary>
    /// 이름
    /// </summary>
    public UILabel inputName = null;

    /// <summary>
    /// HP 텍스트
    /// </summary>
    public UILabel inputHP = null;

    /// <summary>
    /// Momentum 텍스트
    /// </summary>
    public UILabel inputMomentum = null;
    /// <summary>
    /// 포인트.
    /// </summary>
    public UILabel inputPoint = null;
    /// <summary>
    /// 유효성
    /// </summary>
    private bool isValid = false;

    /// <summary>
    /// 크리티컬
    /// </summary>
    [SerializeField]
    public UISprite[] sprCritical;

    /// <summary>
    /// 보스 칭호.
    /// </summary>
    public UILabel inputTitle = null;
    public UILabel inputHolyName = null;
    public UILabel inputTime = null;
    public UILabel inputSkillName = null;
    public UISprite inputHolyIcon = null;
    /// <summary>
    /// Shown only for the two seconds of SetBossMessage; ReadyStatus hides it.
    /// </summary>
    public GameObject layerBossMessage = null;
    public UILabel inputBossMessage = null;

    /// <summary>
    /// 보스 위치.
    /// </summary>
    public GameObject targetBossPos = null;

    /// <summary>
    /// 프로그레스 바.
    /// </summary>
    public UIProgressBar progressHP = null;
    /// <summary>
    /// Target fill that SetHP writes; progressHP is the visible bar, and Update moves it toward
    /// this value at 0.4 of full width per second.
    /// </summary>
    public UIProgressBar progressHPAlpha = null;

    /// <summary>
    /// Visible momentum bar; like progressHP, it trails progressMomentumAlpha while
    /// isRaisingMomentum is set.
    /// </summary>
    public UIProgressBar progressMomentum = null;
    public UIProgressBar progressMomentumAlpha = null;
    /// <summary>
    /// 데미지 레이어
    /// </summary>
    public GameObject layerDamage;
    /// <summary>
    /// Damage number widgets indexed by hit: DamageMatinee uses entries 0 to the hit count minus
    /// one and SetSupportDamage uses the index it is given, so the array must be at least that
    /// long.
    /// </summary>
    public ctrlNumberBattle[] totalNumber;
    /// <summary>
    /// Initialized with the number atlas together with totalNumber; Awake needs exactly five
    /// entries here to mark the panel valid.
    /// </summary>
    public ctrlNumberBattle[] divideNumber;

    /// <summary>
    /// Exposes the array itself, so callers see the values that buildHitPos writes in place.
    /// </summary>
    public Vector3[] bossHitPos => bossHitPosList;
    /// <summary>
    /// One slot per child named Hit0 to Hit4 in the boss prefab; a slot whose child is not found
    /// keeps its earlier value, which starts as the zero vector.
    /// </summary>
    Vector3[] bossHitPosList = new Vector3[5];

    // @breif: UICam playerHitPos가 카메라 미러밍 및 렌더텍스처 등의 원인으로 실제 UICam의 포지션을 넘어울 수 있기때문에 
    //         항상 역으로 out of ScreenPoint 해서 UICam안에 바인딩 되도록 한다. 
    public Camera BossCam;
    /// <summary>
    /// Target of the second conversion in buildHitPos: screen points from BossCam are turned back
    /// into world points of this camera.
    /// </summary>
    public Camera UICam;

    // 전투 연출 보스 스크립트.
    public MonoBehaviour scriptBossControl;

    /// <summary>
    /// Set when a momentum or HP target changes with animation; Update clears each flag once its
    /// bar reaches the target.
    /// </summary>
    private bool isRaisingMomentum = false;
    private bool isRaisingHP = false;

    /// <summary>
    /// Only read in WaitForAnimationComplete, where it builds the clip name prefix.
    /// </summary>
    private int bossCardID = 0;

    /// <summary>
    /// Icons currently shown under inputSkillPos; every refresh destroys all of them and rebuilds
    /// the list from the buff source.
    /// </summary>
    public List<ctrlAffactIcon> buffIcons = new List<ctrlAffactIcon>();

    public List<GameObject> InstTurn = new List<GameObject>();

    /// <summary>
    /// Marks the panel valid only when every required reference is assigned, there are exactly five
    /// divideNumber widgets and there is at least one critical sprite. ReadyStatus and SetStatus do
    /// nothing while it is invalid, but the other methods do not check the flag.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (inputSkillPos != null &&
            layerDamage != null &&
            inputName != null &&
            inputLv != null &&
            inputHP != null &&
            inputMomentum != null &&
            progressHP != null &&
            progressMomentum != null &&
            progressHPAlpha != null &&
            progressMomentumAlpha != null &&
            totalNumber != null &&
            divideNumber.Length == 5 &&
            sprCritical.Length > 0 &&
            inputPoint != null)
        {
            isValid = true;
            // Clears the skill name once at startup; this runs only in the valid branch.
            inputSkillName.text = string.Empty;
        }
    }


    /// <summary>
    /// Always returns null; the panel offers no top widget.
    /// </summary>
    public UIWidget GetTopUI()
    {
        return null;
    }

    /// <summary>
    /// 상태 초기화.
    /// </summary>
    public IEnumerator ReadyStatus(sysBattlePlayer user)
    {
        // Sets up the panel from a player record. The elemental slot of the party holds the boss
        // monster, whose ID keys the raid boss table for title and name, while the level comes
        // from the player's figure.
        if (isValid == false) yield break;

        // Without an elemental slot, or when its data is not monster data, the labels and prefab
        // are left as they are and only the shared reset below runs.
        if (user.partys.ContainsKey(DeckSlotNum.ElementalSlot))
        {
            sysBattleParty elemental = user.partys[DeckSlotNum.ElementalSlot];
            var eleData = elemental.data as MonsterData;
            if (eleData != null)
            {
                var bossInfo = CT_RaidBossInfos.I[eleData.ID];
                inputLv.text = user.figure.Level.ToString();
                inputTitle.text = bossInfo.RaidBossTitle;
                inputName.text = bossInfo.BossName;

                // The boss's card row supplies the holy ID, which picks the holy name and the mark
                // sprite from the icon atlas.
                var setCardR = CT_CardInfos.I[bossInfo.CardID];
                if (setCardR != null)
                {
                    var holyInfo = CT_HolyInfos.I[(int)setCardR.HolyID];
                    if (holyInfo != null)
                    {
                        inputHolyName.text = holyInfo.Name;
                        inputHolyIcon.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
                        inputHolyIcon.spriteName = holyInfo.HolyMark;
                    }
                }

                // Waits for the boss prefab to load and spawn, so scriptBossControl and the hit
                // positions exist before the bars are set.
                yield return StartCoroutine(SetBossData(bossInfo.CardID));
            }
        }

        // 크리티컬 표시.
        foreach (UISprite sprite in sprCritical)
        {
            // The alpha tween is added only once per sprite and left disabled; DamageMatinee
            // enables and restarts it on a critical, pulsing between 0.5 and 1 every 0.2 seconds.
            TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
            if (TAlpha == null)
            {
                TAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
                TAlpha.enabled = false;
                TAlpha.style = UITweener.Style.PingPong;
                TAlpha.duration = 0.2f;
                TAlpha.from = 0.5f;
                TAlpha.to = 1.0f;
            }
            // Critical sprites start hidden and are shown only during a critical damage display.
            sprite.gameObject.SetActive(false);
        }

        targetBossPos.SetActive(true);
        layerBossMessage.gameObject.SetActive(false);

        // Each number widget receives the number atlas; when the atlas is missing, the widgets are
        // left uninitialized.
        UIAtlas atlasNumber = this.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
        if (atlasNumber != null)
        {
            foreach (var number in totalNumber)
            {
                number.Init(atlasNumber);
            }
            foreach (var number in divideNumber)
            {
                number.Init(atlasNumber);
            }
        }
        // Immediate mode puts both bars straight at the current value, so the panel does not
        // animate from its prefab default.
        SetHP(user.figure, true);
        SetMomentum(user.figure, true);
        yield return null;
    }

    public IEnumerator ReadyStatus(SSL.Battle.BattleActor enemy)
    {
        // Same setup as the player overload, but level, HP and momentum come from the actor, and
        // the prefab loaded is the one named in the raid boss row.
        if (!isValid || enemy == null) yield break;

        var elementalCard = enemy.GetElementalCard();
        var data = elementalCard != null ? elementalCard.Data as MonsterData : null;
        // All four values must be present; otherwise the labels and boss prefab are skipped and
        // only the shared reset runs.
        if (elementalCard != null && elementalCard.Data != null && elementalCard.CardInfo != null && data != null)
        {
            var cardR = elementalCard.CardInfo;
            var bossR = CT_RaidBossInfos.I[data.ID];

            var holyInfo = CT_HolyInfos.I[(int)cardR.HolyID];

            inputLv.text = enemy.Lv.ToString();
            inputTitle.text = bossR.RaidBossTitle;
            inputName.text = bossR.BossName;

            if (holyInfo != null)
            {
                inputHolyName.text = holyInfo.Name;
                inputHolyIcon.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
                inputHolyIcon.spriteName = holyInfo.HolyMark;
            }

            // The prefab is loaded before the bars are set, in the same order as the other
            // overload, so the boss script and hit positions are ready when this coroutine ends.
            yield return StartCoroutine(SetBossData(bossR.RaidBossPrefab));
        }

        // 크리티컬 표시.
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
                TAlpha.to = 1.0f;
            }
            sprite.gameObject.SetActive(false);
        }

        targetBossPos.SetActive(true);
        layerBossMessage.gameObject.SetActive(false);

        UIAtlas atlasNumber = this.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
        if (atlasNumber != null)
        {
            foreach (var number in totalNumber)
            {
                number.Init(atlasNumber);
            }
            foreach (var number in divideNumber)
            {
                number.Init(atlasNumber);
            }
        }
        // Current values are truncated to int before SetHP and SetMomentum clamp and scale them.
        SetHP((int)enemy.CurHp, enemy.MaxHp, true);
        SetMomentum((int)enemy.CurMMT, enemy.MaxMMT, true);
        yield return null;
    }

    /// <summary>
    /// Depth-first search for a descendant with the given name. A direct child wins first, then
    /// each child's subtree is searched in order, and the first match in that order is returned.
    /// </summary>
    private Transform FindHitPos(Transform root, string name)
    {
        var find = root.Find(name);
        if (null != find) return find;
        for (int i = 0; i < root.childCount; i++)
        {
            find = FindHitPos(root.GetChild(i), name);
            if (null != find) return find;
        }
        return null;
    }
    /// <summary>
    /// Recomputes the UI-space positions of the boss hit points. It needs scriptBossControl to be
    /// set, which is why SetBossData calls it right after spawning the prefab.
    /// </summary>
    public void buildHitPos()
    {
        for (int i = 0; i < bossHitPos.Length; i++)
        {
            // Child names run from Hit0 to Hit4, matching the five slots of bossHitPos.
            var nFind = string.Format("Hit{0}", i);
            Transform t = FindHitPos(scriptBossControl.gameObject.transform, nFind);

            if (!t)
                continue;

            // Transforming the local position through the parent gives the child's world position
            // in the boss camera's scene.
            var hitPos_BossISpace = t.transform.parent.transform.TransformPoint(t.transform.localPosition);
            // The world point is projected to screen pixels with BossCam and unprojected with
            // UICam. A point at pixel (400, 300) on the boss view therefore becomes the UI world
            // point under the same pixel, and the screen z from BossCam is passed on as the depth
            // for UICam.
            var hitPos_Screen = BossCam.WorldToScreenPoint(hitPos_BossISpace);
            bossHitPos[i] = UICam.ScreenToWorldPoint(hitPos_Screen);
        }
    }

    /**
     * @breif: 보스 프리팹 로드.
     */
    private IEnumerator SetBossData(string prefName)
    {
        // A null or empty prefab name leaves the boss unloaded and scriptBossControl unchanged.
        if (string.IsNullOrEmpty(prefName)) yield break;

        // The bundle must finish loading before the asset lookup below can find the prefab.
        yield return StartCoroutine(LoadBundle(ePathT.Object, prefName, true));

        GameObject prefBoss = this.GetBundleAsset<GameObject>(ePathT.Object, prefName, true);

        if (null == prefBoss) yield break;

        // The spawned copy becomes a child of targetBossPos, and the first MonoBehaviour on its
        // root becomes the receiver of every later SendMessage call.
        scriptBossControl = NGUITools.AddChild(targetBossPos, prefBoss).GetComponent<MonoBehaviour>();

        buildHitPos();
        yield return null;
    }

    /// <summary>
    /// Sends the message with Unity's default options, which require a receiver on the boss object.
    /// </summary>
    public void SpwanBoss()
    {
        if (null == scriptBossControl) return;
        scriptBossControl.SendMessage("SpwanBoss");
    }

    /// <summary>
    /// Time left in the last boss action clip after the fixed one-second wait; set by
    /// Wait1SecForAnimation.
    /// </summary>
    float waitDamageDuration { get; set; }
    /// <summary>
    /// Waits out the rest of the last boss action clip. With a 2.5 second clip,
    /// Wait1SecForAnimation waits 1 second and this waits the other 1.5 seconds, so damage can be
    /// shown when the clip ends.
    /// </summary>
    public IEnumerator WaitForDamageAction()
    {
        if (waitDamageDuration > 0)
            yield return new WaitForSeconds(waitDamageDuration);
        yield return null;
    }

    /// <summary>
    /// Plays a boss action by message name, records how much of its clip will remain after one
    /// second, plays the action sound and then waits one second.
    /// </summary>
    IEnumerator Wait1SecForAnimation(BattleHistory battledata, string name)
    {
        if (null == scriptBossControl) yield break;
        scriptBossControl.SendMessage(name);

        // The first Animation component found under the boss supplies the clip length; a clip
        // shorter than one second leaves zero remaining time.
        var ani = scriptBossControl.gameObject.GetComponentInChildren<Animation>();
        waitDamageDuration = Mathf.Max(ani.clip.length - 1.0f, 0);

        // The skill's effect sound takes precedence; the normal attack's sound is used only when
        // there is no skill row or the skill's sound is zero.
        if (battledata.ex_SkillR != null && CT_SkillEffectInfos.I[battledata.ex_SkillR.SkillEffectID].SoundAction != 0)
        {
            sslProcess.I.Sound.Play_Sound(CT_SkillEffectInfos.I[battledata.ex_SkillR.SkillEffectID].SoundAction.Value);
        }
        else if (battledata.ex_AttackR != null && CT_SkillEffectInfos.I[battledata.ex_AttackR.SkillEffectID].SoundAction != 0)
        {
            sslProcess.I.Sound.Play_Sound(CT_SkillEffectInfos.I[battledata.ex_AttackR.SkillEffectID].SoundAction.Value);
        }

        yield return new WaitForSeconds(1.0f);
    }
    /// <summary>
    /// Variant driven by a skill row. The message is sent without requiring a receiver, so an
    /// unhandled animation name is ignored, and a missing skill or effect row plays no sound.
    /// </summary>
    IEnumerator Wait1SecForAnimation(CT_SkillInfos.Row skillR, string name)
    {
        if (null == scriptBossControl) yield break;
        scriptBossControl.SendMessage(name, SendMessageOptions.DontRequireReceiver);

        var ani = scriptBossControl.gameObject.GetComponentInChildren<Animation>();
        waitDamageDuration = Mathf.Max(ani.clip.length - 1.0f, 0);

        if (skillR != null)
        {
            var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
            if (effectR != null)
            {
                if (effectR.SoundAction != 0)
                {
                    sslProcess.I.Sound.Play_Sound((int)effectR.SoundAction);
                }
            }
        }

        yield return new WaitForSeconds(1.0f);
    }
    /// <summary>
    /// Sends the action message, then waits frame by frame while the clip named Ani_R_ plus
    /// bossCardID plus the suffix for that action is playing; an unknown name leaves the suffix
    /// empty.
    /// </summary>
    IEnumerator WaitForAnimationComplete(string name)
    {
        if (null == scriptBossControl) yield break;
        scriptBossControl.SendMessage(name);

        string aniName = "Ani_R_" + bossCardID.ToString();
        switch (name)
        {
            case "SpwanBoss":
                aniName += "_Spawn";
                break;
            case "Idle":
                aniName += "_Idle";
                break;
            case "Attack":
                aniName += "_Attack";
                break;
            case "Skill1":
                aniName += "_Skill1";
                break;
            case "Skill2":
                aniName += "_Skill2";
                break;
            case "Skill3":
                aniName += "_Skill3";
                break;
            case "Damage":
                aniName += "_Damage";
                break;
        }
        var ani = scriptBossControl.gameObject.GetComponentInChildren<Animation>();
        // Returns as soon as the named clip is not playing, including when it never started.
        while (ani.IsPlaying(aniName))
        {
            yield return null;
        }
    }

    public void Idle()
    {
        if (null == scriptBossControl) return;
        scriptBossControl.SendMessage("Idle");
    }
    /// <summary>
    /// Attack and the three skill coroutines differ only in the message name they pass to the same
    /// one-second wait.
    /// </summary>
    public IEnumerator Attack(BattleHistory battledata)
    {
        yield return StartCoroutine(Wait1SecForAnimation(battledata, "Attack"));
    }
    public IEnumerator Skill1(BattleHistory battledata)
    {
        yield return StartCoroutine(Wait1SecForAnimation(battledata, "Skill1"));
    }
    public IEnumerator Skill2(BattleHistory battledata)
    {
        yield return StartCoroutine(Wait1SecForAnimation(battledata, "Skill2"));
    }
    public IEnumerator Skill3(BattleHistory battledata)
    {
        yield return StartCoroutine(Wait1SecForAnimation(battledata, "Skill3"));
    }
    /// <summary>
    /// Plays any animation name, with the sound taken from the given skill row.
    /// </summary>
    public IEnumerator PlayAnimation(CT_SkillInfos.Row skillR, string animName)
    {
        yield return StartCoroutine(Wait1SecForAnimation(skillR, animName));
    }
    /// <summary>
    /// Plays the boss's damage reaction without waiting.
    /// </summary>
    public void Hit()
    {
        if (null == scriptBossControl) return;
        scriptBossControl.SendMessage("Damage");
    }

    /// <summary>
    /// Shows the localized message for two seconds, then hides it again; callers that yield on it
    /// wait the full two seconds.
    /// </summary>
    public IEnumerator SetBossMessage(string message)
    {
        layerBossMessage.gameObject.SetActive(true);
        inputBossMessage.text = Localization.Get(message);

        yield return new WaitForSeconds(2.0f);

        layerBossMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes the remaining raid time as hours, minutes and seconds, or zeros when there is no
    /// current raid.
    /// </summary>
    private void UpdateTimer()
    {
        if (SSL.Battle.RaidStaticData.CurRaidData == null)
        {
            inputTime.text = string.Format("{0:00}:{1:00}:{2:00}", 0, 0, 0);
            return;
        }

        System.DateTime endTime = SSL.Battle.RaidStaticData.CurRaidData._EndTime.ToLocalTime();
        // Both times are converted to local time so the difference is taken in one zone. A raid
        // end that has already passed clamps to zero instead of showing negative values.
        System.TimeSpan raidTime = endTime - DB_Result.I.ServerTime.ToLocalTime();
        if (0 > raidTime.TotalSeconds) raidTime = new System.TimeSpan(0);
        // Only the hours, minutes and seconds components of the span are printed, so a day
        // component does not appear: 1 day 2 hours 5 minutes shows as 02:05:00.
        inputTime.text = string.Format("{0:00}:{1:00}:{2:00}", raidTime.Hours, raidTime.Minutes, raidTime.Seconds);
    }

    /// <summary>
    /// Re-initializes all number widgets with the number atlas without touching the rest of the
    /// panel.
    /// </summary>
    public IEnumerator ReadyNumber()
    {
        UIAtlas atlasNumber = this.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true);
        if (atlasNumber != null)
        {
            foreach (var number in totalNumber)
            {
                number.Init(atlasNumber);
            }
            foreach (var number in divideNumber)
            {
                number.Init(atlasNumber);
            }
        }
        yield break;
    }

    /// <summary>
    ///  Update
    /// </summary>
    private void Update()
    {
        // The timer text is refreshed every frame.
        UpdateTimer();

        // Moves the visible HP bar toward its target at 0.4 of full width per second, in whichever
        // direction is needed, then snaps to the target once it is reached or passed; a drop from
        // 1.0 to 0.6 takes one second.
        if (isRaisingHP == true)
        {
            float multiply = 0.0f;
            // The direction is picked each frame, so if the target changes mid-move the bar turns
            // toward the new value.
            if (progressHP.value <= progressHPAlpha.value)
            {
                multiply = 1;
            }
            else
            {
                multiply = -1;
            }

            progressHP.value += Time.deltaTime * multiply * 0.4f;
            if (multiply > 0)
            {
                if (progressHP.value >= progressHPAlpha.value)
                {
                    isRaisingHP = false;
                    progressHP.value = progressHPAlpha.value;
                }
            }
            else
            {
                if (progressHP.value <= progressHPAlpha.value)
                {
                    isRaisingHP = false;
                    progressHP.value = progressHPAlpha.value;
                }
            }
        }
        // Same stepping and snapping as the HP bar, applied to momentum.
        if (isRaisingMomentum == true)
        {
            float multiply = 0.0f;
            if (progressMomentum.value <= progressMomentumAlpha.value)
            {
                multiply = 1;
            }
            else
            {
                multiply = -1;
            }

            progressMomentum.value += Time.deltaTime * multiply * 0.4f;

            if (multiply > 0)
            {
                if (progressMomentum.value >= progressMomentumAlpha.value)
                {
                    isRaisingMomentum = false;
                    progressMomentum.value = progressMomentumAlpha.value;
                }
            }
            else
            {
                if (progressMomentum.value <= progressMomentumAlpha.value)
                {
                    isRaisingMomentum = false;
                    progressMomentum.value = progressMomentumAlpha.value;
                }
            }
        }
    }


    /// <summary>
    /// HP 세팅.
    /// </summary>
    private void SetHP(sysBattleFigure figure, bool Immediately = false)
    {
        // The text shows current and base HP, and the bar target is their ratio. With animation
        // the visible bar moves there in Update; otherwise both bars are set at once.
        if (figure == null) return;

        inputHP.text = string.Format("{0} / {1}", figure.statPlay.HP, figure.statBase.HP);
        if (Immediately == false)
        {
            progressHPAlpha.value = (float)figure.statPlay.HP / (float)figure.statBase.HP;
            isRaisingHP = true;
        }
        else
        {
            progressHPAlpha.value = (float)figure.statPlay.HP / (float)figure.statBase.HP;
            progressHP.value = progressHPAlpha.value;
        }
    }

    /// <summary>
    /// The label shows the raw values, but the bar uses clamped ones: current HP is limited to 0
    /// through maxHp plus 1, and maxHp to at least 1. So -20 of 500 shows the text -20 / 500 with
    /// an empty bar, and a max of 0 does not divide by zero.
    /// </summary>
    public void SetHP(int curHp, int maxHp, bool Immediately = false)
    {
        inputHP.text = string.Format("{0} / {1}", curHp, maxHp);
        curHp = Mathf.Clamp(curHp, 0, maxHp + 1);
        maxHp = Mathf.Max(1, maxHp);
        if (Immediately == false)
        {
            progressHPAlpha.value = (float)curHp / (float)maxHp;
            isRaisingHP = true;
        }
        else
        {
            progressHPAlpha.value = (float)curHp / (float)maxHp;
            progressHP.value = progressHPAlpha.value;
        }
    }

    /// <summary>
    /// Momentum 세팅.
    /// </summary>
    private void SetMomentum(sysBattleFigure figure, bool Immediately = false)
    {
        // Momentum text is the current-to-base ratio as a truncated whole percent; 45 of 120 shows
        // 37%.
        if (figure == null) return;

        inputMomentum.text = string.Format("{0}%", (int)((float)figure.statPlay.MMT / (float)figure.statBase.MMT * 100.0f));
        if (Immediately == false)
        {
            progressMomentumAlpha.value = (float)figure.statPlay.MMT / (float)figure.statBase.MMT;
            isRaisingMomentum = true;
        }
        else
        {
            progressMomentumAlpha.value = (float)figure.statPlay.MMT / (float)figure.statBase.MMT;
            progressMomentum.value = progressMomentumAlpha.value;
        }
    }

    /// <summary>
    /// Unlike the HP overload, clamping happens before the text is built, so the label always
    /// matches the bar. 30 of 120 shows 25 %, and a maxMmt of 0 is treated as 1.
    /// </summary>
    public void SetMomentum(int curMmt, int maxMmt, bool Immediately = false)
    {
        curMmt = Mathf.Clamp(curMmt, 0, maxMmt + 1);
        maxMmt = Mathf.Max(1, maxMmt);
        inputMomentum.text = string.Format("{0} %", (int)((float)curMmt / (float)maxMmt * 100.0f));
        if (Immediately == false)
        {
            progressMomentumAlpha.value = (float)curMmt / (float)maxMmt;
            isRaisingMomentum = true;
        }
        else
        {
            progressMomentumAlpha.value = (float)curMmt / (float)maxMmt;
            progressMomentum.value = progressMomentumAlpha.value;
        }
    }

    /// <summary>
    /// Returns whichever side of the turn is the raid boss: the owner when its player type is
    /// RaidBoss, otherwise the enemy.
    /// </summary>
    private sysBattlePlayer GetOwner(BattleTurnContent turnData)
    {
        return turnData.turnOwner.playerT != eBattlePlayerT.RaidBoss ? turnData.turnEnemy : turnData.turnOwner;
    }

    /// <summary>
    /// 버프 정보를 출력.
    /// </summary>
    public IEnumerator SetBuff(BattleTurnContent turnData, bool turnPlay = true, float during = 1.0f)
    {
        // Rebuilds the boss buff icons, shows floating text of stat changes on enemy turns, then
        // animates HP and momentum to the boss's current values.
        if (turnData == null) yield break;

        sysBattlePlayer playUser = GetOwner(turnData);
        if (playUser == null) yield break;

        // 버프 아이콘 표시.
        foreach (ctrlAffactIcon ctrlSkill in buffIcons) Destroy(ctrlSkill.gameObject);
        // Old icons are destroyed before the list is cleared, so icons never pile up across
        // refreshes.
        buffIcons.Clear();

        foreach (sysBuffInfo buff in playUser.applyBuff)
        {
            // Each applied buff gets a fresh child under inputSkillPos, carrying its skill, the
            // icon type from the effect table and its remaining turns.
            ctrlAffactIcon ctrlAffact = NGUITools.AddChild(inputSkillPos).AddComponent<ctrlAffactIcon>();

            ctrlAffact.SkillID = (int)buff.skillR.SkillID;
            ctrlAffact.IconWidth = SkillSize;
            ctrlAffact.IconHeight = SkillSize;

            var skillEffectInfos = CT_SkillEffectInfos.I[buff.skillR.SkillEffectID];
            ctrlAffact.BuffIconType = skillEffectInfos.BuffIcon;
            ctrlAffact.TurnCount = buff.remainTurn;
            buffIcons.Add(ctrlAffact);
        }
        for (int i = 0; i < buffIcons.Count; i++)
        {
            // Icons sit in a row from the left, with x equal to index times (icon size plus gap);
            // with the defaults of 50 and 10 they land at 0, 60 and 120. Only z is kept from
            // inputSkillPos's local position.
            Vector3 pos = inputSkillPos.transform.localPosition;
            pos.x = i * (SkillSize + SkillOff);
            pos.y = 0;
            buffIcons[i].transform.localPosition = pos;
        }
        // The stat text is shown only on the enemy turn.
        if (turnData.Turn == eBattleFormationT.Enemy)
        {
            string inputText = string.Empty;
            // With turnPlay, the one-shot values are shown and reset to zero so they appear only
            // once; otherwise the lasting buff values are shown and left as they are.
            if (turnPlay == true)
            {
                if (turnData.buffOnceATK != 0)
                {
                    // Each localized pattern receives the text built so far as its first argument,
                    // so the entries chain together; the color tag depends only on whether the
                    // value is negative.
                    inputText = string.Format(Localization.Get("status0"), inputText, (turnData.buffOnceATK < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceATK);
                    turnData.buffOnceATK = 0;
                }
                if (turnData.buffOnceDEF != 0)
                {
                    inputText = string.Format(Localization.Get("status1"), inputText, (turnData.buffOnceDEF < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceDEF);
                    turnData.buffOnceDEF = 0;
                }
                if (turnData.buffOnceHP != 0)
                {
                    inputText = string.Format(Localization.Get("status2"), inputText, (turnData.buffOnceHP < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffOnceHP);
                    turnData.buffOnceHP = 0;
                }
                if (turnData.buffOnceCP != 0)
                {
                    // Ratio stats are shown as whole percents: a value of 0.15 shows as 15.
                    inputText = string.Format(Localization.Get("status3"), inputText, (turnData.buffOnceCP < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceCP * 100.0f));
                    turnData.buffOnceCP = 0;
                }
                if (turnData.buffOnceSR != 0)
                {
                    inputText = string.Format(Localization.Get("status4"), inputText, (turnData.buffOnceSR < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceSR * 100.0f));
                    turnData.buffOnceSR = 0;
                }
                if (turnData.buffOnceRES != 0)
                {
                    inputText = string.Format(Localization.Get("status5"), inputText, (turnData.buffOnceRES < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffOnceRES * 100.0f));
                    turnData.buffOnceRES = 0;
                }
            }
            else
            {
                if (turnData.buffATK != 0)
                {
                    inputText = string.Format(Localization.Get("status0"), inputText, (turnData.buffATK < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffATK);
                }
                if (turnData.buffDEF != 0)
                {
                    inputText = string.Format(Localization.Get("status1"), inputText, (turnData.buffDEF < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffDEF);
                }
                if (turnData.buffHP != 0)
                {
                    inputText = string.Format(Localization.Get("status2"), inputText, (turnData.buffHP < 0 ? "[851E85]" : "[FFFF00]"), (int)turnData.buffHP);
                }
                if (turnData.buffCP != 0)
                {
                    inputText = string.Format(Localization.Get("status3"), inputText, (turnData.buffCP < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffCP * 100.0f));
                }
                if (turnData.buffSR != 0)
                {
                    inputText = string.Format(Localization.Get("status4"), inputText, (turnData.buffSR < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffSR * 100.0f));
                }
                if (turnData.buffRES != 0)
                {
                    inputText = string.Format(Localization.Get("status5"), inputText, (turnData.buffRES < 0 ? "[851E85]" : "[FFFF00]"), (int)(turnData.buffRES * 100.0f));
                }
            }
            if (string.IsNullOrEmpty(inputText) == false)
            {
                // Fades the text in over half of during while the position tween runs for all of
                // during, then fades it out over the other half; with the default of 1 second, the
                // whole show lasts 1 second.
                inputPoint.text = inputText.ToString();
                // Either tween may be absent; the text then simply stays in place or appears
                // without fading.
                TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
                TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
                if (TAlpha != null)
                {
                    TAlpha.enabled = true;
                    TAlpha.duration = during * 0.5f;
                    TAlpha.style = UITweener.Style.Once;
                    TAlpha.from = 0.0f;
                    TAlpha.to = 1.0f;
                    TAlpha.ResetToBeginning();
                }
                if (TPos != null)
                {
                    TPos.enabled = true;
                    TPos.duration = during;
                    TPos.style = UITweener.Style.Once;
                    TPos.ResetToBeginning();
                }
                yield return new WaitForSeconds(during * 0.5f);

                if (TAlpha != null)
                {
                    TAlpha.enabled = true;
                    TAlpha.duration = during * 0.5f;
                    TAlpha.style = UITweener.Style.Once;
                    TAlpha.from = 1.0f;
                    TAlpha.to = 0.0f;
                    TAlpha.ResetToBeginning();
                }
                yield return new WaitForSeconds(during * 0.5f);
            }
        }
        // The bars animate only after any floating text has finished.
        SetHP(playUser.figure, false);
        SetMomentum(playUser.figure, false);
    }

    /// <summary>
    /// 버프 정보를 출력.
    /// </summary>
    public IEnumerator SetBuff(SSL.Battle.BattleActor actor)
    {

        // Drains the actor's buff message queue into icon rows stacked one above another, plays
        // the point label animation once, then destroys the rows; an empty queue still plays the
        // one-second animation.
        List<GameObject> Buffobject = new List<GameObject>();
        while (actor.BuffMsgQueue.Count > 0)
        {
            SSL.Battle.BuffMsg buff = actor.BuffMsgQueue.Dequeue();
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, buff.Msg, buff.IconName));
        }


        // The label animation supplies the timing, and the rows stay for its full one second.
        yield return StartCoroutine(ShowInputPoint());
        for (int i = 0; i < Buffobject.Count; i++)
        {
            // Rows are destroyed at once rather than at the end of the frame.
            DestroyImmediate(Buffobject[i].gameObject, true);
        }
    }

    /// <summary>
    /// Actor version of the icon rebuild: entries marked for deletion are skipped, and an entry
    /// without effect info keeps the icon's default type.
    /// </summary>
    public IEnumerator SetBuffIcon(SSL.Battle.BattleActor enemy, int turn)
    {
        if (enemy == null) yield break;

        foreach (ctrlAffactIcon ctrlSkill in buffIcons) Destroy(ctrlSkill.gameObject);
        buffIcons.Clear();

        List<SSL.Battle.BattleSkill_Continuous> buffList = enemy.BuffAndDebuffList;
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].IsDelete == false)
            {
                ctrlAffactIcon ctrlAffact = NGUITools.AddChild(inputSkillPos).AddComponent<ctrlAffactIcon>();

                ctrlAffact.SkillID = buffList[i].SkillID;
                ctrlAffact.IconWidth = SkillSize;
                ctrlAffact.IconHeight = SkillSize;

                if (buffList[i].SkillEffectInfo != null)
                {
                    ctrlAffact.BuffIconType = buffList[i].SkillEffectInfo.BuffIcon;
                }
                ctrlAffact.TurnCount = buffList[i].Count;
                buffIcons.Add(ctrlAffact);
            }
        }
        for (int i = 0; i < buffIcons.Count; i++)
        {
            Vector3 pos = inputSkillPos.transform.localPosition;
            pos.x = i * (SkillSize + SkillOff);
            pos.y = 0;
            buffIcons[i].transform.localPosition = pos;
        }
    }
    /// <summary>
    /// input 포인트 출력.
    /// </summary>
    public IEnumerator ShowInputPoint(string msg = "")
    {
        // Fades the point label in over 0.5 seconds, waits, then fades it out over 0.5 seconds
        // while the position tween runs for 1 second; the total time is 1 second.
        inputPoint.text = Localization.Get(msg);
        TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
        TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
        if (TAlpha != null)
        {
            TAlpha.enabled = true;
            TAlpha.duration = 0.5f;
            TAlpha.style = UITweener.Style.Once;
            TAlpha.from = 0.0f;
            TAlpha.to = 1.0f;
            TAlpha.ResetToBeginning();
        }
        if (TPos != null)
        {
            TPos.enabled = true;
            TPos.duration = 1.0f;
            TPos.style = UITweener.Style.Once;
            TPos.ResetToBeginning();
        }
        yield return new WaitForSeconds(0.5f);

        if (TAlpha != null)
        {
            TAlpha.enabled = true;
            TAlpha.duration = 0.5f;
            TAlpha.style = UITweener.Style.Once;
            TAlpha.from = 1.0f;
            TAlpha.to = 0.0f;
            TAlpha.ResetToBeginning();
        }
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Starts the effect coroutine without waiting for its bundle to load.
    /// </summary>
    public void AddBadCondition(SkillAffectType skillType, int skillID)
    {
        StartCoroutine(AddBadConditionIE(skillType, skillID));
    }
    public IEnumerator AddBadConditionIE(SkillAffectType skillType, int skillID)
    {
        // An affect type that already shows an effect is left alone, so each type has at most one
        // effect object.
        if (false == IsRunBadCondition(skillType))
        {
            var skillR = CT_SkillInfos.I[skillID];
            if (skillR == null) yield break;
            var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
            if (effectR == null) yield break;
            // The effect's asset name comes from the skill effect row; a missing skill or effect
            // row ends the coroutine with nothing added.
            string fxName = effectR.RaidBadCondition;

            yield return StartCoroutine(LoadBundle(ePathT.Effect, fxName, true));

            GameObject badConditionFX = this.GetBundleAsset<GameObject>(ePathT.Effect, fxName, true);
            if (badConditionFX != null)
            {
                GameObject go = NGUITools.AddChild(badConditionPos, badConditionFX) as GameObject;
                // The spawned effect is recorded under its affect type so RemoveBadCondition and
                // ClearBadCondition can destroy it later; if the asset is not found, nothing is
                // recorded.
                badConditions.Add(skillType, go);
            }
        }
        else
        {
            yield return null;
        }
    }
    public bool IsRunBadCondition(SkillAffectType _skillType)
    {
        return badConditions.ContainsKey(_skillType);
    }
    /// <summary>
    /// Destroys every recorded effect and empties the dictionary.
    /// </summary>
    public void ClearBadCondition()
    {
        if (badConditions != null && badConditions.Count > 0)
        {
            foreach (var BUFF in badConditions)
            {
                Destroy(BUFF.Value);
            }
            badConditions.Clear();
        }
    }
    /// <summary>
    /// Destroys the effect for one affect type and returns right after removing the entry, so the
    /// loop does not continue over the changed dictionary. An unknown type does nothing.
    /// </summary>
    public void RemoveBadCondition(SkillAffectType skillType)
    {
        foreach (var buff in badConditions)
        {
            if (buff.Key == skillType)
            {
                Destroy(buff.Value);
                badConditions.Remove(buff.Key);
                return;
            }
        }
    }
    /// <summary>
    /// Consumes the enemy's removal list: each pass removes the first entry and steps the index
    /// back, so index 0 is handled until the list is empty. With three entries, all three effects
    /// are removed and the list ends empty.
    /// </summary>
    public void RemoveTurnDownCondition(sysBattlePlayer enemy)
    {
        for (int i = 0; i < enemy.listRemoveBuff.Count; ++i)
        {
            RemoveBadCondition(enemy.listRemoveBuff[i].skillR.SkillType);
            enemy.listRemoveBuff.Remove(enemy.listRemoveBuff[i]);
            --i;
        }
    }

    /// <summary>
    /// Maps each affect type to its one spawned effect object under badConditionPos.
    /// </summary>
    public Dictionary<SkillAffectType, GameObject> badConditions = new Dictionary<SkillAffectType, GameObject>();

    /// <summary>
    /// Builds one floating row under parent: a 100 by 100 icon at x -100 and y equal to Index times
    /// 100, so rows 0, 1 and 2 stack at 0, 100 and 200. A label sits 50 units right of the icon's
    /// center.
    /// </summary>
    private GameObject MakeBuffGameObject(GameObject parent, int Index, string value, string iconString)
    {
        // 붙일 객체 생성.
        var iconSprite = NGUITools.AddWidget<UISprite>(parent);
        if (iconSprite != null)
        {
            iconSprite.pivot = UIWidget.Pivot.Center;
            iconSprite.width = 100;
            iconSprite.height = 100;
            iconSprite.depth = 2;

            iconSprite.transform.localPosition = new Vector3(-100, Index * 100, 0);

            iconSprite.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
            iconSprite.spriteName = iconString;

            // The label is a child of the icon, so destroying the returned icon object also
            // removes it.
            UILabel label = NGUITools.AddWidget<UILabel>(iconSprite.gameObject);
            if (label != null)
            {
                // Font settings and text are applied only when the font resource is found; the
                // label is positioned either way.
                Font sourceFont = sslProcess.I.Resources.GetResFont("MALGUNBD");
                if (sourceFont != null)
                {
                    label.ambigiousFont = sourceFont;
                    label.fontSize = 70;
                    label.fontStyle = FontStyle.BoldAndItalic;
                    label.text = value;
                    label.pivot = UIWidget.Pivot.Left;
                    label.alignment = NGUIText.Alignment.Left;
                    label.width = 500;
                    label.height = 70;
                    label.effectStyle = UILabel.Effect.Outline;
                    label.overflowMethod = UILabel.Overflow.ClampContent;
                    label.depth = 3;
                    label.spacingX = 10;
                }
                label.transform.localPosition = new Vector3(50, 0, 0);
            }
        }
        return iconSprite.gameObject;
    }
    /// <summary>
    /// 데미지 정보를 출력.
    /// </summary>
    public IEnumerator SetDot(BattleTurnContent turnData, float during = 2.0f)
    {
        // Rebuilds the buff icons as SetBuff does, then shows one row per nonzero damage-over-time
        // value, each with its own icon and color tag, and finally animates HP and momentum.
        if (turnData == null) yield break;
        sysBattlePlayer playUser = GetOwner(turnData);

        // 버프 아이콘 표시.
        foreach (ctrlAffactIcon ctrlSkill in buffIcons) Destroy(ctrlSkill.gameObject);
        buffIcons.Clear();

        foreach (sysBuffInfo buff in playUser.applyBuff)
        {
            ctrlAffactIcon ctrlAffact = NGUITools.AddChild(inputSkillPos).AddComponent<ctrlAffactIcon>();

            ctrlAffact.SkillID = (int)buff.skillR.SkillID;
            ctrlAffact.IconWidth = SkillSize;
            ctrlAffact.IconHeight = SkillSize;

            var skillEffectInfos = CT_SkillEffectInfos.I[buff.skillR.SkillEffectID];
            ctrlAffact.BuffIconType = skillEffectInfos.BuffIcon;
            ctrlAffact.TurnCount = buff.remainTurn;
            buffIcons.Add(ctrlAffact);
        }
        for (int i = 0; i < buffIcons.Count; i++)
        {
            Vector3 pos = inputSkillPos.transform.localPosition;
            pos.x = i * (SkillSize + SkillOff);
            pos.y = 0;
            buffIcons[i].transform.localPosition = pos;
        }
        List<GameObject> Buffobject = new List<GameObject>();

        // Rows are added in a fixed order and indexed by the current count, so they stack without
        // gaps; with only burns and poison set, burns is row 0 and poison is row 1.
        if (turnData.dotHP != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FFFF00]{0}[-]", (int)turnData.dotHP), "DC_Heal"));
        }
        if (turnData.dotBlood != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotBlood), "Dot_Blood"));
        }
        if (turnData.dotBurns != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotBurns), "Burns_Magic"));
        }
        if (turnData.dotSucking != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotSucking), "Sucking_Magic"));
        }
        if (turnData.dotFrozen != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[0000FF]{0}[-]", (int)turnData.dotFrozen), "Frozen_Magic"));
        }
        if (turnData.dotPoison != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[00FF00]{0}[-]", (int)turnData.dotPoison), "Dot_Poison"));
        }
        if (turnData.dotCharm != 0)
        {
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FF0000]{0}[-]", (int)turnData.dotCharm), "Charm_Attack"));
        }

        // With the default during of 2 seconds, the label fades in over 0.5 seconds, holds until
        // 1.5 seconds and fades out over 0.5 seconds, while the position tween spans the full 2
        // seconds.
        if (Buffobject.Count > 0)
        {
            inputPoint.text = string.Empty;
            TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
            TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
            if (TAlpha != null)
            {
                TAlpha.enabled = true;
                TAlpha.duration = during * 0.25f;
                TAlpha.style = UITweener.Style.Once;
                TAlpha.from = 0.0f;
                TAlpha.to = 1.0f;
                TAlpha.ResetToBeginning();
            }
            if (TPos != null)
            {
                TPos.enabled = true;
                TPos.duration = during;
                TPos.style = UITweener.Style.Once;
                TPos.ResetToBeginning();
            }
            yield return new WaitForSeconds(during * 0.75f);

            if (TAlpha != null)
            {
                TAlpha.enabled = true;
                TAlpha.duration = during * 0.25f;
                TAlpha.style = UITweener.Style.Once;
                TAlpha.from = 1.0f;
                TAlpha.to = 0.0f;
                TAlpha.ResetToBeginning();
            }
            yield return new WaitForSeconds(during * 0.25f);

            // The rows are destroyed only after the fade-out wait, and only when at least one row
            // was built.
            for (int i = 0; i < Buffobject.Count; i++)
            {
                DestroyImmediate(Buffobject[i].gameObject, true);
            }
            Buffobject.Clear();
            Buffobject = null;
        }
        SetHP(playUser.figure, false);
        SetMomentum(playUser.figure, false);
    }
    /// <summary>
    /// 회복 정보를 출력.
    /// </summary>
    public IEnumerator SetRecoveryHP(BattleTurnContent turnData, float during = 2.0f)
    {
        // Shows the back skill's heal value as a single row with the same timing as SetDot, then
        // animates the HP of the turn's enemy side.
        if (turnData == null) yield break;

        if (turnData.backSkill.recoveryHP != 0)
        {
            List<GameObject> Buffobject = new List<GameObject>();
            Buffobject.Add(MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format("[FFFF00]{0}[-]", (int)turnData.backSkill.recoveryHP), "D_Heal"));

            if (Buffobject.Count > 0)
            {
                inputPoint.text = string.Empty;
                TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
                TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
                if (TAlpha != null)
                {
                    TAlpha.enabled = true;
                    TAlpha.duration = during * 0.25f;
                    TAlpha.style = UITweener.Style.Once;
                    TAlpha.from = 0.0f;
                    TAlpha.to = 1.0f;
                    TAlpha.ResetToBeginning();
                }
                if (TPos != null)
                {
                    TPos.enabled = true;
                    TPos.duration = during;
                    TPos.style = UITweener.Style.Once;
                    TPos.ResetToBeginning();
                }
                yield return new WaitForSeconds(during * 0.75f);

                if (TAlpha != null)
                {
                    TAlpha.enabled = true;
                    TAlpha.duration = during * 0.25f;
                    TAlpha.style = UITweener.Style.Once;
                    TAlpha.from = 1.0f;
                    TAlpha.to = 0.0f;
                    TAlpha.ResetToBeginning();
                }
                yield return new WaitForSeconds(during * 0.25f);

                for (int i = 0; i < Buffobject.Count; i++)
                {
                    DestroyImmediate(Buffobject[i].gameObject, true);
                }
                Buffobject.Clear();
                Buffobject = null;
            }
        }
        // HP is updated even when no recovery was shown.
        SetHP(turnData.turnEnemy.figure, false);
    }

    /// <summary>
    /// 현재 상태를 출력.
    /// </summary>
    public void SetStatus(sysBattlePlayer user)
    {
        // Animated refresh of both bars from the player's figure; does nothing while the panel is
        // invalid.
        if (isValid == false) return;

        SetHP(user.figure, false);
        SetMomentum(user.figure, false);
    }

    // 데미지 정보를 출력.
    public void SetDamage(sysBattlePlayer user, BattleHistory data)
    {
        // The bars start animating at once. Numbers are shown only for positive damage, in a
        // coroutine this method does not wait for.
        SetHP(user.figure, false);
        SetMomentum(user.figure, false);

        if (data.damagePoint > 0)
        {
            StartCoroutine(DamageMatinee(data));
        }
    }

    // 데미지 정보를 출력.
    public void SetDamage(SSL.Battle.BattleActor actor, CT_SkillInfos.Row skillR, int dmg, bool isCritical)
    {
        // Only the damage numbers are shown; this overload does not touch the bars.
        StartCoroutine(DamageMatinee(skillR, dmg, isCritical));
    }

    /// <summary>
    /// Shows one number on totalNumber[damageIndex] and waits showDuration. Positive values show as
    /// main damage, negative as healing, and zero shows nothing but still waits; the bars are
    /// updated even when data is null.
    /// </summary>
    public IEnumerator SetSupportDamage(sysBattlePlayer user, BattleHistory data, float showDuration, int damageIndex)
    {
        SetHP(user.figure, false);
        SetMomentum(user.figure, false);

        if (data == null) yield break;

        totalNumber[damageIndex].unitShowDuring = showDuration;
        if (data.damagePoint > 0)
        {
            totalNumber[damageIndex].Action((int)data.damagePoint, ctrlNumberBattle.eNumberAction.DamageMain, ctrlNumberBattle.eNumberColor.Normal);
        }
        else if (data.damagePoint < 0)
        {
            totalNumber[damageIndex].Action((int)data.damagePoint, ctrlNumberBattle.eNumberAction.Healing, ctrlNumberBattle.eNumberColor.Heal);
        }
        yield return new WaitForSeconds(showDuration);
    }

    /// <summary>
    /// Actor version: the bars come from the actor's current and max values, and damageIndex must
    /// be a valid index into totalNumber.
    /// </summary>
    public IEnumerator SetSupportDamage(SSL.Battle.BattleActor actor, int damage, float showDuration, int damageIndex)
    {
        SetHP((int)actor.CurHp, actor.MaxHp, false);
        SetMomentum((int)actor.CurMMT, actor.MaxMMT, false);

        totalNumber[damageIndex].unitShowDuring = showDuration;
        if (damage > 0)
        {
            totalNumber[damageIndex].Action(damage, ctrlNumberBattle.eNumberAction.DamageMain, ctrlNumberBattle.eNumberColor.Normal);
        }
        else if (damage < 0)
        {
            totalNumber[damageIndex].Action(damage, ctrlNumberBattle.eNumberAction.Healing, ctrlNumberBattle.eNumberColor.Heal);
        }
        yield return new WaitForSeconds(showDuration);
    }
    /// <summary>
    /// Percent share of each hit, refilled by both DamageMatinee overloads before their display
    /// loops.
    /// </summary>
    List<int> damageDiv = new List<int>();

    /// <summary>
    /// Splits one damage value into several numbers shown one after another over one second,
    /// colored by skill, link skill or critical. The numbers stay one more second before the
    /// critical sprites are hidden.
    /// </summary>
    IEnumerator DamageMatinee(BattleHistory data)
    {
        if (data == null) yield break;

        int damage = (int)data.damagePoint;
        int divShowCount = 1;
        var colorT = ctrlNumberBattle.eNumberColor.Normal;

        // 스킬 일때..
        if (data.ex_SkillR != null)
        {
            var skillEffectInfos = CT_SkillEffectInfos.I[data.ex_SkillR.SkillEffectID];
            // The effect row's hit count sets how many numbers are shown; a plain hit with neither
            // row uses one.
            divShowCount = (int)skillEffectInfos.EffectDamageCnt;

            if (data.ex_DeckLinks.Count > 0)
            {
                colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
            }
            else
            {
                colorT = ctrlNumberBattle.eNumberColor.Skill;
            }
        }// 어텍 일때.
        else if (data.ex_AttackR != null)
        {
            var skillEffectInfos = CT_SkillEffectInfos.I[data.ex_AttackR.SkillEffectID];
            divShowCount = (int)skillEffectInfos.EffectDamageCnt;
        }



        // A critical overrides the skill color and starts the pulsing critical sprites set up by
        // ReadyStatus.
        if (data.isCritical == true)
        {
            colorT = ctrlNumberBattle.eNumberColor.Critical;
            foreach (UISprite sprite in sprCritical)
            {
                sprite.gameObject.SetActive(true);

                TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                if (TAlpha != null)
                {
                    TAlpha.enabled = true;
                    TAlpha.ResetToBeginning();
                }
            }
        }

        // Every hit but the last takes a random share from 0 to 100 divided by the count,
        // truncated, and the last takes the rest, so the shares total 100. With 3 hits drawing 20
        // and 31, the last gets 49, and 1000 damage shows as 200, 310 and 490.
        damageDiv.Clear();
        int percent = 0;
        for (int i = 0; i < divShowCount; ++i)
        {
            if (i == (divShowCount - 1))
            {
                damageDiv.Add(100 - percent);
            }
            else
            {
                damageDiv.Add((int)UnityEngine.Random.Range(0f, 100f / divShowCount));
                percent += damageDiv[i];
            }
        }
        // Each hit waits its share of one second, so 4 hits appear 0.25 seconds apart; a count of
        // zero shows no numbers.
        float showDuration = 1.0f / (float)divShowCount;
        for (int i = 0; i < divShowCount; ++i)
        {
            // Each number is truncated, so the shown values can add up to slightly less than the
            // damage.
            var divValue = (int)(damage * damageDiv[i] * 0.01f);
            totalNumber[i].unitShowDuring = showDuration;
            totalNumber[i].Action(divValue, data.isCritical ? ctrlNumberBattle.eNumberAction.DamageCritical : ctrlNumberBattle.eNumberAction.DamageMain, colorT);

            yield return new WaitForSeconds(showDuration);
        }
        yield return new WaitForSeconds(1.0f);

        foreach (UISprite sprite in sprCritical)
        {
            sprite.gameObject.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Actor version of the split. The hit count comes from the effect row only when it is above
    /// zero, and critical takes color precedence over link and main skill colors. The critical
    /// sprites are hidden at the end but never shown here.
    /// </summary>
    IEnumerator DamageMatinee(CT_SkillInfos.Row skillR, int dmg, bool isCritical)
    {
        int damage = dmg;
        int divShowCount = 1;

        if (skillR != null)
        {
            var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
            if (effectR != null && effectR.EffectDamageCnt > 0)
            {
                divShowCount = (int)effectR.EffectDamageCnt;
            }
        }

        var colorT = ctrlNumberBattle.eNumberColor.Normal;
        if (isCritical)
        {
            colorT = ctrlNumberBattle.eNumberColor.Critical;
        }
        else if (skillR != null)
        {
            if (skillR.UseType == SkillType.MainLink)
            {
                colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
            }
            else if (skillR.UseType == SkillType.Main)
            {
                colorT = ctrlNumberBattle.eNumberColor.Skill;
            }
        }

        damageDiv.Clear();
        int percent = 0;
        for (int i = 0; i < divShowCount; ++i)
        {
            if (i == (divShowCount - 1))
            {
                damageDiv.Add(100 - percent);
            }
            else
            {
                // Integer Random.Range excludes its maximum, so with 3 hits each of the first two
                // shares is 0 to 32 and the last takes the rest.
                damageDiv.Add(Mathf.RoundToInt(UnityEngine.Random.Range(0, 100 / divShowCount)));
                percent += damageDiv[i];
            }
        }

        float showDuration = 1.0f / (float)divShowCount;
        int divValue = 0;

        for (int i = 0; i < divShowCount; ++i)
        {
            // When damage is larger than the hit count, each number is the rounded share.
            // Otherwise the first damage-many hits show 1 and the rest show 0, so 2 damage over 3
            // hits shows 1, 1, 0.
            if (damage > divShowCount)
            {
                divValue = Mathf.RoundToInt((float)damage * (float)damageDiv[i] * 0.01f);
            }
            else
            {
                if (damage > i)
                {
                    divValue = 1;
                }
                else
                {
                    divValue = 0;
                }
            }
            totalNumber[i].unitShowDuring = showDuration;
            totalNumber[i].Action(divValue, isCritical ? ctrlNumberBattle.eNumberAction.DamageCritical : ctrlNumberBattle.eNumberAction.DamageMain, colorT);

            yield return new WaitForSeconds(showDuration);
        }
        // A shorter 0.3 second hold than the other overload before the critical sprites are
        // hidden.
        yield return new WaitForSeconds(0.3f);

        foreach (UISprite sprite in sprCritical)
        {
            sprite.gameObject.SetActive(false);
        }
        yield return null;
    }
}
