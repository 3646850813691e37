/*
 * Destroys its GameObject timeout seconds after Awake and meanwhile flashes FrameGlow: hidden in
 * Start, shown 0.5 s later, hidden again 1.5 s after that.
 */
using UnityEngine;
using System.Collections;

public class srcThumbnailObjectDestroy : MonoBehaviour {

	public float	timeout		= 0;
	public GameObject FrameGlow;

	void Start () {
		FrameGlow.SetActive(false);
		StartCoroutine(FrameGlowStart());
	}

	void Awake(){
		Destroy( gameObject,timeout );
	}
	private IEnumerator FrameGlowStart(){
		yield return new WaitForSeconds(0.5f);
		FrameGlow.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		FrameGlow.SetActive(false);
	}
}
