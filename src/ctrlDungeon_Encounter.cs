/*
 * Plays a dungeon encounter cutscene. Enter pauses the bottom buttons, activates this object and
 * runs encounterCoroutine. That coroutine slides the menus out (MenuSpend), then plays Meeting
 * (red panels close, ribbons unfold, dust effect, text), while Metting_MonsterSpawn animates the
 * monster alongside it, and finally sets the parent's exploration state to EncounterEnd. Leave
 * resumes the bottom buttons and starts MenuReturn to slide the menus back. Setting must run first
 * because parent is read without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ctrlDungeon_Encounter : sslControlUnit
{
	/// <summary>
	/// Used both as the menu tween duration and as the wait after it, in MenuSpend and MenuReturn,
	/// so the coroutine resumes once the slide ends.
	/// </summary>
	public float moveDelayTime = 0.5f;

	/// <summary>
	/// Assigned only by Setting; encounterCoroutine, MenuSpend, Meeting and MenuReturn all
	/// dereference it.
	/// </summary>
	layoutDungeon parent;
	public	UISprite		sprAlarm;			// 문구에서 알람 : 커졌다, 작아지는 에니.
	public GameObject		prefEffectMonSpawn;	// 몬스터 강림시 먼지효과

	// 등장씬 - instantiate 하는 데이터 오브젝트들 모음
	public GameObject		rootEffect;			// 강림 에니에서 instantiate 되는 오브젝트들이 붙을 부모명.
	public GameObject		ribbonEffect;		// 강림 메인 에니에서 instantiate 되는 오브젝트들이 붙을 부모명.

	public GameObject		encounterText;	// 등장씬 Text
	public GameObject		encounterMonster;	// 등장씬 Texture

	/// <summary>
	/// Awake requires exactly 2 entries: index 0 is the lower panel (negative y), index 1 the
	/// upper.
	/// </summary>
	public TweenPosition[]	twUpDownPan;
	/// <summary>
	/// Awake requires exactly 6 entries, paired by index with ribbonScale in Meeting.
	/// </summary>
	public TweenScale[]		twRibbon;
	/// <summary>
	/// Handed to the dust effect's ctrlRenderQueuePack in Meeting.
	/// </summary>
	public UISprite			widget;

	/// <summary>
	/// Dust effect created under rootEffect in Meeting; Release destroys it.
	/// </summary>
	GameObject InstEffect;


	public override System.Collections.IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}

	public override System.Collections.IEnumerator Release()
	{
		// DestroyImmediate with true also allows destroying assets, not only scene objects.
		if( null != InstEffect )
			DestroyImmediate( InstEffect, true );

		prefEffectMonSpawn = null;

		yield return StartCoroutine( base.Release() );
	}

	protected override void Awake()
	{
		base.Awake();

		// 게임 내 필수 오브젝트가 설정되지 않았다면 있을 수 있는 버그 방지.
		if( null == prefEffectMonSpawn || null == rootEffect || null == sprAlarm || 2 != twUpDownPan.Length || 6 != twRibbon.Length || null == ribbonEffect || null == encounterText || null == encounterMonster  )
		{
			return ;
		}


		// Hidden until Meeting and Metting_MonsterSpawn turn the text and monster on. If any
		// reference checked above is missing, Awake returns before this point and they keep their
		// scene state.
		encounterMonster.SetActive(false);
		encounterText.SetActive(false);
		ribbonEffect.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Clears mainTexture on every material of each renderer in the render queue pack, skipping
		// null entries and renderers, so no texture stays referenced after destruction.
		ctrlRenderQueuePack packRQ = this.gameObject.GetComponent<ctrlRenderQueuePack>();
		if( null != packRQ && null != packRQ.RenderQueue )
		{
			foreach( var value in packRQ.RenderQueue )
			{
				if( null == value || null == value.gameObject )
					continue ;

				Renderer rdI = value.GetComponent<Renderer>();
				if( null == rdI || rdI.materials == null )
					continue ;

				foreach( var matI in rdI.materials )
				{
					matI.mainTexture = null;
				}
			}
		}
		
		if( null != encounterMonster )
		{
			// The monster material was replaced in SetMonster, so its texture and the material
			// reference are dropped here as well.
			Renderer renderer = encounterMonster.GetComponent<Renderer>();
			if( null != renderer )
			{
				renderer.material.mainTexture = null;
				renderer.material = null;
			}
		}
	}

	public void Setting(layoutDungeon _parent)
	{
		parent = _parent;
	}

	public void SetMonster(Material material )
	{
		// Does nothing if either encounterMonster or material is null, or if there is no Renderer.
		if( null != encounterMonster && null != material )
		{
			Renderer renderer = encounterMonster.GetComponent<Renderer>();
			if( null != renderer )
			{
				renderer.material = material;
				renderer.material.SetTexture("_MainTex", material.mainTexture );
			}
		}
	}

	/// <summary>
	/// 적 등장씬 
	/// </summary>
	public void Enter()
	{
		// Bottom 버튼 비활성화.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( true );

		// Activation has to come before StartCoroutine, because Unity cannot start a coroutine on
		// an inactive GameObject.
		this.gameObject.SetActive(true);
		StartCoroutine(encounterCoroutine());
	}

	public void Leave()
	{
		// Bottom 버튼 활성화.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( false );

		StartCoroutine( MenuReturn() );
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Order matters: the menus are gone before the panels close, and EncounterEnd is set only
	/// after Meeting returns. With the default 0.5 s delay that is about 0.5 + 0.6 + 0.8 + 2.0 +
	/// 0.5 = 4.4 s, plus a few frames.
	/// </summary>
	IEnumerator encounterCoroutine()
	{
		// 1. 메뉴 사라지는 에니메이션
		yield return StartCoroutine(MenuSpend());

		// 2. 적 등장씬 에니메이션 분석.
		yield return StartCoroutine(Meeting());

		// 3. 탐험 상태를 조우 종료로 변경.
		parent.SetExplorationState(layoutDungeon.ExplorationState.EncounterEnd);
	}

	/// <summary>
	/// 메뉴 감추는 에니메이트 분석.
	/// </summary>
	public IEnumerator MenuSpend()
	{
		// With no coin dialog the whole slide, the alarm fade and the wait are skipped, so Meeting
		// starts at once.
		if( null == parent.dialogCoin )
			yield break;

		TweenPosition posInfo = parent.dialogCoin.GetComponent<TweenPosition>();		// 캐릭터 정보
		TweenPosition posDice = parent.scriptDice.diceRoot.gameObject.GetComponent<TweenPosition>();		// 주사위
		TweenPosition posAutoLayer = parent.scriptDice.layerAuto.gameObject.GetComponent<TweenPosition>();	// 오토레이어
		if( null != posInfo && null != posDice )
		{
			// All three tweens share moveDelayTime and zero delay so they move together.
			// ResetToBeginning restarts each from its from value; for example, the coin dialog
			// goes from y 0 to 200 in 0.5 s.
			posAutoLayer.enabled = posDice.enabled = posInfo.enabled = true;
			
			posInfo.duration = posDice.duration = posAutoLayer.duration = moveDelayTime;
			posInfo.delay = posDice.delay = posAutoLayer.delay = 0.0f;

			posInfo.from = new Vector3( 0.0f, 0.0f, 0.0f );
			posDice.from = new Vector3( -10.0f, 0.0f, 0.0f );
			posAutoLayer.from = new Vector3( -356.3f, -267.1f, 0.0f );

			posInfo.to = new Vector3( 0.0f, 200.0f, 0.0f );
			posDice.to = new Vector3( 280.0f, 0.0f, 0.0f );
			posAutoLayer.to = new Vector3( 300.0f, -267.1f, 0.0f );

			posInfo.ResetToBeginning();
			posDice.ResetToBeginning();
			posAutoLayer.ResetToBeginning();
		}

		// The main menu, level and Ki panels slide themselves out over the same moveDelayTime.
		parent.dialogMainMenu.OnSlide_Out( moveDelayTime );
		parent.scriptPSLevel.OnSlide_Out( moveDelayTime );
		parent.scriptPSKi.OnSlide_Out( moveDelayTime );

		// The alarm blinks only while the menus slide. After the wait its tween is stopped and the
		// sprite's alpha is forced to 0 so it stays hidden.
		TweenAlpha alpha = sprAlarm.gameObject.GetComponentInChildren<TweenAlpha>();
		if( null != alpha )
		{
			alpha.enabled = true;
		}

		// 메뉴가 사라지는 에니메이션이 끝나면 코루틴(양쪽 벽에서 메뉴를 밀어주는 효과)를 다음으로 넘김.
		yield return new WaitForSeconds( moveDelayTime );

		if( null != alpha )
		{
			alpha.enabled = false;

			UISprite sprite = alpha.gameObject.GetComponent<UISprite>();
			if( null != sprite )
			{
				sprite.alpha = 0.0f;
			}
		}

		// Adds one frame before encounterCoroutine moves on to Meeting.
		yield return null;
	}

	/// <summary>
	/// 적 등장 연출 (상하 판넬, 리본, 먼지효과, 문구).
	/// </summary>
	IEnumerator Meeting()
	{
		parent.scriptEnter.gameObject.SetActive(true);

		sslProcess.I.Sound.Play_Sound( 307, null, null );
		sslProcess.I.Sound.Play_Sound( 308, null, null );

		// 몬스터 강림은 따로 진행.
		StartCoroutine( Metting_MonsterSpawn() );

		// 상하 판넬 색상.
		Color panColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
		// Both panels are tinted opaque red through their material's _Color.
		for( int i = 0; i < 2; ++i )
		{
			Renderer panRenderer = twUpDownPan[i].GetComponent<Renderer>();
			if( null != panRenderer )
			{
				panRenderer.material.SetColor("_Color", panColor );
			}
		}

		// 상하 판넬 닫힘.
		if( null != twUpDownPan[0] )
		{
			// The lower panel rises from y -546 to -183 and the upper one falls from 546 to 183,
			// closing toward the centre. The same values run in reverse further down to open them
			// again.
			twUpDownPan[0].from = new Vector3( 0.0f, -546.0f, 0.0f );
			twUpDownPan[0].to = new Vector3( 0.0f, -183.0f, 0.0f );
			twUpDownPan[0].enabled = true;
			twUpDownPan[0].ResetToBeginning();
		}
		if( null != twUpDownPan[1] )
		{
			twUpDownPan[1].from = new Vector3( 0.0f, 546.0f, 0.0f );
			twUpDownPan[1].to = new Vector3( 0.0f, 183.0f, 0.0f );
			twUpDownPan[1].enabled = true;
			twUpDownPan[1].ResetToBeginning();
		}

		// 리본 펼침.
		float[] ribbonScale = { 1.3f, 1.0f, 0.7f, 0.97f, 0.6f, 0.7f };
		// Each ribbon grows in y from 0 to its own scale while x and z stay at that scale. The 0.1
		// s wait after each of the six makes the unfold take 0.6 s.
		for( int i = 0; i < ribbonScale.Length; ++i )
		{
			float scale = ribbonScale[i];
			if( null != twRibbon[i] )
			{
				twRibbon[i].from = new Vector3( scale, 0.0f, scale );
				twRibbon[i].to = new Vector3( scale, scale, scale );
				twRibbon[i].enabled = true;
				twRibbon[i].ResetToBeginning();
			}

			yield return new WaitForSeconds(0.1f);
		}

		// 먼지효과
		InstEffect = NGUITools.AddChild( rootEffect, prefEffectMonSpawn );
		if( null != InstEffect )
		{
			ctrlRenderQueuePack packRQ = InstEffect.GetComponent<ctrlRenderQueuePack>();
			if( null != packRQ )
			{
				packRQ.SetWidget( widget );
			}
		}

		// The monster coroutine started at the beginning of Meeting brings the monster in at 1.0
		// s, during this 0.8 s pause.
		yield return new WaitForSeconds(0.8f);

		// 등장 문구.
		encounterText.SetActive(true);

		TweenScale twEncounterText = encounterText.GetComponent<TweenScale>();
		if( null != twEncounterText )
		{
			// The text drops from 5x to normal size in 0.2 s while rotating from 50 degrees back
			// to 0, giving a slam-in.
			twEncounterText.from = new Vector3( 5.0f, 5.0f, 5.0f );
			twEncounterText.to = new Vector3( 1.0f, 1.0f, 1.0f );
			twEncounterText.duration = 0.2f;
			twEncounterText.enabled = true;
			twEncounterText.ResetToBeginning();
		}

		TweenRotation twEncounterTextR = encounterText.GetComponent<TweenRotation>();
		if( null != twEncounterTextR )
		{
			twEncounterTextR.from = new Vector3( 0.0f, 0.0f, 50.0f );
			twEncounterTextR.to = new Vector3( 0.0f, 0.0f, 0.0f );
			twEncounterTextR.enabled = true;
			twEncounterTextR.ResetToBeginning();
		}

		ribbonEffect.SetActive(false);

		// Holds the finished scene on screen for 2 seconds.
		yield return new WaitForSeconds(2.0f);

		// 리본 접힘.
		for( int i = 0; i < ribbonScale.Length; ++i )
		{
			float scale = ribbonScale[i];
			if( null != twRibbon[i] )
			{
				twRibbon[i].from = new Vector3( scale, scale, scale );
				twRibbon[i].to = new Vector3( scale, 0.0f, scale );
				twRibbon[i].enabled = true;
				twRibbon[i].ResetToBeginning();
			}

			// The last ribbon skips the wait, so folding takes 0.5 s and the text and panels close
			// right after it.
			if( i < ribbonScale.Length - 1 )
				yield return new WaitForSeconds(0.1f);
		}

		if( null != twEncounterText )
		{
			twEncounterText.from = new Vector3( 1.0f, 1.0f, 1.0f );
			// Only y goes to 0, so the text squashes flat over 0.1 s.
			twEncounterText.to = new Vector3( 1.0f, 0.0f, 1.0f );
			twEncounterText.duration = 0.1f;
			twEncounterText.enabled = true;
			twEncounterText.ResetToBeginning();
		}

		// 상하 판넬 열림.
		if( null != twUpDownPan[0] )
		{
			twUpDownPan[0].from = new Vector3( 0.0f, -183.0f, 0.0f );
			twUpDownPan[0].to = new Vector3( 0.0f, -546.0f, 0.0f );
			twUpDownPan[0].enabled = true;
			twUpDownPan[0].ResetToBeginning();
		}
		if( null != twUpDownPan[1] )
		{
			twUpDownPan[1].from = new Vector3( 0.0f, 183.0f, 0.0f );
			twUpDownPan[1].to = new Vector3( 0.0f, 546.0f, 0.0f );
			twUpDownPan[1].enabled = true;
			twUpDownPan[1].ResetToBeginning();
		}

		// Switches to the BattleEncounter layout as soon as the panels start opening, without
		// waiting for their tweens.
		sslProcess.I.Layer.Change( SSL.eLayOutInst.BattleEncounter, false );
		yield return null;
	}

	/// <summary>
	/// 몬스터 강림 에니메이션 분석.
	/// </summary>
	IEnumerator Metting_MonsterSpawn()
	{
		// Runs in parallel with Meeting. Its waits add up to 1 + 0.2 + 0.1 + 2 + 0.2 + 0.5 = 4.0
		// s, against Meeting's 3.9 s.
		yield return new WaitForSeconds(1.0f);

		encounterMonster.SetActive(true);

		// 파일로 추출 불가.
		Shader TransShader = Shader.Find("Custom/MatineeAlphaTint");
		// For the first 0.2 s the tint shader draws the monster with a black colour at 0.7 alpha
		// while it grows from 0.5x to 1x and rotates from 40 degrees to 0. After that the plain
		// alpha shader shows its normal look.
		Renderer renderer = encounterMonster.GetComponent<Renderer>();
		if( null != renderer )
		{
			renderer.material.shader = TransShader;
			Color newColor = new Color( 0.0f, 0.0f, 0.0f, 0.7f );
			renderer.material.SetColor("_Color", newColor );
		}

		TweenScale twEcounterMon = encounterMonster.GetComponent<TweenScale>();
		if( null != twEcounterMon )
		{
			twEcounterMon.from = new Vector3( 0.5f, 0.5f, 0.5f );
			twEcounterMon.to = new Vector3( 1.0f, 1.0f, 1.0f );
			twEcounterMon.enabled = true;
			twEcounterMon.ResetToBeginning();
		}

		TweenRotation twEncounterMonR = encounterMonster.GetComponent<TweenRotation>();
		if( null != twEncounterMonR )
		{
			twEncounterMonR.from = new Vector3( 0.0f, 0.0f, 40.0f );
			twEncounterMonR.to = new Vector3( 0.0f, 0.0f, 0.0f );
			twEncounterMonR.enabled = true;
			twEncounterMonR.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.2f);

		// 파일로 추출 불가.
		TransShader = Shader.Find("Custom/MatineeAlpha");
		if( null != renderer )
		{
			renderer.material.shader = TransShader;
		}

		// A bounce: 1x to 1.1x and back, 0.1 s each way.
		if( null != twEcounterMon )
		{
			twEcounterMon.from = new Vector3( 1.0f, 1.0f, 1.0f );
			twEcounterMon.to = new Vector3( 1.1f, 1.1f, 1.1f );
			twEcounterMon.duration = 0.1f;
			twEcounterMon.enabled = true;
			twEcounterMon.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if( null != twEcounterMon )
		{
			twEcounterMon.from = new Vector3( 1.1f, 1.1f, 1.1f );
			twEcounterMon.to = new Vector3( 1.0f, 1.0f, 1.0f );
			twEcounterMon.duration = 0.1f;
			twEcounterMon.enabled = true;
			twEcounterMon.ResetToBeginning();
		}

		// The monster stays on screen for 2 seconds before its exit.
		yield return new WaitForSeconds(2.0f);
		// 강림 종료


		if( null != twEcounterMon )
		{
			twEcounterMon.from = new Vector3( 1.0f, 1.0f, 1.0f );
			twEcounterMon.to = new Vector3( 1.1f, 1.1f, 1.1f );
			twEcounterMon.duration = 0.2f;
			twEcounterMon.enabled = true;
			twEcounterMon.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.2f);

		// 파일로 추출 불가.
		TransShader = Shader.Find("Custom/MatineeAlphaTint");
		if( null != renderer )
		{
			renderer.material.shader = TransShader;
			Color newColor = new Color( 0.0f, 0.0f, 0.0f, 0.7f );
			renderer.material.SetColor("_Color", newColor );
		}

		if( null != twEcounterMon )
		{
			twEcounterMon.from = new Vector3( 1.1f, 1.1f, 1.1f );
			twEcounterMon.to = new Vector3( 0.0f, 0.0f, 0.0f );
			twEcounterMon.duration = 0.5f;
			twEcounterMon.enabled = true;
			twEcounterMon.ResetToBeginning();
		}
		if( null != twEncounterMonR )
		{
			twEncounterMonR.from = new Vector3( 0.0f, 0.0f, 0.0f );
			twEncounterMonR.to = new Vector3( 0.0f, 0.0f, -40.0f );
			twEncounterMonR.duration = 0.5f;
			twEncounterMonR.enabled = true;
			twEncounterMonR.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.5f);

		encounterMonster.SetActive(false);
	}

	/// <summary>
	/// 메뉴 복귀 에니메이트.
	/// </summary>
	public IEnumerator MenuReturn()
	{
		// Unlike MenuSpend, the coin dialog is looked up through the dialog agent instead of
		// parent.dialogCoin. The slide-in calls run first, then the tweens mirror MenuSpend's
		// values in reverse.
		TweenPosition posInfo = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.CoinCollection ).GetComponent<TweenPosition>();		// 캐릭터 정보
		TweenPosition posDice = parent.scriptDice.diceRoot.gameObject.GetComponent<TweenPosition>();		// 주사위
		TweenPosition posAutoLayer = parent.scriptDice.layerAuto.gameObject.GetComponent<TweenPosition>();	// 오토레이어

		parent.dialogMainMenu.OnSlide_In( moveDelayTime );
		parent.scriptPSLevel.OnSlide_In( moveDelayTime );
		parent.scriptPSKi.OnSlide_In( moveDelayTime );

		if( null != posInfo && null != posDice )
		{
			posAutoLayer.enabled = posDice.enabled = posInfo.enabled = true;
			posInfo.duration = posDice.duration = posAutoLayer.duration = moveDelayTime;
			posInfo.delay = posDice.delay = posAutoLayer.delay = 0.0f;

			posInfo.from = new Vector3( 0.0f, 200.0f, 0.0f );
			posDice.from = new Vector3( 280.0f, 0.0f, 0.0f );
			posAutoLayer.from = new Vector3( 350.0f, -267.1f, 0.0f );

			posInfo.to = new Vector3( 0.0f, 0.0f, 0.0f );
			posDice.to = new Vector3( -10.0f, 0.0f, 0.0f );
			posAutoLayer.to = new Vector3( -356.3f, -267.1f, 0.0f );

			posInfo.ResetToBeginning();
			posDice.ResetToBeginning();
			posAutoLayer.ResetToBeginning();
		}

		// Waits as long as the slide so a caller yielding on MenuReturn resumes only after the
		// menus are back.
		yield return new WaitForSeconds( moveDelayTime );
	}
}
