/*
 * Shows a debug popup with two scrolling lists: log messages and memory reports. Each new message
 * is pushed onto a stack, so the newest message is listed first. UpdateLog and UpdateMem group the
 * messages into pages of itemPerMsg entries and create one child object per page under the grid,
 * each with a label, a trigger collider, a kinematic rigidbody and a drag scroll view. They then
 * resize each label and collider and reset the scroll view. While the popup is not collapsed,
 * Update writes the current allocated and reserved memory into labelMemory every frame. The view
 * button cycles Collapse, Extend and Translucent. Several methods build text in the shared
 * sslProcess.I.strBuilder, so each one clears it before use.
 */
using System.Collections.Generic;
using UnityEngine;


public class unitDDebugPopup : sslDialogUnit
{
	/// <summary>
	/// Pages for log messages are added as children of this grid. Its parent must carry the UIPanel
	/// whose clip width sets page width, and may carry the UIScrollView that is reset after each
	/// update.
	/// </summary>
	public UIGrid gridLog;
	public UIGrid gridMem;
	public UILabel labelMemory;
	
	/// <summary>
	/// Inactive in Collapse; active in both Extend and Translucent.
	/// </summary>
	public GameObject tabExtend;						// 확장 상태에서 활성/비활성화될 항목
	/// <summary>
	/// Active in Collapse and Extend; deactivated only in Translucent.
	/// </summary>
	public GameObject[] Translucent;					// 반투명 상태에서 활성/비활성화될 항목

	/// <summary>
	/// DebugPopup 표시형식
	/// </summary>
	public enum ViewType
	{
		Collapse,
		Extend,
		Translucent,
		Max
	}
	/// <summary>
	/// The serialized starting value is applied by UpdateViewType during Awake.
	/// </summary>
	[SerializeField]
	private ViewType isViewType = ViewType.Collapse;	// 표시 형식


	/// <summary>
	/// Together with itemPerMsg this sets the grid cell height, e.g. 20 * 10 = 200.
	/// </summary>
	public int fontSize = 20;							// 폰트 사이즈
	public int itemPerMsg = 10;							// 메세지당 들어갈 항목 수

	/// <summary>
	/// memInstObjs and memItemLabel are filled in step by AddPackMem, so index i of both lists
	/// refers to the same page.
	/// </summary>
	List<GameObject> memInstObjs = new List<GameObject>();
	List<UILabel> memItemLabel = new List<UILabel>();
	/// <summary>
	/// A stack is enumerated from the most recent push, so page 0 always holds the newest messages.
	/// </summary>
	Stack<string> memMessage = new Stack<string>();		// 화면에 표시될 메모리 메세지

	List<GameObject> logInstObjs = new List<GameObject>();
	List<UILabel> logItemLabel = new List<UILabel>();
	Stack<string> logMessage = new Stack<string>();		// 화면에 표시될 로그 메세지


	//============================================================================
	#region [System]
	//----------------------------------------------------------------------------
	public override void GotoTop()
	{
		base.GotoTop();
	}


	//----------------------------------------------------------------------------
	public override System.Collections.IEnumerator Initialize()
	{
		// Waits for the base initialization, then one more frame.
		yield return StartCoroutine(base.Initialize());
		yield return null;
	}


	//----------------------------------------------------------------------------
	public override System.Collections.IEnumerator Shutdown()
	{
		yield return StartCoroutine(base.Shutdown());
	}


	//----------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		// Page layout divides by itemPerMsg and reads these references, so all of them must be set
		// and both counts must be positive. Otherwise the error is logged and the starting view
		// type is not applied.
		if (gridLog != null && gridMem != null &&
			labelMemory != null && tabExtend != null &&
			itemPerMsg > 0 && fontSize > 0)
		{
			logMessage.Clear();
			logItemLabel.Clear();

			memMessage.Clear();
			memItemLabel.Clear();

			gridLog.cellHeight = fontSize * itemPerMsg;
			gridMem.cellHeight = fontSize * itemPerMsg;

			// 시작 표시형식 업데이트
			UpdateViewType();
		}
		else
		{
			Debug.LogError("unitDDebugPopup:Awake() is Error");
		}
	}
	#endregion
	//============================================================================


	//============================================================================
	#region [Update]
	//----------------------------------------------------------------------------
	void Update()
	{
		// Memory text is refreshed only while the label can be seen. Multiplying by 0.000001 turns
		// bytes into decimal megabytes, e.g. 52,428,800 bytes gives 52.43. The format "###,#.0#"
		// shows one or two decimal digits and group separators.
		if (isViewType != ViewType.Collapse)
		{
			sslProcess.I.strBuilder.Length = 0;
			sslProcess.I.strBuilder.Append("Memory Info \n Used : [55FF55]");
			sslProcess.I.strBuilder.Append(((float)Profiler.GetTotalAllocatedMemory() * 0.000001f).ToString("###,#.0#"));
			sslProcess.I.strBuilder.Append(" Mb[-]\n Total : [55FF55]");
			sslProcess.I.strBuilder.Append(((float)Profiler.GetTotalReservedMemory() * 0.000001f).ToString("###,#.0#"));
			sslProcess.I.strBuilder.Append(" Mb[-]");
			labelMemory.text = sslProcess.I.strBuilder.ToString();
		}
	}
	#endregion
	//============================================================================




	//============================================================================
	#region [DebugMem]
	//----------------------------------------------------------------------------
	private void AddPackMem()
	{
		// Creates one empty memory page under gridMem and registers it. The page width comes from
		// the clip width of the grid parent's UIPanel.
		GameObject createObj = NGUITools.AddChild(gridMem.gameObject);
		if (createObj != null)
		{
			memInstObjs.Add(createObj);

			createObj.name = "memContents";

			// 부모 패널의 영역을 가져온다.
			UIPanel parentPanel = gridMem.gameObject.transform.parent.GetComponent<UIPanel>();

			// 드래그용 박스 콜라이더 세팅
			BoxCollider dragBoxCol = createObj.AddComponent<BoxCollider>();
			if (dragBoxCol != null)
			{
				dragBoxCol.isTrigger = true;
				// The collider spans the page from its top-left origin downward. For example, a
				// 400-wide panel with fontSize 20 and itemPerMsg 10 gives center (200, -100) and
				// size (400, 200). The integer division truncates an odd width, so 401 gives x =
				// 200.
				dragBoxCol.center = new Vector3((int)parentPanel.finalClipRegion.z / 2, (float)(-fontSize * itemPerMsg / 2), 0.0f);
				dragBoxCol.size = new Vector3((int)parentPanel.finalClipRegion.z, (float)fontSize * itemPerMsg, 1.0f);
			}

			// 드래그용 리지드 바디 세팅
			Rigidbody dragRigBody = createObj.AddComponent<Rigidbody>();
			if (dragRigBody != null)
			{
				// Gravity is turned off and the body is kinematic, so physics does not move the
				// page.
				dragRigBody.useGravity = false;
				dragRigBody.isKinematic = true;
			}

			// 드래그 패널에 붙이기 (GridLabel에도 붙여줄것, Autoupdate가 활성화되면 안됨)
			UIDragScrollView dragView = createObj.AddComponent<UIDragScrollView>();
			if (dragView != null)
			{
			}

			// 추가된 아이템 이름 변경
			UILabel addLabel = NGUITools.AddWidget<UILabel>(createObj);
			if (addLabel != null)
			{
				memItemLabel.Add(addLabel);

				// Every label setting sits inside this check. If the font is not found, the label
				// keeps its defaults and only its entry in memItemLabel is recorded.
				Font nFont = sslProcess.I.Resources.GetResFont("MALGUNBD");
				if (nFont != null)
				{
					addLabel.ambigiousFont = nFont;
					addLabel.fontSize = fontSize;
					addLabel.fontStyle = FontStyle.Normal;
					addLabel.text = string.Empty;
					addLabel.pivot = UIWidget.Pivot.TopLeft;
					addLabel.width = (int)parentPanel.finalClipRegion.z;
					addLabel.height = fontSize * itemPerMsg;
					addLabel.overflowMethod = UILabel.Overflow.ClampContent;

					addLabel.depth = 3;
				}
			}
		}
	}


	//----------------------------------------------------------------------------
	private void UpdateMem()
	{
		// 페이지에 표시될 개수와 (인벤토리 사이즈 / 각 페이지당 들어간 아이템 개수) 가 맞지 않다면 
		// 1페이지 추가되어야 한다는 것을 의미한다.
		int createPage = (memMessage.Count / itemPerMsg) + ((memMessage.Count % itemPerMsg == 0) ? 0 : 1);
		int remainedPage = (createPage - memItemLabel.Count);
		// Pages are only ever added here. Emptying the message stack and its pages is left to
		// OnClick_ClearMem.
		if (remainedPage > 0)
		{
			for (int i = 0; i < remainedPage; ++i)
			{
				AddPackMem();
			}
		}

		// Each message is appended with a newline. The text is flushed into the next page when
		// itemPerMsg messages have gathered or the last message is reached. With 23 messages and
		// itemPerMsg 10, flushes happen at 10, 20 and 23, filling pages 0, 1 and 2.
		int totalIndex = 0;
		int pageIndex = 0;

		UILabel nowLabel = null;
		sslProcess.I.strBuilder.Length = 0;
		foreach (string key in memMessage)
		{
			++totalIndex;

			sslProcess.I.strBuilder.Append(key);
			sslProcess.I.strBuilder.Append("\n");

			if (totalIndex % itemPerMsg == 0 || totalIndex == memMessage.Count)
			{
				nowLabel = memItemLabel[pageIndex];
				nowLabel.text = sslProcess.I.strBuilder.ToString();

				Vector2 newSize = NGUIText.CalculatePrintedSize(nowLabel.text);
				// The label is resized to the printed size of its text, less one fontSize, so
				// short pages do not keep the full cell height.
				nowLabel.height = (int)newSize.y - nowLabel.fontSize;

				sslProcess.I.strBuilder.Length = 0;

				// 콜라이더 페이지의 개수에 맞게 사이즈 조절
				BoxCollider nowBoxCol = memInstObjs[pageIndex].GetComponent<BoxCollider>();
				if (nowBoxCol != null)
				{
					// The collider is matched to the new label height. It is centered at minus
					// half that height so its top edge stays at the page origin. The integer
					// division means a height of 181 gives a center of -90.
					nowBoxCol.center = new Vector3(nowBoxCol.center.x, (float)(-nowLabel.height / 2), 0.0f);
					nowBoxCol.size = new Vector3(nowBoxCol.size.x, nowLabel.height, 1.0f);
				}

				++pageIndex;
			}
		}
		// 스크롤 뷰 업데이트
		UpdateScrollViewMem();
	}


	//----------------------------------------------------------------------------
	private void UpdateScrollViewMem()
	{
		Transform scrollViewTrans = gridMem.gameObject.transform.parent.transform;
		if (scrollViewTrans != null)
		{
			// The grid must be repositioned after page heights change, before the scroll view is
			// reset to its start and the panel is refreshed.
			gridMem.Reposition();

			UIScrollView scrollViewCS = scrollViewTrans.gameObject.GetComponent<UIScrollView>();
			if (scrollViewCS != null)
			{
				scrollViewCS.ResetPosition();
			}

			UIPanel scrollPanel = scrollViewTrans.gameObject.GetComponent<UIPanel>();
			if (scrollPanel != null)
			{
				scrollPanel.Refresh();
			}
		}
	}


	//----------------------------------------------------------------------------
	public void InsertMem(string msg, bool isUpdate = true)
	{
		// If isUpdate is false, the message is only stored. Callers can then push several messages
		// and redraw once with a later call.
		memMessage.Push(msg);
		if (isUpdate)
		{
			UpdateMem();
		}
	}
	#endregion
	//============================================================================




	//============================================================================
	#region [Debug]
	//----------------------------------------------------------------------------
	private void AddPackLog()
	{
		// Works like AddPackMem for the log grid, except that each log page also gets its own
		// UIPanel, which is passed to AttachPanel.
		GameObject createObj = NGUITools.AddChild(gridLog.gameObject);
		if (createObj != null)
		{
			logInstObjs.Add(createObj);

			// 부모 패널의 영역을 가져온다.
			UIPanel parentPanel = gridLog.gameObject.transform.parent.GetComponent<UIPanel>();

			createObj.name = "logContents";

			// 패널하위에 클리핑용 패널생성
			UIPanel clipPanel = createObj.AddComponent<UIPanel>();
			if (clipPanel != null)
			{
				AttachPanel(createObj, clipPanel, true);
			}

			// 드래그용 박스 콜라이더 세팅
			BoxCollider dragBoxCol = createObj.AddComponent<BoxCollider>();
			if (dragBoxCol != null)
			{
				dragBoxCol.isTrigger = true;
				dragBoxCol.center = new Vector3((int)parentPanel.finalClipRegion.z / 2, (float)(-fontSize * itemPerMsg / 2), 0.0f);
				dragBoxCol.size = new Vector3((int)parentPanel.finalClipRegion.z, (float)fontSize * itemPerMsg, 1.0f);
			}

			// 드래그용 리지드 바디 세팅
			Rigidbody dragRigBody = createObj.AddComponent<Rigidbody>();
			if (dragRigBody != null)
			{
				dragRigBody.useGravity = false;
				dragRigBody.isKinematic = true;
			}

			// 드래그 패널에 붙이기 (GridLabel에도 붙여줄것, Autoupdate가 활성화되면 안됨)
			UIDragScrollView dragView = createObj.AddComponent<UIDragScrollView>();
			if (dragView != null)
			{
			}

			// 추가된 아이템 이름 변경
			UILabel addLabel = NGUITools.AddWidget<UILabel>(createObj);
			if (addLabel != null)
			{
				logItemLabel.Add(addLabel);

				Font nFont = sslProcess.I.Resources.GetResFont("MALGUNBD");
				if (nFont != null)
				{
					addLabel.ambigiousFont = nFont;
					addLabel.fontSize = fontSize;
					addLabel.fontStyle = FontStyle.Normal;
					addLabel.text = string.Empty;
					addLabel.pivot = UIWidget.Pivot.TopLeft;
					addLabel.width = (int)parentPanel.finalClipRegion.z;
					addLabel.height = fontSize * itemPerMsg;
					addLabel.overflowMethod = UILabel.Overflow.ClampContent;

					addLabel.depth = 3;
				}
			}
		}
	}


	//----------------------------------------------------------------------------
	private void UpdateLog()
	{
		// 페이지에 표시될 개수와 (인벤토리 사이즈 / 각 페이지당 들어간 아이템 개수) 가 맞지 않다면 
		// 1페이지 추가되어야 한다는 것을 의미한다.
		int createPage = (logMessage.Count / itemPerMsg) + ((logMessage.Count % itemPerMsg == 0) ? 0 : 1);
		int remainedPage = (createPage - logItemLabel.Count);
		if (remainedPage > 0)
		{
			for (int i = 0; i < remainedPage; ++i)
			{
				AddPackLog();
			}
		}

		int totalIndex = 0;
		int pageIndex = 0;

		UILabel nowLabel = null;
		GameObject nowContents = null;
		sslProcess.I.strBuilder.Length = 0;
		foreach (string key in logMessage)
		{
			++totalIndex;

			sslProcess.I.strBuilder.Append(key);
			sslProcess.I.strBuilder.Append("\n");

			if (totalIndex % itemPerMsg == 0 || totalIndex == logMessage.Count)
			{
				nowLabel = logItemLabel[pageIndex];
				// logInstObjs and logItemLabel share indices, so this object owns the label just
				// filled.
				nowContents = logInstObjs[pageIndex];

				nowLabel.text = sslProcess.I.strBuilder.ToString();

				Vector2 newSize = NGUIText.CalculatePrintedSize(nowLabel.text);
				nowLabel.height = (int)newSize.y - nowLabel.fontSize;

				sslProcess.I.strBuilder.Length = 0;

				// 각 패널에 따라서 콜라이더 사이즈 조절
				BoxCollider nowBoxCol = nowContents.gameObject.GetComponent<BoxCollider>();
				if (nowBoxCol != null)
				{
					nowBoxCol.center = new Vector3(nowBoxCol.center.x, (float)(-nowLabel.height / 2), 0.0f);
					nowBoxCol.size = new Vector3(nowBoxCol.size.x, nowLabel.height, 1.0f);
				}
				++pageIndex;
			}
		}
		// The scroll view is reset after every page has its final height.
		UpdateScrollViewLog();
	}


	//----------------------------------------------------------------------------
	private void UpdateScrollViewLog()
	{
		Transform scrollViewTrans = gridLog.gameObject.transform.parent.transform;
		if (scrollViewTrans != null)
		{
			gridLog.Reposition();

			UIScrollView scrollViewCS = scrollViewTrans.gameObject.GetComponent<UIScrollView>();
			if (scrollViewCS != null)
			{
				scrollViewCS.ResetPosition();
			}

			UIPanel scrollPanel = scrollViewTrans.gameObject.GetComponent<UIPanel>();
			if (scrollPanel != null)
			{
				scrollPanel.Refresh();
			}
		}
	}


	//----------------------------------------------------------------------------
	/// <summary>
	/// 디버그 팝업창 로그 표시 갱신
	/// </summary>
	/// <param name="msg">출력 될 메세지</param>
	/// <param name="isUpdate">갱신 여부</param>
	public void InsertLog(string msg, bool isUpdate = true)
	{
		// 페이지에 들어갈 스트링은 500바이트로 한정한다.
		if (msg.Length > 500)
		{
			// With 1200 characters, the pieces pushed are 500, 500 and 200. Because of the stack,
			// the 200-character tail is displayed first. With exactly 1000 characters, the second
			// Substring(500) leaves an empty string and the loop ends after two pushes.
			while (msg.Length != 0)
			{
				// 차감될 메세지가 500보다 작을 경우 그대로 브레이크
				if (msg.Length < 500)
				{
					logMessage.Push(msg);
					msg = string.Empty;
				}
				else
				{
					string tempMsg = msg.Substring(0, 500);
					logMessage.Push(tempMsg);
					msg = msg.Substring(500);
				}
			}
		}
		else
		{
			logMessage.Push(msg);
		}

		if (isUpdate)
		{
			UpdateLog();
		}
	}
	#endregion
	//============================================================================



	//============================================================================
	#region [OnClick]
	//----------------------------------------------------------------------------
	public void OnClick_Close()
	{
		Hide();
	}


	//----------------------------------------------------------------------------
	public void OnClick_ViewType()
	{
		// Cycles Collapse to Extend, Extend to Translucent, and Translucent back to Collapse. A
		// value of Max matches no case and stays unchanged.
		switch (isViewType)
		{
			case ViewType.Collapse:
				isViewType = ViewType.Extend;
				break;

			case ViewType.Extend:
				isViewType = ViewType.Translucent;
				break;

			case ViewType.Translucent:
				isViewType = ViewType.Collapse;
				break;
		}

		UpdateViewType();
	}


	//----------------------------------------------------------------------------
	private void UpdateViewType()
	{
		// Applies the current view type to the shared objects. Awake calls it for the starting
		// state and OnClick_ViewType calls it after each change.
		switch (isViewType)
		{
				// 접힘 상태
			case ViewType.Collapse:
				tabExtend.SetActive(false);
				foreach (GameObject obj in Translucent)
				{
					obj.SetActive(true);
				}
				break;

				// 확장 상태
			case ViewType.Extend:
				{
					tabExtend.SetActive(true);
					foreach (GameObject obj in Translucent)
					{
						obj.SetActive(true);
					}

					foreach (GameObject obj in logInstObjs)
					{
						// Each log page got a BoxCollider in AddPackLog, so the component is
						// expected to be there. Memory page colliders are not touched in any view
						// type.
						obj.GetComponent<BoxCollider>().enabled = true;
					}

					// Both lists may have changed while hidden, so both scroll views are laid out
					// again.
					UpdateScrollViewMem();
					UpdateScrollViewLog();
				}
				break;

				// 투명 상태
			case ViewType.Translucent:
				{
					tabExtend.SetActive(true);
					foreach (GameObject obj in logInstObjs)
					{
						// Log page colliders are turned off here and turned back on only in
						// Extend.
						obj.GetComponent<BoxCollider>().enabled = false;
					}

					foreach (GameObject obj in Translucent)
					{
						obj.SetActive(false);
					}

					// 데이터를 가지고 있는 콘텐츠를 비활성한 다음에 스크롤뷰를 업데이트
					// 그렇지 않을 경우 로그창 겹치는 문제가 발생
					UpdateScrollViewLog();
				}
				break;
		}
	}


	//----------------------------------------------------------------------------
	public void OnClick_ClearMem()
	{
		// The message stack is emptied and the page objects are destroyed at once. Both
		// index-aligned lists are then cleared together, so the next UpdateMem rebuilds pages from
		// zero.
		memMessage.Clear();

		foreach (GameObject memObj in memInstObjs)
		{
			DestroyImmediate(memObj, true);
		}

		memInstObjs.Clear();
		memItemLabel.Clear();
		UpdateScrollViewMem();
	}


	//----------------------------------------------------------------------------
	public void OnClick_GarbageCollection()
	{
		// Unused assets are unloaded first, then a collection runs, through the wrappers on
		// sslProcess.I.Resources.
		sslProcess.I.Resources.UnloadUnusedAssets();
		sslProcess.I.Resources.GCCollect();
	}


	//----------------------------------------------------------------------------
	public void OnClick_CheckMem()
	{
		// 현재 로드된 데이터의 갯수를 얻는다.
		sslProcess.I.strBuilder.Length = 0;

		// Builds one timestamped report with NGUI color tags ([RRGGBB] text [-]): used and total
		// memory, then the loaded object, texture and audio counts from SSLUtil. ToString runs
		// before InsertMem clears the shared builder again. The whole report is a single stack
		// entry, so it counts as one item toward itemPerMsg even though it spans many lines.
		sslProcess.I.strBuilder.Append(System.DateTime.Now.ToString());
		sslProcess.I.strBuilder.Append("\n[FFFF55]- Memory[-]\n    Used : [55FF55]");
		sslProcess.I.strBuilder.Append(((float)Profiler.GetTotalAllocatedMemory() * 0.000001f).ToString("###,#.0#"));
		sslProcess.I.strBuilder.Append(" Mb[-]\n    Total : [55FF55]");
		sslProcess.I.strBuilder.Append(((float)Profiler.GetTotalReservedMemory() * 0.000001f).ToString("###,#.0#"));
		sslProcess.I.strBuilder.Append(" Mb[-]");

		sslProcess.I.strBuilder.Append("\n[FFFF55]- Resources Count[-]\n    GameObject[ [FF5555]");
		sslProcess.I.strBuilder.Append(SSLUtil.CountLoadedGameObjects(false));
		sslProcess.I.strBuilder.Append("[-] ]");

		sslProcess.I.strBuilder.Append("\n    Textures [ [FF5555]");
		sslProcess.I.strBuilder.Append(SSLUtil.CountLoadedTextures(false));
		sslProcess.I.strBuilder.Append("[-] ]");

		sslProcess.I.strBuilder.Append("\n    Audio [ [FF5555]");
		sslProcess.I.strBuilder.Append(SSLUtil.CountLoadedAudio(false));
		sslProcess.I.strBuilder.Append("[-] ]");
		
		InsertMem(sslProcess.I.strBuilder.ToString(), true);
	}


	//----------------------------------------------------------------------------
	/// <summary>
	/// 로드된 오브젝트 이름 리스트 가져오기
	/// </summary>
	public void OnClick_OutputObjectList()
	{
		// Calls the same counter as the memory report, but with true instead of false. The
		// returned count is ignored.
		SSLUtil.CountLoadedGameObjects(true);
	}


	//----------------------------------------------------------------------------
	/// <summary>
	/// 로드된 텍스쳐 이름 리스트 가져오기
	/// </summary>
	public void OnClick_OutputTextureList()
	{
		// Uses the texture counter with true; the count is ignored.
		SSLUtil.CountLoadedTextures(true);
	}


	//----------------------------------------------------------------------------
	/// <summary>
	/// 로드된 오디오 이름 리스트 가져오기
	/// </summary>
	public void OnClick_OutputAudioList()
	{
		// Uses the audio counter with true; the count is ignored.
		SSLUtil.CountLoadedAudio(true);
	}


	//----------------------------------------------------------------------------
	public void OnClick_ClearLog()
	{
		// Does for the log list what OnClick_ClearMem does for the memory list: empties the stack,
		// destroys the pages, clears both aligned lists and resets the log scroll view.
		logMessage.Clear();

		foreach (GameObject logObj in logInstObjs)
		{
			DestroyImmediate(logObj, true);
		}

		logInstObjs.Clear();
		logItemLabel.Clear();
		UpdateScrollViewLog();
	}
	#endregion
	//============================================================================
}
