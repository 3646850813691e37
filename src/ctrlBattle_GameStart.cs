using UnityEngine;
using System.Collections;
using SSL;

/// <summary>
/// The banner at the start of a battle ("Battle Start") and at its end ("Complete"). BattleNotice
/// shows the matching banner for showTime seconds, then tells sender through function.
/// </summary>
public class ctrlBattle_GameStart : sslControlUnit
{
	public GameObject objReady;		// 전투 시작
	public GameObject objComplete;	// 전투 종료
	public float showTime = 1.5f;

	public void BattleNotice(GameObject sender, string function, BattleTurnStatus status)
	{
		StartCoroutine(Notice(sender, function, status));
	}

	private IEnumerator Notice(GameObject sender, string function, BattleTurnStatus status)
	{
		if (objReady != null)
			objReady.SetActive(status == BattleTurnStatus.Ready);
		if (objComplete != null)
			objComplete.SetActive(status == BattleTurnStatus.Complete);

		yield return new WaitForSeconds(showTime);

		if (objReady != null)
			objReady.SetActive(false);
		if (objComplete != null)
			objComplete.SetActive(false);

		if (sender != null && !string.IsNullOrEmpty(function))
			sender.SendMessage(function, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
