/*
 * Instantiates button prefabs as children of this object and keeps them in MyBtns in creation
 * order. When bReposition is set, it spreads them out horizontally after each addition.
 */
using UnityEngine;
using System.Collections.Generic;

public class yButtonManager : MonoBehaviour {
	public List<GameObject> MyBtns = new List<GameObject>();
	public bool bReposition = true;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void CreateButton()
	{
		MyBtns.Add(NGUITools.AddChild(gameObject, Resources.Load("Prefab/UI/yPrefButtonBase") as GameObject));
		if(bReposition)Reposition();
	}

	void Reposition()
	{
		// Only counts of two and three are laid out, at x of -80/80 or -150/0/150. Any other count
		// leaves positions as the prefab set them, and y and z are always kept.
		if(MyBtns.Count == 2)
		{
			Vector3 pos1 = MyBtns[0].transform.localPosition;
			Vector3 pos2 = MyBtns[1].transform.localPosition;

			pos1.x = -80f;
			pos2.x = 80f;

			MyBtns[0].transform.localPosition = pos1;
			MyBtns[1].transform.localPosition = pos2;
		}
		else if(MyBtns.Count == 3)
		{
			Vector3 pos1 = MyBtns[0].transform.localPosition;
			Vector3 pos2 = MyBtns[1].transform.localPosition;
			Vector3 pos3 = MyBtns[2].transform.localPosition;
			
			pos1.x = -150f;
			pos2.x = 0f;
			pos3.x = 150f;
			
			MyBtns[0].transform.localPosition = pos1;
			MyBtns[1].transform.localPosition = pos2;
			MyBtns[2].transform.localPosition = pos3;
		}
	}
}
