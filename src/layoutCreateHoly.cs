/*
 * Runs the holy selection screen as a three-step state machine: Notice, then SelectWait, then
 * Select. LayoutEnable waits out any tutorial pause, then enters Notice, which shows the intro
 * logo and typed notice text. Any key press or the end of the typewriter moves on to SelectWait,
 * which starts the matinee effect sequence. The matinee reports choices through MsgOnHolySelect,
 * which sets _selectedHolyID, shows that holy's description and enters Select with an OK button.
 * OK runs MsgHolySelectNotice, which confirms with the linked card's name; confirming sends
 * SetHoly and then calls CheckHouse.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using Mosframe;

public class layoutCreateHoly : sslLayoutUnit
{
	private enum State
	{
		None,
		Notice,
		SelectWait,
		Select,
	}

	[SerializeField]
	private GameObject prefHolyEffect;	
	[SerializeField]
	private GameObject rootHolyEffect;
	[SerializeField]
	private GameObject logoIntro;
	[SerializeField]
	private GameObject logoIntro2nd;

	public GameObject layerDesciption;
	public GameObject textDescription;
	public GameObject btnOK;

	private matineeCreateHoly ctrlHolyEffect;
	/// <summary>
	/// None means no holy has been picked. MsgHolySelectNotice checks this before opening any
	/// confirm dialog.
	/// </summary>
	private Table.Enumerations.HolyID _selectedHolyID = Table.Enumerations.HolyID.None;

	private State currentState = State.None;

	private System.Collections.Generic.List<GameObject> InstObjs = new System.Collections.Generic.List<GameObject>();

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(InitializeSync());
	}

	public override IEnumerator Shutdown()
	{
		// Releases the effect controller before destroying the objects created in InitializeSync;
		// the list is then emptied so a later Initialize starts fresh.
		yield return StartCoroutine(ctrlHolyEffect.Release());

		for( int i = 0 ; i < InstObjs.Count ; i++ )
		{
			DestroyImmediate(InstObjs[i], true);
		}

		InstObjs.Clear();
		
		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(14);
		base.LayoutEnable();

		StartCoroutine(StartCreateHoly());
	}

	public override void LayoutDisable()
	{
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();

		// Only logs the problem; execution carries on even when references are missing.
		if( prefHolyEffect == null || 
			rootHolyEffect == null || 
			layerDesciption == null || 
			logoIntro == null || 
			textDescription == null || 
			btnOK == null )
		{
			Debug.LogError("layoutCreateHoly in not Valid");
		}
	}

	private IEnumerator InitializeSync()
	{
		GameObject objHolyEffect = NGUITools.AddChild(rootHolyEffect , prefHolyEffect);
		if( null != objHolyEffect )
		{
			InstObjs.Add(objHolyEffect);

			ctrlHolyEffect = objHolyEffect.GetComponent<matineeCreateHoly>();
			if (null != ctrlHolyEffect)
			{
				yield return StartCoroutine(ctrlHolyEffect.Restore());
				// Registers this object and the method name MsgOnHolySelect as the matinee's
				// selection callback.
				ctrlHolyEffect.Setting(this.gameObject, "MsgOnHolySelect");
			}
		}

		yield return null;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// When this screen is the starting layout, it waits 5 seconds and then initializes itself.
		if( sslProcess.I.Layer.GetLayoutStart() == SSL.eLayOutInst.Start )
		{
			yield return new WaitForSeconds(5F);
			yield return StartCoroutine(Initialize());
		}

		yield return null;
	}

	private IEnumerator StartCreateHoly()
	{
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true )
		{
			sslProcess.I.Tutorial.TutorialPause = true;

			while( sslProcess.I.Tutorial.TutorialPause == true )
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		SetState(State.Notice);
	}

	private void SetState(State state)
	{
		if( currentState == state )
		{
			return ;
		}

		currentState = state;

		// Every state change first hides both logos and the OK button, so each state shows only
		// its own elements.
		logoIntro.SetActive(false);
		logoIntro2nd.SetActive(false);
		btnOK.SetActive(false);

		string noticeString = Localization.Get("PE0124");

		switch( currentState )
		{
		case State.Notice:
			logoIntro.SetActive(true);
			SetDescriptionText(noticeString);
		break;
		case State.SelectWait:
			logoIntro2nd.SetActive(true);
			ctrlHolyEffect.OnStartSequence1();
			SetDescriptionText(noticeString);
		break;
		case State.Select:
			logoIntro2nd.SetActive(true);
			btnOK.SetActive(true);
		break;
		}
	}

	private void Update()
	{
		UpdateInput();
	}

	private void UpdateInput()
	{
		if( Input.anyKeyDown )
		{
			// A key press skips Notice the same way the typewriter finishing does. Key presses are
			// ignored in every other state.
			if( currentState == State.Notice )
			{
				SetState(State.SelectWait);
			}
		}
	}

	IEnumerator NoticeDialog(string text, string okText, System.Action method, string titleText = "Alam"  , SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
	{
		// After the dialog coroutine finishes, waits 0.25 s and then re-enables all input.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text , okText , method , titleText , npcType));
		yield return new WaitForSeconds(0.25F);
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	public void MsgTypeWriterComplete()
	{
		switch( currentState )
		{
		case State.Notice:
			SetState(State.SelectWait);
		break;
		case State.SelectWait:
		// After the Notice step, typewriter completion only reveals OK, even in SelectWait when
		// nothing has been picked yet.
		case State.Select:
			btnOK.SetActive(true);
		break;
		}
	}

	private void SetDescriptionText(string desc)
	{
		if( string.IsNullOrEmpty(desc) == true )
		{
			return ;
		}

		UILabel label = textDescription.gameObject.GetComponent<UILabel>();
		unitTypewriter writer = textDescription.gameObject.GetComponent<unitTypewriter>();
		if( label == null || writer == null )
		{
			return ;
		}

		label.text = desc;
		writer.Reset();
	}

	public void MsgOnHolySelect(Table.Enumerations.HolyID selectedID)
	{
		// Choosing the same holy again does nothing. SetState runs before the ID is stored.
		if( selectedID == _selectedHolyID )
		{
			return ;
		}

		SetState(State.Select);

		_selectedHolyID = selectedID;
		sslProcess.I.GetInput.SetClickAllowAll();

		var itor = CT_HolyInfos.I.GetEnumerator();

		// Linear scan of CT_HolyInfos; it stops at the first row whose HolyID matches and shows
		// its description through the typewriter.
		while( itor.MoveNext() )
		{
			CT_HolyInfos.Row row = (CT_HolyInfos.Row)itor.Current.Value;
			if( row.HolyID == _selectedHolyID )
			{
				UILabel label = textDescription.gameObject.GetComponent<UILabel>();
				unitTypewriter writer = textDescription.gameObject.GetComponent<unitTypewriter>();
				if( label != null && writer != null )
				{
					label.text = NetUtil.CheckingTextString(row.Description);
					writer.Reset();
				}
				break;
			}
		}
	}

	public void MsgHolySelectNotice()
	{
		sslProcess.I.Sound.Play_Sound(100);

		// With no selection, input is restored and no dialog opens.
		if( (long)_selectedHolyID == (int)Table.Enumerations.HolyID.None )
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			return ;
		}

		string noticeString = string.Empty;

		CT_HolyInfos.Row holyRow = CT_HolyInfos.I[(int)_selectedHolyID];
		if( holyRow == null )
		{
			return ;
		}

		// The confirm text names the card linked to the holy. A missing holy or card row ends the
		// method without a dialog.
		CT_CardInfos.Row cardRow = CT_CardInfos.I[(long)holyRow.CardID];
		if( cardRow == null )
		{
			return ;
		}

		noticeString = string.Format(Localization.Get("layoutCreateHoly1"), cardRow.Name);

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog( noticeString, 
																		Localization.Get("PE0456"),
																		Localization.Get("PE0537"), 
																		NetSend_HolySelect,
																		Cancel_Select,
																		Localization.Get("PE0123"),
																		SSL.eNpcPopupT.NpcPopup_Tina ));
	}

	public void Cancel_Select()
	{
		sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
	}

	public void NetSend_HolySelect()
	{
		sslProcess.I.Sound.Play_Sound(108);

		// Looks up the row again by _selectedHolyID and sends that row's HolyID. CheckHouse runs
		// only on success.
		CT_HolyInfos.Row Info = CT_HolyInfos.I[(int)_selectedHolyID];
		RM.SetHoly((int)Info.HolyID).RequestSuccess( ( RM_Base rm ) =>
		{
			sslProcess.I.CheckHouse();
		});
	}
}
