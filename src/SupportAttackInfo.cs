/*
 * Holds one support-attack result as a kind from the nested enum and an integer damage amount, set
 * together by the two-argument constructor.
 */
using UnityEngine;

public class SupportAttackInfo
{
	/**
	 * サポートアタック種別
	 */
	public enum supportAttackType{
		BONUS_ATTACK,
		HOLY_ATTACK,
		SUPPORT_SKILL,
		SUPPORT_ATTACK,
		RANKING_SORT,
		BOSS_DIE_ALREADY
	}
	
	//サポートアタック種別
	public supportAttackType attackType;
	//サポートアタックダメージ
	public int attackDmg;
	
	public SupportAttackInfo(){}
	
	public SupportAttackInfo( supportAttackType type, int dmg )
	{
		this.attackType = type;
		this.attackDmg = dmg;
	}
}
