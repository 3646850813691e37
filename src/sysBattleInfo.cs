/*
 * On Awake, adds two sysBattlePlayer components to this GameObject, exposing one as Player and one
 * as Enemy.
 */
using static Table.Enumerations;
using UnityEngine;
using Dorvaria.Japan;

public class sysBattleInfo : MonoBehaviour
{
	public sysBattlePlayer Player;
	public sysBattlePlayer Enemy;
	void Awake ()
	{
		Player	= this.gameObject.AddComponent<sysBattlePlayer> ();
		Enemy	= this.gameObject.AddComponent<sysBattlePlayer> ();
	}
}
