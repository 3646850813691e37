/*
 * Animates this object's renderer through a columns-by-rows sprite sheet by moving the main
 * texture's offset one cell at a time. EyeAni in matineeElementalSetinel changes index and
 * framesPerSecond from outside to set the pace.
 */
using UnityEngine;
using System.Collections;

public class matineeElementalSetinelTileAni : MonoBehaviour {

	public int index;
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10;
	
	void Start () {
	}
	
	void OnEnable () {
		Renderer rdr = GetComponent<Renderer>();
		if(rdr != null) {
			rdr.sharedMaterial = new Material(rdr.sharedMaterial);	
		}

		StartCoroutine (updateTiling());
		
		// With the default 2×2 sheet the scale is (0.5, 0.5), so one cell shows at a time.
		Vector2 size = new Vector2(1f / columns ,1f / rows);

		if(rdr != null) {
			rdr.sharedMaterial.SetTextureScale("_MainTex",size);
		}
	}
	
	void Update () {
	}
	
	public IEnumerator updateTiling () {
		while (true) {
			index++;
			// index is incremented before drawing, so a start at 0 shows cell 1 first, and
			// reaching rows*columns wraps it to 0.
			if(index >= rows*columns){
				index=0;
			}

			Vector2 offset  = new Vector2((float)index / (float)columns - index / columns,
			                              (float)(index / columns) / (float)rows);
			
			Renderer rdr = GetComponent<Renderer>();

			if(rdr != null) {
				rdr.sharedMaterial.SetTextureOffset("_MainTex", offset);
			}
			yield return new WaitForSeconds(1f / framesPerSecond);
		}
	}
}
