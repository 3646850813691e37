using System.Collections.Generic;
using Dorvaria.Japan;

/// <summary>
/// The guerrilla (limited-time) dungeon event as the banners show it: the landmark of the active
/// event, its first dungeon not yet cleared, and whether the event is running.
/// </summary>
public static class GuerrillaStatic
{
    /// <summary>The notice shown when the event is not running.</summary>
    public static string errorText
    {
        get { return Localization.Get("ctrlGuerrillaBanner000"); }
    }

    /// <summary>The landmark of the active guerrilla event, or null when none is active.</summary>
    public static CT_LandmarkInfos.Row GetGuerrileInfo()
    {
        if (DB_GuerillaDungeon.I == null)
            return null;
        DB_GuerillaDungeon.Row row = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
        if (row == null)
            return null;
        return CT_LandmarkInfos.I[row.LandMarkID];
    }

    /// <summary>
    /// The first dungeon of the landmark (table order) the player has not cleared; the last one
    /// when all are cleared; null when the landmark has none.
    /// </summary>
    public static CT_DungeonInfos.Row GetNotClearDungeonInfo(CT_LandmarkInfos.Row info)
    {
        if (info == null)
            return null;
        List<CT_DungeonInfos.Row> dungeons = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", info.LandMarkID);
        if (dungeons == null || dungeons.Count == 0)
            return null;
        foreach (CT_DungeonInfos.Row dungeon in dungeons)
        {
            if (DB_ClearDungeonArchive.I == null || !DB_ClearDungeonArchive.I.IsClear(dungeon.DungeonID))
                return dungeon;
        }
        return dungeons[dungeons.Count - 1];
    }

    /// <summary>True while the event of this landmark is active and inside its running time.</summary>
    public static bool IsRunningTime(CT_LandmarkInfos.Row info)
    {
        if (info == null || DB_GuerillaDungeon.I == null)
            return false;
        DB_GuerillaDungeon.Row row = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
        if (row == null || (int)row.LandMarkID != (int)info.LandMarkID)
            return false;
        return DB_GuerillaDungeon.I.IsRunningTime();
    }
}
