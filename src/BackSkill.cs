/*
 * Stores a reversal skill's ID and its HP recovery amount. The constructor calls Clear, so a new
 * instance starts with the -1000 ID and zero recovery.
 */
using UnityEngine;
using Dorvaria.Japan;
using static Table.Enumerations;

/// <summary>
/// 逆轉技能記憶內容
/// </summary>
public class BackSkill
{
	/// <summary>
	/// -1000 is the cleared value that Clear restores.
	/// </summary>
	public int			skillID					= -1000;
	public float		recoveryHP				= 0f;
	
	public BackSkill()
	{
		Clear ();
	}
	
	// 資料清除
	public void Clear()
	{
		skillID		= -1000;
		recoveryHP	= 0f;
	}
	
	// 設定
	public void Set(int _skillID,float _recoveryHP)
	{
		this.skillID	= _skillID;
		this.recoveryHP	= _recoveryHP;
	}
}
