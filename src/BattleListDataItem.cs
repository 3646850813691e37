/*
 * Builds a battle list entry around a dungeon record. When the dungeon is in battle state and a
 * battle exists for its index, the constructor fills in monster type, leader card, hit points,
 * landmark and boss expiry from that battle, and the properties read those values back.
 */
using UnityEngine;
using System;
using Dorvaria.Japan;

public class BattleListDataItem
{
	protected DungeonData dungeon;

	public BattleListDataItem(DungeonData dungeonData)
	{
		dungeon = dungeonData;
		// Other states, or a missing battle record, leave the dungeon's fields as they were passed
		// in.
		if( dungeonData.State == Table.Enumerations.DungeonState.BATTLE)
		{
			var battleData = Dorvaria.Japan.DB_Battle.GetBattle(dungeonData.DungeonIDX);

			if( battleData != null)
			{
				dungeon.MonsterType = battleData.GetMonsterType();

				if( dungeon.MonsterType == Table.Enumerations.MonsterType.AnotherPlayer)
				{
					dungeon.LeaderCardID = (int)DB_User.I[battleData.ID].Attribute.CardID;
				}
				else
				{
					// Non-player opponents take their leader card from enemy info; a null lookup
					// leaves LeaderCardID unchanged.
					var mle = Dorvaria.Japan.CT_EnemyInfos.I[battleData.GetMemberLeaderID()];
					if( mle != null)
					{
						dungeon.LeaderCardID = (int)mle.CardID;
					}
				}

				dungeon.PVP_TotalMonsterMaxHP = (int)(battleData.MaxHP);
				dungeon.IsDisappear = (battleData.GetMonsterType() == Table.Enumerations.MonsterType.Boss);

				if( dungeon.IsDisappear)
				{
					// The first non-null member in enumeration order sets the expiry, so a
					// creation time of 10:00 gives 10:30; if every member is null, DisappearDate
					// stays unchanged.
					foreach( var member in battleData.Members)
					{
						if(member.Value != null)
						{
							dungeon.DisappearDate = member.Value.Created.AddMinutes(30);
							break;
						}
					}
				}
				
				dungeon.PVP_TotalMonsterHP = (int)battleData.HP;
				dungeon.LandMarkID = dungeonData.LandMarkID;
			}
		}
	}

	public int RoomNo { get {return dungeon.RoomNo;}}
	public int MaxRoomNo { get {return dungeon.MaxRoomNo;}}
    public Table.Enumerations.DungeonState State { get { return dungeon.State; } }
	public int LandMarkID { get { return dungeon.LandMarkID;}}
	public int DungeonID { get { return dungeon.DungeonID;}}
	public Table.Enumerations.MonsterType MonsterType { get { return dungeon.MonsterType;}}
	public int LeaderCardID{ get{ return dungeon.LeaderCardID;}}
	public DateTime DisappearDate { get { return dungeon.DisappearDate;}}
	public bool IsDisappear { get{return dungeon.IsDisappear;}}
	public int PVP_TotalMonsterMaxHP{ get{return dungeon.PVP_TotalMonsterMaxHP;}}
	public int PVP_TotalMonsterHP{ get{return dungeon.PVP_TotalMonsterHP;}}

}
