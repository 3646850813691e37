/*
 * Plays dice animations on the object's Animation component. Clips are named s1–s6 for start and
 * e1–e6 for end faces, alongside Idle and Rotate. AnimationStart plays one clip at once.
 * AnimationDice plays the start clip, then Update counts down the delay, switches to the end clip
 * and sends the stored message name to the stored target object. EventEndMessage sends that same
 * message on demand.
 */
using UnityEngine;
using Table;


public class ctrlDungeon_AnimDice : sslControlUnit
{
    public enum eDiceAni
    {
        Idle,
        Rotate,
        Max,
    }

	/// <summary>
	/// Null when the component is missing; isValid then stays false, and AnimationStart and
	/// AnimationDice return without playing.
	/// </summary>
	private Animation anims;
    private bool isValid = false;

    /// <summary>
    /// Set by AnimationDice and cleared by Update once delayLoop drops below zero.
    /// </summary>
    private bool isLoop = false;
    private float delayLoop = 0.0f;
    private GameObject target = null;
    private string targetFunc = string.Empty;
    private string diceNextAnim = string.Empty;

    protected override void Awake()
    {
        base.Awake();

        // 애니메이션 가져오기.
        anims = this.gameObject.GetComponent<Animation>();
        if (null != anims)
        {
            isValid = true;
        }
        else
        {
            Debug.LogError("ctrlDungeon_AnimDice in not Valid");
        }
    }


    public void AnimationStart(int number, bool start, GameObject sender = null, string function = "")
    {
        // 애니메이션이 초기화 안됐으면 리턴.
        if (false == isValid)
            return;

        // 숫자가 유효하지 않으면 리턴.
        if (true == (number < 1 || number > 6))
            return;

        // Always overwritten, so calling without a sender clears an earlier target.
        target = sender;
        targetFunc = function;

        // 재생할 이벤트.
        string exec = string.Empty;

        // start picks the s clip, otherwise the e clip; number 4 with start false plays e4.
        if (true == start)
            exec = string.Format("s{0}", number);
        else
            exec =string.Format("e{0}", number);

        // 해당 애니메이션 재생.
        anims.Play(exec.ToString(), PlayMode.StopAll);
    }

    public void AnimChangeRotate()
    {
        anims.Play(eDiceAni.Rotate.ToString(), PlayMode.StopAll);
    }

    public void AnimChangeIdle()
    {
        anims.Play(eDiceAni.Idle.ToString(), PlayMode.StopAll);
    }

    void Update()
    {
        if (isLoop)
        {
            // A delay of 1.5 at 60 frames per second switches after about 90 frames.
            delayLoop -= Time.deltaTime;
            if (delayLoop < 0.0f)
            {
                isLoop = false;
                anims.Play(diceNextAnim.ToString(), PlayMode.StopAll);

                if (null != target && false == string.IsNullOrEmpty(targetFunc))
                {
                    target.SendMessage(targetFunc);
                }
            }
        }
    }

	public void AnimationDice(int numberStart, int numberEnd, float delay, GameObject sender = null, string function = "")
	{
		// 애니메이션이 초기화 안됐으면 리턴.
		if (false == isValid)
			return;
		
		// 숫자가 유효하지 않으면 리턴.
		if (true == (numberStart < 1 || numberStart > 6 || numberEnd < 1 || numberEnd > 6))
			return;

        // Unlike AnimationStart, a null sender keeps the previous target and function.
        if(null != sender)
        {
            target = sender;
            targetFunc = function;
        }

        // 지연 시간.
        delayLoop = delay;
        isLoop = true;
		
		// 재생할 이벤트.
        string exec = string.Format("s{0}", numberStart);
        // Kept for Update; numbers 2 and 5 play s2 now and e5 after the delay.
        diceNextAnim = string.Format("e{0}", numberEnd);
		
		// 해당 애니메이션 재생.
		anims.Play(exec.ToString(), PlayMode.StopAll);
	}

    public void EventEndMessage()
    {
        if (null != target && false == string.IsNullOrEmpty(targetFunc))
        {
            target.SendMessage(targetFunc);
        }
    }
}
