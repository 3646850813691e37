/*
 * Login form part that finds the UIInput components under ID/Input and PW/Input in Awake and
 * returns their current text on request.
 */
using UnityEngine;

public class yLoginBox : MonoBehaviour {

	private UIInput ID;
	private UIInput PW;

	void Awake()
	{
		GameObject obj = transform.Find("ID/Input").gameObject;
		if(obj != null)
		{
			ID = obj.GetComponent<UIInput>();
		}

		obj = transform.Find("PW/Input").gameObject;
		if(obj != null)
		{
			PW = obj.GetComponent<UIInput>();
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public string GetID()
	{
		return ID.value;
	}

	public string GetPW()
	{
		return PW.value;
	}
}
