/*
 * Steps a sprite-sheet flip book on this renderer: the texture is scaled to one cell of a columns
 * by rows grid, and a looping coroutine moves the offset one cell per frame interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetCardTileAniCtrl_garage : MonoBehaviour {

	public int index = 0;
	public int columns = 2;	//flip book
	public int rows = 2;	//flip book
	public float framesPerSecond = 10;

	void OnEnable()
	{
		var renderer = GetComponent<Renderer>();
		if(renderer != null)
			renderer.sharedMaterial = new Material(renderer.sharedMaterial);
		
		StartCoroutine(updateTiling());
		Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
		if(renderer != null)
			renderer.sharedMaterial.SetTextureScale("_MainTex", size); 
	}

    void Update () {
	}

	IEnumerator updateTiling()
	{
		while(true)
		{
			index++;
			if (index >= rows*columns)
				index = 0;
		
			// x is the column as a fraction and y is the row over rows; for a 2 by 2 grid, index 3
			// gives x = 1.5 - 1 = 0.5 and y = 1 / 2 = 0.5.
			Vector2 offset = new Vector2((float)index / columns - (index/columns), (float)(index / columns) / rows);
			
			Renderer renderer = GetComponent<Renderer>();
			if(renderer != null)
				renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
			
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
	 
}
