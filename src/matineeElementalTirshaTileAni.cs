/*
 * Steps a renderer's texture through a grid of columns by rows tiles. It moves one tile every
 * 1/framesPerSecond seconds, and other code can change the rate or jump to a tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeElementalTirshaTileAni : MonoBehaviour {
     
	public  int index;
	public  int columns = 2;
	public  int rows = 2;
	public  float framesPerSecond = 10.0f;
	 
	void Start() {
		
	}
	 
	void OnEnable() {
		var renderer = GetComponent<Renderer>();
		if (renderer != null) {
			// Cloning the shared material keeps the offsets from changing other renderers that use
			// it.
			renderer.sharedMaterial = new Material(renderer.sharedMaterial);
		}
		
		StartCoroutine(updateTiling());
		Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
		if (renderer != null)
		{
		    renderer.sharedMaterial.SetTextureScale("_MainTex", size);
		}
	}
	 
	void Update() {
		
	}
	 
	public IEnumerator updateTiling() {
		while (true) {
			index++;
			if (index >= rows * columns) {
				index = 0;
			}
			
			// x is the fractional part of index/columns and y is the row over rows; with a 2x2
			// grid and index 3, the offset is (0.5, 0.5).
			Vector2 offset = new Vector2(((float)index/(float)columns) - ((int)index/(int)columns), 
			                             ((int)(index / columns))/(float)rows);

			var renderer = GetComponent<Renderer>();
			if (renderer != null) {
			    renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
			}
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
}
