/// <summary>
/// Battle技能計算相關值班類別
/// </summary>
using UnityEngine;
using Dorvaria.Japan;
using static Table.Enumerations;
using Mosframe;

/// <summary>
/// 千分表Buff值-內容結構
/// </summary>
public class genValue {
	/// <summary>
	/// Float buff values, with a separate maximum-HP entry alongside current HP.
	/// </summary>
	public float buffHP;
	public float buffMaxHP;
	public float buffDEF;
	public float buffATK;
	public float buffCP;
	public float buffSR;
	public float buffRES;

	/// <summary>
	/// These dot values are ints, unlike the float dot fields in BattleTurnContent, so they hold no
	/// fractions.
	/// </summary>
	public int dotBlood;
	public int dotBurns;
	public int dotSucking;
	public int dotFrozen;
	public int dotPoision;
}
