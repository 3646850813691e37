/*
 * Animates a sprite-sheet texture by moving the material offset through a columns by rows grid,
 * one cell every 1/framesPerSecond seconds, on a material cloned per enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeElementalToninureTileAni : MonoBehaviour {
     
	public  int index;
	public  int columns = 2;
	public  int rows = 2;
	public  float framesPerSecond = 10.0f;
	 
	void Start() {
		
	}
	 
	void OnEnable() {
		var renderer = GetComponent<Renderer>();
		if (renderer != null) {
			renderer.sharedMaterial = new Material(renderer.sharedMaterial);
		}
		
		StartCoroutine(updateTiling());
		Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
		if (renderer != null)
		{
		    // With the default 2x2 grid, the scale is (0.5, 0.5), so one tile fills the surface.
		    renderer.sharedMaterial.SetTextureScale("_MainTex", size);
		}
	}
	 
	void Update() {
		
	}
	 
	public IEnumerator updateTiling() {
		while (true) {
			// index is incremented before use, so the first tile drawn is the one after the stored
			// index, and the count wraps to 0 at rows*columns.
			index++;
			if (index >= rows * columns) {
				index = 0;
			}
			
			Vector2 offset = new Vector2(((float)index/(float)columns) - ((int)index/(int)columns), 
			                             ((int)(index / columns))/(float)rows);

			var renderer = GetComponent<Renderer>();
			if (renderer != null) {
			    renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
			}
			// The delay is read at each yield, so a new framesPerSecond takes effect only after
			// the current wait ends.
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
}
