using UnityEngine;

/// <summary>
/// One record is "invenIdx,isLock", for example "1024,True".
/// </summary>
public class sslConfigCardLockData : sslConfigFileData
{
	public long	invenIdx;
	public bool isLock;


	public sslConfigCardLockData() {}

	public override string ConvertToString()
	{
		string key = string.Format("{0},{1}", invenIdx, isLock);
		return key;
	}

	public override void ConvertToData(string strData)
	{
		if (string.IsNullOrEmpty(strData))
			return;

		int idx = 0;
		string[] aSep;
		aSep = strData.Split(',');
		// Read back with long.Parse, so any stored index survives a save and
		// load.
		invenIdx = long.Parse(aSep[idx++]);
		isLock = bool.Parse(aSep[idx++]);
		return;
	}
}
