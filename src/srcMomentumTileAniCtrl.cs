/*
 * Plays a sprite-sheet animation by scaling the main texture to one cell of a columns×rows grid
 * and stepping its offset through the cells at framesPerSecond.
 */
using UnityEngine;
using System.Collections;

public class srcMomentumTileAniCtrl : MonoBehaviour {

	public int index;
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10f;
	
	void OnEnable(){
		Renderer r = GetComponent<Renderer>();
		if (r != null){
			// The renderer gets its own copy of the material, made again on every enable, so
			// changing the offset leaves other renderers that share the original untouched.
			r.sharedMaterial = new Material(r.sharedMaterial);
		}
		
		StartCoroutine(updateTiling());
		Vector2 size = new Vector2 (1.0f/columns, 1.0f/rows);
		r.sharedMaterial.SetTextureScale("_MainTex",size);
	}
	
	void Update () {
	}
	
	private IEnumerator updateTiling(){
		while (true) {
			
			// index grows before it is used, so from the default 0 the first cell shown is 1, and
			// it wraps to 0 after the last cell.
			index ++;
			if(index >= rows * columns){
				index = 0;
			}
			// With 2 columns and 2 rows, index 3 gives x = 1.5 - 1 = 0.5 and y = 1/2 = 0.5.
			Vector2 offset = new Vector2((float)index/columns - (index/columns), (float)(index/columns)/rows);
			
			Renderer renderer = GetComponent<Renderer> ();
			if (renderer != null) {
				renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
			}
			
			yield return new WaitForSeconds (1f / framesPerSecond);
		}
	}
}
