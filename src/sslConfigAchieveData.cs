/*
 * Defines an achievement record holding ID, status and count, a pairing of an ID with a
 * NetAchieveType, and a file-backed container stored at configAchieveStatuses.ssl. The container's
 * load defers to its base class. UpdateToLayout runs the sudden-dialog status check only on the
 * Main or Dungeon layout, and only when no tutorial is playing.
 */
using UnityEngine;
using SSL;

public class sslConfigAchieveData : sslConfigFileData
{
	public int achievementID;
	public SSL.AchievementStatus status;
	public int currentCount;

    public sslConfigAchieveData() { }

    public sslConfigAchieveData(int achievementID, SSL.AchievementStatus status, int currentCount)
    {
        this.achievementID = achievementID;
        this.status = status;
        this.currentCount = currentCount;
    }
};

public class AchNetData
{
    public int aID;
    public NetAchieveType aType;

    public AchNetData(int id, NetAchieveType type)
    {
        aID = id;
        aType = type;
    }
};


public class sslConfigAchieveStatuses : sslConfigFile
{
	public sslConfigAchieveStatuses()
		: base()
	{
		configFileFullPath = SSL.SSLConvert.platformPathForDLC("configAchieveStatuses.ssl");
	}

	public override bool ConfigLoad()
	{
		return base.ConfigLoad();
	}

	public void MsgQuitOK()
	{
		sslProcess.I.MsgQuitOK();
	}

	void UpdateToLayout()
	{
		// Returns early so no dialog check runs while a tutorial is in progress.
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
			return;

		switch (sslProcess.I.Layer.GetLayoutType())
		{
			case eLayOutInst.Main:
			case eLayOutInst.Dungeon:
				{
					// Runs for both Main and Dungeon; every other layout does nothing.
					sslProcess.I.SuddenDialog.MsgCheckAndExecuteByStatus();
				}
				break;

			default:
				break;
		}
	}

	public void NetSend_RefreshAchievement()
	{
	}

	public void NetSend_AddAchievement(int achieveID)
	{
	}
	public void NetSend_UpdateAchievement(int achieveID)
	{
	}
	public void NetSend_CompleteAchievement(int achieveID)
	{
	}
}
