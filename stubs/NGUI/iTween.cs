// iTween stand-in (iTween and the iTween Visual Editor's iTweenPath / iTweenEvent): MoveTo along a
// position or a path over frames, then the "oncomplete" message by SendMessage.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine }

	Vector3[] mPath;
	float mTime, mDelay, mElapsed;
	bool mLocal;
	/// <summary>
	/// With no easetype given this defaults to easeOutQuad, where iTween's own default is
	/// easeOutExpo. Only seven ease types exist here.
	/// </summary>
	EaseType mEase = EaseType.easeOutQuad;
	Hashtable mArgs;

	static public Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// Moves the object to "position" (or along "path", or to "x"/"y"/"z") in "time" seconds (or
	/// at "speed" units a second) after "delay", eased by "easetype"; then sends "oncomplete" with
	/// "oncompleteparams" to "oncompletetarget" (the moved object when unset).
	static public void MoveTo (GameObject target, Hashtable args)
	{
		if (target == null || args == null) return;
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Transform t = target.transform;
		Vector3 start = local ? t.localPosition : t.position;
		List<Vector3> points = new List<Vector3>();
		points.Add(start);
		if (args.Contains("path"))
		{
			object path = args["path"];
			if (path is Vector3[] v) points.AddRange(v);
			else if (path is Transform[] ts) foreach (Transform p in ts) points.Add(local ? p.localPosition : p.position);
		}
		else if (args.Contains("position"))
		{
			object pos = args["position"];
			points.Add(pos is Transform pt ? (local ? pt.localPosition : pt.position) : (Vector3)pos);
		}
		else
		{
			Vector3 end = start;
			if (args.Contains("x")) end.x = System.Convert.ToSingle(args["x"]);
			if (args.Contains("y")) end.y = System.Convert.ToSingle(args["y"]);
			if (args.Contains("z")) end.z = System.Convert.ToSingle(args["z"]);
			points.Add(end);
		}

		iTween tw = target.AddComponent<iTween>();
		tw.mPath = points.ToArray();
		tw.mLocal = local;
		tw.mArgs = args;
		tw.mDelay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		if (args.Contains("speed")) tw.mTime = Length(tw.mPath) / System.Convert.ToSingle(args["speed"]);
		else tw.mTime = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			tw.mEase = e is EaseType et ? et : (EaseType)System.Enum.Parse(typeof(EaseType), e.ToString());
		}
	}

	static float Length (Vector3[] path)
	{
		float len = 0f;
		for (int i = 1; i < path.Length; ++i) len += (path[i] - path[i - 1]).magnitude;
		return len;
	}

	/// The point at share f (0..1) of the path's length.
	static Vector3 PointOnPath (Vector3[] path, float f)
	{
		float want = Length(path) * f;
		for (int i = 1; i < path.Length; ++i)
		{
			float seg = (path[i] - path[i - 1]).magnitude;
			// Points are joined by straight segments, not iTween's curved spline, and a
			// zero-length segment is passed over. For example, with points (0,0,0), (0,0,0),
			// (4,0,0) and f 0.5, want is 2: the first segment has length 0 and is skipped, and the
			// second returns (2,0,0).
			if (want <= seg && seg > 0f) return path[i - 1] + (path[i] - path[i - 1]) * (want / seg);
			want -= seg;
		}
		return path[path.Length - 1];
	}

	float Ease (float f)
	{
		switch (mEase)
		{
			case EaseType.easeInQuad: return f * f;
			case EaseType.easeOutQuad: return -f * (f - 2f);
			case EaseType.easeInOutQuad: return f < 0.5f ? 2f * f * f : -1f + (4f - 2f * f) * f;
			case EaseType.easeInSine: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case EaseType.easeOutSine: return Mathf.Sin(f * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * f) - 1f);
			default: return f;
		}
	}

	void Update ()
	{
		if (mPath == null) return;
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay) return;
		float f = mTime > 0f ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1f;
		Vector3 pos = PointOnPath(mPath, Ease(f));
		if (mLocal) transform.localPosition = pos;
		else transform.position = pos;
		if (f < 1f) return;

		mPath = null;
		Destroy(this);
		if (mArgs.Contains("oncomplete"))
		{
			GameObject receiver = mArgs.Contains("oncompletetarget") ? mArgs["oncompletetarget"] as GameObject : gameObject;
			if (receiver != null)
				receiver.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

	public int nodeCount { get { return nodes.Count; } }
}

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { MoveTo }

	public string tweenName = "";
	public TweenType type = TweenType.MoveTo;
	/// Name of an iTweenPath on this object to move along.
	public string pathName = "";
	public float time = 1f;
	public float delay = 0f;
	public iTween.EaseType easeType = iTween.EaseType.easeOutQuad;
	/// Message sent to this object when the move ends.
	public string onComplete = "";

	/// The event of that name on the object.
	static public iTweenEvent GetEvent (GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if (e.tweenName == name) return e;
		throw new System.ArgumentException("No tween with the name '" + name + "' could be found on the GameObject named '" + obj.name + "'");
	}

	public void Play ()
	{
		Hashtable args = iTween.Hash("time", time, "delay", delay, "easetype", easeType);
		foreach (iTweenPath p in GetComponents<iTweenPath>())
			if (p.pathName == pathName) args["path"] = p.nodes.ToArray();
		if (!string.IsNullOrEmpty(onComplete)) args["oncomplete"] = onComplete;
		if (type == TweenType.MoveTo) iTween.MoveTo(gameObject, args);
	}
}
