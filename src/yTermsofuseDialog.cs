/*
 * Checks or unchecks every terms entry at once and tells NotifyAllCheck whether all of them are
 * checked.
 */
using UnityEngine;

public class yTermsofuseDialog : MonoBehaviour {
	public yContentsWithCheckbox[]	MyBoxlist;
	public GameObject NotifyAllCheck;
	public string NotifyMethod;

	void OnAllCheck(bool value)
	{
		for(int i = 0 ; i < MyBoxlist.Length ; ++i)
		{
			MyBoxlist[i].OnCheck(value);
		}
	}
	
	void Checked()
	{
		if(NotifyAllCheck != null)
		{
			int count = 0;
			for(int i = 0 ; i < MyBoxlist.Length ; ++i)
			{
				if(MyBoxlist[i].isCheckd)
					++count;
			}
			// An empty list counts as all checked, since 0 equals 0.
			if(count == MyBoxlist.Length)
			{
				NotifyAllCheck.SendMessage(NotifyMethod, true);
			}
			else
			{
				NotifyAllCheck.SendMessage(NotifyMethod, false);
			}
		}
	}
}
