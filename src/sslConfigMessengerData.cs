/*
 * Records whether a message index has been read, written as "index,flag", e.g. "42,True";
 * ConvertToData reads the same two fields back in that order.
 */
using UnityEngine;

public class sslConfigMessengerData : sslConfigFileData
{
	public long MessageIdx;
	public bool IsRead;

	public sslConfigMessengerData()
	{
	}

	public sslConfigMessengerData(string data)
		: base(data)
	{
	}

	public override string ConvertToString()
	{
		string sData = string.Format("{0},{1}", MessageIdx, IsRead);
		return sData;
	}

	public override void ConvertToData(string data)
	{
		int idx = 0;
		string[] strDatas = data.Split(',');
		MessageIdx = int.Parse(strDatas[idx++]);
		IsRead = bool.Parse(strDatas[idx++]);
	}

	/// <summary>
	/// Takes an int index, which widens into the long field.
	/// </summary>
	public void SetMessengerData(int messageIdx, bool isRead)
	{
		MessageIdx = messageIdx;
		IsRead = isRead;
	}
}
