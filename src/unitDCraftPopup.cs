/*
 * Dialog shell for a craft popup with charm, rune and card tabs. Initialize disables the main menu
 * dialog and routes the back button to MsgClickClose, and Shutdown re-enables that menu and
 * removes the back button action. Awake sets isVaild only when all required serialized references
 * are present and the background name is non-empty. Closing plays a sound, hides the dialog
 * through its manager, unflips the background of an event dungeon layout if one is current, and
 * allows all clicks again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;
using Mosframe;

public class unitDCraftPopup : sslDialogUnit
{
	#region Enum
	/// <summary>
	/// MAX also serves as the starting value of _tab, meaning no tab is set.
	/// </summary>
	public enum TabType
	{
		CHARM = 0,
		RUNE,
		CARD,
		MAX,
	}
	#endregion

	#region Variabls

	[SerializeField]
	private GameObject[] tabArray;

	[SerializeField]
	private UIGrid gridCharm;

	[SerializeField]
	private UIGrid gridRune;

	[SerializeField]
	private UIGrid gridCard;

	[SerializeField]
	private ctrlCraftList_Item prefCraftListItem_Charm;

	[SerializeField]
	private ctrlCraftList_Item prefCraftListItem_Rune;

	[SerializeField]
	private ctrlCraftList_Item prefCraftListItem_Card;

	[SerializeField]
	private GameObject text_empty;

	[SerializeField]
	private UITexture texBackground;
	[SerializeField]
	private string texBackgroundName = string.Empty;

	[SerializeField]
	private UIPanel scrollVIew;

	[SerializeField]
	private GameObject anchorCenter;

	private TabType _tab = TabType.MAX;

	private List<GameObject> ActiveTabList = new List<GameObject>();

	List<ctrlCraftList_Item> craftItemList_Charm = new List<ctrlCraftList_Item>();
	List<ctrlCraftList_Item> craftItemList_Rune = new List<ctrlCraftList_Item>();
	List<ctrlCraftList_Item> craftItemList_Card = new List<ctrlCraftList_Item>();

	//확인되지 않았던 유저의 조합리스트.
	Dictionary<int, CraftData> dicUserCraft = new Dictionary<int, CraftData>();

	int landmarkID;

	SSL.OutpostStatus outpostState = SSL.OutpostStatus.Max;

	bool isVaild = false;

	bool isReadyList_Charm = false;
	bool isReadyList_Rune = false;
	bool isReadyList_Card = false;

	DateTime timer = DateTime.MinValue;

	public bool m_bTickerJump;

	#endregion

	#region Method

	public override void GotoTop() 
	{
		base.GotoTop();
	}

	// 초기화 함수.
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// 메인 다이얼로그를 숨기고 시작합니다.
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
		{
			dialog.DialogDisable();
		}

		AndroidManager.I.SetBackButtonAction(MsgClickClose);

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		// 메인 다이얼로그를 다시 DialogEnable 시킵니다.
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
		{
			dialog.DialogEnable();
		}

		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}


	// 에러 처리
	protected override void Awake()
	{
		base.Awake();

		// An empty texBackgroundName counts as invalid, the same as a missing reference; on
		// failure the error is logged and isVaild stays false.
		if (tabArray == null ||
		gridCharm == null ||
		gridRune == null ||
		gridCard == null ||
		text_empty == null ||
		this.texBackgroundName == string.Empty ||
		this.texBackground == null ||
		this.scrollVIew == null
		)
		{
			Debug.LogError("unitDCraftPopup is not Valid");
            return;
		}
		isVaild = true;
	}

	private void NetSend_CraftList()
	{
	}

	private void NetSend_OutpostIngLogSearch(OutpostData outpostData)
	{
		if (outpostData == null)
		{
			return;
		}

		// Shows the network loading lock, but only when outpostData is non-null.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
	}

	#region MsgClick

	public void MsgClickClose()
	{
		// [뒤로가기키] BaseScene에서 뒤로가기 키를 누를 경우의 작업

		sslProcess.I.Sound.Play_Sound(101);
		this.manager.Hide(id, true);
		
		layoutEventDungeonList layout = sslProcess.I.Layer.CurrentLayoutUnit as layoutEventDungeonList;
		if( null != layout)
		{ 	layout.SetBackgroundHFlip(false);
		}

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// Moves the center anchor to z 700 to hide it and back to z 0 to show it, so its objects stay
	/// active either way.
	/// </summary>
	public void Move(bool isHide)
	{
		if (isHide)
		{
			this.anchorCenter.transform.localPosition = new Vector3(0, 0, 700);
		}
		else
		{
			this.anchorCenter.transform.localPosition = new Vector3(0, 0, 0);
		}
	}
	#endregion

	#endregion
}
