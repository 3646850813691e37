using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the quest intro effect for 5 seconds, then invokes a named method on the caller through
/// SendMessage.
/// </summary>
public class matineeQuestIntro : MonoBehaviour
{
	#region INSTANCE_MEMBER

	/// ## Unity Inspector Member Variables
	//===================================================================================================

	/// <summary>
	/// 이펙트 루트 오브젝트
	/// </summary>
	[SerializeField]
	private GameObject effectRoot;

	/// ## Member Variables
	//===================================================================================================

	/// <summary>
	/// 호출주체
	/// </summary>
	private GameObject _caller;

	/// <summary>
	/// 특정 함수 호출
	/// </summary>
	private string _targetFunc = string.Empty;

	/// ## Member Methods
	//===================================================================================================

	/// <summary>
	/// 초기화
	/// </summary>
	void Awake()
	{
		if (null == effectRoot)
		{
			Debug.LogError("matineeQuestIntro in not Valid");
			return;
		}
		effectRoot.SetActive(false);
	}

	/// <summary>
	/// 해제 함수
	/// </summary>
	public void Release()
	{
		// GetComponentsInChildren returns an empty array rather than null when no particle systems
		// exist.
		var particle = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		if (null != particle)
		{
			foreach (var iter in particle)
			{
				if (null != iter)
				{
					iter.Stop();
					// Clear removes particles already emitted; Stop alone lets them finish their
					// lifetime.
					iter.Clear();
				}
			}
		}
	}

	/// <summary>
	/// 시네마틱 연출 타겟설정 및 시작 함수
	/// </summary>
	/// <param name="caller"></param>
	/// <param name="func"></param>
	public void SetMatinee(GameObject caller, string func)
	{
		// A new call overwrites the stored target, so an intro still running calls back the latest
		// caller.
		_caller	= caller;
		_targetFunc	= func;

		StartCoroutine(QuestInfoActive());
	}

	/// <summary>
	/// 퀘스트 정보 연출 코루틴 함수
	/// </summary>
	/// <returns></returns>
	private IEnumerator QuestInfoActive()
	{
		effectRoot.SetActive(true);
		yield return new WaitForSeconds(5.0f);
		effectRoot.SetActive(false);
		if (null != _caller && false == string.IsNullOrEmpty(_targetFunc))
		{
			// The caller gets no callback when it was destroyed before the 5 seconds ended or when
			// func is empty.
			_caller.SendMessage(_targetFunc);
		}
	}

	#endregion
}
