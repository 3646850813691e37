/*
 * A dialog that shows two paged history lists, purchases and currency use, along with two balance
 * labels. Awake binds the panels and labels. Initialize waits for the first purchase page and then
 * starts the use-list load without waiting for it. Each request callback rebuilds the local list
 * from its shared table. A polling coroutine then waits for a drag that satisfies
 * CheckWithinBounds, requests the next GET_MAX rows, and restarts only after the reply, so each
 * list has at most one request in flight.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using UnityEngine;

public class unitDPurchasehistory : sslDialogUnit
{
	// =========================================================
	// define
	// =========================================================
	private const int GET_MAX = 20;

	// =========================================================
	// private
	// =========================================================
	private UIDraggablePanel2 _purchasePanel;
    private UIDraggablePanel2 _usePanel;
	private UILabel _chargeDina;
	private UILabel _freeDina;
	// 課金履歴
	private List<DB_Purchasehistory.Row> _purchaseList;
	// 使用履歴
    private List<DB_ModifiedItemLog.Row> _useList;

	// =========================================================
	// init / update / terminate
	// =========================================================
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(this.InitializeSync());
		// Not awaited, so the use list loads while Initialize completes.
		StartCoroutine(this.InitializeAsync());
		// The back button closes the dialog the same way as the OK button.
		AndroidManager.I.SetBackButtonAction(this.MsgClickOK);
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();

		yield return StartCoroutine(base.Shutdown());
	}

	protected override void Awake()
	{
		base.Awake();
        _purchasePanel = transform.FindChild("dlg_Root/HistoryLsit/Purchase").GetComponent<UIDraggablePanel2>();
        _usePanel = transform.FindChild("dlg_Root/HistoryLsit/Use").GetComponent<UIDraggablePanel2>();
        _chargeDina = transform.FindChild("dlg_Root/Left/Value").GetComponent<UILabel>();
        _freeDina = transform.FindChild("dlg_Root/Right/Value").GetComponent<UILabel>();

        _purchaseList = new List<DB_Purchasehistory.Row>();
        _useList = new List<DB_ModifiedItemLog.Row>();
	}

	private IEnumerator InitializeSync()
	{
		var wait = true;

		// The callback ignores its argument and rebuilds the list from DB_Purchasehistory.I.
		RM.GetPurchase(0, GET_MAX).RequestSuccess(purchase =>
			{
				ReSetPurchaseList();
				wait = false;
			});

		// If the request never succeeds, this loop never exits and Initialize never finishes.
		while (wait)
		{
			yield return new WaitForFixedUpdate();
		}

		// With zero rows the panel is left uninitialized.
		if(_purchaseList.Count > 0)
		{
			_purchasePanel.Init(_purchaseList.Count, (item, index) =>
				{
					var script = item.Target.GetComponent<ctrlPurchasehistoryItem>();
					script.SetData(_purchaseList[index]);
				});
		}

		// N0 adds group separators and drops decimals, so 12345 is shown as "12,345" under an
		// English culture.
		_chargeDina.text = string.Format("{0:N0}", DB_Character.O.GetCharacterRefMainData().Dina);
		_freeDina.text = string.Format("{0:N0}", DB_Character.O.GetCharacterRefMainData().Cash);

		StartCoroutine(CheckPurchaseList());
		yield return null;
	}

	private IEnumerator InitializeAsync()
	{
		var wait = true;

		RM.GetDinaLog(0, GET_MAX).RequestSuccess(get =>
			{
				ReSetUseList();
				wait = false;
			});

		while (wait)
		{
			yield return new WaitForFixedUpdate();
		}

		if(_useList.Count > 0)
		{
			_usePanel.Init(_useList.Count, (item, index) =>
				{
                    var script = item.Target.GetComponent<ctrlPurchasehistoryItem>();
					script.SetData(_useList[index]);
				});
		}

		StartCoroutine(CheckUseList());
		yield return null;
	}

	private void ReSetPurchaseList()
	{
		_purchaseList.Clear();
		foreach(var pair in (xUnityObjectTable)DB_Purchasehistory.I)
		{
			_purchaseList.Add(pair.Value as DB_Purchasehistory.Row);
		}
	}

	private IEnumerator CheckPurchaseList()
	{
		while(true)
		{
			// Polling stops for good once every row is local, for example 40 of an AllCount of 40.
			if(_purchaseList.Count >= DB_Purchasehistory.I.AllCount)
			{
				break;
			}

			if(_purchasePanel.panel != null && _purchasePanel.isDragging && _purchasePanel.CheckWithinBounds(false, true))
			{
				GetPurchase();
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
	
	private void GetPurchase()
	{
		// Rows held before the request, used to size the insert: 20 before and 35 after gives a
		// getCount of 15.
		var count = _purchaseList.Count;
        RM.GetPurchase(_purchaseList.Count, GET_MAX).RequestSuccess(purchase =>
			{
				ReSetPurchaseList();
				var getCount = _purchaseList.Count - count;
				if(getCount > 0)
				{
					_purchasePanel.Insert(_purchaseList.Count, getCount);
				}
				// Polling resumes only after the reply, which prevents duplicate page requests.
				StartCoroutine(CheckPurchaseList());
			});
	}

	private void ReSetUseList()
	{
		_useList.Clear();
		foreach(var pair in (xUnityObjectTable)DB_ModifiedItemLog.I)
		{
			_useList.Add(pair.Value as DB_ModifiedItemLog.Row);
		}
		// Unlike the purchase list, the use list is shown in reverse table order.
		_useList.Reverse();
	}
	
	private IEnumerator CheckUseList()
	{
		while(true)
		{
			// There is no AllCount check here, so a drag still sends a request after all rows are
			// loaded; the reply then adds 0 rows and nothing is inserted.
			if(_usePanel.panel != null && _usePanel.isDragging && _usePanel.CheckWithinBounds(false, true))
			{
				GetUse();
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}

	private void GetUse()
	{
		var count = _useList.Count;
		RM.GetDinaLog(_useList.Count, GET_MAX).RequestSuccess(use =>
			{
				ReSetUseList();
				var getCount = _useList.Count - count;
				if(getCount > 0)
				{
					_usePanel.Insert(_useList.Count, getCount);
				}
				StartCoroutine(CheckUseList());
			});
	}

	// =========================================================
	// event
	// =========================================================
	public void MsgClickOK()
	{
		Hide();
	}
}
