/*
 * Times two ways of reading child names from a Transform, and loads serialized test rows into a
 * shared lookup table. Test alternates an indexed GetChild loop with a foreach loop, waits ten
 * seconds, and repeats both. TestCodeTable copies its Data list into a static dictionary keyed by
 * row ID when it wakes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Mosframe;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Test : MonoBehaviour
{
	public GameObject t1;

	/// <summary>
	/// Never cleared, so names keep piling up across every timed pass.
	/// </summary>
	private StringBuilder s1 = new StringBuilder();

	private IEnumerator Start()
	{
		// The two methods alternate so that neither always runs first.
		Test2();

		Test1();

		Test2();

		Test1();

		yield return new WaitForSeconds(10f);

		Test1();
		Test2();
	}

	private void Test1()
	{
		if (t1 != null)
		{
			var time = xTime.Now();

			foreach (Transform child in t1.transform)
			{
				s1.Append(child.name);
			}

			var elapsed = xTime.Now() - time;
			Debug.Log(new
			{
				foreachTimeElapsed = elapsed,
			});
		}
	}

	private void Test2()
	{
		if (t1 != null)
		{
			var time = xTime.Now();

			var trm = t1.transform;
			int childCount = trm.childCount;
			// Reads childCount once and indexes with GetChild, while Test1 walks the Transform
			// with foreach.
			for(int i = 0; i < childCount; i++)
			{
				s1.Append(trm.GetChild(i).name);
			}

			var elapsed = xTime.Now() - time;
			Debug.Log(new
			{
				childCount = childCount,
				forTimeElapsed = elapsed,
			});
		}

	}

	private void Update()
	{
	}
}

public class TestCodeTable : xMonoBehaviour
{
	[Serializable]
	public class TestCodeRow
	{
		public xXorInt		ID;
		public xXorString	Name;
		public xXorFloat	Value1;
	}

	public List<TestCodeRow> Data;

	/// <summary>
	/// Static, so rows from every TestCodeTable instance share one dictionary, and that dictionary
	/// outlives each instance.
	/// </summary>
	public static Dictionary<int, TestCodeRow> RuntimeData = new Dictionary<int, TestCodeRow>();

	protected override void Awake()
	{
		base.Awake();

		foreach(var data in Data)
		{
			// Uses the indexer rather than Add, so a later row with the same ID replaces the
			// earlier one without throwing.
			RuntimeData[(int) data.ID] = data;
		}
	}

	private void Insert(string xml, string PathName)
	{
	}
}
