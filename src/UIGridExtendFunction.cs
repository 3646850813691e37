/*
 * Attaches to an NGUI button and turns a click into one call on the linked UIGridExtend. The
 * chosen functionType selects the call, and functionIndex supplies the index for Delete, Insert
 * and SetCursor.
 */
using UnityEngine;

public class UIGridExtendFunction : MonoBehaviour {

	public enum FunctionType {
		Add,
		Delete,
		DeleteFirst,
		DeleteLast, 
		DeleteAll,
		Insert,
		SetCursor,
		MoveFirst,
		MoveLast,
		MoveNext,
		MovePre
	}
	public FunctionType functionType;
	public int functionIndex;
	public UIGridExtend itemList;
	
	/// <summary>
	/// NGUI sends OnClick by message, so this runs on each click of this object's collider. The
	/// other function types ignore functionIndex.
	/// </summary>
	void OnClick() {
		switch( functionType ) {
			case FunctionType.Add:
				itemList.Add();
				break;
			case FunctionType.Delete:
				itemList.RemoveAt( functionIndex );
				break;
			case FunctionType.DeleteAll:
				itemList.Clear();
				break;
			case FunctionType.DeleteFirst:
				itemList.RemoveFirst();
				break;
			case FunctionType.DeleteLast:
				itemList.RemoveLast();
				break;
			case FunctionType.Insert:
				itemList.Insert( functionIndex );
				break;
			case FunctionType.SetCursor:
				itemList.SetCursor( functionIndex );
				break;
			case FunctionType.MoveFirst:
				itemList.MoveFirst();
				break;
			case FunctionType.MoveLast:
				itemList.MoveLast();
				break;
			case FunctionType.MoveNext:
				itemList.MoveNext();
				break;
			case FunctionType.MovePre:
				itemList.MovePre();
				break;
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
