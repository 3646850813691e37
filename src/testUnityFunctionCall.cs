/*
 * Implements Unity's per-object lifecycle and rendering callbacks, mostly as empty methods. Start
 * is a coroutine that waits three times two seconds and then one frame. OnRenderImage copies the
 * source to the destination unchanged, so a camera it sits on still shows its image.
 */
using UnityEngine;
using System.Collections;

public class testUnityFunctionCall : MonoBehaviour {

	int count = 0;

	void Awake()
	{
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(2.0f);

		yield return new WaitForSeconds(2.0f);

		yield return new WaitForSeconds(2.0f);

		yield return null;
	}
	void Update()
	{
	}
	void FixedUpdate()
	{
	}
	void LateUpdate()
	{
	}
	void OnPreCull()
	{
	}
	void OnBecameVisible()
	{
	}
	void OnBecameInvisible()
	{
	}
	void OnWillRenderObject()
	{
	}
	void OnPreRender()
	{
	}
	void OnRenderObject()
	{
	}
	void OnPostRender()
	{
	}
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
        // OnRenderImage must write into destination; Blit passes the frame through without
        // changes.
        Graphics.Blit(source, destination);
	}
	void OnDrawGizmos()
	{
	}

	void OnDestroy()
	{
	}
}
