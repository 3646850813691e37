/*
 * Plays the banner shown when a dungeon is entered or cleared. DungeonEnter stores the timings and
 * label text, pauses bottom notices and starts LevelUpCheck. LevelUpCheck either opens a level-up
 * or trophy level-up dialog, which later calls LevelUpOk by name, or starts enterCoroutine
 * directly. enterCoroutine suspends the encounter menu, slides the letterbox bars and the three
 * text rows in and back out, and restores the menu. It then hides this object, moves the parent's
 * exploration state on and lifts the notice pause. Setting must supply the parent before any of
 * this runs.
 */
using UnityEngine;
using System.Collections;
using Table;
using SSL;
using System;

public class ctrlDungeon_Enter : sslControlUnit {

	//------------------------------------------------------------------------------
	// Parent
	//------------------------------------------------------------------------------
	private layoutDungeon parent;

	//------------------------------------------------------------------------------
	// Input Resource
	//------------------------------------------------------------------------------
	public GameObject prefEffectText;
	public GameObject prefEffectCenter;

	//------------------------------------------------------------------------------
	// Local Resource
	//------------------------------------------------------------------------------
	private UILabel nameSprite;

	/// <summary>
	/// Cached from Name, Line and Desc in Awake; the same three tweens drive both the slide-in and
	/// the slide-out.
	/// </summary>
	private TweenPosition namePos;
	private TweenPosition LinePos;
	private TweenPosition DescPos;

	//------------------------------------------------------------------------------
	// Time
	//------------------------------------------------------------------------------
	private float TimeCut = 0.2f;
	/// <summary>
	/// These defaults match DungeonEnter's optional parameters and are overwritten on every
	/// DungeonEnter call.
	/// </summary>
	private float TimeText = 0.3f;
	private float TimeWait = 1.3f;

	//------------------------------------------------------------------------------
	// 인스턴스 체크
	//------------------------------------------------------------------------------
	GameObject InstCenter;
	/// <summary>
	/// Hold the most recently spawned effects so that Release can destroy them.
	/// </summary>
	GameObject InstText;

	//------------------------------------------------------------------------------
	// Scene Param
	//------------------------------------------------------------------------------
	public GameObject rootEffect;
	public GameObject Name;
	public GameObject Line;
	public GameObject Desc;

	/// <summary>
	/// The upper (H) and lower (L) bars, which move in opposite directions along y.
	/// </summary>
	public TweenPosition twLetterBoxH;
	public TweenPosition twLetterBoxL;


//------------------------------------------------------------------------------
// Control Virtual Function
//------------------------------------------------------------------------------

	public override IEnumerator Restore(Action SetFunction = null) {
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release() {

		// The spawned effects are destroyed at once, before the base release runs.
		if(null != InstText) {
			DestroyImmediate(InstText, true);
		}
		if(null != InstCenter) {
			DestroyImmediate(InstCenter, true);
		}
		prefEffectText = null;
		prefEffectCenter = null;
		yield return StartCoroutine(base.Release());
	}

	//------------------------------------------------------------------------------
	// Local Function
	//------------------------------------------------------------------------------
	protected override void Awake() {
		base.Awake();

		// Components are cached only when all six scene references are assigned; if any is
		// missing, the tween fields stay null.
		if(null != Name && null != Line && null != Desc && null != twLetterBoxH && null != twLetterBoxL && null != rootEffect) {
			this.nameSprite = Name.gameObject.GetComponent<UILabel>();
			this.namePos = Name.gameObject.GetComponent<TweenPosition>();
			this.LinePos = Line.gameObject.GetComponent<TweenPosition>();
			this.DescPos = Desc.gameObject.GetComponent<TweenPosition>();

			// Tweens start disabled so nothing moves on load; enterCoroutine enables each one
			// before it sets it up.
			namePos.enabled = false;
			LinePos.enabled = false;
			DescPos.enabled = false;
			twLetterBoxH.enabled = false;
			twLetterBoxL.enabled = false;
		}
	}

	/// <summary>
	/// Must run before DungeonEnter, because enterCoroutine uses parent for the menu calls and the
	/// state checks.
	/// </summary>
	public void Setting(layoutDungeon _parent) {
		this.parent = _parent;
	}

	IEnumerator enterCoroutine() {
		
		// The encounter menu is put away completely before the banner object becomes visible.
		yield return StartCoroutine(parent.scriptEncounter.MenuSpend());

		gameObject.SetActive(true);
		// The sound depends on the state: IntroStart plays 307, ClearStart plays 210, and any
		// other state plays no sound.
		if(parent.GetState() == layoutDungeon.ExplorationState.IntroStart) {
			sslProcess.I.Sound.Play_Sound(307);
		} else if(parent.GetState() == layoutDungeon.ExplorationState.ClearStart) {
			sslProcess.I.Sound.Play_Sound(210);
		}

		//1. EffectText 추가
		this.InstText = NGUITools.AddChild(this.rootEffect, this.prefEffectText);
		// When the spawned effect carries a ctrlRenderQueuePack, the name label is handed to it.
		if(null != InstText) {
			ctrlRenderQueuePack pack = InstText.GetComponent<ctrlRenderQueuePack>();
			if(null != pack){
				pack.SetWidget(this.nameSprite);
			}
		}


		//2. LetterBox 연출
		twLetterBoxH.enabled = true;
		twLetterBoxL.enabled = true;
		// The bars start off-screen at y ±470 and close in to ±253 over TimeCut; ResetToBeginning
		// restarts each tween from its from value.
		twLetterBoxH.from = new Vector3(0,470 , 0);
		twLetterBoxL.from = new Vector3(0,-470, 0);
		twLetterBoxH.to = new Vector3(0,253 , 0);
		twLetterBoxL.to = new Vector3(0,-253 , 0);
		twLetterBoxH.ResetToBeginning();
		twLetterBoxL.ResetToBeginning();
		twLetterBoxH.duration = this.TimeCut;
		twLetterBoxL.duration = this.TimeCut;

		// The text waits until the bars have arrived; with the defaults that is 0.2 s.
		yield return new WaitForSeconds(this.TimeCut);


		//3. Text연출
		namePos.enabled = true;
		LinePos.enabled = true;
		DescPos.enabled = true;
		// The name enters from the right (x 1280), while the line and the description enter from
		// the left (x -1280); each keeps its own y of 42, 0 or -30.
		namePos.from = new Vector3(1280,42 ,0);
		LinePos.from = new Vector3(-1280, 0, 0);
		DescPos.from = new Vector3(-1280, -30, 0);
		namePos.to = new Vector3(0,42,0);
		LinePos.to = new Vector3(0, 0, 0);
		DescPos.to = new Vector3(0, -30, 0);

		namePos.duration = this.TimeText;
		LinePos.duration = this.TimeText;
		DescPos.duration = this.TimeText;
		namePos.ResetToBeginning();
		LinePos.ResetToBeginning();
		DescPos.ResetToBeginning();

		//4. Center Image 추가
		this.InstCenter = NGUITools.AddChild(this.rootEffect, this.prefEffectCenter);
		if(null != InstCenter) {
			ctrlRenderQueuePack pack = InstCenter.GetComponent<ctrlRenderQueuePack>();
			if(null != pack){
				pack.SetWidget(this.nameSprite);
			}
		}

		// 연출 소화를 기다린다
		yield return new WaitForSeconds(TimeWait);

		//5. 연출 시작 (사라진다)
		namePos.enabled = true;
		// On the way out the name leaves to the left and the line and description leave to the
		// right, each 0.03 s after the one before. Their durations are still TimeText from step 3.
		namePos.from = new Vector3(0,42 ,0);
		namePos.to = new Vector3(-1280,42,0);
		namePos.ResetToBeginning();

		yield return new WaitForSeconds(0.03f);

		LinePos.enabled = true;
		LinePos.from = new Vector3(0, 0, 0);
		LinePos.to = new Vector3(1280, 0, 0);
		LinePos.ResetToBeginning();

		yield return new WaitForSeconds(0.03f);

		DescPos.enabled = true;
		DescPos.from = new Vector3(0, -30, 0);
		DescPos.to = new Vector3(1280, -30, 0);
		DescPos.ResetToBeginning();

		// This waits TimeText after the last row starts, so every row has left before the bars
		// retract.
		yield return new WaitForSeconds(TimeText);

		twLetterBoxH.enabled = true;
		twLetterBoxL.enabled = true;
		// This reverses step 2; the duration is still TimeCut from step 2, so it does not need to
		// be set again.
		twLetterBoxH.from = new Vector3(0, 253 , 0);
		twLetterBoxL.from = new Vector3(0, -253, 0);
		twLetterBoxH.to = new Vector3(0, 470 , 0);
		twLetterBoxL.to = new Vector3(0, -470 , 0);
		twLetterBoxH.ResetToBeginning();
		twLetterBoxL.ResetToBeginning();

		yield return new WaitForSeconds(TimeCut);

		// The menu is restored first, then the object is hidden; the state change and the unpause
		// below run in the same frame, with no yield in between.
		yield return StartCoroutine(parent.scriptEncounter.MenuReturn());
		gameObject.SetActive(false);
		if(parent != null) {
			// ClearStart becomes ClearEnd, the listed intro and exploration states become
			// IntroEnd, and any other state is left as it is.
			switch(parent.GetState()) {
				case layoutDungeon.ExplorationState.IntroStart:
				case layoutDungeon.ExplorationState.IntroEnd:
				case layoutDungeon.ExplorationState.None:
				case layoutDungeon.ExplorationState.Idle:
				case layoutDungeon.ExplorationState.Dice:
				case layoutDungeon.ExplorationState.Walk:
				case layoutDungeon.ExplorationState.Encounter:
					parent.SetExplorationState(layoutDungeon.ExplorationState.IntroEnd);
				break;

				case layoutDungeon.ExplorationState.ClearStart:
				parent.SetExplorationState(layoutDungeon.ExplorationState.ClearEnd);
				break;
			}
		}

		// Lifts the notice pause that DungeonEnter or LevelUpOk set.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);

		yield return null;
	}

	//------------------------------------------------------------------------------
	// Input Function 
	//------------------------------------------------------------------------------
	public void DungeonEnter(string name, string engName, float InCut = 0.2f, float InText = 0.3f, float InWait = 1.3f) {

		this.TimeCut = InCut;
		this.TimeText = InText;
		this.TimeWait = InWait;

		Name.GetComponent<UILabel>().text = name;
		Desc.GetComponent<UILabel>().text = engName;

		// The pause is applied before the level check, so it covers any level-up popup as well as
		// the banner.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
		
		// The banner itself starts only once LevelUpCheck has ruled out a popup, or when the popup
		// calls LevelUpOk.
		this.StartCoroutine(this.LevelUpCheck());
	}
	
	/**
	 * @brief		레벨업 체크
	 * 				레벨이 증가했다면 레벨업 창을 띄운다. (이미 레벨업 창을 보여주는 상황이라면, 넘어간다.)
	 */
	IEnumerator LevelUpCheck ()
	{
		// Compares the level stored before battle with the current level. For example, 10 before
		// and 11 now opens the level-up dialog, and the banner waits for that dialog's callback.
		if(sslProcess.I.dataLocal.LvBeforeBattle < (int)Dorvaria.Japan.DB_Character.O.Level.Value) 
		{
			sslProcess.I.Sound.Play_Sound(301);
			// The last opened ID is read right after Show to find that dialog's instance.
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.LevelUp, null, true));
			Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
			unitDLevelUp levelUp = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDLevelUp;
			if(levelUp != null) 
			{ 
				// The callback is passed by method name, so LevelUpOk must keep this exact name.
				levelUp.SetLevelUpPopup(this.gameObject, "LevelUpOk");
			}
			Dorvaria.Japan.AchievementManager.I.CheckNotice();
		} 
		else if(SSLUtil.GetTrainingTropyID() != 0 && sslProcess.I.dataLocal.BeforeTrophyLv != int.MinValue && sslProcess.I.dataLocal.BeforeTrophyLv < Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[SSLUtil.GetTrainingTropyID()].Lv)
		{
			// This branch runs only when there is no character level-up, a training trophy ID is
			// nonzero, a trophy level was recorded before (not int.MinValue), and that level is
			// lower than the trophy's current level.
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.TrophyLevelUp, null, true));
			Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
			unitDTrophyLevelUp levelUp = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDTrophyLevelUp;
			if(levelUp != null)
			{
				levelUp.SetTrophyLevelUp(this.gameObject, "LevelUpOk");
			}
		}
		else 
		{
			// With no popup to show, the banner starts straight away.
			this.StartCoroutine(this.enterCoroutine());
		}
	}

	private void LevelUpOk(GameObject sender)
	{
		// Called by the level-up dialog; it sets the notice pause again and then runs the banner.
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
		this.StartCoroutine(this.enterCoroutine());
	}
}
