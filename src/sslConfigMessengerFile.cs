/*
 * Tracks read flags for messages as sslConfigMessengerData records in configMessengerData.ssl.
 * RecordBuild accepts only version 0 with the header and trailer, and anything else clears the
 * records, saves and returns. AddMessageRead replaces every record from a caller's list, and the
 * other helpers query or edit records in memory. None of AddMessageRead, SetIseRead or
 * DeleteMessageIdx calls ConfigSave, so changes persist only when a save happens elsewhere.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class sslConfigMessengerFile : sslConfigFile
{
	public sslConfigMessengerFile()
	{
		configFileFullPath = SSL.SSLConvert.platformPathForDLC("configMessengerData.ssl");
	}

	/// <summary>
	/// Clears the records and saves the empty list.
	/// </summary>
	public override void RefreshConfig()
	{
		Records.Clear();
		ConfigSave();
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
						isReset = true;
					}
					break;
				}
			}
		}
		else
		{
			isReset = true;
		}

		// Returns right after the reset so the empty sData isn't parsed.
		if (isReset)
		{
			sData = string.Empty;
			Records.Clear();
			ConfigSave();
			return;
		}

		string[] strDatas = sData.Split(new char[] { '|' });
		// The final piece after the last '|' is never parsed, e.g. "1,True|2,False|" yields two
		// records.
		for (int i = 0; i < strDatas.Length - 1; ++i)
		{
			Records.Add(new sslConfigMessengerData(strDatas[i]));
		}
	}

	public void AddMessageRead(List<sslConfigMessengerData> configData)
	{
		// Existing records are cleared first, so the given list fully replaces them.
		Records.Clear();
		for (int i = 0; i < configData.Count; i++)
		{
			AddData(configData[i]);
		}
	}

	/// <summary>
	/// An index with no record reads as unread.
	/// </summary>
	public bool GetIsRead(long messageIdx)
	{
		foreach (sslConfigMessengerData Record in this.Records)
		{
			sslConfigMessengerData configData = Record as sslConfigMessengerData;
			if(configData.MessageIdx == messageIdx)
				return configData.IsRead;
		}
		return false;
	}

	/// <summary>
	/// Updates every record with that index, not just the first; an unknown index changes nothing.
	/// </summary>
	public void SetIseRead(int messageIdx, bool isRead)
	{
		foreach (sslConfigMessengerData Record in this.Records)
		{
			sslConfigMessengerData configData = Record as sslConfigMessengerData;
			if (configData.MessageIdx == messageIdx)
				configData.IsRead = isRead;
		}
	}

	public int GetReadCount()
	{
		int messageCount = 0;
		// A null Records returns 0 instead of throwing in the loop.
		if (Records == null)
			return messageCount;

		foreach (sslConfigMessengerData Record in Records)
		{
			sslConfigMessengerData configData = Record as sslConfigMessengerData;
			if (configData.IsRead == true)
				messageCount++;
		}

		return messageCount;
	}

	/// <summary>
	/// The loop exits right after Remove, so enumeration doesn't go on over the changed collection;
	/// only the first match is removed.
	/// </summary>
	public void DeleteMessageIdx(int messageIdx)
	{
		foreach (sslConfigMessengerData Record in this.Records)
		{
			sslConfigMessengerData configData = Record as sslConfigMessengerData;
			if (configData.MessageIdx == messageIdx)
			{
				Records.Remove(configData);
				break;
			}
		}
	}
}
