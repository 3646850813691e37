using UnityEngine;

public class yDefaulttext : MonoBehaviour {
	public UILabel MyLabel;
	public string PrevBlank = string.Empty;
	public string LocalizeKey = string.Empty;

	void Awake()
	{
		// Runs once in Awake, so a language change later does not refresh this label. PrevBlank is
		// prefixed unlocalized.
		MyLabel.text = PrevBlank + Localization.Get (LocalizeKey);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
