/*
 * Plays a trophy level-up animation as a dialog. Initialize pauses the bottom notification and
 * loads the animation prefab bundle. SetTrophyLevelUp then records the caller and callback name,
 * saves the training trophy's level, and instantiates the prefab under rootTrophyLevelUp. The
 * animation is told to message this object's SendMessageFunc, which forwards to the caller, lifts
 * the pause and hides the dialog.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class unitDTrophyLevelUp : sslDialogUnit 
{
	[SerializeField]
	GameObject rootTrophyLevelUp;

	[HideInInspector] public bool isClick;
	public UISprite frontSpr;
	public UISprite backSpr;

	[SerializeField]
	string prefTrophyLevelUpName = string.Empty;
	GameObject InstTrophyLevelUp;
	matineeTrophy_garage matineeScript;

	string _func = string.Empty;
	GameObject _caller;
		
	#region INIT_META

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);

		yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, prefTrophyLevelUpName, true));
		
	}

	public override IEnumerator Shutdown()
	{
		if (InstTrophyLevelUp != null)
		{
		}

		matineeScript = null;

		yield return StartCoroutine(base.Shutdown());
	}

	#endregion

	public void SetTrophyLevelUp(GameObject caller, string func)
	{
		_caller = caller;
		_func = func;
		// Zero means no training trophy, so BeforeTrophyLv is left unchanged.
		if (SSLUtil.GetTrainingTropyID() != 0)
		{
			sslProcess.I.dataLocal.BeforeTrophyLv = DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[SSLUtil.GetTrainingTropyID()].Lv;
		}
		StartTrophyLevelUp();
	}

	private void StartTrophyLevelUp()
	{
		int eTrophyNo = 0;
		int viewNum = 0;

		// The first trophy with IsTraining set picks the animation, and if none is set, eTrophyNo
		// and viewNum stay 0; for example, trophy 201 gives viewNum 2.
		foreach (var item in DB_Character.O.TrophyExp.GetCharacterRefTrophyData().Values)
		{
			if (item.IsTraining)
			{
				eTrophyNo = item.TrophyID;
				break;
			}
		}


		switch (eTrophyNo)
		{
			case 1:
				viewNum = 3; //자유
				break;
			case 101:
				viewNum = 0; //균형
				break;
			case 201:
				viewNum = 2; //지력
				break;
			case 301:
				viewNum = 4; //마력
				break;
			case 401:
				viewNum = 1; //방어
				break;
		}

		// Depends on the bundle loaded in Initialize; a null asset means nothing is instantiated
		// and SendMessageFunc is never wired up.
		GameObject gameobjTmp = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, prefTrophyLevelUpName, true);
		if(gameobjTmp != null)
		{
			InstTrophyLevelUp = AddChild(rootTrophyLevelUp, gameobjTmp as GameObject, true);

			ctrlRenderQueuePack	scriptRQueue	= null;
			if(InstTrophyLevelUp != null)
			{
				scriptRQueue = InstTrophyLevelUp.GetComponent<ctrlRenderQueuePack>();
				if(scriptRQueue != null)
				{
					// The render queue offset of 1 is applied relative to frontSpr.
					scriptRQueue.offset = 1;
					scriptRQueue.SetWidget(frontSpr);
				}
				matineeScript = InstTrophyLevelUp.GetComponent<matineeTrophy_garage>();
				if (matineeScript != null)
				{
					matineeScript.trophyNum = viewNum;
					matineeScript.SetMatineeTrophy(gameObject, "SendMessageFunc", eTrophyNo);
					StartCoroutine(matineeScript.TrophyActive());
				}
			}	
		}
	}

	public void MsgClick_Close()
	{
		if (matineeScript != null)
			if (!isClick)
			{
				isClick = true;
				StartCoroutine(matineeScript.TrophyPasive());
			}
	}

	/// <summary>
	/// 해당 Dialog 를 Disable 시키려면 Hide() 메서드를
	/// Dialog 를 Destroy 시키려면 Close() 메서드를 사용합니다.
	/// </summary>
	public void SendMessageFunc()
	{
		if (_caller != null && !string.IsNullOrEmpty(_func))
		{
			_caller.SendMessage(_func, gameObject);
		}
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
		Hide();
	}
}
