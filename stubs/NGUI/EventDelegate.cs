// NGUI stand-in: EventDelegate, NGUI's serializable callback (a delegate, or a target MonoBehaviour
// and a method name called by reflection), and the static helpers that run lists of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot = false;
	Callback mCachedCallback;

	public EventDelegate () { }
	public EventDelegate (Callback call) { Set(call); }
	public EventDelegate (MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCachedCallback = null; }
	}

	void Set (Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	void Set (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCachedCallback = null;
	}

	/// An argument set in the editor for the method's parameter at the same place: an object.
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
	}

	/// Runs the delegate: the stored callback, or the named method on the target (any access level;
	/// a parameter gets its argument of mParameters, else its default value).
	public bool Execute ()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;

		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name != mMethodName) continue;
				ParameterInfo[] ps = mi.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; ++i)
				{
					if (mParameters != null && i < mParameters.Length) args[i] = mParameters[i].obj;
					else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
					else if (ps[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(ps[i].ParameterType);
				}
				object ret = mi.Invoke(mi.IsStatic ? null : mTarget, args);
				if (ret is System.Collections.IEnumerator routine) mTarget.StartCoroutine(routine);
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
		return false;
	}

	public void Clear ()
	{
		mTarget = null;
		mMethodName = null;
		mCachedCallback = null;
	}

	/// Runs every delegate of the list in order; one-shot delegates are removed after they run.
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCachedCallback != null && d.mCachedCallback.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	static public void Add (List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	static public void Add (List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d == ev) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
}
