/*
 * Shows one reward row for each dice step, such as experience, karma, ki or fame, under rootItem,
 * and keeps the rows in Items. AddEvent spawns a row, works out where it ends up and how long it
 * moves, and waits that long so the caller can chain steps. Each row later removes itself through
 * DestroyItem; DestoryItem1 starts those removals by fading the rows out one after another.
 * AddEvent does nothing unless Awake found both prefItem and rootItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Table;

public class ctrlDungeon_Exp : sslControlUnit {
	//------------------------------------------------------------------------------
	// Local Resource
	//------------------------------------------------------------------------------
	public GameObject prefItem;

	//------------------------------------------------------------------------------
	// Scene Param
	//------------------------------------------------------------------------------
	public GameObject rootItem;

	//------------------------------------------------------------------------------
	// 생성된 아이템 리스트
	//------------------------------------------------------------------------------
	List<GameObject> Items = new List<GameObject>();

	//------------------------------------------------------------------------------
	// 연출 시간(초 : 3이면 3초동안 유지)
	//------------------------------------------------------------------------------
	public float ShowTime;

	//------------------------------------------------------------------------------
	// 연출 성공 가능 여부
	//------------------------------------------------------------------------------
	bool isValid;

//------------------------------------------------------------------------------
// Control Virtual Function
//------------------------------------------------------------------------------

	public override IEnumerator Restore(Action SetFunction = null) {
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release() {
		// Destroys every tracked row, then drops the list and the prefab.
		if(Items.Count != 0) {
			for(int i = 0; i < Items.Count; i++) {
				UnityEngine.Object.Destroy(Items[i]);
			}
			Items.Clear();
		}
		this.Items = null;
		this.prefItem = null;
		yield return StartCoroutine(base.Release());
	}

	protected override void Awake() {
		base.Awake();

		if(null != prefItem && null != rootItem) {
			isValid = true;
		}
		else {
			Debug.LogError("ctrlDungeon_Exp in not Valid");
		}
	}

	/// <summary>
	/// The parent is accepted but not stored.
	/// </summary>
	public void Setting(layoutDungeon _parent) {
	}

	public IEnumerator AddEvent(DiceData stepdata, int stepCur, int stepMax) {

		// 정상적인 설정인 경우만 체크
		if(!isValid) {
			yield break;
		}


		//------------------------------------------------------------------------------
		// 아이템 추가
		//------------------------------------------------------------------------------
		stepCur++;

		// stepCur is raised by one first, so step 0 ends on row 1 at y 174 (234 - 60) and step 2
		// ends at y 54. Every row starts at (427, -140).
		Vector2 start = new Vector2(427, -140);
		Vector2 end = new Vector2(427, 234 - stepCur * 60);

		GameObject item = NGUITools.AddChild(this.rootItem, this.prefItem);
		if(null != item) {
			ctrlDungeon_ExpItem scriptItem = item.GetComponent<ctrlDungeon_ExpItem>();
			if(null != scriptItem) {
				// A row is tracked and animated only when it carries ctrlDungeon_ExpItem.
				Items.Add(item);

				// The move gets 0.1 s shorter for each step: after the increment, step 0 takes 0.7
				// s and step 2 takes 0.5 s.
				float durationTime = 0.8f;
				durationTime -= (stepCur / 10.0f);

				scriptItem.Setting(this, stepdata.eventType, stepdata.eventValue, start, end , durationTime);
				// The coroutine finishes only after this row's move, so steps awaited in sequence
				// appear one at a time.
				yield return new WaitForSeconds(durationTime);
			}
		}
	}

	/**
	 * 경험치 아이템 분리
	 */
	public void DestroyItem(GameObject item) {
		// The loop breaks right after Remove, because changing the list during foreach would throw
		// on the next iteration.
		foreach(GameObject i in Items) {
			if(i == item) {
				Items.Remove(i);
				UnityEngine.Object.Destroy(i);
				break;
			}
		}
	}

/**
 * @brief		아이템 제거
 * 				모든 아이템을 차례로 사라지게 한다.
 */
	public void DestoryItem1() {
		// Fade delays are staggered 0.1 s apart in list order (0.1, 0.2, ...). Each row asks to be
		// destroyed 1 s after its FadeOut call.
		float waitTime = 0.1f;

		foreach(GameObject item in Items) {
			ctrlDungeon_ExpItem scriptItem = item.GetComponent<ctrlDungeon_ExpItem>();
			scriptItem.FadeOut(waitTime, 1.0f);
			waitTime += 0.1f;
		}
	}
}
