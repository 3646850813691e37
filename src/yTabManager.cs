/*
 * Tab group. Awake gives each yTabCtrl its array position as its index, so its clicks map back
 * here. It then colours the selected tab and hides the other tabs' message boxes.
 */
using UnityEngine;

public class yTabManager : MonoBehaviour {
	public yTabCtrl[] MyTabs;
	public int NowSelectTabIndex;
	public Color	SelectColor;
	public Color	DeselectColor;

	void Awake()
	{
		for(int i = 0 ; i < MyTabs.Length ; ++i)
		{
			MyTabs[i].MyIndex = i;
		}
		SetSelect();
	}

	void SetSelect()
	{
		for(int i = 0 ; i < MyTabs.Length ; ++i)
		{
			// An out-of-range NowSelectTabIndex deselects every tab.
			if(i == NowSelectTabIndex)
			{
				MyTabs[i].Select(SelectColor);
			}
			else
			{
				MyTabs[i].DeSelect(DeselectColor);
			}
		}
	}

	public void ChangeTab(int i)
	{
		if(i != NowSelectTabIndex)
		{
			NowSelectTabIndex = i;
			SetSelect();
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
