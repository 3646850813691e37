/*
 * Runs the holy-elemental selection sequence. Restore loads background materials and one elemental
 * prefab per HolyID under its spawn point, then caches each figure's matineeElemental; Release
 * destroys everything Restore instantiated. Start shows Sq0 and hides Sq1, and OnStartSequence1
 * pulses Sq0, swaps to Sq1 and starts SpawanElemental, which tweens the five spawn points onto the
 * stage in three staggered waves. Each Select handler brings its figure forward and lights it,
 * while ReversePoint pushes every other figure back, greys it and briefly locks all buttons
 * through BtnPasive. Restore must finish before any Select handler or SpawanElemental runs, since
 * those use the cached scripts, and the chosen HolyID is sent by SendMessage to the receiver
 * stored by Setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class matineeCreateHoly : sslControlUnit
{
	/// <summary>
	/// Paired by index with backgroudnRenderer; an empty name or a null renderer makes Restore skip
	/// that slot.
	/// </summary>
	public string[]				backgroundName;
	public MeshRenderer[]		backgroudnRenderer;

	/// <summary>
	/// Indexed by HolyID, and Awake checks that its length equals HolyID.Max. Each name is loaded
	/// as a prefab and placed under the elementalSpwanPorint entry of the same index.
	/// </summary>
	public string[]				elementalName;
	public GameObject[]			elementalSpwanPorint;
	/// <summary>
	/// Added to the local z of each spawn point in Restore, and to the z of the front and back
	/// positions used by the Select handlers and ReversePoint.
	/// </summary>
	public float[]				adjustOffsetX;
	/// <summary>
	/// Select buttons indexed by HolyID; the chosen figure's button stays hidden while BtnPasive
	/// re-shows the others.
	/// </summary>
	public GameObject[]			selectBtn;

	/// <summary>
	/// Position tweens on the spawn points, indexed by HolyID. Each move rewrites from and to on
	/// the same tween and restarts it, rather than using a separate tween per move.
	/// </summary>
	public TweenPosition[]		twSpwanPoint;
	public GameObject			EffectElementalSpawn;
	public GameObject			Sq0;
	public GameObject			Sq1;
	/// <summary>
	/// Light scale tweens indexed by HolyID, grown from 0 to 1.5 on the chosen figure and shrunk
	/// from 1.5 to 0 on the rest.
	/// </summary>
	public TweenScale[]			EffectLight;
	public GameObject			EffectText;
	matineeElementalText		scriptEffectText;

	/// <summary>
	/// Holds everything Restore instantiates so Release can destroy it; Restore also reads the
	/// elemental scripts back from it by position.
	/// </summary>
	List<GameObject>			InstObjs = new List<GameObject>();

	matineeElemental			scriptFreisis;
	matineeElemental			scriptOdius;
	matineeElemental			scriptTirsha;
	matineeElemental			scriptSetinel;
	matineeElemental			scriptToninure;

	/// <summary>
	/// Index of the last chosen figure, 0 to 4. BtnPasive and EffectElementalSpawnActive compare it
	/// against HolyID values.
	/// </summary>
	int elementalNum;
	string _func = string.Empty;
	/// <summary>
	/// _caller and _func come from Setting; a selection is reported only when both are present.
	/// </summary>
	GameObject _caller;

	protected override void Awake()
	{
		base.Awake();

		// A mismatch is only logged; nothing stops Restore from running afterwards.
		if(backgroundName.Length != backgroudnRenderer.Length || elementalName.Length != (int)Table.Enumerations.HolyID.Max)
		{
			Debug.LogError("matineeCreateHoly in not Valid");
		}
	}

	public override IEnumerator Restore( Action SetFunction = null )
	{
		for( int i = 0; i < backgroundName.Length; i++ )
		{
			if( backgroudnRenderer[i] != null && string.IsNullOrEmpty(backgroundName[i]) == false )
			{
				// Each background waits for its bundle load to finish before the material is
				// fetched, so backgrounds load one after another.
				yield return StartCoroutine( LoadBundle( SSL.ePathT.Tex2DBack, backgroundName[i], true ) );
				Material matBackground = GetBundleAsset<Material>( SSL.ePathT.Tex2DBack, backgroundName[i], true );
				if( matBackground != null && backgroudnRenderer[i] != null )
				{
					backgroudnRenderer[i].material = matBackground;
					if (backgroudnRenderer[i].materials.Length > 0)
					{
						backgroudnRenderer[i].materials[0] = matBackground;
					}
					backgroudnRenderer[i].material.mainTexture = matBackground.mainTexture;
				}
			}
		}

		GameObject spawnPos = null;

		for (int i = 0; i < elementalSpwanPorint.Length; i++)
		{
			spawnPos = elementalSpwanPorint[i];
			// Only z changes. For example, a spawn point at (-510, 0, 0) with adjustOffsetX 20
			// moves to (-510, 0, 20).
			spawnPos.transform.localPosition = new Vector3( spawnPos.transform.localPosition.x, spawnPos.transform.localPosition.y, spawnPos.transform.localPosition.z + adjustOffsetX[i] );
		}
		
		for (int i = 0; i < elementalName.Length; i++)
		{
			// An empty name leaves that spawn point without a figure and adds nothing to InstObjs.
			if (string.IsNullOrEmpty(elementalName[i]))
			{
				continue;
			}

			yield return StartCoroutine(LoadBundle(SSL.ePathT.Object, elementalName[i], true));
			GameObject prefElemental = GetBundleAsset<GameObject>(SSL.ePathT.Object, elementalName[i], true);
			if(prefElemental != null)
			{
				// NGUITools.AddChild instantiates the prefab as a child of the spawn point, so
				// later tweens on the spawn point move the figure with it.
				GameObject InstElem = NGUITools.AddChild(elementalSpwanPorint[i], prefElemental);
				InstObjs.Add( InstElem );
			}
		}

		// These lookups assume InstObjs[0..5] line up with HolyID order, which holds only when all
		// six elementalName entries are set and every prefab loads. A skipped or failed load
		// shifts every later index.
		scriptFreisis = InstObjs[ (int) Table.Enumerations.HolyID.Feisis	].GetComponent<matineeElemental>();
		scriptOdius = InstObjs[ (int) Table.Enumerations.HolyID.Odius		].GetComponent<matineeElemental>();
		scriptTirsha = InstObjs[ (int) Table.Enumerations.HolyID.Tirsha		].GetComponent<matineeElemental>();
		scriptSetinel = InstObjs[ (int) Table.Enumerations.HolyID.Setinel	].GetComponent<matineeElemental>();
		scriptToninure = InstObjs[ (int) Table.Enumerations.HolyID.Toninure	].GetComponent<matineeElemental>();

		// The EffectText copy is parented under Sq1, which Start has deactivated, so it only shows
		// once Sq1 is switched on; it is tracked in InstObjs for Release.
		GameObject InstEffectText = NGUITools.AddChild(Sq1, EffectText);
		InstObjs.Add( InstEffectText );
		// With all six elementals added above, index 5 is the Setinel figure, so the caption's
		// matineeElementalText is read from that figure, not from the EffectText copy.
		scriptEffectText = InstObjs[5].GetComponent<matineeElementalText>();

		// SetFunction runs only after every instance exists, so the callback can rely on the
		// cached scripts.
		if( SetFunction != null )
			SetFunction();

		yield return null;
	}

	public override IEnumerator Release()
	{
		for( int i = 0; i < InstObjs.Count; i++ )
		{
			// The second argument of DestroyImmediate allows assets to be destroyed as well; the
			// list is cleared afterwards so a later Restore starts from an empty list.
			DestroyImmediate( InstObjs[i], true );
		}
		InstObjs.Clear();

		// base.Release is started as its own coroutine rather than awaited, so this coroutine ends
		// after one frame however long the base cleanup takes.
		StartCoroutine( base.Release() );
		yield return null;
	}

	/// <summary>
	/// Stores the receiver for selection reports. func is a method name that SendMessage looks up
	/// on caller.
	/// </summary>
	public void Setting( GameObject caller, String func )
	{
		_caller = caller;
		_func = func;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Sq0 starts visible and Sq1 hidden; Sq1Start reverses this.
		Sq0.SetActive( true );
		Sq1.SetActive( false );
	}

	void Update()
	{

	}

	IEnumerator Sq1Start()
	{
		// If Sq0 has a TweenScale, it is reset to grow from 1.0 to 1.1. Without one the pulse is
		// skipped, but the sound and the swap still happen.
		TweenScale twSq0 = Sq0.GetComponent<TweenScale>();
		if( null != twSq0)
		{
			twSq0.to = new Vector3(1.1f, 1.1f, 1.1f);
			twSq0.from = new Vector3(1.0f, 1.0f, 1.0f);
			twSq0.enabled = true;
			twSq0.ResetToBeginning();
		}

		sslProcess.I.Sound.Play_Sound( 209 );

		// The 0.2 s wait lets the pulse and sound play before Sq0 is hidden.
		yield return new WaitForSeconds(0.2f);

		Sq0.SetActive( false );
		Sq1.SetActive( true );

		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine( "SpawanElemental" );
	}

	/// <summary>
	/// Handles a press on the Feisis figure. Sound 105 plays on every press, but the rest runs only
	/// while scriptFreisis.selected is false.
	/// </summary>
	public void SelectFreisis()
	{
		sslProcess.I.Sound.Play_Sound( 105 );
		if(!scriptFreisis.selected)
		{
			// elementalNum must be set before ReversePoint and EffectElementalSpawnActive run.
			// BtnPasive reads it to decide which button stays hidden, and the spawn effect reads
			// it to pick its tag point.
			elementalNum = 0;
			scriptFreisis.selected = false;

			scriptFreisis.StartCoroutine( "ColorChangeOriginal" );
			scriptFreisis.CharacterScaleUp();

			selectBtn[(int)Table.Enumerations.HolyID.Feisis].SetActive(false);
		
			// Moves the figure from its back slot at z 500 to the front at z 0 plus its offset,
			// while it rises from y -220 to -150. With adjustOffsetX[Feisis] = 20 it ends at
			// (-510, -150, 20).
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].from = new Vector3(-510.0f, -220.0f, 500.0f);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].to = new Vector3(-510.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Feisis]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].ResetToBeginning();

			// Feisis is the leftmost slot at x -510, so only its right-hand neighbour Odius
			// slides; the handlers for the middle slots slide both neighbours.
			scriptOdius.CharacterSlideR();
			ReversePoint( Table.Enumerations.HolyID.Feisis );

			// Runs after ReversePoint has raised the text for every other figure, so only this
			// figure's text ends lowered.
			scriptEffectText.EffectTextDown0();
			EffectElementalSpawnActive();

			EffectLight[(int)Table.Enumerations.HolyID.Feisis].from = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].to = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].ResetToBeginning();

			// The HolyID is passed as the SendMessage argument to the method stored by Setting.
			if ( _caller != null && string.IsNullOrEmpty(_func) == false)
			{
				_caller.SendMessage( _func, Table.Enumerations.HolyID.Feisis);
			}
		}
	}

	/// <summary>
	/// Same steps as SelectFreisis, with elementalNum 1 and the Odius slot at x -257 whose back
	/// position is y -200, z 300. Both neighbours, Tirsha and Freisis, slide.
	/// </summary>
	public void SelcetOdius()
	{
		sslProcess.I.Sound.Play_Sound( 105 );
		if(!scriptOdius.selected)
		{
			elementalNum = 1;
			scriptOdius.selected = false;
			scriptOdius.StartCoroutine( "ColorChangeOriginal" );
			scriptOdius.CharacterScaleUp();

			selectBtn[(int)Table.Enumerations.HolyID.Odius].SetActive(false);

			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].from = new Vector3(-257.0f, -200.0f, 300.0f);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].to = new Vector3(-257.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Odius]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].ResetToBeginning();
			
			scriptTirsha.CharacterSlideR();
			scriptFreisis.CharacterSlideL();
			ReversePoint( Table.Enumerations.HolyID.Odius );

			scriptEffectText.EffectTextDown1();
			EffectElementalSpawnActive();

			EffectLight[(int)Table.Enumerations.HolyID.Odius].from = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Odius].to = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Odius].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Odius].ResetToBeginning();

			if ( _caller != null && string.IsNullOrEmpty(_func) == false)
			{
				_caller.SendMessage( _func, Table.Enumerations.HolyID.Odius);
			}
		}
	}

	/// <summary>
	/// Same steps for the centre slot at x 0, whose back position is y -180, z 100.
	/// </summary>
	public void SelectTirsha()
	{
		sslProcess.I.Sound.Play_Sound( 105 );
		if(!scriptTirsha.selected)
		{
			elementalNum = 2;
			scriptTirsha.selected = false;
			scriptTirsha.StartCoroutine( "ColorChangeOriginal" );
			scriptTirsha.CharacterScaleUp();

			selectBtn[(int)Table.Enumerations.HolyID.Tirsha].SetActive(false);

			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].from = new Vector3(0.0f, -180.0f, 100.0f);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].to = new Vector3(0.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Tirsha]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].ResetToBeginning();
			
			scriptSetinel.CharacterSlideR();
			scriptOdius.CharacterSlideL();
			ReversePoint( Table.Enumerations.HolyID.Tirsha );

			scriptEffectText.EffectTextDown2();
			EffectElementalSpawnActive();

			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].from = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].to = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].ResetToBeginning();

			if ( _caller != null && string.IsNullOrEmpty(_func) == false)
			{
				_caller.SendMessage( _func, Table.Enumerations.HolyID.Tirsha);
			}
		}
	}

	/// <summary>
	/// Same steps for the slot at x 257 with back z 300. Toninure slides right and Tirsha slides
	/// left.
	/// </summary>
	public void SelcetSetinel()
	{
		sslProcess.I.Sound.Play_Sound( 105 );
		if(!scriptSetinel.selected)
		{
			elementalNum = 3;
			scriptSetinel.selected = false;
			scriptSetinel.StartCoroutine( "ColorChangeOriginal" );
			scriptSetinel.CharacterScaleUp();

			selectBtn[(int)Table.Enumerations.HolyID.Setinel].SetActive(false);

			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].from = new Vector3(257.0f, -200.0f, 300.0f);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].to = new Vector3(257.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Setinel]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].ResetToBeginning();
			
			scriptToninure.CharacterSlideR();
			scriptTirsha.CharacterSlideL();
			ReversePoint( Table.Enumerations.HolyID.Setinel );

			scriptEffectText.EffectTextDown3();
			EffectElementalSpawnActive();


			EffectLight[(int)Table.Enumerations.HolyID.Setinel].from = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].to = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].ResetToBeginning();

			if ( _caller != null && string.IsNullOrEmpty(_func) == false)
			{
				_caller.SendMessage( _func, Table.Enumerations.HolyID.Setinel);
			}
		}
	}

	/// <summary>
	/// The rightmost slot at x 510, so only Setinel, its left neighbour, slides.
	/// </summary>
	public void SelcetToninure()
	{
		sslProcess.I.Sound.Play_Sound( 105 );
		if(!scriptToninure.selected)
		{
			elementalNum = 4;
			scriptToninure.selected = false;
			scriptToninure.StartCoroutine( "ColorChangeOriginal" );
			scriptToninure.CharacterScaleUp();

			selectBtn[(int)Table.Enumerations.HolyID.Toninure].SetActive(false);

			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].from = new Vector3(510.0f, -220.0f, 500.0f);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].to = new Vector3(510.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Toninure]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].ResetToBeginning();

			scriptSetinel.CharacterSlideL();
			ReversePoint( Table.Enumerations.HolyID.Toninure );

			scriptEffectText.EffectTextDown4();
			EffectElementalSpawnActive();


			EffectLight[(int)Table.Enumerations.HolyID.Toninure].from = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].to = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].ResetToBeginning();

			if ( _caller != null && string.IsNullOrEmpty(_func) == false)
			{
				_caller.SendMessage( _func, Table.Enumerations.HolyID.Toninure);
			}
		}
	}

	/// <summary>
	/// Returns every figure except exceptID to its back slot: it clears selected, greys the colour,
	/// resets the scale, tweens the spawn point from front to back, shrinks the light from 1.5 to 0
	/// and raises the text. The back positions match the Select handlers' start points with the
	/// offset also added to z; for example, Odius goes from (-257, -150, offset) to (-257, -200,
	/// 300 + offset).
	/// </summary>
	void ReversePoint(Table.Enumerations.HolyID exceptID)
	{
		if(exceptID != Table.Enumerations.HolyID.Feisis)
		{
			scriptFreisis.selected = false;
			scriptFreisis.StartCoroutine( "ColorChangeGray" );
			scriptFreisis.CharacterScale();

			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].from = new Vector3(-510.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Feisis]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].to = new Vector3(-510.0f, -220.0f, 500.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Feisis]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].ResetToBeginning();

			// BtnPasive is started once per figure that is not excluded, so four runs overlap.
			// They do the same work, so the buttons stay locked for about 0.5 s from the last
			// start.
			StartCoroutine( "BtnPasive" );


			EffectLight[(int)Table.Enumerations.HolyID.Feisis].from = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].to = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Feisis].ResetToBeginning();



			scriptEffectText.EffectTextUp0();
		}

		if(exceptID != Table.Enumerations.HolyID.Odius)
		{
			scriptOdius.selected = false;
			scriptOdius.StartCoroutine( "ColorChangeGray" );
			scriptOdius.CharacterScale();

			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].from = new Vector3(-257.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Odius]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].to = new Vector3(-257.0f, -200.0f, 300.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Odius]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].ResetToBeginning();
			StartCoroutine( "BtnPasive" );

			EffectLight[(int)Table.Enumerations.HolyID.Odius].from = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Odius].to = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Odius].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Odius].ResetToBeginning();

			scriptEffectText.EffectTextUp1();
		}

		if(exceptID != Table.Enumerations.HolyID.Tirsha)
		{
			scriptTirsha.selected = false;
			scriptTirsha.StartCoroutine( "ColorChangeGray" );
			scriptTirsha.CharacterScale();

			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].from = new Vector3(0.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Tirsha]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].to = new Vector3(0.0f, -180.0f, 100.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Tirsha]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].ResetToBeginning();
			StartCoroutine( "BtnPasive" );

			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].from = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].to = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Tirsha].ResetToBeginning();

			scriptEffectText.EffectTextUp2();
		}

		if(exceptID != Table.Enumerations.HolyID.Setinel)
		{
			scriptSetinel.selected = false;
			scriptSetinel.StartCoroutine( "ColorChangeGray" );
			scriptSetinel.CharacterScale();

			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].from = new Vector3(257.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Setinel]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].to = new Vector3(257.0f, -200.0f, 300.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Setinel]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].ResetToBeginning();
			StartCoroutine( "BtnPasive" );

			EffectLight[(int)Table.Enumerations.HolyID.Setinel].from = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].to = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Setinel].ResetToBeginning();

			scriptEffectText.EffectTextUp3();
		}

		if(exceptID != Table.Enumerations.HolyID.Toninure)
		{
			scriptToninure.selected = false;
			scriptToninure.StartCoroutine( "ColorChangeGray" );
			scriptToninure.CharacterScale();

			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].from = new Vector3(510.0f, -150.0f, 0.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Toninure]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].to = new Vector3(510.0f, -220.0f, 500.0f + adjustOffsetX[(int)Table.Enumerations.HolyID.Toninure]);
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].enabled = true;
			twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].ResetToBeginning();
			StartCoroutine( "BtnPasive" );

			EffectLight[(int)Table.Enumerations.HolyID.Toninure].from = new Vector3(1.5f, 1.5f, 1.5f);
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].to = new Vector3(0.0f, 0.0f, 0.0f);
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].enabled = true;
			EffectLight[(int)Table.Enumerations.HolyID.Toninure].ResetToBeginning();

			scriptEffectText.EffectTextUp4();
		}
	}

	/// <summary>
	/// Locks selection by hiding all buttons, waiting 0.5 s, then showing them again except the one
	/// for elementalNum. That value is read after the wait, so it reflects the latest choice.
	/// </summary>
	IEnumerator BtnPasive()
	{
		for(int i = 0; i < selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(false);
		}
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < selectBtn.Length; i++)
		{
			selectBtn[i].SetActive(true);
		}

		// Only one of these checks can match. A value outside 0 to 4 leaves every button visible.
		if(elementalNum == (int)Table.Enumerations.HolyID.Feisis)
		{
			selectBtn[(int)Table.Enumerations.HolyID.Feisis].SetActive(false);
		}
		if(elementalNum == (int)Table.Enumerations.HolyID.Odius)
		{
			selectBtn[(int)Table.Enumerations.HolyID.Odius].SetActive(false);
		}
		if(elementalNum == (int)Table.Enumerations.HolyID.Tirsha)
		{
			selectBtn[(int)Table.Enumerations.HolyID.Tirsha].SetActive(false);
		}
		if(elementalNum == (int)Table.Enumerations.HolyID.Setinel)
		{
			selectBtn[(int)Table.Enumerations.HolyID.Setinel].SetActive(false);
		}
		if(elementalNum == (int)Table.Enumerations.HolyID.Toninure)
		{
			selectBtn[(int)Table.Enumerations.HolyID.Toninure].SetActive(false);
		}
	}

	/// <summary>
	/// Entrance sequence started by Sq1Start. Every figure is first prepared by HolyStartSetting,
	/// then the spawn points tween in three waves 0.1 s apart: the centre first, then the inner
	/// pair, then the outer pair.
	/// </summary>
	IEnumerator SpawanElemental()
	{
		scriptFreisis.HolyStartSetting();
		scriptOdius.HolyStartSetting();
		scriptTirsha.HolyStartSetting();
		scriptSetinel.HolyStartSetting();
		scriptToninure.HolyStartSetting();

		// Tirsha rises from y -800 to its back position (0, -180, 100).
		twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].from = new Vector3(0.0f, -800.0f, 100.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].to = new Vector3(0.0f, -180.0f, 100.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].enabled = true;
		twSpwanPoint[(int)Table.Enumerations.HolyID.Tirsha].ResetToBeginning();
		yield return new WaitForSeconds(0.1f);

		// Odius and Setinel enter from x -800 and 800 to -257 and 257, at y -215 and z 300.
		twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].from = new Vector3(-800.0f, -215.0f, 300.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].to = new Vector3(-257.0f, -215.0f, 300.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].enabled = true;
		twSpwanPoint[(int)Table.Enumerations.HolyID.Odius].ResetToBeginning();


		twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].from = new Vector3(800.0f, -215.0f, 300.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].to = new Vector3(257.0f, -215.0f, 300.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].enabled = true;
		twSpwanPoint[(int)Table.Enumerations.HolyID.Setinel].ResetToBeginning();
		yield return new WaitForSeconds(0.1f);

		// The outer pair starts after the second 0.1 s wait. No wait follows, so the coroutine
		// ends while these tweens are still running.
		twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].from = new Vector3(-800.0f, -220.0f, 500.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].to = new Vector3(-510.0f, -220.0f, 500.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].enabled = true;
		twSpwanPoint[(int)Table.Enumerations.HolyID.Feisis].ResetToBeginning();

		twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].from = new Vector3(800.0f, -220.0f, 500.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].to = new Vector3(510.0f, -220.0f, 500.0f);
		twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].enabled = true;
		twSpwanPoint[(int)Table.Enumerations.HolyID.Toninure].ResetToBeginning();
	}

	/// <summary>
	/// Adds one EffectElementalSpawn instance under the scene object, tagpoint0 to tagpoint4, whose
	/// digit matches elementalNum. GameObject.Find looks that object up by name on every call.
	/// </summary>
	void EffectElementalSpawnActive()
	{
		if(elementalNum == (int)Table.Enumerations.HolyID.Feisis)
		{
			GameObject tagPoint0 = GameObject.Find("tagpoint0");
			NGUITools.AddChild(tagPoint0, EffectElementalSpawn);
		}
		
		if (elementalNum == (int)Table.Enumerations.HolyID.Odius)
		{
			GameObject tagPoint1 = GameObject.Find("tagpoint1");
			NGUITools.AddChild(tagPoint1, EffectElementalSpawn);
		}
		
		if (elementalNum == (int)Table.Enumerations.HolyID.Tirsha)
		{
			GameObject tagPoint2 = GameObject.Find("tagpoint2");
			NGUITools.AddChild(tagPoint2, EffectElementalSpawn);
		}
		
		if (elementalNum == (int)Table.Enumerations.HolyID.Setinel)
		{
			GameObject tagPoint3 = GameObject.Find("tagpoint3");
			NGUITools.AddChild(tagPoint3, EffectElementalSpawn);
		}
		
		if (elementalNum == (int)Table.Enumerations.HolyID.Toninure)
		{
			GameObject tagPoint4 = GameObject.Find("tagpoint4");
			NGUITools.AddChild(tagPoint4, EffectElementalSpawn);
		}
	}

	/// <summary>
	/// Public entry that starts the Sq0-to-Sq1 transition. Restore must already have cached the
	/// elemental scripts, since SpawanElemental uses them.
	/// </summary>
	public void OnStartSequence1()
	{
		StartCoroutine( Sq1Start() );
	}


	public void OnClickConfirm()
	{

	}
	
}
