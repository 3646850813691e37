/*
 * Scene-wide helper singleton: it spawns yGamedata's dialog prefabs under the dialog root, turns
 * strings into numbers, reads row keys and column names from a xUnityTable, and picks out decimal
 * digits. Parsers log bad input and return 0 or false, so callers cannot tell it from a real zero.
 */
using UnityEngine;
using System.Collections.Generic;
using Mosframe.Linq;
using Mosframe;

public delegate void MyCallback ();
public delegate void MyDataback (string Data);


public class yGameUtils : MonoBehaviour
{
	static yGameUtils		instance = null;
	/// <summary>
	/// Reuses a live instance; otherwise it adds one to the object named yGamedata, creating that
	/// object if it is absent.
	/// </summary>
	public static yGameUtils	I { get { if(null==instance){  instance = FindObjectOfType(typeof(yGameUtils)) as yGameUtils;  } if(null == instance) { GameObject obj = GameObject.Find("yGamedata"); if(obj==null){obj = new GameObject(); obj.name = "yGamedata";} instance = obj.AddComponent<yGameUtils>(); } return instance; } }

	void Awake()
	{
		// A later copy destroys its whole GameObject, taking any other components on it too.
		if (instance == null)  { instance = GetComponent<yGameUtils>(); }		else {	Destroy (this.gameObject);	}
	}

	public GameObject Notification(string T, string C, int iBtncount=1, MyCallback A=null)
	{
		return Notification( 24, T, 20, C, iBtncount, A );
	}

	public GameObject Notification(int Tsize, string T, int Csize, string C, int iBtncount, MyCallback A)
	{
		GameObject DialogObj = null;
		
		// Only counts 1 and 2 pick a dialog prefab.
		if( iBtncount == 1 )
		{
			DialogObj = NGUITools.AddChild( yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.Confirm) );
		} else 
		if( iBtncount == 2 )
		{
			DialogObj = NGUITools.AddChild( yGamedata.I.DialogRoot, yGamedata.I.GetDlgRes(yDIALOGBOX.ConfirmTwoButton) );
		}
		
		yDialogBase kMsg = DialogObj.GetComponent<yDialogBase>();
		kMsg.SetDialog( Tsize, T, Csize, C, true, null, A, null);
		
		return DialogObj;
	}	
	
	public GameObject AddChild(GameObject parent, GameObject child, string n = "")
	{
		GameObject obj = (GameObject)GameObject.Instantiate (child);
		obj.transform.parent = parent.transform;
		obj.transform.localScale = new Vector3 (1, 1, 1);
		obj.transform.localPosition = new Vector3 (0, 0, 0);
		if (n.Length > 0){	obj.name = n;	}
		return obj;
	}

	public int ConvertToInt(string s)
	{
		int iVal = 0;
		if(s.Length == 0)
			return iVal;
		
		if(int.TryParse(s, out iVal) == false)
		{
			Debug.Log("Int parse failed : " + s);
		}		
		
		return iVal;
	}	
	
	public long ConvertToInt64(string s)
	{
		long iVal = 0;
		
		if(long.TryParse(s, out iVal) == false)
		{
			Debug.Log("long parse failed : " + s);
		}

		return iVal;
	}

	public float ConvertToFloat(string s)
	{
		float kVal = 0f;
		if(float.TryParse(s, out kVal) == false)
		{
			Debug.Log("Float parse failed : " + s);
		}
		return kVal;
	}

	/// <summary>
	/// bool.TryParse accepts only the true/false words; otherwise an integer is tried, so "2" gives
	/// true, "0" gives false, and "yes" logs and gives false.
	/// </summary>
	public bool ConvertToBoolean(string s)
	{
		bool bVal = false;
		if(bool.TryParse(s, out bVal) == false)
		{
			int iVal = 0;
			if(int.TryParse(s, out iVal) == true)
			{
				if(iVal != 0)
					bVal = true;
			}
			else
			{
				Debug.Log("bool parse failed : " + s);
			}
		}
		   
		return bVal;
	}

	public void GetRowColumlistinTable(xUnityTable mosTable, ref List<int> Rowlist, ref List<string> Collist) 
	{
		int iRow = -1;
		// Each row key is added once, and only for rows holding at least one column.
		foreach (var row in mosTable.Table)
		{
			foreach (var col in row.Value)
			{
				if(iRow !=  row.Key)
				{
					iRow = row.Key;
					Rowlist.Add(iRow);
				}
		    }
		}

		if (Rowlist.Count == 0) {
						return;
				}

		// Column names are read from the row at Rowlist[0] only, and they replace the caller's
		// list rather than filling it.
		Dictionary<string , xXorString> datalist = mosTable.Table [Rowlist [0]];
		var column_names = (from item in datalist select item.Key).ToList ();
		Collist = column_names;

	}

	public int GetColumNumber(List<string> Collist, string ColName)
	{
		// A missing name returns 0, the same as a match in the first column.
		int iCol = 0;
				for (int iC = 0; iC < Collist.Count; ++iC) {
						if (Collist [iC] == ColName) {
								iCol = iC;
								break;
						}		
				}

		return iCol;
	}

	public int GetPlaceInNumber( int Number, int Place)
	{
		int iCount = 0;
		int iReturn = 0;
		int iplace = 1;
		int iNumber = Number;

		// iCount is the digit count less one, so iplace below is the leftmost digit's place
		// value; for 7, Place 1 gives 7.
		while( iNumber >= 10 )
		{
			++iCount;
			iNumber /= 10;

			if( iNumber < 10 )
			{
					break;
			}
		}

		for(int iC = 0; iC < iCount; ++iC)
		{
			iplace *= 10;
		}


	
		iNumber = Number;
		// Each pass peels off the leading digit. For 352 and Place 2, iplace starts at 100; the
		// first pass yields 3 and leaves 52, and the second yields 5. Place 0 returns 0.
		for(int iC = 0; iC < Place; ++iC)
		{
			iReturn = iNumber / iplace;	
			iNumber = iNumber % iplace;
			iplace /= 10;
		}

		return iReturn;
	}
}
