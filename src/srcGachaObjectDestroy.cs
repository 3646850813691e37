/*
 * Destroys its GameObject timeout seconds after Awake; with the default 0 it goes at the end of
 * that frame.
 */
using UnityEngine;

public class srcGachaObjectDestroy : MonoBehaviour {

	public float	timeout	= 0;

	void Start () {
	}
	
	void Update () {
	
	}

	void Awake(){
		Destroy( gameObject,timeout );
	}
}
