/*
 * Stages a raid-boss encounter cut-in on top of an asset-bundle loader. Init reads the current
 * raid's boss from the data tables and fills the name, level, HP, skill and holy-icon widgets. It
 * also clones the encounter text and ribbon effect, caches every tween, and starts SetBossData to
 * load and clone the boss prefab. EncounterActive plays the intro: effects, letterboxes, info
 * panels and deco lines slide in, the boss spawns, then the encounter text pops and the lines sway
 * in a loop. EncounterPasive plays the same tweens back out. RaidBossSpawn and SetBossData share
 * bStartSpawn and bEncounterStarted, so a spawn requested while loading still happens afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SSL;
using SSL.Battle;
using Mosframe.AssetBundle;

using Dorvaria;
using Dorvaria.Japan;

/// <summary>
/// matineeRaidEncounter_garage
/// </summary>
public class matineeRaidEncounter_garage : xAssetBundleBehaviour
{
	/**
	 *	@ GameObject
	 *	0 레이드 보스/프리팹형태
	 *	1 Encounter UI/프리팹형태
	 *	2 Encounter Effect(first/prf_fx_ui_bossencounter_a)
	 *	3 Encounter Effect(second/prf_fx_bossencounter_underline)
	 *	4 Spawn Effect
	*/
	public GameObject[] raidBoss;
	/// <summary>
	/// Indexed by raidBossNum; SetBossData stores the boss clone's first MonoBehaviour here, and
	/// the spawn, skill, attack and hit calls all act on it.
	/// </summary>
	public List<MonoBehaviour> scRaidBoss;
	public string[] NameRaidBoss;

	public GameObject EncounterText;					// @1
	public GameObject[] effectEncounter; 				// @2
	/**
	 *	@ Get Position
	 *	0 레이드 보스 생성 위치
	 *	1 인카운터 메시지 생성 위치
	 */
	public GameObject[] pos;							// @3
	/**
	 *	@ Letter Box
	 *	0 상단
	 *	1 하단
	 */
	public GameObject[] letterbox;						// @4
	/**
	 *	@ Decorate Line
	 *	0 상단 Main
	 *	1 상단 Sub 1
	 *	2 상단 sub 2
	 *	3 하단 Main
	 *	4 하단 SUB 1
	 *	5 하단 SUB 2
	 *	6 하단 SUB 3
	 */
	public GameObject[] decoText;						// @5
	/**
	 *	@Boss Info
	 *	(0)Name / (1)Lv / (2)Hp / (3)Skill*3
	 */
	public GameObject[] raidBossInfoText;
	public UILabel LabelRaidBoss;
	public UILabel LabelRaidBossLv;
	public UILabel LabelRaidBossHp;
	public UILabel LabelRaidBossSkill1;
	public UILabel LabelRaidBossSkill2;
	public UILabel LabelRaidBossSkill3;
	public UISprite inputHolyIcon;
	private GameObject instRaidBoss;
	private GameObject instEncounterText;
	/// <summary>
	/// Slot 0 holds the lasting encounter effect, slot 1 a one-second flash, and slot 2 the slide
	/// ribbon made in Init.
	/// </summary>
	private GameObject[] instEffectEncounter = new GameObject[3];
	/**
	 *	@ TweenPosition
	 *	0 = FromValue
	 *	1 = To Value
	 */
	private TweenPosition[] twpLetterbox = new TweenPosition[2];	// 레터박스 연출
	/// <summary>
	/// Fourteen entries: indexes 0 to 6 are driven as right-hand lines and 7 to 13 as left-hand
	/// lines, so decoText must hold at least fourteen objects.
	/// </summary>
	private TweenPosition[] twpinstDecoText = new TweenPosition[14];	// 텍스트 러인 연출
	private TweenPosition[] twpInstRaidBossInfoText = new TweenPosition[2];	// 레이드 보스 인포 UI 연출
	/**
	 *	@ TweenScale
	 *	0 from Value
	 *	1 to Value
	 */
	private TweenScale twsEncounterText;				// @4
	private TweenRotation twrEncounterText;				// @4
	
	private scEffect_SlideRibbon scEffectSlideRibbon; 	// @3

	/// <summary>
	/// Not assigned in this class, so it stays 0 and every boss call uses entry 0.
	/// </summary>
	private int raidBossNum;
	/// <summary>
	/// Also stays 0, so RaidBossSkill sends "Skill0".
	/// </summary>
	private int raidBossSkillNum;
	/// <summary>
	/// Set by RaidBossSpawn while the boss clone does not exist yet; SetBossData checks it once
	/// loading ends.
	/// </summary>
	private bool bStartSpawn;
	/// <summary>
	/// Set at the start of EncounterActive; tells SetBossData whether to spawn the boss directly or
	/// run the whole intro.
	/// </summary>
	private bool bEncounterStarted;
	
	/**
	 *	@ Vector3 값
	 *	a 애니메이션 from
	 *	b 애니메이션 to
	 */
	// Encounter Texture
	private Vector3 strEncounterS = new Vector3(5f, 5f, 5f);
	private Vector3 midEncounterS = new Vector3(1f, 1f, 1f);
	private Vector3 endEncounterS = new Vector3(1f, 0f, 1f);
	private Vector3 strEncounterR = new Vector3(0f, 0f, 70f);
	private Vector3 endEncounterR = new Vector3(0f, 0f, 0f);
	// LetterBox
	private Vector3 strLetterboxH = new Vector3(0f, -546f, 15f);
	private Vector3 endLetterboxH = new Vector3(0f, -183f, 15f);
	private Vector3 strLetterboxL = new Vector3(0f, 546f, 35f);
	private Vector3 endLetterboxL = new Vector3(0f, 183f, 35f);
	// Deco Text Right
	private Vector3 strDecoText = new Vector3(900f, 290f, 0f);
	private Vector3 midDecoText = new Vector3(380f, 290f, 0f);
	private Vector3 endDecoText = new Vector3(360f, 290f, 0f);
	// Deco Text Lefe
	private Vector3 strDecoTextL = new Vector3(-900f, 170, 0f);
	private Vector3 midDecoTextL = new Vector3(-376f, 170, 0f);
	private Vector3 endDecoTextL = new Vector3(-356f, 170f, 0f);
	// Decorate Name
	private Vector3 strNameText = new Vector3(-1470f, 283f, 0f);
	private Vector3 endNameText = new Vector3(-627f, 283f, 0f);
	// Boss Info Text
	private Vector3[] infoTextP = new Vector3[]{					// 애니메이션 값					
		new Vector3( 640f, 0f, 0f),
		new Vector3( 0f, 0f, 0f)
	};
	
	protected override void Awake()
	{
		base.Awake();
		if (raidBoss[raidBossNum] != null &&
		    pos != null &&
		    EncounterText != null &&
		    letterbox.Length > 0 &&
		    decoText.Length > 0)
		{
		}
	}
	public  void Init()
	{
		// A missing boss row only logs a warning; every later use of bossInfo in this method is
		// guarded.
		CT_RaidBossInfos.Row bossInfo = CT_RaidBossInfos.I[(long)RaidStaticData.CurRaidData.Attribute.EnemyID];
		if (bossInfo == null)
		{
			Debug.LogWarning( "CT_RaidBossInfos.Row is null. EnemyID:" + RaidStaticData.CurRaidData.Attribute.EnemyID );
		}

		// The encounter text goes under pos[1], while the effects and the boss go under pos[0].
		instEncounterText = NGUITools.AddChild(pos[1], EncounterText);
		twsEncounterText = instEncounterText.GetComponent<TweenScale>();
		twrEncounterText = instEncounterText.GetComponent<TweenRotation>();
		// Indexes 0 and 1 also fill the letterbox and info-panel tweens; every index from 0 to 13
		// gets a deco-line tween.
		for(int i=0; i<14; i++)
		{
			// Letter Box
			if(i<2)
			{
				twpLetterbox[i] = letterbox[i].GetComponent<TweenPosition>();
				twpInstRaidBossInfoText[i] = raidBossInfoText[i].GetComponent<TweenPosition>();
				twpinstDecoText[i] = decoText[i].GetComponent<TweenPosition>();
			}
			// Deco Text Left
			else if(i<3)
			{
				twpinstDecoText[i] = decoText[i].GetComponent<TweenPosition>();
			}
			// Deco Text Rignt
			else if(i>1 && i<14)
			{
				twpinstDecoText[i] = decoText[i].GetComponent<TweenPosition>();
			}
		}
		if(bossInfo != null)
		{
			LabelRaidBoss.text = Localization.Get(bossInfo.BossName);
		}
		instEncounterText.SetActive(false);

		instEffectEncounter[2] = NGUITools.AddChild(pos[0], effectEncounter[2]);
		scEffectSlideRibbon = instEffectEncounter[2].GetComponent<scEffect_SlideRibbon>();
		// 연출 Effect Z축
		Vector3 lScale = scEffectSlideRibbon.transform.localPosition;
		// Moves the ribbon 15 units back on z from where the prefab placed it.
		lScale.z = lScale.z - 15;
		scEffectSlideRibbon.transform.localPosition = lScale;

		if (bossInfo != null)
		{
			// Loading runs as a coroutine, so Init returns before the boss exists.
			StartCoroutine (SetBossData (bossInfo.RaidBossPrefab));
		}

		// The level comes from the raid data, not the boss row, so it is shown even when bossInfo
		// is missing.
		int bossLevel = (int)RaidStaticData.CurRaidData.Attribute.EnemyLevel;
		LabelRaidBossLv.text = bossLevel.ToString();

		if (bossInfo != null)
		{
			// HP is looked up by boss ID and level; with no match, the HP label keeps its previous
			// text.
			CT_EnemyStatInfos.Data enemyStat = CT_EnemyStatInfos.I.GetData( (int)bossInfo.RaidBossID , bossLevel);
			if (enemyStat != null)
			{
				LabelRaidBossHp.text = enemyStat.HP.ToString();
			}
			else
			{
				Debug.LogWarning( "[Warning] CT_EnemyStatInfos.Data is null. " + bossInfo.RaidBossID + "/" + bossLevel );
			}
		}


		// Cleared first so that a missing skill leaves a blank instead of stale text.
		LabelRaidBossSkill1.text = string.Empty;
		LabelRaidBossSkill2.text = string.Empty;
		LabelRaidBossSkill3.text = string.Empty;


		if (bossInfo != null)
		{
			CT_SkillInfos.Row skill01 = CT_SkillInfos.I[(long)bossInfo.Skill01];
			if (skill01 != null)
			{
				LabelRaidBossSkill1.text = Localization.Get(skill01.Name) + "、";
			}
			else
			{
				Debug.LogWarning( "보스 스킬 01이 없습니다. BossID:" + bossInfo.RaidBossID );
			}


			CT_SkillInfos.Row skill02 = CT_SkillInfos.I[(long)bossInfo.Skill02];
			if (skill02 != null)
			{
				LabelRaidBossSkill1.text += Localization.Get(skill02.Name) + "、";
			}
			else
			{
				Debug.LogWarning( "보스 스킬 02가 없습니다. BossID:" + bossInfo.RaidBossID );
			}


			CT_SkillInfos.Row skill03 = CT_SkillInfos.I[(long)bossInfo.Skill03];
			if (skill03 != null)
			{
				LabelRaidBossSkill1.text += Localization.Get(skill03.Name);
			}
			else
			{
				Debug.LogWarning( "보스 스킬 03이 없습니다. BossID:" + bossInfo.RaidBossID );
			}



			CT_CardInfos.Row bossCardInfo = CT_CardInfos.I[(long)bossInfo.CardID];
			CT_HolyInfos.Row holyInfo = CT_HolyInfos.I[(int)bossCardInfo.HolyID];
			if(holyInfo != null)
			{
				this.inputHolyIcon.spriteName = holyInfo.HolyMark;
			}
		}
	}

	/// <summary>
	/// 레이드 보스 데이터 갱신
	/// </summary>
	/// <returns>코루틴</returns>
	private IEnumerator SetBossData(string prefName)
	{
		// An empty prefab name ends loading here, so no boss clone is made and a pending spawn
		// request is never carried out.
		if (string.IsNullOrEmpty(prefName))
		{
			Debug.LogWarning( "[Warning] 보스 프리팹 이름이 없습니다." );
			yield break;
		}

		yield return StartCoroutine( LoadBundle(ePathT.Object, prefName, true) );

		// Read only after the bundle load above has finished; a null asset ends the coroutine
		// without a boss.
		var prefBoss = this.GetBundleAsset<GameObject>( ePathT.Object, prefName, true );
		if (null == prefBoss)
		{
			yield break;
		}

		instRaidBoss = NGUITools.AddChild(pos[0], prefBoss);
		scRaidBoss[raidBossNum] = instRaidBoss.GetComponent<MonoBehaviour>();
		// The clone stays hidden until RaidBossSpawn enables it.
		instRaidBoss.SetActive(false);

		// Replays a spawn requested during loading: if the intro has already run, only the spawn
		// is done; otherwise the whole intro runs, and the intro calls RaidBossSpawn itself.
		if (bStartSpawn)
		{
			if (bEncounterStarted)
				RaidBossSpawn();
			else
				yield return StartCoroutine(EncounterActive());
		}

		yield return null;
	}

	
	/// <summary>
	/// When the boss is still loading, the request is remembered and SetBossData spawns the boss
	/// after loading finishes, starting EncounterActive if it has not run yet.
	/// </summary>
	public void RaidBossSpawn()
	{
		if ( instRaidBoss )
		{
			instRaidBoss.SetActive (true);
			// Started by name, so the boss script needs a coroutine with exactly this name.
			scRaidBoss[raidBossNum].StartCoroutine("SpwanBoss");
		}
		else
		{
			bStartSpawn = true;
		}
	}
	public void RaidBossSkill()
	{
		scRaidBoss[raidBossNum].SendMessage("Skill" + raidBossSkillNum );
	}
	public void RaidBossAttack()
	{
		scRaidBoss[raidBossNum].SendMessage("Attack" );
	}
	public void RaidBossHit()
	{
		scRaidBoss[raidBossNum].SendMessage("Hit");
	}
	public IEnumerator EncounterActive()
	{
		bEncounterStarted = true;
		// Pauses the bottom notification for the length of the intro; it is resumed on the last
		// line.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
		instEffectEncounter[1] = NGUITools.AddChild(pos[0], effectEncounter[1]);
		Destroy(instEffectEncounter[1], 1f);
		yield return new WaitForSeconds(.2f);
		instEffectEncounter[0] = NGUITools.AddChild (pos[0], effectEncounter[0]) as GameObject;
		// Pushes the lasting effect to z=300 while keeping its x and y; it stays until
		// EncounterPasive destroys it.
		instEffectEncounter[0].transform.localPosition = new Vector3(instEffectEncounter[0].transform.localPosition.x,
		                                                              instEffectEncounter[0].transform.localPosition.y,
		                                                              300);
		// 레터박스 연출
		twpLetterbox[0].from = strLetterboxH;
		twpLetterbox[0].to = endLetterboxH;
		twpLetterbox[0].enabled = true;
		twpLetterbox[0].ResetToBeginning();
		twpLetterbox[1].from = strLetterboxL;
		twpLetterbox[1].to = endLetterboxL;
		twpLetterbox[1].enabled = true;
		twpLetterbox[1].ResetToBeginning();
		// 정보 Text 연출
		twpInstRaidBossInfoText[0].from = strNameText;
		twpInstRaidBossInfoText[0].to = endNameText;
		twpInstRaidBossInfoText[0].enabled = true;
		twpInstRaidBossInfoText[0].ResetToBeginning();
		twpInstRaidBossInfoText[1].from = infoTextP[0];
		twpInstRaidBossInfoText[1].to = infoTextP[1];
		twpInstRaidBossInfoText[1].enabled = true;
		twpInstRaidBossInfoText[1].ResetToBeginning();
		// 텍스트 러인 연출
		for(int i=0; i<twpinstDecoText.Length; i++)
		{
			if(i < 7)
			{
				twpinstDecoText[i].from = strDecoText;
				twpinstDecoText[i].to = midDecoText;
				twpinstDecoText[i].style = UITweener.Style.Once;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
			else if(i > 6)
			{
				twpinstDecoText[i].from = strDecoTextL;
				twpinstDecoText[i].to = midDecoTextL;
				twpinstDecoText[i].style = UITweener.Style.Once;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
		}
		// 이펙트 러인 연출
		scEffectSlideRibbon.StartCoroutine("EffectRibbonActive");
		yield return new WaitForSeconds(.6f);
		// 보스등장
		RaidBossSpawn();
		yield return new WaitForSeconds(.4f);
		// Encounter 텍스트 연출
		instEncounterText.SetActive(true);
		twsEncounterText.from = strEncounterS;
		twsEncounterText.to = midEncounterS;
		// The duration is set on every run because EncounterPasive changes it to 0.1.
		twsEncounterText.duration = .2f;
		twsEncounterText.enabled = true;
		twsEncounterText.ResetToBeginning();
		  
		twrEncounterText.from = strEncounterR;
		twrEncounterText.to = endEncounterR;
		twrEncounterText.enabled = true;
		twrEncounterText.ResetToBeginning();
		yield return new WaitForSeconds(.4f);
		// 텍스트 러인 연출
		for(int i=0; i<twpinstDecoText.Length; i++)
		{
			if(i < 7)
			{
				twpinstDecoText[i].from = midDecoText;
				twpinstDecoText[i].to = endDecoText;
				// Loop makes each line sway between its mid and end points until EncounterPasive
				// sets the style back to Once.
				twpinstDecoText[i].style = UITweener.Style.Loop;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
			else if(i > 6)
			{
				twpinstDecoText[i].from = midDecoTextL;
				twpinstDecoText[i].to = endDecoTextL;
				twpinstDecoText[i].style = UITweener.Style.Loop;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
		}
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
	}
	public IEnumerator EncounterPasive()
	{
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
		// 정보 Text 연출
		twpInstRaidBossInfoText[0].from = endNameText;
		twpInstRaidBossInfoText[0].to = strNameText;
		twpInstRaidBossInfoText[0].enabled = true;
		twpInstRaidBossInfoText[0].ResetToBeginning();
		twpInstRaidBossInfoText[1].from = infoTextP[1];
		twpInstRaidBossInfoText[1].to = infoTextP[0];
		twpInstRaidBossInfoText[1].enabled = true;
		twpInstRaidBossInfoText[1].ResetToBeginning();
		// 텍스트 러인 연출
		for(int i=0; i<twpinstDecoText.Length; i++)
		{
			if(i < 7)
			{
				// Lines go straight from their mid point to off-screen, from whatever point of the
				// sway they have reached.
				twpinstDecoText[i].from = midDecoText;
				twpinstDecoText[i].to = strDecoText;
				twpinstDecoText[i].style = UITweener.Style.Once;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
			else if(i > 6)
			{
				twpinstDecoText[i].from = midDecoTextL;
				twpinstDecoText[i].to = strDecoTextL;
				twpinstDecoText[i].style = UITweener.Style.Once;
				twpinstDecoText[i].enabled = true;
				twpinstDecoText[i].ResetToBeginning();
			}
		}
		// 이펙트 러인 연출
		scEffectSlideRibbon.StartCoroutine("EffectRibbonPasive");
		yield return new WaitForSeconds(.6f);
		// Encounter 이펙트 삭제
		Destroy(instEffectEncounter[0]);
		// Encounter 텍스트 연출
		twsEncounterText.from = midEncounterS;
		twsEncounterText.to = endEncounterS;
		twsEncounterText.duration = .1f;
		twsEncounterText.enabled = true;
		twsEncounterText.ResetToBeginning();
	  
		// 레터박스 연출
		twpLetterbox[0].from = endLetterboxH;
		twpLetterbox[0].to = strLetterboxH;
		twpLetterbox[0].enabled = true;
		twpLetterbox[0].ResetToBeginning();
		twpLetterbox[1].from = endLetterboxL;
		twpLetterbox[1].to = strLetterboxL;
		twpLetterbox[1].enabled = true;
		twpLetterbox[1].ResetToBeginning();
		// Resumes the bottom notification 0.2 s after the exit letterbox tweens start.
		yield return new WaitForSeconds(.2f);
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		Destroy(this.gameObject);
	}
}
