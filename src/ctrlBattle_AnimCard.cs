/*
 * Plays a card's legacy Animation clips by their eCardAni name and passes animation events back to
 * a caller through SendMessage. Each start stores the sender and callback name, switches the
 * parent object on and plays the clip with PlayMode.StopAll. Events placed in the clips then call
 * EventAnimatedSignal for a mid-clip signal, EventAnimatedIdle to report the end and fall back to
 * Idle1, or EventAnimatedHide to report the end and switch the parent off. Every start overwrites
 * target and targetFunc, so only the latest caller is notified.
 */
using SSL;
using UnityEngine;

public class ctrlBattle_AnimCard : sslControlUnit
{
	public enum eCardAni : int
	{
		Idle1 = 0,
		Up1,
		Attack1,
		CS_Attack,				// 다른 슬롯 크리쳐와 연계공격
		Avoid1,
		Support1,
		Buff,

		Dot,
		Damage1,
		Damage2,
		Damage3,
		Damage4,
		HitDamage1,
		HitDamage2,
		HitDamage3,
		SkillDamage1,
		SkillDamage2,
		SkillDamage3,
		Dead1,
		Dead2,
		Dead3,
		Damage2_C2,				// 연출때 함, 스킬사용하여 다른 캐릭터에게 간접적으로 데미지를 줄때
		Damage2_C3,
		Damage2_C5,				// 연출때 함, 스킬사용하여 다른 캐릭터에게 간접적으로 데미지를 줄때

		Max
	}

	/// <summary>
	/// Set only when this object has an Animation component; every start method returns at once
	/// without it.
	/// </summary>
	private bool isValid;
	private Animation anims;

	private GameObject target;
	private string targetFunc = string.Empty;
	private string targetFuncSignal = string.Empty;

	protected override void Awake()
	{
		base.Awake();
		anims = this.gameObject.GetComponent<Animation> ();
		if (anims != null)
		{
			isValid = true;
		}
	}

	public void AnimationStart(eCardAni ani, GameObject sender = null, string function = null)
	{
		if (isValid == false) return;

		// EventAnimatedHide switches the parent off, so it is switched back on here before the
		// clip plays.
		if (this.gameObject.transform.parent != null)
		{
			this.gameObject.transform.parent.gameObject.SetActive(true);
		}

		target = sender;
		targetFunc = function;
		anims.Play("" + ani.ToString(), PlayMode.StopAll);
	}

	public void AnimationStartEvent(eCardAni ani, GameObject sender, string function, string funcSignal = null)
	{
		targetFuncSignal = funcSignal;
		AnimationStart(ani, sender, function);
	}

	// 스킬정보의 애니메이션 슬롯에 정의되어 있는 스트링으로 에니메이션 실행
	public void AnimationStart(string anistring, GameObject sender = null, string function = null)
	{
		if (isValid == false) return;

		// Compares the string with each enum name in turn. For example, "Dead1" matches
		// eCardAni.Dead1. A string that matches nothing, including null, plays nothing and leaves
		// target and targetFunc unchanged.
		for (eCardAni i = 0; i < eCardAni.Max; ++i)
		{
			if (i.ToString() == anistring)
			{
				if (this.gameObject.transform.parent != null)
				{
					this.gameObject.transform.parent.gameObject.SetActive(true);
				}

				target = sender;
				targetFunc = function;
				anims.Play("" + i.ToString(), PlayMode.StopAll);
				break;
			}
		}
	}

	public void AnimationStartEvent(string anistring, GameObject sender, string function, string funcSignal = null)
	{
		targetFuncSignal = funcSignal;
		AnimationStart(anistring, sender, function);
	}

	public void EventAnimatedSignal()
	{
		if (target != null && !string.IsNullOrEmpty(targetFuncSignal))
		{
			target.SendMessage(targetFuncSignal, this.gameObject);
		}
	}

	public void EventAnimatedIdle()
	{
		if (target != null && !string.IsNullOrEmpty(targetFunc))
		{
			target.SendMessage(targetFunc, this.gameObject);
		}

		// Passing null clears target and targetFunc, so a later event from the Idle1 clip sends no
		// message.
		AnimationStart(eCardAni.Idle1, null, null);
	}

	public void EventAnimatedHide()
	{
		if (target != null && !string.IsNullOrEmpty(targetFunc))
		{
			target.SendMessage(targetFunc, this.gameObject);
		}

		if (this.gameObject.transform.parent != null)
		{
			this.gameObject.transform.parent.gameObject.SetActive(false);
		}
	}

}
