/*
 * Plays numbered dice clips on the Animation component found in Awake. Through a per-frame
 * countdown in Update, it switches from a start clip to an end clip after a delay and then
 * notifies a caller with SendMessage. AnimationDice arms that countdown, while AnimationStart,
 * AnimChangeRotate and AnimChangeIdle play a clip at once without arming it.
 */
using UnityEngine;

public class ctrlRandReward_AnimDice : sslControlUnit
{
	bool				isValid = false;					// 로컬 스크립트를 관리할 에셋들이 채워졌는지.

	// Animation
	private Animation		anims;

	// Animation Delegate
	private GameObject target;
	/// <summary>
	/// Receiver and method name for the SendMessage call in Update; both are kept until a later
	/// call passes a non-null sender, so a callback set by AnimationStart only fires after some
	/// AnimationDice countdown ends.
	/// </summary>
	private string targetFunc;

	// Animation Loop
	bool isLoop = false;
	/// <summary>
	/// Seconds left before Update switches to diceNextAnim; it is only counted down while isLoop is
	/// set.
	/// </summary>
	float delayLoop = 0f;
	string diceNextAnim = string.Empty;
	string diceIdleAnim = string.Empty;
	
	// ========================================================================== //
	// 에디터

	// Unity Awake Event
	protected override void Awake()
	{
		base.Awake();
		
		anims = gameObject.GetComponent<Animation>();
		
		// 참조 에셋 확인
		if( anims != null )
		{
			isValid = true;
		}
		else Debug.LogError( "ctrlRanReward_AnimDice in not Valid" );
	}
	// ========================================================================== //

	//================================//
	// 사용자 정의

	public void AnimationStart( int number, bool start, GameObject sender = null, string function = "" )
	{
		if( !isValid )
			return;
		
		if( number < 1 || number > 4 )
			return;
		
		// 대리자 설정
		if( sender != null )
		{
			target = sender;
			targetFunc = function;
		}

		string animName = string.Empty;
		
		// Start selects the S clip, otherwise the E clip; number 3 with start true plays FD3S.
		if( start )
			animName = string.Format("FD{0}S", number);
		else
			animName = string.Format("FD{0}E", number);

		anims.Play(animName.ToString(), PlayMode.StopAll);
	}

	public void AnimChangeRotate()
	{

		string animName = string.Empty;

		animName = "FDRotate";
		anims.Play(animName.ToString(), PlayMode.StopAll);
	}	

	public void AnimChangeIdle()
	{
		anims.Play(diceIdleAnim.ToString(), PlayMode.StopAll);
	}

	void Update()
	{
		// Anim Change
		if( isLoop )
		{
			// Once the remaining time drops below zero, isLoop is cleared first so the end clip
			// and the callback happen once per AnimationDice call; a delay of 0 fires on the next
			// frame that has a positive deltaTime.
			delayLoop -= Time.deltaTime;
			if( delayLoop < 0.0f )
			{
				isLoop = false;
				anims.Play(diceNextAnim.ToString(), PlayMode.StopAll);
				
				if( target != null && !string.IsNullOrEmpty(targetFunc) )
				{
					target.SendMessage(targetFunc);
				}
				
			}
		}
	}

	public void AnimationDice( int numberStart, int numberEnd, float delay, GameObject sender = null, string function = "" )
	{
		if( !isValid )
			return;
		
		if( numberStart < 1 || numberStart > 4 || numberEnd < 1 || numberEnd > 4 )
			return;

		// 대리자 설정
		if( sender != null )
		{
			target = sender;
			targetFunc = function;
		}

		delayLoop = delay;
		isLoop = true;
		
		// With numberStart 2 and numberEnd 4 this plays FD2S now, queues FD4E for Update and
		// stores FD4Idle for AnimChangeIdle; a second call before the delay runs out restarts the
		// countdown.
		string animNameStart = string.Format("FD{0}S", numberStart);
		diceNextAnim = string.Format("FD{0}E", numberEnd);
		diceIdleAnim = string.Format("FD{0}Idle", numberEnd);
		
		anims.Play(animNameStart.ToString(), PlayMode.StopAll);
	}
	// ========================================================================== //
}
