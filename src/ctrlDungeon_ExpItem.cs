/*
 * One reward row: Setting picks the icon and a coloured "+N" label from the event type and tweens
 * the row from start to end. FadeOut slides the row 350 units right while fading it out and arms a
 * countdown. Update runs that countdown only while isSetting is true, which FadeOut alone sets.
 * When the countdown expires, the row asks its ctrlDungeon_Exp parent to remove and destroy it.
 */
using UnityEngine;
using System.Collections;
using Table;

public class ctrlDungeon_ExpItem : sslControlUnit {

	//------------------------------------------------------------------------------
	// 정상적인 설정 여부
	//------------------------------------------------------------------------------
	bool isValid;

	//------------------------------------------------------------------------------
	// 제거 대기 여부
	//------------------------------------------------------------------------------
	bool isSetting;

	//------------------------------------------------------------------------------
	// Icon
	//------------------------------------------------------------------------------
	public UISprite sprIcon;

	//------------------------------------------------------------------------------
	// Exp
	//------------------------------------------------------------------------------
	public UILabel lblValue;
	
	//------------------------------------------------------------------------------
	// Delay
	//------------------------------------------------------------------------------
	float delayOutput;

	//------------------------------------------------------------------------------
	// Parent
	//------------------------------------------------------------------------------
	ctrlDungeon_Exp parent;

	//------------------------------------------------------------------------------
	// Tween
	//------------------------------------------------------------------------------
	TweenPosition TPos;
	/// <summary>
	/// Both tweens are fetched from this object in Awake; they stay null unless both widgets are
	/// assigned.
	/// </summary>
	TweenAlpha TAlpha;

//------------------------------------------------------------------------------
// Control Virtual Function
//------------------------------------------------------------------------------

	public override IEnumerator Restore(System.Action SetFunction = null) {
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release() {
		yield return StartCoroutine(base.Release());
	}

	protected override void Awake() {
		base.Awake();

		// isValid, and with it Setting, depends on both widgets being assigned.
		if(null != sprIcon && null != lblValue) {
			this.TPos = base.gameObject.GetComponent<TweenPosition>();
			this.TAlpha = base.gameObject.GetComponent<TweenAlpha>();
			isValid = true;
		}
		else {
			Debug.LogError("ctrlDungeon_ExpItem in not Valid");
		}
	}

	public void Setting(ctrlDungeon_Exp _parent, Table.Enumerations.EventType eventType, int input, Vector2 start, Vector2 end , float showTime) {
		// 정상적인 설정인 경우만 체크
		if(!isValid) {
			return;
		}

		parent = _parent;

		// Labels use NGUI [RRGGBB]...[-] colour tags, and N0 groups thousands, so 1500 shows as "+
		// 1,500". Karma skips MakePixelPerfect, and any other event type keeps the prefab's icon
		// and text.
		switch(eventType) {
		case Table.Enumerations.EventType.KarmaBonus:
				sprIcon.spriteName = "Icon_Karma";
				lblValue.text = string.Format("[FFFF00]+ {0:N0}[-]", input);
			break;
		case Table.Enumerations.EventType.ExpBonus:
				sprIcon.spriteName = "Icon_Exp";
				sprIcon.MakePixelPerfect();
				lblValue.text = string.Format("[0072E9]+ {0:N0}[-]", input);
			break;

		case Table.Enumerations.EventType.KiRecover:
				sprIcon.spriteName = "Icon_Ki";
				sprIcon.MakePixelPerfect();
				lblValue.text = string.Format("[FF0000]+ {0:N0}[-]", input);
			break;

		case Table.Enumerations.EventType.Fame:
				sprIcon.spriteName = "Icon_Fame";
				sprIcon.MakePixelPerfect();
				lblValue.text = string.Format("[FFFF00]+ {0:N0}[-]", input);
			break;
		}

		this.delayOutput = parent.ShowTime;

		TPos.enabled = true;
		TPos.from = new Vector3(start.x, start.y, 0);
		TPos.to = new Vector3(end.x, end.y , 0);
		TPos.duration = showTime;
		// Once plays a single pass; ResetToBeginning places the row at start so it does not jump.
		TPos.style = UITweener.Style.Once;
		TPos.ResetToBeginning();

		//Input 인경우 Alpha Disable
		TAlpha.enabled = false;
	}

	/// <summary>
	/// Counts down only after FadeOut and fires once: isSetting is cleared before the parent
	/// removes the row.
	/// </summary>
	void Update() {
		if(isSetting) {
			delayOutput -= Time.deltaTime;
			if(delayOutput < 0.0f) {
				this.isSetting = false;

				if(parent != null) {
					parent.DestroyItem(this.gameObject);
				}
			}
		}
	}

	public void FadeOut(float delayTime, float destroyTime) {

		TPos.enabled = true;
		TPos.delay = delayTime;
		// The slide starts from wherever the row currently sits, even if its entry move has not
		// finished.
		TPos.from = TPos.transform.localPosition;
		TPos.to = new Vector3(TPos.transform.localPosition.x + 350f, TPos.transform.localPosition.y, 0);
		TPos.duration = 0.2f;
		TPos.style = UITweener.Style.Once;
		TPos.ResetToBeginning();

		TAlpha.enabled = true;
		TAlpha.delay = delayTime;
		// After the delay, the alpha fades from 0.78 to 0 over 0.2 s, in step with the slide.
		TAlpha.from = 0.78f;
		TAlpha.to = 0f;
		TAlpha.duration = 0.2f;
		TAlpha.style = UITweener.Style.Once;
		TAlpha.ResetToBeginning();

		// The destroy countdown starts at the call, not after the delay. With a 0.3 s delay, the
		// fade ends at 0.5 s and the row is destroyed after 1.0 s.
		delayOutput = destroyTime;
		isSetting = true;
	}
}
