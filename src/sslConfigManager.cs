/*
 * Keeps a table of config units, one per ConfigT key, and drives their load, apply, save and
 * delete steps. Init adds two components to the game object, has each unit that is an
 * sslConfigPref build its table, then runs one batch load for all of them. DataReady and
 * DataConfig do their work only after Init has set isInitialize; DataReady applies the loaded pref
 * values, and DataConfig loads units that are file-based. Save writes the prefs in one batch and
 * then saves each file unit. ConfigeFileDelete either deletes every file unit or resets the
 * account file's values instead of deleting it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
//====================================================================================
public class sslConfigManager : sslManager{
//====================================================================================
    public class PUSH_TYPE
    {
        public string pushfriend = "1";
        public string pushadmin = "1";
    }
    public PUSH_TYPE _push_Type = new PUSH_TYPE();

    public enum ConfigT
    {
        Option,
        Player,
        BattleList,
        Collection,
        Messenger,
        Achivement,
        Dungeon,
        CardLock,
        Quest,
        GuideHelper,
        Account,
        Log,
        Max,
    };

    /// <summary>
    /// Holds at most one unit per key; Init fills only Option and Player, so GetConfig returns null
    /// for every other key.
    /// </summary>
    Dictionary<ConfigT, sslConfigUnit> Configs = new Dictionary<ConfigT, sslConfigUnit>();
    public sslConfigUnit GetConfig(ConfigT type)
    {
        if (Configs.ContainsKey(type))
            return Configs[type];
        return null;
    }
//------------------------------------------------------------------------------------
    public override void Init()
    {
        xDebug.Log("sslConfigManager.Init");
        managerName = "Config";
        // Indexer assignment replaces an earlier entry, so each key keeps a single entry even if
        // Init runs again, while AddComponent still adds another component each time.
        Configs[ConfigT.Option] = gameObject.AddComponent<sslConfigOption>();
        Configs[ConfigT.Player] = gameObject.AddComponent<sslConfigPlayer>();
        foreach (var obj in Configs.Values)
        {
            sslConfigPref pobj = obj as sslConfigPref;
            if (pobj != null) pobj.MakeTable();
        }
        // Called once, after every pref unit has run MakeTable in the loop above.
        sslConfigPref.BatchLoad();

        isInitialize = true;
    }
//------------------------------------------------------------------------------------
    public override void Shutdown()
    {
        xDebug.Log("ConfigManager > Shutdown()");
        // Only the dictionary entries are removed; the components added in Init stay on the game
        // object.
        Configs.Clear();
        isInitialize = false;
    }
//------------------------------------------------------------------------------------
    public override IEnumerator DataReady()
    {
        xDebug.Log("ConfigManager > DataReady()");

        // Before Init this does nothing and leaves isInitializeData unchanged, but the coroutine
        // still yields once.
        if (isInitialize)
        {
            foreach (var unit in Configs.Values)
            {
                sslConfigPref unitPref = unit as sslConfigPref;
                if (unitPref != null)
                    unitPref.LoadedApply();
            }
            isInitializeData = true;
        }
        yield return null;
    }
//------------------------------------------------------------------------------------
    public void ConfigeFileDelete(bool bAll = true)
    {
        foreach (var unit in Configs.Values)
        {
            sslConfigFile unitPref = unit as sslConfigFile;
            if (unitPref != null)
            {
                // With bAll false, an account-file unit is not deleted: its tutorial strings are
                // emptied, camera type and card sort are set to 0, the movie flag is cleared and
                // the file is saved again. Other file units are deleted in both modes.
                if (!bAll)
                {
                    sslConfigAccountFile unitPref_ = unit as sslConfigAccountFile;
                    if (unitPref_ == null)
                    {
                        unitPref.DeleteConfingFile();
                    }
                    else
                    {
                        unitPref_.TutorialScenario = string.Empty;
                        unitPref_.TutorialLayout = string.Empty;
                        unitPref_.TutorialDialog = string.Empty;

                        unitPref_.BattleCameraType = 0;
                        unitPref_.CardSort = 0;
                        unitPref_.MainMovieFlag = false;

                        unitPref_.ConfigSave();
                    }
                }
                else
                {
                    unitPref.DeleteConfingFile();
                }
            }
        }
    }
//------------------------------------------------------------------------------------
    public void DataConfig()
    {
        xDebug.Log();
        if (isInitialize)
        {
            foreach (var unit in Configs.Values)
            {
                sslConfigFile unitPref = unit as sslConfigFile;
                if (unitPref != null)
                    unitPref.ConfigLoad();
            }
            isInitializeData = true;
        }
    }
//------------------------------------------------------------------------------------
    public override void DataDrop()
    {
        xDebug.Log("ConfigManager > DataDrop()");
        isInitializeData = false;
    }
//------------------------------------------------------------------------------------
    public bool Save()
    {
        // The return value comes only from the batch pref save; the file units are saved whatever
        // it returns.
        bool bChanged = sslConfigPref.BatchSave();
        foreach (var unit in Configs.Values)
        {
            sslConfigFile unitPref = unit as sslConfigFile;
            if (unitPref != null)
                unitPref.ConfigSave();
        }
        return bChanged;
    }
}
