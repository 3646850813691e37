using SSL;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL.Battle;
using Mosframe.Linq;

/// <summary>
/// Drives the battle camera's Animation clips and keeps the elemental card's visibility in step
/// with the current view type.
/// </summary>
public class ctrlBattle_AnimCamera : sslControlUnit
{
	public enum eCameraView : int
	{
		First = 0,
		Perspective,

		Max
	}

	public eCameraView viewType;
	public enum eCameraAni : int
	{
		Idle1 = 0,
		Motion1,
		Motion2,

		/// <summary>
		/// Only values below MaxBoth have a "Perspective" clip; in Perspective view, AnimationStart
		/// ignores everything from here on.
		/// </summary>
		MaxBoth,

		IdleFirst1,
		MainIntro1,
		Defence1,
		CardUp1,
		PlayNormalDamage1,
		PlaySkillDamage1,
		PlaySkillDamage2,
		PlaySkillDamage4,

		Max
	}

	private eCameraAni currAnim;

	/// <summary>
	/// Set in Awake only when the Animation, cameraObj and its Camera all exist; AnimationStart
	/// does nothing while it is false.
	/// </summary>
	private bool isValid;
	public GameObject cameraObj;
	private GameObject ElementalObj;
	private Camera camera3D;
	private Animation anims;

	private GameObject target;
	private string targetFunc = string.Empty;
	/// <summary>
	/// Holds the caller's list itself, not a copy, so later edits by the caller change what
	/// EventSequence sends.
	/// </summary>
	private List<string> eventFuncList = new List<string>();

	/// <summary>
	/// Only one kept effect is tracked; adding another with isKeep replaces the reference without
	/// destroying the earlier one.
	/// </summary>
	private GameObject keepEffectInst = null;

	protected override void Awake()
	{
		base.Awake();
		anims = this.gameObject.GetComponent<Animation>();
		if (anims != null && cameraObj != null)
		{
			camera3D = cameraObj.GetComponent<Camera>();
			if (camera3D != null)
			{
				isValid = true;
			}
		}
	}

	// 뷰타입 전환시 나왔던 이팩트 제거 (예: UI 로드하는 동안 오버 블레이즈 이펙트는 제거되어야 함)
	public void RemoveEffect()
	{
		if (keepEffectInst != null)
			GameObject.Destroy(keepEffectInst);
	}
	// 이펙트 추가(예: 룰루마가 전장 중앙으로 생성하는 이팩트)
	// PERSPECTIVE 뷰타입상태로 AnimationStart를 하면 이팩트가 보이지 않기 때문에 먼저 이팩트의 출력을 추가해봄
	// PERSPECTIVE는 3D 리깅에서 위치를 정하며 정해지니까 이팩트도 그곳에 출력해야 편함
	public void AddEffect(GameObject prefab, UIWidget detpWidget, bool isKeep = false)
	{
		AddEffect(prefab, detpWidget, 50f, -2.5f, isKeep);
	}

	public void AddEffect(GameObject prefab, UIWidget detpWidget, float distance, float InterpolationY, bool isKeep = false)
	{
		if (prefab != null)
		{
			GameObject obj = null;
			obj = NGUITools.AddChild(this.gameObject, prefab);
			if (isKeep) {
				keepEffectInst = obj;
			}

			// 3 seconds is the fallback lifetime when the prefab has no ParticleSystem.
			float destroyTime = 3f;	// 정보가 없을 경우 디폴트(3초)
			ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem>();
			if (0 < particleSystems.Length)
			{
				// The longest-running particle system decides the lifetime, so no child is cut off
				// early.
				ParticleSystem par = particleSystems.OrderByDescending(data => data.duration).FirstOrDefault();
				destroyTime = par.duration;
			}

			if(!isKeep)
				GameObject.Destroy(obj, destroyTime);

			// Places the effect distance units along the camera's forward axis, then shifts it by
			// InterpolationY; with the defaults that is 50 forward and 2.5 down.
			Vector3 tempPos = camera3D.transform.TransformDirection(Vector3.forward);
			tempPos.Normalize();
			tempPos *= distance;
			tempPos.y += InterpolationY;
			obj.transform.localPosition = tempPos;

			if (obj != null)
			{
				// obj 의 자식들의 render Queue 를 위젯 기준으로 바꿔줌
				ctrlRenderQueuePack renderQueueHandle = obj.gameObject.GetComponent<ctrlRenderQueuePack>();
				renderQueueHandle.SetWidget(detpWidget);
			}
		}
	}

	// 전투시작 함수 #1 Before TBL_Renewal
	public void Ready(sysBattleInfo users)
	{
		foreach (KeyValuePair<DeckSlotNum, sysBattleParty> entry in users.Player.partys)
		{
			InventoryData inven = entry.Value.data as InventoryData;

			// The friend's elemental slot is skipped so that only the player's own elemental card
			// gets hidden and shown.
			if (entry.Key == DeckSlotNum.FriendElementalSlot) continue;

			if (inven.GetItemType != Table.Enumerations.ItemType.Elemental)
			{
				continue;
			}
			// If several entries qualify, the last one in dictionary order wins.
			ElementalObj = entry.Value.card3D.gameObject;
		}
	}

	// 전투시작 함수 #2 After TBL_Renewal
	public void Ready(BattleActor player)
	{
		BattleCard card = player.GetElementalCard();

		if (card != null && card.Card3D != null)
		{
			ElementalObj = card.Card3D.gameObject;
		}
	}

	// 시점변환하여 현재 에니메이션을 다시 한번 실행
	// 2D 에니메이션에서 시점변환이 선행될 경우 애니메이션 실행 이벤트가 날아가서 제대로 재생이 되지 않기 때문에 사용함
	public void SetViewType(eCameraView type)
	{
		viewType = type;

		// The elemental card is hidden in First view and shown in Perspective view.
		if(ElementalObj != null)
		{
			if(viewType == eCameraView.First)
			{
				ElementalObj.SetActive(false);
			}
			else
			{
				ElementalObj.SetActive(true);
			}
		}

		// 3D파일안에 포함되어있는 시점별 에니메이션이 자동으로 멈출경우 (Ex.카드들의 등장 애니메이션)
		// 2D 처리 이벤트에 3D 종료 이벤트가 중첩되어 들어가서 2D가 멈추지 않는 경우가 발생하여 공백방지
		AnimationStart(target, targetFunc, currAnim);
	}

	// 2D(Idle1)에니메이션 블럭 실행 함수
	public void AnimationStart(GameObject sender, string function, eCameraAni ani, List<string> eventfuncs = null)
	{
		// A null or empty function clears the completion callback, and a null eventfuncs keeps the
		// previous list.
		if (isValid == false) return;

		// 퍼스트
		if (viewType == eCameraView.First)
		{
			target = sender;
			targetFunc = function;

			if (eventfuncs != null)
			{
				eventFuncList = eventfuncs;
			}

			currAnim = ani;
			// The clip name must match the enum name exactly, e.g. "Motion1".
			anims.Play(currAnim.ToString(), PlayMode.StopAll);
		}
		// 퍼스펙티브
		else if (viewType == eCameraView.Perspective)
		{
			// Requests for First-only animations in Perspective view are dropped, and target and
			// currAnim are left unchanged.
			if (ani < eCameraAni.MaxBoth)
			{
				target = sender;
				targetFunc = function;

				if (eventfuncs != null)
				{
					eventFuncList = eventfuncs;
				}

				currAnim = ani;
				// Perspective clips are named with a "Perspective" prefix, e.g.
				// "PerspectiveIdle1".
				string str = "Perspective" + currAnim.ToString();
				anims.Play(str, PlayMode.StopAll);
			}
		}
	}

	// 3D(IdleFirst1)에니메이션 블럭 실행 함수
	public void AnimationStartEvent(GameObject sender, string function, string funcEvent, eCameraAni ani, List<string> eventfuncs = null)
	{
		// funcEvent is not used; this behaves the same as AnimationStart.
		AnimationStart(sender, function, ani, eventfuncs);
	}

	/// <summary>
	/// Called from an animation event; it forwards every stored event name to the current target.
	/// </summary>
	public void EventSequence()
	{
		if (eventFuncList != null && eventFuncList.Count > 0)
		{
			foreach (string str in eventFuncList)
			{
				if (target != null && !string.IsNullOrEmpty(str))
				{
					target.SendMessage(str, this.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Called at the end of a clip: it reports completion once, then falls back to Idle1 with the
	/// callbacks cleared, so the same completion cannot fire twice.
	/// </summary>
	public void EventAnimated()
	{
		if (target != null && !string.IsNullOrEmpty(targetFunc))
		{
			target.SendMessage(targetFunc, this.gameObject);
		}

		AnimationStart(null, null, eCameraAni.Idle1, null);
	}

	// ============================================================================================
	// 카메라뷰타입 전환부분 #2 After TBL_Renewal
	// ============================================================================================
	public void SetViewToggle(BattleActor player)
	{
		// view타입 반전 / 명시된 순서대로 카메라 에니메이션 순환
		viewType = viewType + 1;
		// Cycles First -> Perspective -> First; a view added before Max joins the cycle
		// automatically.
		if (viewType >= eCameraView.Max)
		{
			viewType = eCameraView.First;
		}

		BattleCard card = player.GetElementalCard();

		if (card != null)
		{
			switch (viewType)
			{
				// 3D -> 2D (IdleFirst1 -> Idle1)
				case eCameraView.First:
					if (card is BattleCard_User)
					{
						InventoryData inven = (card.Data as InventoryData);
						if (inven.GetItemType == Table.Enumerations.ItemType.Elemental)
						{
							// Only a user's elemental card fades: out over 0.1 s when going to
							// First, in when going to Perspective.
							card.Card3D.CardFade(false, 0.1f);
						}
					}
					break;

				// 2D -> 3D (Idle1 -> IdleFirst1)
				case eCameraView.Perspective:
					if (card is BattleCard_User)
					{
						InventoryData inven = (card.Data as InventoryData);
						if (inven.GetItemType == Table.Enumerations.ItemType.Elemental)
						{
							card.Card3D.CardFade(true, 0.1f);
						}
					}
					break;
			}
		}

		// 에니메이션 재실행 실행
		SetViewType(viewType);
	}
	public void SetViewToggle(sysBattlePlayer Player)
	{
		// view타입 반전 / 명시된 순서대로 카메라 에니메이션 순환
		viewType = viewType + 1;
		if (viewType >= eCameraView.Max)
		{
			viewType = eCameraView.First;
		}
		// The indexer throws if the ElementalSlot key is missing; the null check covers only a
		// null value.
		sysBattleParty elem = Player.partys[DeckSlotNum.ElementalSlot];
		if (elem != null)
		{
			switch (viewType)
			{
				// 3D -> 2D (IdleFirst1 -> Idle1)
				case eCameraView.First:
					if (Player.playerT == eBattlePlayerT.User)
					{
						InventoryData inven = (elem.data as InventoryData);
						if (inven.GetItemType == Table.Enumerations.ItemType.Elemental)
						{
							elem.card3D.CardFade(false, 0.1f);
						}
					}
					break;

				// 2D -> 3D (Idle1 -> IdleFirst1)
				case eCameraView.Perspective:
					// 2D 모델인 경우는 전면제외 3D 모델 전부 보이기
					if (Player.playerT == eBattlePlayerT.User)
					{
						InventoryData inven = (elem.data as InventoryData);
						if (inven.GetItemType == Table.Enumerations.ItemType.Elemental)
						{
							elem.card3D.CardFade(true, 0.1f);
						}
					}
					break;
			}
		}
		// 에니메이션 재실행 실행
		SetViewType(viewType);
	}
	// ============================================================================================

	/// <summary>
	/// 실재 캐릭터의 2d위치를 3d world 포지션과 NGUI 좌표 포지션으로 치환
	/// </summary>
	public Vector3 Get2DPosWith3DPos(GameObject pos2D)
	{
		if (camera3D == null)
		{
			return Vector3.zero;
		}
		// Converts viewport coordinates (0..1) back to a world point with the same camera.
		Vector3 a = camera3D.WorldToViewportPoint(pos2D.transform.position);
		Vector3 b = camera3D.ViewportToWorldPoint(a);
		return b;
	}

	public Vector3 Get3DPosWith2DPos(GameObject pos3D)
	{
		if (camera3D == null)
		{
			return Vector3.zero;
		}
		Vector3 a = camera3D.WorldToViewportPoint(pos3D.transform.position);
		// Turns a viewport point into pixels centred on the screen, e.g. x 0.75 at 1280 wide gives
		// 320.
		a.x = (a.x - 0.5f) * Screen.width;
		a.y = (a.y - 0.5f) * Screen.height;
		a.z = 0;
		return a;
	}
}
