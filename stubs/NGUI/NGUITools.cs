// NGUI stand-in: NGUITools (child creation, activation, finding), NGUIMath (spring interpolation)
// and RealTime (time that ignores Time.timeScale).
using UnityEngine;

static public class NGUITools
{
	/// A new empty child object under the parent, on the parent's layer.
	static public GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// An instance of the prefab under the parent, at the parent's origin, on the parent's layer.
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		if (prefab == null) return AddChild(parent);
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// A new child object holding a widget of the given type, drawn above the parent's widgets.
	static public T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = 0;
		if (go != null)
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
				if (w.depth + 1 > depth) depth = w.depth + 1;
		GameObject child = AddChild(go);
		child.name = typeof(T).Name.StartsWith("UI") ? typeof(T).Name.Substring(2) : typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	static public void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	static public void DestroyImmediate (Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

static public class NGUIMath
{
	/// Share of the distance a spring of the given strength covers in deltaTime seconds, worked
	/// one millisecond at a time as NGUI does (closed form of the per-millisecond lerp).
	static public float SpringLerp (float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = Mathf.Clamp01(0.001f * strength);
		return 1f - (float)System.Math.Pow(1f - step, ms);
	}

	static public Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}
}

static public class RealTime
{
	static public float deltaTime { get { return Time.unscaledDeltaTime; } }
}
