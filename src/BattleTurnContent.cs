/*
 * Holds the state of one battle turn: the owning and opposing players, skip and game-over flags,
 * exclusive passive skill rows, the reversal skill, battle history, and buff and dot totals. Its
 * three lookup methods scan a player's applyBuff list in order and return the first buff of a
 * given skill type, or null.
 */
using Mosframe;
using static Table.Enumerations;
using System.Collections.Generic;

public class BattleTurnContent : BattleTurnNet
{
	public SSL.eBattleFormationT Turn;

	// --- 戰鬥控制
	public bool isTurnSkip								= false;			// 棄權標記
	public bool isGameOver								= false;			// 戰鬥結束

	// --- 決鬥通知
	public bool isPVP									= false;			// 決鬥通知

	// --- 回合歸屬
	public sysBattlePlayer turnOwner					= null;				// 回合擁有著
	public sysBattlePlayer turnEnemy					= null;				// 回合敵方

	/// <summary>
	/// Starts at int.MinValue, and nothing in this class changes it.
	/// </summary>
	public int Momentum_Choose							= int.MinValue;
	// --- 專屬被動技能
	public Dorvaria.Japan.CT_SkillInfos.Row passiveSkillOn	= null;
	public Dorvaria.Japan.CT_SkillEffectInfos.Row passiveSkillE = null;
	public bool Momentum_On								= false;			// 是否有蓄能專屬技能
	// --- 逆轉內容
	public BackSkill backSkill							= new BackSkill();	// 逆轉技能

	// --- 戰鬥歷程 ==========================================
	public List<BattleHistory> Historys					= new List<BattleHistory>();				// List的內容不可以有用ID來查詢 因為邏輯固定是計算效果加總的
	/// <summary>
	/// Starts at int.MinValue, so it is not a usable List index until assigned.
	/// </summary>
	public int HistoryIndex								= int.MinValue;	// List的index
	
	// --- buff內容
	public float buffATK								= 0f;
	public float buffDEF								= 0f;
	public float buffHP									= 0f;
	public float buffCP									= 0f;
	public float buffSR									= 0f;
	public float buffRES								= 0f;

	public float buffOnceATK							= 0f;
	public float buffOnceDEF							= 0f;
	public float buffOnceHP								= 0f;
	public float buffOnceCP								= 0f;
	public float buffOnceSR								= 0f;
	public float buffOnceRES							= 0f;

	// --- n%Dot
	public float dotHP									= 0f;
	
	// --- Dot內容
	public float dotBlood								= 0f;
	public float dotBurns								= 0f;
	public float dotSucking								= 0f;
	public float dotFrozen								= 0f;
	public float dotPoison								= 0f;
	public float dotAttack								= 0f;
	public float dotCharm								= 0f;

	// 反射判定
	public sysBuffInfo IsEnemyBuffReflect()
	{
		// Without a turnEnemy there is nothing to scan, so the method falls through to null.
		if(turnEnemy != null)
		{
			foreach(sysBuffInfo buff in turnEnemy.applyBuff)
			{
				// Returns on the first match, so if several reflect buffs are applied, only the
				// earliest in applyBuff is reported.
				if(buff.skillR.SkillType == SkillAffectType.BuffReflect)
				{
					return buff;
				}
			}
		}
		return null;
	}
	// 絕對防禦判定
	public sysBuffInfo IsEnemyBuffAbsorbShield()
	{
		if(turnEnemy != null)
		{
			foreach(sysBuffInfo buff in turnEnemy.applyBuff)
			{
				if(buff.skillR.SkillType == SkillAffectType.AbsorbShield)
				{
					return buff;
				}
			}
		}
		return null;
	}
	public sysBuffInfo IsOwnerBuffChaos()
	{
		if(turnOwner != null)
		{
			foreach(sysBuffInfo buff in turnOwner.applyBuff)
			{
				// Either chaos type counts, and whichever appears first in the owner's list is
				// returned.
				if(buff.skillR.SkillType == SkillAffectType.DAChaos ||
				   buff.skillR.SkillType == SkillAffectType.CAChaos)
				{
					return buff;
				}
			}
		}
		return null;
	}
}
