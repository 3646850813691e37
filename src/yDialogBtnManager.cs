using UnityEngine;

/// <summary>
/// Shows exactly one step object. An index outside the range hides all of them.
/// </summary>
public class yDialogBtnManager : MonoBehaviour {
	public GameObject[] MySteplist;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ChangeStep(int iStep)
	{
		for(int i = 0 ; i < MySteplist.Length ; ++i)
		{
			if(i != iStep)
			{
				MySteplist[i].SetActive(false);
			}
			else
			{
				MySteplist[i].SetActive(true);
			}
		}
	}
}
