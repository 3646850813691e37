using UnityEngine;

public class yTabCtrl : MonoBehaviour {
	public yTabManager	MyManager;
	public	UISprite		MyBG;
	public int				MyIndex;
	public yMessageBox	MyMsgbox;

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// The tab's own message box is shown only while the tab is selected.
	/// </summary>
	public void Select(Color data)
	{
		MyBG.color = data;
		MyMsgbox.gameObject.SetActive(true);
	}

	public void DeSelect(Color data)
	{
		MyBG.color = data;
		MyMsgbox.gameObject.SetActive(false);
	}

	void OnClick()
	{
		MyManager.ChangeTab(MyIndex);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
