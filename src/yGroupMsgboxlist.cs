/*
 * Accordion of yCheckMessageBox children. Awake numbers them in hierarchy order and opens the
 * first. OnClicked closes every other entry, OnAllCheck sets all the check boxes, and Checked
 * tells NotifyAllCheck whether every entry is checked.
 */
using UnityEngine;

public class yGroupMsgboxlist : MonoBehaviour {
	public yCheckMessageBox[] 	MyMsgboxlist;
	public GameObject			NotifyAllCheck;
	public string				NotifyMethod;
	
	void Awake()
	{
		AttachChild();
	}
	
	private void AttachChild()
	{
		MyMsgboxlist = base.gameObject.GetComponentsInChildren<yCheckMessageBox>();
		for(int i = 0 ; i < MyMsgboxlist.Length ; ++i)
		{
			MyMsgboxlist[i].SetIndex(this, i);
		}
		// Needs at least one child entry.
		MyMsgboxlist[0].OnOpen();
	}
	
	private void Init()
	{
	}
	
	void Start () 
	{
	}
	
	void Update () {}

	void Checked()
	{
		if(NotifyAllCheck != null)
		{
			int count = 0;
			for(int i = 0 ; i < MyMsgboxlist.Length ; ++i)
			{
				if(MyMsgboxlist[i].isCheckd)
					++count;
			}
			// Example: 3 of 3 checked sends true, and 2 of 3 sends false.
			if(count == MyMsgboxlist.Length)
			{
				NotifyAllCheck.SendMessage(NotifyMethod, true);
			}
			else
			{
				NotifyAllCheck.SendMessage(NotifyMethod, false);
			}
		}
	}
	
	void OnAllCheck(bool value)
	{
		for(int i = 0 ; i < MyMsgboxlist.Length ; ++i)
		{
			MyMsgboxlist[i].OnCheck(value);
		}
	}

	public void OnClicked(int index)
	{
		for(int i = 0 ; i < MyMsgboxlist.Length ; ++i)
		{
			if(index != i)
			{
				MyMsgboxlist[i].OnClosing();
			}
		}
	}
}
