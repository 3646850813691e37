/*
 * Plays an NPC's Animation clips, named by prefix plus an eAni name, and toggles an eye particle
 * effect at random intervals. Start plays the clip for aniAction, MsgClick switches to the touch
 * clip, and AnimationSequenceEnd returns to idle.
 */
using UnityEngine;

public class ctrlNpcAnimation : MonoBehaviour
{

	/// <summary>
	/// Enum names are joined to prefix to form clip names; with prefix A_ the clips are A_Idle,
	/// A_Stop and A_Touth, so renaming a member changes the clip looked up.
	/// </summary>
	public enum eAni
	{
		Idle,
		Stop,
		Touth,
	}

	public float winkleTime		= 5f;
	public string prefix		= string.Empty;
	public ParticleSystem particleEye;
	/// <summary>
	/// Countdown in seconds; it starts at 0, so the first Update triggers the eye effect at once.
	/// </summary>
	float winkleAcc;

	/// <summary>
	/// Never assigned here, so it keeps its default, Idle.
	/// </summary>
	eAni aniAction;

	Animation ani;


	///// =============================================== <summary>
	///// Start 
	///// </summary>
	//// ----------------------------------------------- <comment>
	/// 
	//// ----------------------------------------------- </comment>
	void Start()
	{
		ani = gameObject.GetComponent<Animation>();
		ani.Play(prefix+aniAction);
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Start //// +++++++++++++++++++++++++++++++++++++++++++++++ //
	
	
	///// =============================================== <summary>
	///// Update 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	void Update()
	{
		winkleAcc -= Time.deltaTime;
		if(winkleAcc <= 0.0f && particleEye != null)
		{
			// The next interval is random in [0, winkleTime), and each trigger flips loop before
			// replaying, so the effect alternates between looping and a single run.
			winkleAcc	= Random.Range(0.0f, winkleTime);
			particleEye.Stop();
			particleEye.loop	= !particleEye.loop;
			particleEye.Play();
		}


	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Update //// +++++++++++++++++++++++++++++++++++++++++++++++ //


	///// =============================================== <summary>
	///// MsgClick 
	///// </summary>
	//// ----------------------------------------------- <comment>
	/// 
	//// ----------------------------------------------- </comment>
	public void MsgClick()
	{
		ani.Play(prefix+eAni.Touth);
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of MsgClick //// +++++++++++++++++++++++++++++++++++++++++++++++ //
	
	
	///// =============================================== <summary>
	///// AnimationSequenceEnd 
	///// </summary>
	//// ----------------------------------------------- <comment>
	/// 
	//// ----------------------------------------------- </comment>
	public void AnimationSequenceEnd()
	{
		ani.Play(prefix+eAni.Idle);
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of AnimationSequenceEnd //// +++++++++++++++++++++++++++++++++++++++++++++++ //

}
