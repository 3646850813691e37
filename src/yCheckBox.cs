/*
 * Toggle that shows or hides its child named "Check". It reports the new state to Notify through
 * SendMessage with Method, both on click and when set through OnCheck.
 */
using UnityEngine;

public class yCheckBox : MonoBehaviour {
	private GameObject MyChecker;
	public bool bChecked;

	public GameObject	Notify;
	public string		Method;
	public bool isChecked
	{ get { return bChecked; } }

	void Awake()
	{
		MyChecker = transform.Find("Check").gameObject;
	}

	void Start() {}
	void Update() {}
	void OnClick()
	{
		// The new state comes from the child's active flag, not from bChecked.
		bChecked = !MyChecker.activeSelf;
		MyChecker.SetActive(bChecked);
		if(Notify != null)
		{
			Notify.SendMessage(Method, bChecked);
		}
	}

	public void OnCheck(bool value)
	{
		bChecked = value;
		MyChecker.SetActive(bChecked);
		if(Notify != null)
		{
			Notify.SendMessage(Method, bChecked);
		}
	}
}
