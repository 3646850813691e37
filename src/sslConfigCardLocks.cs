/*
 * Keeps the set of locked inventory indices as sslConfigCardLockData records, backed by
 * configCardLocks.ssl. RecordBuild turns stored text back into records, and text without the
 * "configVer" header and "configEnd" trailer makes it delete the file and save afresh. SetLock and
 * SetUnlock save after each change, and IsLock scans the records linearly.
 */
using UnityEngine;

public class sslConfigCardLocks : sslConfigFile
{ 
	public sslConfigCardLocks()
	{
		configFileFullPath = SSL.SSLConvert.platformPathForDLC("configCardLocks.ssl");
	}

	/// <summary>
	/// Discards stored locks by deleting the file and saving again.
	/// </summary>
	public override void RefreshConfig()
	{
		ResetForVersion();
	}

	public override bool ConfigLoad()
	{
		return base.ConfigLoad();
	}

	public override bool ConfigSave()
	{
		return base.ConfigSave();
	}

	public override void DeleteConfingFile()
	{
		base.DeleteConfingFile();
	}

	public override void RecordBuild(string data)
	{
		if (string.IsNullOrEmpty(data))
			return;

		string[] strArray = data.Split(new char[] { '$' });
		string sData = string.Empty;
		bool isReset = false;
		if (strArray.Length == 3 && strArray[2] == "configEnd")
		{
			string[] pSrt0 = strArray[0].Split(',');
			if (pSrt0.Length == 2 && pSrt0[0] == "configVer")
			{
				int nVer = int.Parse(pSrt0[1]);
				// Version 0 and every other version take the same path, so no version triggers a
				// reset.
				switch (nVer)
				{
					case 0:
					{
						sData = strArray[1];
						isReset = false;
					}
					break;

					default:
					{
						sData = strArray[1];
						isReset = false;
					}
					break;
				}
			}
		}
		else
		{
			isReset = true;
		}

		if (isReset)
		{
			ResetForVersion();
		}
		else
		{
			string[] strDatas = sData.Split(new char[] { '|' });
			// The last split piece is never parsed: "5,True|7,True|" gives three pieces and only
			// the first two are read.
			for (int i = 0; i < strDatas.Length - 1; ++i)
			{
				sslConfigCardLockData configData = new sslConfigCardLockData();
				configData.ConvertToData(strDatas[i]);

				// Index 0 entries are dropped, and entries with isLock false are never added.
				if (configData.invenIdx == 0)
					continue;
				else if (configData.isLock)
					Records.Add(configData);
			}
		}
	}

	/// <summary>
	/// Finding the index counts as locked; the isLock flag itself isn't checked.
	/// </summary>
	public bool IsLock(long idx)
	{
		foreach (sslConfigCardLockData Record in this.Records)
		{
			sslConfigCardLockData configData = Record as sslConfigCardLockData;
			if (idx == configData.invenIdx)
				return true;
		}
		return false;
	}

	/// <summary>
	/// An index already present returns without adding a duplicate and without saving.
	/// </summary>
	public void SetLock(long idx)
	{
		foreach (sslConfigCardLockData Record in this.Records)
		{
			sslConfigCardLockData configData = Record as sslConfigCardLockData;
			if (idx == configData.invenIdx)
				return;
		}

		sslConfigCardLockData newConfigData = new sslConfigCardLockData();
		newConfigData.invenIdx	= idx;
		newConfigData.isLock	= true;
		Records.Add(newConfigData);

		ConfigSave();

	}

	/// <summary>
	/// Removes only the first matching record, and saves even when nothing matched.
	/// </summary>
	public void SetUnlock(long idx)
	{
		for (int i = 0; i < Records.Count; i++)
		{
			sslConfigCardLockData configData = Records[i] as sslConfigCardLockData;
			if (idx == configData.invenIdx)
			{
				Records.RemoveAt(i);
				break;
			}
		}

		ConfigSave();
	}

	/// <summary>
	/// The int argument widens to long for the three calls.
	/// </summary>
	public void SetInverse(int idx)
	{
		if (IsLock(idx))
			SetUnlock(idx);
		else
			SetLock(idx);
	}


	private void ResetForVersion()
	{
		DeleteConfingFile();
		ConfigSave();
	}
}
