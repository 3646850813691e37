/*
 * Shows the reward list for the currently active coin-collecting event inside a recycling scroll
 * view. Setting stores the cleared count and starts SetInitData, which finds the active season,
 * its coin info and its reward rows, loads the coin atlas, and then calls BuildRewardItems.
 * BuildRewardItems creates a fixed pool of ItemCreateCount items and moves the ones beyond the
 * reward count under a hidden root. It fills the rest through SetRewardItem, which passes the
 * stored cleared count to each item. MsgItemPosChange later rebinds pooled items to whatever
 * reward row their ItemIndex points at. Initialize disables the main menu dialog and hooks the
 * Android back button, and Shutdown undoes both.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDEventDungeonIconInfo : sslDialogUnit
{
	#region Serialize Field

	[SerializeField] private UILabel			lblEventTitle;
	[SerializeField] private UIScrollItemView	scrollView;
	[SerializeField] private UIGridItem			gridRoot;
	[SerializeField] private GameObject			gridRootHide;
	[SerializeField] private UICenterOnItem		axisItem;
	[SerializeField] private GameObject			prefItemList;
	
	#endregion
	
	#region Public Field
	public float	dialogRootXOffset	= 5f;
	public float	cardSpawnY			= 0.265f;
	public float	cardSpawnX			= 0f;
	#endregion
	
	#region Private Field
	/// <summary>
	/// Pooled reward item objects in creation order; only instances that carry a
	/// ctrlEventDungeonRewardItem are added.
	/// </summary>
	private List<GameObject>					InstLists			= new List<GameObject>();

	private DB_Season.Row						collectCoinSeason;
	private CT_CollectCoinInfos.Row				collectCoinInfo;
	private List<CT_CollectCoinRewardInfos.Row>	listCoinRewardR		= new List<CT_CollectCoinRewardInfos.Row>();

	private UIAtlas								collectCoinAtlas;

	/// <summary>
	/// Value given to Setting, forwarded unchanged to every reward item each time it is filled.
	/// </summary>
	private int									clearedCount;
	#endregion

	public unitDEventDungeonIconInfo()
	{

	}

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();		
	}
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// The main menu dialog stays disabled while this dialog is open; Shutdown re-enables it.
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if(null != dialog)
			dialog.DialogDisable();
		// The back button closes the dialog through the same path as the close button.
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
		yield return null;	
	}

	public override IEnumerator Shutdown()
	{
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if(null != dialog)
			dialog.DialogEnable();
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}	
	#endregion
	
	#region Mono
	protected override void Awake()
	{
		base.Awake();

		if (	null == lblEventTitle
			||	null == scrollView
			||	null == gridRoot
			||	null == gridRootHide
			||	null == axisItem
			||	null == prefItemList)
		{
			Debug.LogError("unitDEventDungeonIconInfo in not Valid");
		}
	}	
	#endregion
	
	#region SetData
	private IEnumerator SetInitData()
	{
		// When no event is active, coin info and atlas stay unset and BuildRewardItems still runs,
		// so every pooled item ends up under the hidden root.
		collectCoinSeason	= DB_Season.I.GetActiveEvent<DB_Season.Row>();
		if(null != collectCoinSeason)
		{
			collectCoinInfo = CT_CollectCoinInfos.I[collectCoinSeason.Attribute.CoinID];
			if(null != collectCoinInfo)
			{
				// The atlas bundle must finish loading before GetBundleAsset reads the atlas from
				// it.
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, collectCoinInfo.Atlas, true));
				collectCoinAtlas	= GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, collectCoinInfo.Atlas, true);
				lblEventTitle.text	= collectCoinInfo.EventDungeonName;
			}
			// listCoinRewardR stays empty when no active season is found, and BuildRewardItems then
			// reads its Count.
			listCoinRewardR = CT_CollectCoinRewardInfos.I.Finds<CT_CollectCoinRewardInfos.Row>("CollectCoinID", collectCoinSeason.Attribute.CoinID);
		}

		BuildRewardItems();
	}
	#endregion
	
	#region INIT
	private void BuildRewardItems()
	{
		if(null == prefItemList)
		{
			Debug.LogError("unitDEventDungeonIconInfo is not find prefItemList");
			return;
		}

		// create unit
		for(int i = 0; i < scrollView.ItemCreateCount; i++)
		{
			// The pool size comes from scrollView.ItemCreateCount, not from the reward count; the
			// scroll view reuses these objects as it scrolls.
			GameObject instItem		= AddChild(gridRoot.gameObject, prefItemList, true);
			ctrlEventDungeonRewardItem	itemRewardScript = instItem.GetComponent<ctrlEventDungeonRewardItem>();
			if(null != itemRewardScript)
			{
				if(null != collectCoinAtlas)
					itemRewardScript.CollectIcon.atlas = collectCoinAtlas;
				if(null !=collectCoinInfo)
					itemRewardScript.CollectIcon.spriteName = collectCoinInfo.CollectionItemIcon;
				instItem.name	= string.Format("Reward Item {0}", i);
				InstLists.Add(instItem);
			}
		}
		for(int i = 0; i < scrollView.ItemCreateCount; i++)
		{
			UIDragScrollItemView view = InstLists[i].gameObject.GetComponentInChildren<UIDragScrollItemView>();
			if(InstLists[i] != null && view != null)
			{
				view.ItemIndex		= i;
			}
		}
		
		for(int i = 0; i < InstLists.Count; i++)
		{
			UIDragScrollItemView viewMask	= InstLists[i].GetComponentInChildren<UIDragScrollItemView>();
			
			if(null != viewMask)
			{
				// Example: with a pool of 6 and 4 reward rows, items 4 and 5 go to gridRootHide
				// and items 0 to 3 show rows 0 to 3.
				if(i >= listCoinRewardR.Count)
				{
					SSLUtil.AttachChild(gridRootHide, InstLists[i].gameObject);
				}
				else
				{	
					SSLUtil.AttachChild(gridRoot.gameObject, InstLists[i].gameObject);
					viewMask.ItemIndex		= i;
					StartCoroutine(SetRewardItem(InstLists[i], listCoinRewardR[viewMask.ItemIndex]));
				}
			}
		}
		// ItemMax is never smaller than the pool; with a pool of 6 and 10 rewards it is 10, so the
		// view spans every reward while reusing 6 objects.
		scrollView.ItemMax	= Mathf.Max(scrollView.ItemCreateCount, listCoinRewardR.Count);
		scrollView.BuildItem();
		
		axisItem.AxisOnIndex(0, false);
	}
	private IEnumerator SetRewardItem(GameObject objRewardItem, CT_CollectCoinRewardInfos.Row record)
	{
		// Without coin info the item keeps its previous content, which is the case whenever no
		// active season was found.
		if(null == objRewardItem || null == record || null == collectCoinInfo)
			yield break;

		ctrlEventDungeonRewardItem scriptRewardItem	= objRewardItem.GetComponent<ctrlEventDungeonRewardItem>();
		if(null == scriptRewardItem)
			yield break;

		scriptRewardItem.Setting(record, clearedCount);
	}
	#endregion

	/// <summary>
	/// Entry point for the opener: it stores the count and then starts the asynchronous data load
	/// and item build.
	/// </summary>
	public void Setting(int iconCount)
	{
		clearedCount = iconCount;
		StartCoroutine(SetInitData());
	}
		
	/// <summary>
	/// Also used as the back button action registered in Initialize.
	/// </summary>
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		manager.Hide(id, true);
	}

	/// <summary>
	/// Rebinds pooled items to the reward row at their current ItemIndex; items whose index is past
	/// the last row are left as they are.
	/// </summary>
	public void MsgItemPosChange()
	{
		if(null == listCoinRewardR || 0 >= listCoinRewardR.Count)
			return;

		for(int i = 0; i < InstLists.Count; i++)
		{
			UIDragScrollItemView viewMask	= InstLists[i].GetComponentInChildren<UIDragScrollItemView>();
			if(null != viewMask && listCoinRewardR.Count > viewMask.ItemIndex)
			{
				StartCoroutine(SetRewardItem(InstLists[i], listCoinRewardR[viewMask.ItemIndex]));
			}
		}
	}
}
