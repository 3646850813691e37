/*
 * Shows boss details for a high dungeon landmark. Initialize disables the main menu dialog and
 * blanks every control, and Shutdown enables the menu again; each also registers or removes the
 * Android back action. Setting starts a lookup chain from landmark to outpost, dungeon, enemy
 * group and its enemy list entry with Num 1. That entry's enemy id is then used as a raid boss id
 * to fill the encounter image, name, title, description and up to four skills. Any step that finds
 * no row stops the chain and leaves the remaining controls blank.
 */
using UnityEngine;
using System.Collections;
using Mosframe;
using Dorvaria.Japan;

public class unitDHighDungeonBossInfo : sslDialogUnit
{
	[SerializeField]
	private UITexture textureEncounter = null;

	[SerializeField]
	private UILabel lblMonsterTitle = null;
	[SerializeField]
	private UILabel lblMonsterName = null;
	[SerializeField]	
	private UILabel lblMonsterDesc = null;

	[SerializeField]
	private UILabel lblSkillName = null;
	[SerializeField]
	private UILabel lblSkillDesc = null;
	[SerializeField]
	private UILabel lblSkill2Name = null;	
	[SerializeField]
	private UILabel lblSkill2Desc = null;
	[SerializeField]
	private UILabel lblSkill3Name = null;
	[SerializeField]
	private UILabel lblSkill3Desc = null;
	[SerializeField]
	private UILabel lblSkill4Name = null;
	[SerializeField]
	private UILabel lblSkill4Desc = null;
	
	public override void GotoTop() { base.GotoTop(); }
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
	   	
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		
		if (dialog != null)
		{
			dialog.DialogDisable();
		}
		
		InitControls();
		
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
		
		yield return null;
	}
	public override IEnumerator Shutdown()
	{	
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		
		if (dialog != null)
		{
			dialog.DialogEnable();
		}
	
		AndroidManager.I.RemoveBackButtonAction();
		
		yield return StartCoroutine(base.Shutdown());
	}
	
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		
		// Only logs when an inspector reference is unassigned.
		if(textureEncounter == null || 
			lblMonsterName == null || 
			lblMonsterDesc == null || 
			lblMonsterTitle == null ||
			lblSkillName == null ||
			lblSkillDesc == null ||
			lblSkill2Name == null ||
			lblSkill2Desc == null ||
			lblSkill3Name == null ||
			lblSkill3Desc == null ||
			lblSkill4Name == null ||
			lblSkill4Desc == null)
		{
			Debug.LogError("unitDHighDungeonInfo in not Valid");
		}			
	}
	
	public void Setting(long landmarkID)
	{
		StartCoroutine(InitData(landmarkID));
	}
	
	void InitControls()
	{
		// Everything starts hidden or empty, so whatever InitData fails to reach stays blank.
		textureEncounter.gameObject.SetActive(false);
		lblMonsterName.text = string.Empty;
		lblMonsterDesc.text = string.Empty;	
		lblMonsterTitle.text = string.Empty;
					
		lblSkillName.text = string.Empty;
		lblSkillDesc.text = string.Empty;
		lblSkill2Name.text = string.Empty;
		lblSkill2Desc.text = string.Empty;
		lblSkill3Name.text = string.Empty;
		lblSkill3Desc.text = string.Empty;
		lblSkill4Name.text = string.Empty;
		lblSkill4Desc.text = string.Empty;
	}
	
	IEnumerator InitData(long landmarkID)
	{		
		// Zero means no landmark, so nothing is looked up.
		if (landmarkID == 0)
		{
			yield break;
		}
		
		OutpostData outpost = sslProcess.I.dataSingle.GetOutpostData((int)landmarkID);
		if (outpost == null)
		{
			yield break;	
		}
		
		var dungeonR = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("DungeonID", outpost.DungeonID);
		if (dungeonR != null)
		{
			var enemyGroup = CT_EnemyGroupInfos.I[dungeonR.BMGroupID];
			
			if (enemyGroup != null)
			{
				// The lookup matches both EnemyListID and Num, and only the entry with Num 1 is
				// used as the boss.
				var enemyListInfo = 	CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(
																	new string[] {"EnemyListID", "Num"},
																	new object[] {enemyGroup.GeneralListID, 1}
																	);
				if (enemyListInfo != null)
				{
					// The enemy id of that entry is used as a CT_RaidBossInfos key.
					yield return StartCoroutine(InitDataByBossID((int)enemyListInfo.EnemyID));
				}
				else
				{
					Debug.LogError("CT_EnemyListInfos.Row이 null, 던전ID: " + outpost.DungeonID);
				}
			}
			else 
			{
				Debug.LogError("CT_EnemyGroupInfos.Row이 null, 던전ID: " + outpost.DungeonID);	
			}
		}
		else
		{
			Debug.LogError("던전 정보 없음, 던전ID: " + outpost.DungeonID);	
		}
	}
	
	IEnumerator InitDataByBossID(int bossID)
	{
		CT_RaidBossInfos.Row raidBossR = CT_RaidBossInfos.I[bossID];
		if (raidBossR == null)
		{
			Debug.LogError("보스 아이디가 잘못되어 CT_RaidBossInfos.Row를 찾을 수 없음. BossID = " + bossID);
			yield break;
		}
		
		// Without a card row, the image and all labels stay as InitControls left them.
		CT_CardInfos.Row cardR = CT_CardInfos.I[raidBossR.CardID];
		if (cardR == null)
		{
			yield break;
		}
		
		yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardR.EncounterImage));			
		UnityEngine.Material matEncounter = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardR.EncounterImage);
		
		if (matEncounter != null)
		{
			textureEncounter.material = matEncounter;
			textureEncounter.mainTexture = matEncounter.mainTexture;
		}
		
		// The image is shown even if no material was loaded.
		textureEncounter.gameObject.SetActive(true);
		
		lblMonsterName.text = raidBossR.BossName;
		lblMonsterTitle.text = raidBossR.RaidBossTitle;
		
		// The description comes from the enemy table keyed by RaidBossID and is empty when no row
		// exists.
		var monsterR = CT_EnemyInfos.I[raidBossR.RaidBossID]; 
		lblMonsterDesc.text = monsterR == null ? string.Empty : monsterR.InfoMessage;
						
		// Skills fill in order: the general attack, then Skill01 to Skill03. The first missing row
		// stops the coroutine, so a missing Skill02, for example, leaves the third and fourth
		// skill labels empty.
		CT_SkillInfos.Row skillR = CT_SkillInfos.I[raidBossR.GeneralAttack];
		if (skillR == null) yield break;
		
		lblSkillName.text = skillR.Name;
		lblSkillDesc.text = CT_SkillDescription.I.GetSkillDescription(skillR);
		
		skillR = CT_SkillInfos.I[raidBossR.Skill01];
		if (skillR == null) yield break;
		
		lblSkill2Name.text = skillR.Name;
		lblSkill2Desc.text = CT_SkillDescription.I.GetSkillDescription(skillR);
		
		skillR = CT_SkillInfos.I[raidBossR.Skill02];
		if (skillR == null) yield break;
		
		lblSkill3Name.text = skillR.Name;
		lblSkill3Desc.text = CT_SkillDescription.I.GetSkillDescription(skillR);
		
		skillR = CT_SkillInfos.I[raidBossR.Skill03];
		if (skillR == null) yield break;
		
		lblSkill4Name.text = skillR.Name;
		lblSkill4Desc.text = CT_SkillDescription.I.GetSkillDescription(skillR);
		
		yield return null;
	}
	
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101);			
		// Hides through the manager using this dialog's id.
		manager.Hide(id, true);
		
		// When the current layout is the event dungeon list, its background flip is cleared before
		// clicks are re-allowed.
		var cLayout = sslProcess.I.Layer.CurrentLayoutUnit as layoutEventDungeonList;
		
		if (null != cLayout)
		{
			cLayout.SetBackgroundHFlip(false);
		}
		
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
