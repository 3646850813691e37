/*
 * Holds one log line; ConvertToString appends a newline, and ConvertToData keeps only the text
 * before the first comma, so a line containing a comma is cut there when read back.
 */
using UnityEngine;

public class sslConfigLogData : sslConfigFileData
{
	public string LogString;

	public sslConfigLogData()
	{
	}
	public sslConfigLogData(string data)
		: base(data)
	{
	}

	public override string ConvertToString()
	{
		string sData = string.Format("{0}\n", LogString);
		return sData;
	}

	public override void ConvertToData(string data)
	{
		int idx = 0;
		string[] strDatas = data.Split(',');
		LogString = strDatas[idx++];
	}

	public void SetLogData(string logString)
	{
		LogString = logString;
	}

}
