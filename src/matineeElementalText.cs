/*
 * Drives five NGUI position tweens held in EffectText. Each Down method slides one entry from y
 * 800 to y 0 at a fixed x, and the matching Up method plays the reverse path. The x values place
 * the five slots at -468, -257, 0, 257 and 510.
 */
using UnityEngine;

public class matineeElementalText : MonoBehaviour {

	/// <summary>
	/// Needs at least five entries, because indexes 0 to 4 are used directly; a shorter array
	/// throws when the matching method runs.
	/// </summary>
	public TweenPosition[] EffectText;
	
	void Start () 
	{ 
	}

	void Update () 
	{
	}
	 
	public void EffectTextDown0()
	{
		// Setting from and to, then enabling and resetting, restarts the tween on the new path
		// even if it was mid-play. Every method below repeats the same four steps in this order.
		EffectText[0].from= new Vector3 (-468f,800,0);
		EffectText[0].to  = new Vector3 (-468,  0,0);
		EffectText[0].enabled = true;
		EffectText[0].ResetToBeginning();
	}
	
	public void EffectTextDown1()
	{
		EffectText[1].from= new Vector3 (-257f,800,0);
		EffectText[1].to  = new Vector3 (-257, 0,0);
		EffectText[1].enabled = true;
		EffectText[1].ResetToBeginning();
	}
	
	public void EffectTextDown2()
	{
		EffectText[2].from= new Vector3 (0f,800,0);
		EffectText[2].to  = new Vector3 (0, 0,0);
		EffectText[2].enabled = true;
		EffectText[2].ResetToBeginning();
	}	
				
	public void EffectTextDown3()
	{
		EffectText[3].from= new Vector3 (257f,800,0);
		EffectText[3].to  = new Vector3 (257, 0,0);
		EffectText[3].enabled = true;
		EffectText[3].ResetToBeginning();
	}
	
	public void EffectTextDown4()
	{
		EffectText[4].from= new Vector3 (510f,800,0);
		EffectText[4].to  = new Vector3 (510, 0,0);
		EffectText[4].enabled = true;
		EffectText[4].ResetToBeginning();
	}
	
	
	
	public void EffectTextUp0()
	{
		EffectText[0].from= new Vector3 (-468,  0,0);
		EffectText[0].to  = new Vector3 (-468f,800,0);		
		EffectText[0].enabled = true;
		EffectText[0].ResetToBeginning();
	}
	
	public void EffectTextUp1()
	{
		EffectText[1].from= new Vector3 (-257, 0,0);
		EffectText[1].to  = new Vector3 (-257f,800,0);
		EffectText[1].enabled = true;
		EffectText[1].ResetToBeginning();
	}
	
	public void EffectTextUp2()
	{
		EffectText[2].from= new Vector3 (0, 0,0);
		EffectText[2].to  = new Vector3 (0f,800,0);
		EffectText[2].enabled = true;
		EffectText[2].ResetToBeginning();
	}	
				
	public void EffectTextUp3()
	{
		EffectText[3].from= new Vector3 (257, 0,0);
		EffectText[3].to  = new Vector3 (257f,800,0);
		EffectText[3].enabled = true;
		EffectText[3].ResetToBeginning();
	}
	
	public void EffectTextUp4()
	{
		EffectText[4].from= new Vector3 (510, 0,0);
		EffectText[4].to  = new Vector3 (510f,800,0);
		EffectText[4].enabled = true;
		EffectText[4].ResetToBeginning();
	}	
}
