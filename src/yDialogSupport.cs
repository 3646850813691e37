using UnityEngine;

/// <summary>
/// No behaviour. It only marks or holds the dialog in the scene.
/// </summary>
public class yDialogSupport : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
