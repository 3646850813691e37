/*
 * Scrolls the renderer material's main texture offset every frame at speed units per second along
 * U, V or both, so the texture appears to flow across the mesh.
 */
using UnityEngine;

public class sslRenderMeshUVFlow : MonoBehaviour {
	
	public bool flowU;
	public bool flowV;

	public float speed = 1f;

	// Update is called once per frame
	void Update () {
		Renderer ren = this.GetComponent<Renderer>();
		if(ren == null || ren.material == null)
			return;

		Vector2 textureOffset = ren.material.mainTextureOffset;
		if(flowU) {
			// The offset grows without bound; for example, a speed of 1 for 2.5 seconds moves it
			// by 2.5.
			textureOffset.x = textureOffset.x + Time.deltaTime * speed;	
		}
		if(flowV) {
			textureOffset.y = textureOffset.y + Time.deltaTime * speed;
		}
		ren.material.mainTextureOffset = textureOffset;
	}
}
