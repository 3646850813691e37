/*
 * Runs the family (house) selection screen. When opened as the first layout it starts itself once
 * game data is ready. Otherwise the layout system calls Initialize, which loads the background and
 * creates the matinee controller stored in scriptFamily. LayoutEnable starts FamilySelectStart,
 * which asks the server for the "register" event and either jumps to that event's recommended
 * family or starts normal selection. The matinee's chosen family ID then feeds SetState's Select
 * text and OnClick_SelectOK's SetHouse request. NetResponse_HouseSelect moves on to the tutorial
 * or the main layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;

public class layoutCreateFamily : sslLayoutUnit
{
	public enum State
	{
		None,
		Notice,
		Select,
	}

	private matineeCreateFamily scriptFamily;

	private State currentState = State.None;

	private List<GameObject> InstObjs = new List<GameObject>();

	public UILabel textDescription;
	public GameObject rootLayerFamily;
	public GameObject prefMatineeFamily;

	public string backgroundName = string.Empty;
	public MeshRenderer background;

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Self-initializes only when no layout is active yet; in every other case the layout
		// system drives Initialize.
		if( sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Empty )
		{
			yield break;
		}

		// Polls every 0.25 s until data is ready, because the matinee setup and later house
		// lookups rely on loaded data.
		while( !sslProcess.I.isDataReadyEnable )
		{
			yield return new WaitForSeconds(0.25f);
		}

		yield return StartCoroutine(Initialize());
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(InitializeSync());
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(15);
		base.LayoutEnable();

		StartCoroutine(FamilySelectStart());
	}

	public override void LayoutDisable()
	{
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();

		if( textDescription == null )
		{
			if( SSL.sslMode.modeDebug == SSL.eDebugMode.Debug )
			{
				Debug.LogError("layoutCreateFamily in not Valid");
			}
		}
	}

	private IEnumerator InitializeSync()
	{
		// The background is loaded only when both a renderer and a bundle name are set.
		if( background != null && string.IsNullOrEmpty(backgroundName) == false )
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack , backgroundName));
			Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack , backgroundName);
			if( matBackground != null && background != null ){
				background.material = matBackground;
				Material[] mats = background.materials;
				if( mats.Length > 0 ){
					mats[0] = matBackground;
				}
			}
		}

		// The matinee is created as a child of rootLayerFamily on that object's layer. It is
		// tracked in InstObjs, and its Setting call receives this layout.
		GameObject InstMatinee = NGUITools.AddChild(rootLayerFamily , prefMatineeFamily);
		if( InstMatinee != null ){
			InstMatinee.SetLayerRecursively(rootLayerFamily.layer);

			InstObjs.Add(InstMatinee);
			scriptFamily = InstMatinee.GetComponent<matineeCreateFamily>();
			scriptFamily.Setting(this, null);
		}

		yield return null;
	}

	public void SetState(State state)
	{
		// Setting the current state again does nothing, so the typewriter is not restarted.
		if( currentState == state )
		{
			return ;
		}

		currentState = state;
		switch( currentState )
		{
		case State.Notice:
			UILabel labelNormal = textDescription.gameObject.GetComponent<UILabel>();
			unitTypewriter scriptNormal = textDescription.gameObject.GetComponent<unitTypewriter>();
			if( labelNormal != null && scriptNormal != null ){
				labelNormal.text = Localization.Get("layoutCreateFamily0");
				scriptNormal.Reset();
			}
		break;
		case State.Select:
			UILabel labelSelect = textDescription.gameObject.GetComponent<UILabel>();
			unitTypewriter scriptSelect = textDescription.gameObject.GetComponent<unitTypewriter>();
			// If no house row exists for the chosen ID, the name is replaced by an empty string in
			// the formatted text.
			CT_HouseInfos.Row Info = CT_HouseInfos.I[scriptFamily.GetFamilyID()];
			if( labelSelect != null && scriptSelect != null ){
				labelSelect.text = string.Format(Localization.Get("layoutCreateFamily1") , ((Info != null) ? Info.Name : string.Empty));
				scriptSelect.Reset();
			}

			sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
		break;
		}
	}

	public IEnumerator FamilySelectStart()
	{
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true )
		{
			sslProcess.I.Tutorial.TutorialPause = true;

			// Pauses the tutorial and waits, checking every 0.1 s, until the flag is cleared
			// elsewhere.
			while( sslProcess.I.Tutorial.TutorialPause == true )
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		RM.GetEventList("register").RequestSuccess( ( RM_Base rm )=>
		{
			DB_Register.Row row = DB_Register.I.GetActiveEvent<DB_Register.Row>();
			if( row == null ){
				SetState(State.Notice);
				StartCoroutine(scriptFamily.FamilySeletStart());
				return ;
			}

			// RecommendedFamily values 1, 2 and 3 each go straight to one family's selection. Any
			// other value behaves like having no active event: the notice text is shown and free
			// selection starts.
			switch( row.RecommendedFamily.Value )
			{
			case 1:
				StartCoroutine(scriptFamily.OnClick_VerSelect());
			break;
			case 2:
				StartCoroutine(scriptFamily.OnClick_CheSelect());
			break;
			case 3:
				StartCoroutine(scriptFamily.OnClick_KonSelect());
			break;
			default:
				SetState(State.Notice);
				StartCoroutine(scriptFamily.FamilySeletStart());
			break;
			}
		});
	}

	public void OnClick_SelectOK()
	{
		sslProcess.I.Sound.Play_Sound(100);
		// Nothing is sent while the matinee reports HouseID.None.
		if( scriptFamily.GetFamilyID() != (int)SSL.HouseID.None )
		{
			RM.SetHouse((int)scriptFamily.GetFamilyID()).RequestSuccess( ( RM_Base rm ) => 
			{
				// After the house is set, the card list is read again and the user is fetched
				// again.
				sslProcess.I.ReadCardList();
				RM.GetUser((long)DB_Account.I.MID).RequestSuccess();
			});
		}
	}

	public void NetResponse_HouseSelect(RM_Base rb )
	{
		// Does nothing unless the result code is Success, so input is not restored on failure.
		if( rb.Method.ResultCode == (int)ResultCodeT.Success )
		{
			sslProcess.I.Config.DataConfig();

			if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true )
			{
				if( sslProcess.I.Tutorial.IsWaiting() == true )
				{
					StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
				}
			}
			else
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
			}

			sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
		}
	}
}
