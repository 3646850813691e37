using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Steps a sprite sheet of columns x rows cells on this renderer's own material copy, one cell
/// every 1/framesPerSecond seconds.
/// </summary>
public class matineeElementalSetinelTileAni : MonoBehaviour {
     
	public  int index;
	public  int columns = 2;
	public  int rows = 2;
	public  float framesPerSecond = 10.0f;
	 
	void Start() {
		
	}
	 
	void OnEnable() {
		var renderer = GetComponent<Renderer>();
		if (renderer != null) {
			// Copying the material here keeps the offset and scale changes off every other
			// renderer that shares the original asset.
			renderer.sharedMaterial = new Material(renderer.sharedMaterial);
		}
		
		StartCoroutine(updateTiling());
		// With the default 2x2 sheet the texture scale is (0.5, 0.5), so exactly one cell shows at
		// a time.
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
			
			// x is the column fraction and y the row fraction: with 2 columns and 2 rows, index 3
			// gives offset (0.5, 0.5).
			Vector2 offset = new Vector2(((float)index/(float)columns) - ((int)index/(int)columns), 
			                             ((int)(index / columns))/(float)rows);

			var renderer = GetComponent<Renderer>();
			if (renderer != null) {
			    renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
			}
			// The wait is read each frame, so changing framesPerSecond mid-run takes effect on the
			// next step.
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
}
