/*
 * Fades the renderer's material alpha by deltaTime/fadespeed each frame until it reaches zero,
 * then sets isDone and stops; with fadespeed 3, full alpha fades out in about 3 seconds.
 */
using UnityEngine;

public class srcEncounterObjectFadeOut : MonoBehaviour {

	public bool		isDone		 = false;
	private Color 	nowColor;
	private Color 	newColor;

	private float 	alpha;
	public float 	fadespeed	= 3;
	
	// Use this for initialization
	void Start () {
		Renderer renderer = GetComponent<Renderer>();
		if (renderer != null){
			nowColor 	= renderer.material.color;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!isDone){
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null){
				// A fadespeed of 0 is treated as 1 to avoid dividing by zero; RGB stays at the
				// colour captured in Start.
				alpha 		= renderer.material.color.a - ((Time.deltaTime)/((fadespeed != 0)?fadespeed : 1));
			}
			
			newColor 	= new Color(nowColor.r, nowColor.g, nowColor.b ,alpha);
			renderer.material.SetColor("_Color", newColor);
			isDone	= (alpha <= 0)?true : false;
		}
	}
}
