using UnityEngine;

/// <summary>
/// Collects every yAnchor below it on Awake and places each one against Size.
/// </summary>
public class yRootAnchor : MonoBehaviour {
	public Vector2 Size;
	public yAnchor[] MyChildren;
	public bool Localsize = true;

	// Use this for initialization
	void Awake () {
		AttachChild ();
	}

	void AttachChild()
	{
		MyChildren = GetComponentsInChildren<yAnchor> ();
		RepositionChild ();
	}

	void RepositionChild()
	{
		// When Localsize is off, the panel's view size replaces the Size set in the inspector, so
		// a UIPanel must be on this object.
		if (Localsize == false) {	Size = GetComponent<UIPanel>().GetViewSize();	}

		for(int i=0 ; i<MyChildren.Length ; ++i)
		{
			MyChildren[i].RePosition (Size);
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
