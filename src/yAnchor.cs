/*
 * Snaps this object's local position to a corner, edge midpoint or centre of a rectangle centred
 * on the parent origin, as MyAnchor picks; yRootAnchor supplies the size.
 */
using UnityEngine;

public class yAnchor : MonoBehaviour {

	public yANCHOR MyAnchor = yANCHOR.None;
	public void RePosition(Vector2 size)
	{
		Vector3 pos = transform.localPosition;
		switch (MyAnchor)
		{
		// Only anchored axes change: Left with size (200,100) sets x to -100 and keeps y.
		case yANCHOR.LeftTop	: pos.x = -size.x/2.0f; pos.y = size.y/2.0f; break;
		case yANCHOR.Left		: pos.x = -size.x/2.0f; break;
		case yANCHOR.LeftBottom	: pos.x = -size.x/2.0f; pos.y = -size.y/2.0f; break;
		case yANCHOR.Top		: pos.y = size.y/2.0f; break;
		case yANCHOR.Center		: break;
		case yANCHOR.Bottom		: pos.y = -size.y/2.0f; break;
		case yANCHOR.RightTop	: pos.x = size.x/2.0f; pos.y = size.y/2.0f; break;
		case yANCHOR.Right		: pos.x = size.x/2.0f; break;
		case yANCHOR.RightBottom: pos.x = size.x/2.0f; pos.y = -size.y/2.0f; break;
		}
		transform.localPosition = pos;
	}
	// Use this for initialization
	void Awake()
	{
		enabled = false;
	}
	
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
	
	}
}
