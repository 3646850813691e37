using UnityEngine;

/// <summary>
/// Tab strip: TabObjectName lists the tab objects under this one in index order. A tap on a tab
/// sends its object name to eventReceiver's functionName (the screens' MsgClick...Tab(string)),
/// and SetTabType shows one tab as current: its sprite takes selectSpriteName (the others
/// normalSpriteName), and its child "Select", if any, is shown.
/// </summary>
public class unitTabManager : MonoBehaviour
{
	public string[]		TabObjectName		= new string[0];
	public GameObject	eventReceiver;
	public string		functionName		= string.Empty;
	public string		selectSpriteName	= string.Empty;
	public string		normalSpriteName	= string.Empty;

	private string		_currentTab			= string.Empty;

	public string CurrentTab { get { return _currentTab; } }

	void Start()
	{
		// Without a receiver the tabs keep whatever click handling they already have.
		if (null == eventReceiver || string.IsNullOrEmpty(functionName))
		{
			return;
		}

		foreach (string tabName in TabObjectName)
		{
			Transform tab = FindTab(tabName);
			if (null != tab)
			{
				UIButton button = tab.GetComponent<UIButton>();
				if (null == button)
				{
					button = tab.gameObject.AddComponent<UIButton>();
				}
				EventDelegate.Add(button.onClick, OnClickTab);
			}
		}
	}

	private void OnClickTab()
	{
		if (null != UIButton.current && null != eventReceiver && false == string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, UIButton.current.name, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetTabType(string tabName)
	{
		_currentTab = tabName;

		foreach (string name in TabObjectName)
		{
			Transform tab = FindTab(name);
			if (null == tab)
			{
				continue;
			}

			bool isSelect = name.Equals(tabName);

			UISprite sprite = tab.GetComponent<UISprite>();
			string spriteName = isSelect ? selectSpriteName : normalSpriteName;
			if (null != sprite && false == string.IsNullOrEmpty(spriteName))
			{
				sprite.spriteName = spriteName;
			}

			Transform select = tab.Find("Select");
			if (null != select)
			{
				select.gameObject.SetActive(isSelect);
			}
		}
	}

	private Transform FindTab(string tabName)
	{
		if (string.IsNullOrEmpty(tabName))
		{
			return null;
		}
		return FindRecursive(transform, tabName);
	}

	private static Transform FindRecursive(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindRecursive(child, name);
			if (null != found)
			{
				return found;
			}
		}
		return null;
	}
}
