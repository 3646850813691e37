/*
 * Collects log lines as sslConfigLogData records in configLogData.ssl, saving after every AddLog.
 * RecordBuild only accepts text with the "configVer" header, version 0 and the "configEnd"
 * trailer. Any other version or layout clears the records and saves, which empties the stored log.
 */
using UnityEngine;

public class sslConfigLogFile : sslConfigFile
{
	public sslConfigLogFile()
	{
		configFileFullPath = SSL.SSLConvert.platformPathForDLC("configLogData.ssl");
	}

	/// <summary>
	/// Drops every record and saves the now empty list.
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
		
		if (isReset)
		{
			sData = string.Empty;
			Records.Clear();
			ConfigSave();
		}
		else
		{
			string[] strDatas = sData.Split(new char[] { '|' });
			// As with other record files, the last piece after the final '|' is skipped, so "a|b|"
			// yields two records.
			for (int i = 0; i < strDatas.Length - 1; ++i)
			{
				Records.Add(new sslConfigLogData(strDatas[i]));
			}
		}
	}

	public void AddLog(string logString)
	{
		sslConfigLogData configData = new sslConfigLogData();
		// The newline is added here, and ConvertToString adds a second one when the record is
		// written out.
		configData.LogString = string.Format("{0}\n", logString);
		Records.Add(configData);

		ConfigSave();
	}
}
