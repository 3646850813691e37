/*
 * Drives one side's battle status panel: elemental and friend portraits, level and name, HP and
 * momentum bars, buff icons, floating buff or damage-over-time notices, and split damage numbers.
 * Awake checks that the inspector references are wired and sets isValid, which ReadyStatus and
 * SetStatus test before doing anything. A ReadyStatus overload is meant to run first: it loads
 * portrait materials and the turn effect, prepares the critical-flash tweens, initialises the
 * number widgets and sets both bars at once. Later calls to SetHP/SetMomentum, the SetBuff, SetDot
 * and SetRecoveryHP coroutines and SetDamage set target bar values that Update eases toward, and
 * several of them rebuild the shared Affacts icon list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;


/// <summary>
/// Two data paths feed the same widgets and lists: one set of overloads takes sysBattlePlayer,
/// sysBattleFigure and BattleTurnContent, the other takes BattleActor.
/// </summary>
public class ctrlBattle_PlayerStatus : sslControlUnit
{
	public UISprite inputThumbnailFrame;
	public UITexture inputElemental;
	public UITexture inputFriend;
	public GameObject inputSkillPos;

	public UILabel inputLv;
	public UILabel inputName;
	public UILabel inputHP;
	public UILabel inputMomentum;

	public UILabel inputPoint;
	/// <summary>
	/// Critical-hit sprites; they are hidden at setup and shown only while a critical hit's numbers
	/// play.
	/// </summary>
	public UISprite[] sprCritical;

	/// <summary>
	/// Buff icon width and height; icons are laid out along x at i*(SkillSize+SkillOff), so with
	/// the defaults they sit at 0, 60, 120 and so on.
	/// </summary>
	public int SkillSize = 50;
	public int SkillOff = 10;

	/// <summary>
	/// Each bar works as a display and target pair: the Alpha bar takes the new ratio at once, and
	/// Update moves the plain bar toward it while the matching isRaising flag is set.
	/// </summary>
	public UIProgressBar progressHP;
	public UIProgressBar progressHPAlpha;
	public UIProgressBar progressMomentum;
	public UIProgressBar progressMomentumAlpha;

	public GameObject turnEffectRoot;
	/// <summary>
	/// Prefab loaded by ReadyStatus from turnEffectName; it stays null when the name is empty or
	/// turnEffectRoot is missing, and then TurnStart does nothing.
	/// </summary>
	protected GameObject turnEffect = null;

	public GameObject layerDamage;

	public ctrlNumberBattle totalNumber;
	/// <summary>
	/// totalNumber shows the whole damage; divideNumber must hold exactly five widgets to pass
	/// validation, and they are the slots the partial numbers are drawn into.
	/// </summary>
	public ctrlNumberBattle[] divideNumber;



	/// <summary>
	/// Set once in Awake; only ReadyStatus and SetStatus check it, while the other entry points use
	/// the references directly.
	/// </summary>
	private bool isValid = false;

	/// <summary>
	/// Set by the non-immediate SetHP/SetMomentum paths and cleared by Update once the display bar
	/// reaches its target.
	/// </summary>
	private bool isRaisingMomentum = false;
	private bool isRaisingHP = false;

	/// <summary>
	/// Buff icons currently shown under inputSkillPos; SetBuff, SetBuffIcon and SetDot destroy and
	/// rebuild the whole list on each call, and Release destroys it.
	/// </summary>
	public List<ctrlAffactIcon> Affacts = new List<ctrlAffactIcon>();
	/// <summary>
	/// Turn effect instances made by TurnStart and destroyed by TurnEnd or Release.
	/// </summary>
	public List<GameObject> InstTurn = new List<GameObject>();
	public string turnEffectName = string.Empty;

	// Local
	private List<int> damageDiv = new List<int>();
	/// <summary>
	/// Scratch lists reused by DamageMatinee: damageDiv holds each piece's percent of the total,
	/// and damagePos holds the divideNumber slots still available for pieces.
	/// </summary>
	private List<int> damagePos = new List<int>();


	// Methods
	public override IEnumerator Release()
	{
		// Drops the material and texture references from both portraits and destroys every spawned
		// icon and turn effect before the base release runs; clearing the lists afterwards stops
		// later calls from touching destroyed objects.
		inputElemental.material	= null;
		inputElemental.mainTexture	= null;
		inputFriend.material	= null;
		inputFriend.mainTexture	= null;

		foreach(ctrlAffactIcon ctrlSkill in Affacts)
		{
			GameObject.Destroy(ctrlSkill.gameObject);
		}
		Affacts.Clear();

		foreach(GameObject obj in InstTurn)
		{
			GameObject.Destroy(obj.gameObject);
		}
		InstTurn.Clear();

		yield return StartCoroutine( base.Release() );
	}

	protected override void Awake()
	{
		base.Awake();

		// isValid needs every widget reference, exactly five split-damage number widgets and at
		// least one critical sprite; a single missing piece leaves ReadyStatus and SetStatus
		// inert.
		if(inputThumbnailFrame != null
		&& inputElemental != null
		&& inputFriend != null
		&& inputSkillPos != null
		&& layerDamage != null
		&& inputName != null
		&& inputLv != null
		&& inputHP != null
		&& inputMomentum != null
		&& progressHP != null
		&& progressMomentum != null
		&& progressHPAlpha != null
		&& progressMomentumAlpha != null
		&& totalNumber != null
		&& divideNumber.Length == 5
		&& sprCritical.Length > 0
		&& inputPoint != null)
		{
			isValid = true;
		}
	}

	/// <summary>
	/// Returns the thumbnail frame, the same widget that TurnStart hands to a turn effect's
	/// render-queue pack.
	/// </summary>
	public UIWidget GetTopUI()
	{
		return inputThumbnailFrame;
	}

	/// <summary>
	/// Setup for the sysBattlePlayer path. Each bundle load is awaited before its asset is fetched,
	/// so the caller should run this coroutine to its end before the panel is used.
	/// </summary>
	public IEnumerator ReadyStatus( sysBattlePlayer user )
	{
		if( isValid == false ){
			yield break;
		}

		// Level and name are filled only when an elemental slot with InventoryData exists; the
		// name comes from DB_User.O rather than from user.
		if( user.partys.ContainsKey( DeckSlotNum.ElementalSlot ) == true ) 
		{
			var elemental = user.partys[ DeckSlotNum.ElementalSlot ];
			InventoryData eleData = elemental.data as InventoryData;
			if( eleData != null ){
				CT_CardInfos.Row cardinfo = CT_CardInfos.I [eleData.CardID];
				inputLv.text = user.figure.Level.ToString ();
				inputName.text = DB_User.O.NickName;
				yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardinfo.BattleCircle, true) );
				Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardinfo.BattleCircle, true);
				if( mat != null ){
					inputElemental.material = mat;
					inputElemental.mainTexture = mat.mainTexture;
				}			
			}
		}

		// When there is no friend slot the friend portrait is hidden; a slot whose data is not
		// InventoryData leaves the portrait active with whatever texture it had.
		if( user.partys.ContainsKey( DeckSlotNum.FriendElementalSlot ) == true ) 
		{
			var Friendelemental = user.partys[ DeckSlotNum.FriendElementalSlot ];
			InventoryData FriendeleData = Friendelemental.data as InventoryData;
			if( FriendeleData != null ){
				CT_CardInfos.Row cardinfo = CT_CardInfos.I [FriendeleData.CardID];
				yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardinfo.BattleCircle, true) );
				Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardinfo.BattleCircle, true);
				if( mat != null ){
					inputFriend.material = mat;
					inputFriend.mainTexture = mat.mainTexture;
				}			
			}
		}
		else
		{
			inputFriend.gameObject.SetActive(false);
		}

		// A ping-pong alpha tween from 0.5 to 1 over 0.2 seconds is added only when missing, so
		// repeated setup does not stack components; it stays disabled until DamageMatinee enables
		// it on a critical hit, and every critical sprite starts hidden.
		foreach(UISprite sprite in sprCritical){
			TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
			if(TAlpha == null){
				TAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
				TAlpha.enabled = false;
				TAlpha.style = UITweener.Style.PingPong;
				TAlpha.duration = 0.2f;
				TAlpha.from = 0.5f;
				TAlpha.to = 1f;
			}
			sprite.gameObject.SetActive(false);
		}

		// The number atlas is fetched here without a LoadBundle call; when it comes back null, the
		// number widgets are left uninitialised.
		UIAtlas atlasNumber = GetBundleAsset<UIAtlas>( ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true );
		if( atlasNumber != null )
		{
			totalNumber.Init( atlasNumber );
			foreach(ctrlNumberBattle number in divideNumber){
				number.Init( atlasNumber );
			}
		}

		// The turn effect prefab is loaded once here and reused on each TurnStart.
		if(string.IsNullOrEmpty(turnEffectName) == false && turnEffectRoot != null){
			yield return StartCoroutine( LoadBundle( ePathT.Effect, turnEffectName, true) );
			turnEffect = GetBundleAsset<GameObject>( ePathT.Effect, turnEffectName, true);
		}

		// Immediate mode gives both bars the same ratio, so no easing shows on the first frame.
		SetHP( user.figure, true );
		SetMomentum( user.figure, true );
		yield return null;
	}

	/// <summary>
	/// BattleActor version of setup with the same steps, except that the level comes from player.Lv
	/// and arena battles always hide the friend portrait.
	/// </summary>
	public IEnumerator ReadyStatus( BattleActor player, bool isArena)
	{
		if( isValid == false ){
			yield break;
		}
		BattleCard elementalCard = player.GetElementalCard();
		// Card, data and card info must all be present; otherwise level, name and portrait keep
		// their previous values.
		if( elementalCard != null && elementalCard.Data != null && elementalCard.CardInfo != null ) {
			InventoryData data = elementalCard.Data as InventoryData;
			CT_CardInfos.Row cardinfo = elementalCard.CardInfo;
			inputLv.text = player.Lv.ToString ();
			inputName.text = DB_User.O.NickName;
			yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardinfo.BattleCircle, true) );
			Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardinfo.BattleCircle, true);
			if( mat != null ){
				inputElemental.material = mat;
				inputElemental.mainTexture = mat.mainTexture;
			}			
		}
			
		BattleCard friendElementalCard = player.GetFriendElementalCard();
		if( isArena == false && friendElementalCard != null && friendElementalCard.Data != null && friendElementalCard.CardInfo != null ) {
			InventoryData data = friendElementalCard.Data as InventoryData;
			CT_CardInfos.Row cardinfo = friendElementalCard.CardInfo;
			yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardinfo.BattleCircle, true) );
			Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardinfo.BattleCircle, true);
			if( mat != null ){
				inputFriend.material = mat;
				inputFriend.mainTexture = mat.mainTexture;
			}			
		}
		else
		{
			inputFriend.gameObject.SetActive(false);
		}

		foreach(UISprite sprite in sprCritical){
			TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
			if(TAlpha == null){
				TAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
				TAlpha.enabled = false;
				TAlpha.style = UITweener.Style.PingPong;
				TAlpha.duration = 0.2f;
				TAlpha.from = 0.5f;
				TAlpha.to = 1f;
			}
			sprite.gameObject.SetActive(false);
		}

		UIAtlas atlasNumber = GetBundleAsset<UIAtlas>( ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true );
		if( atlasNumber != null )
		{
			totalNumber.Init( atlasNumber );
			foreach(ctrlNumberBattle number in divideNumber){
				number.Init( atlasNumber );
			}
		}

		if(string.IsNullOrEmpty(turnEffectName) == false && turnEffectRoot != null){
			yield return StartCoroutine( LoadBundle( ePathT.Effect, turnEffectName, true) );
			turnEffect = GetBundleAsset<GameObject>( ePathT.Effect, turnEffectName, true);
		}

		// Starting values go through the clamping int overloads, so a zero maximum gives an empty
		// bar instead of a division by zero.
		SetHP( (int)player.CurHp,(int)player.MaxHp, true );
		SetMomentum( (int)player.CurMMT, player.MaxMMT, true );
		yield return null;
	}

	/// <summary>
	/// Spawns one turn effect under turnEffectRoot per call, so several calls before TurnEnd leave
	/// several instances; a ctrlRenderQueuePack on the instance is bound to the thumbnail frame.
	/// </summary>
	public void TurnStart(){
		if(turnEffect != null){
			GameObject inst = NGUITools.AddChild(turnEffectRoot, turnEffect);
			InstTurn.Add(inst);
			ctrlRenderQueuePack pack = inst.GetComponent<ctrlRenderQueuePack>();
			if(pack != null){
				pack.SetWidget(inputThumbnailFrame);
			}
		}
	}

	/// <summary>
	/// DestroyImmediate with true also permits destroying assets; the list is then cleared so that
	/// Release does not destroy the same objects again.
	/// </summary>
	public void TurnEnd(){
		for(int i = 0 ; i < InstTurn.Count ; ++i)
		{
			DestroyImmediate(InstTurn[i], true);
		}
		InstTurn.Clear();
	}

	/// <summary>
	/// Eases each display bar toward its target at 0.4 of a full bar per second in either
	/// direction, then snaps onto the target on overshoot. Example: HP going from 1.0 to 0.6 takes
	/// 1 second, and at 60 fps each frame moves about 0.0067.
	/// </summary>
	void Update(){
		if(isRaisingHP == true){
			float dir = 0;
			// Direction is chosen again each frame, so a new target set mid-animation is followed
			// at once, even when it lies on the other side.
			if(progressHP.value <= progressHPAlpha.value){
				dir = 1;
			}else{
				dir = -1;
			}
			
			progressHP.value += Time.deltaTime * dir * 0.4f;
			
			if(dir > 0 && progressHP.value >= progressHPAlpha.value){
				isRaisingHP = false;
				progressHP.value = progressHPAlpha.value;
			}else if(dir < 0 && progressHP.value <= progressHPAlpha.value){
				isRaisingHP = false;
				progressHP.value = progressHPAlpha.value;
			}
		}
		
		if(isRaisingMomentum == true){
			float dir = 0;
			if(progressMomentum.value <= progressMomentumAlpha.value){
				dir = 1;
			}else{
				dir = -1;
			}
			progressMomentum.value += Time.deltaTime * dir * 0.4f;
			
			if(dir > 0 && progressMomentum.value >= progressMomentumAlpha.value){
				isRaisingMomentum = false;
				progressMomentum.value = progressMomentumAlpha.value;
			}else if(dir < 0 && progressMomentum.value <= progressMomentumAlpha.value){
				isRaisingMomentum = false;
				progressMomentum.value = progressMomentumAlpha.value;
			}
		}
	}


	/// <summary>
	/// sysBattleFigure path: the label shows current over base HP, and the ratio uses the raw stats
	/// without the clamping of the int overload. The non-immediate branch sets only the target bar
	/// and lets Update animate the display bar.
	/// </summary>
	private void SetHP( sysBattleFigure figure, bool Immediately = false )
	{
		if( figure == null ){
			return;
		}

		inputHP.text = string.Format("{0} / {1}", figure.statPlay.HP, figure.statBase.HP);
		if(!Immediately){
			progressHPAlpha.value = figure.statPlay.HP / (float)figure.statBase.HP;
			isRaisingHP = true;
		}else{
			progressHPAlpha.value = figure.statPlay.HP / (float)figure.statBase.HP;
			progressHP.value = progressHPAlpha.value;
		}
	}

	/// <summary>
	/// The label shows the values as given, and only the bar ratio is clamped. Example: curHp -5
	/// with maxHp 0 shows "-5 / 0", while the bar gets 0/1 = 0. curHp is clamped to 0..maxHp+1
	/// before maxHp is raised to at least 1.
	/// </summary>
	public void SetHP( int curHp, int maxHp, bool Immediately = false ){
		inputHP.text = string.Format("{0} / {1}", curHp, maxHp);
		curHp = Mathf.Clamp(curHp, 0, maxHp+1);
		maxHp = Mathf.Max(1, maxHp);
		if(!Immediately){
			progressHPAlpha.value = curHp / (float)maxHp;
			isRaisingHP = true;
		}else{
			progressHPAlpha.value = curHp / (float)maxHp;
			progressHP.value = progressHPAlpha.value;
		}
	}

	private void SetMomentum( sysBattleFigure figure, bool Immediately = false)
	{
		if( figure == null ){
			return;
		}
		// Momentum is shown as a truncated percent: 37 of 120 gives 30.83, which is shown as "30
		// %".
		inputMomentum.text = string.Format( "{0} %", (int)( ((float)figure.statPlay.MMT / (float)figure.statBase.MMT) *100 ) );
		if(!Immediately){
			progressMomentumAlpha.value = figure.statPlay.MMT / (float)figure.statBase.MMT;
			isRaisingMomentum = true;
		}else{
			progressMomentumAlpha.value = figure.statPlay.MMT / (float)figure.statBase.MMT;
			progressMomentum.value = progressMomentumAlpha.value;
		}
	}

	/// <summary>
	/// Values are clamped before the label is built, so the percent text and the bar agree.
	/// Example: 30 of 120 shows "25 %"; a maxMmt of 0 with a positive current clamps to 1/1 and
	/// shows "100 %".
	/// </summary>
	public void SetMomentum( int curMmt, int maxMmt, bool Immediately = false){
		curMmt = Mathf.Clamp(curMmt, 0, maxMmt+1);
		maxMmt = Mathf.Max(1, maxMmt);
		inputMomentum.text = string.Format( "{0} %", (int)( curMmt / (float)maxMmt *100 ) );
		if(!Immediately){
			progressMomentumAlpha.value = curMmt /(float)maxMmt;
			isRaisingMomentum = true;
		}else{
			progressMomentumAlpha.value = curMmt / (float)maxMmt;
			progressMomentum.value = progressMomentumAlpha.value;
		}
	}

	/// <summary>
	/// Buff refresh for whichever side owns the turn: rebuilds the icons from applyBuff, floats a
	/// summary of stat changes on player turns, then animates the bars. Enemy turns skip the text
	/// but still rebuild the icons and refresh the bars.
	/// </summary>
	public IEnumerator SetBuff( BattleTurnContent turnData, bool turnPlay = true ){
		if(turnData == null){
			yield break;
		}

		sysBattlePlayer playUser = null;
		
		// A Turn that is neither Player nor Enemy leaves playUser null and ends the coroutine
		// before anything is touched.
		if( turnData.Turn == eBattleFormationT.Player ){
			playUser = turnData.turnOwner;
		}
		if( turnData.Turn == eBattleFormationT.Enemy ){
			playUser = turnData.turnEnemy;
		}
		
		if( playUser == null )
		{
			yield break;
		}
		
		foreach(ctrlAffactIcon ctrlSkill in Affacts)
		{
			Destroy(ctrlSkill.gameObject);
		}
		Affacts.Clear();
		
		foreach(sysBuffInfo buff in playUser.applyBuff)
		{
			ctrlAffactIcon ctrlAffact = NGUITools.AddChild( inputSkillPos ).AddComponent<ctrlAffactIcon>();
			ctrlAffact.SkillID = (int)buff.skillR.SkillID;
			ctrlAffact.IconWidth = SkillSize;
			ctrlAffact.IconHeight = SkillSize;

			CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)buff.skillR.SkillEffectID];
			ctrlAffact.BuffIconType = skillEffectInfos.BuffIcon;
			
			ctrlAffact.TurnCount = buff.remainTurn;
			Affacts.Add( ctrlAffact );
		}
		
		// Only x comes from the index and y is 0; z is copied from inputSkillPos's own
		// localPosition.
		for (int i = 0 ; i < Affacts.Count ; i++)
		{
			Vector3 pos = inputSkillPos.transform.localPosition;
			pos.x = (i*(SkillSize+SkillOff));
			pos.y = 0;
			
			Affacts[i].transform.localPosition = pos;
		}

		if( turnData.Turn == eBattleFormationT.Player ){
			// Each localized statusN format gets the text built so far as its first argument, a
			// color tag and the amount; a format that includes the first argument therefore chains
			// the entries in the order ATK, DEF, HP, CP, SR, RES.
			string inputText = string.Empty;
			// turnPlay reads the one-shot buffOnce values and zeroes each one after use, so the
			// same change is announced only once; otherwise the standing buff totals are shown and
			// left unchanged.
			if(turnPlay){
				if(turnData.buffOnceATK != 0){
					// Negative amounts get one color tag and positive amounts the other.
					inputText = string.Format(Localization.Get("status0"), inputText, turnData.buffOnceATK < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffOnceATK);
					turnData.buffOnceATK = 0;
				}

				if(turnData.buffOnceDEF != 0){
					inputText = string.Format(Localization.Get("status1"), inputText, turnData.buffOnceDEF < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffOnceDEF);
					turnData.buffOnceDEF = 0;
				}
				
				if(turnData.buffOnceHP != 0){
					inputText = string.Format(Localization.Get("status2"), inputText, turnData.buffOnceHP < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffOnceHP);
					turnData.buffOnceHP = 0;
				}

				if(turnData.buffOnceCP != 0){
					// CP, SR and RES are multiplied by 100 and truncated, so 0.155 shows as 15.
					inputText = string.Format(Localization.Get("status3"), inputText, turnData.buffOnceCP < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffOnceCP*100));
					turnData.buffOnceCP = 0;
				}

				if(turnData.buffOnceSR != 0){
					inputText = string.Format(Localization.Get("status4"), inputText, turnData.buffOnceSR < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffOnceSR*100));
					turnData.buffOnceSR = 0;
				}

				if(turnData.buffOnceRES != 0){
					inputText = string.Format(Localization.Get("status5"), inputText, turnData.buffOnceRES < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffOnceRES*100));
					turnData.buffOnceRES = 0;
				}
			}else{
				if(turnData.buffATK != 0){
					inputText = string.Format(Localization.Get("status0"), inputText, turnData.buffATK < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffATK);
				}

				if(turnData.buffDEF != 0){
					inputText = string.Format(Localization.Get("status1"), inputText, turnData.buffDEF < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffDEF);
				}

				if(turnData.buffHP != 0){
					inputText = string.Format(Localization.Get("status2"), inputText, turnData.buffHP < 0 ? "[851E85]":"[FFFF00]", (int)turnData.buffHP);
				}

				if(turnData.buffCP != 0){
					inputText = string.Format(Localization.Get("status3"), inputText, turnData.buffCP < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffCP*100));
				}
				
				if(turnData.buffSR != 0){
					inputText = string.Format(Localization.Get("status4"), inputText, turnData.buffSR < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffSR*100));
				}
				
				if(turnData.buffRES != 0){
					inputText = string.Format(Localization.Get("status5"), inputText, turnData.buffRES < 0 ? "[851E85]":"[FFFF00]", (int)(turnData.buffRES*100));
				}
			}

			// Tween sequence: position and scale run for 1.5 seconds while alpha fades in over
			// 0.3. After 1.1 seconds alpha fades out over 0.4, and the coroutine ends 0.3 seconds
			// later, about 1.4 seconds in total while the fade is still finishing. Any missing
			// tween component is skipped, but the waits still happen.
			if(string.IsNullOrEmpty(inputText) == false){
				inputPoint.text = inputText.ToString();
				TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
				TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
				TweenScale TScale = inputPoint.gameObject.GetComponent<TweenScale>();
				
				if(TPos != null){
					TPos.enabled = true;
					TPos.duration = 1.5f;
					TPos.style = UITweener.Style.Once;
					TPos.ResetToBeginning();
				}
				
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.duration = 0.3f;
					TAlpha.style = UITweener.Style.Once;
					TAlpha.from = 0f;
					TAlpha.to = 1f;
					TAlpha.ResetToBeginning();
				}
				
				if(TScale != null){
					TScale.from = new Vector3(1.1f, 1.1f, 1.1f);
					TScale.to = new Vector3(1.3f, 1.3f, 1.3f);
					TScale.enabled = true;
					TScale.duration = 1.5f;
					TScale.ResetToBeginning();
				}
				
				yield return new WaitForSeconds(1.1f);
				
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.duration = 0.4f;
					TAlpha.style = UITweener.Style.Once;
					TAlpha.from = 1f;
					TAlpha.to = 0f;
					TAlpha.ResetToBeginning();
				}
				yield return new WaitForSeconds(0.3f);
			}		
		}
		
		// When either the reflect query or the absorb-shield query returns non-null, the bars are
		// left untouched here.
		if(turnData.IsEnemyBuffReflect() != null || turnData.IsEnemyBuffAbsorbShield() != null){
			
		}else{
			SetHP( playUser.figure );
			SetMomentum( playUser.figure );
		}
	}

	/// <summary>
	/// Drains the actor's BuffMsgQueue into stacked icon-and-label entries on inputPoint, plays the
	/// floating animation with an empty label, then destroys the entries. Messages queued during
	/// the animation wait for the next call.
	/// </summary>
	public IEnumerator SetBuff( BattleActor actor ){	
		List<GameObject> Buffobject = new List<GameObject>();
		while(actor.BuffMsgQueue.Count > 0){
			BuffMsg buff = actor.BuffMsgQueue.Dequeue();
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, buff.Msg, buff.IconName)
				);
		}
		// An empty queue means no animation at all.
		if(Buffobject.Count == 0){
			yield break;
		}
		yield return StartCoroutine(ShowInputPoint());
		for(int i = 0 ; i < Buffobject.Count ; ++i)
		{
			DestroyImmediate(Buffobject[i].gameObject, true);
		}
	}

	/// <summary>
	/// Rebuilds the icon row from the actor's buff and debuff list and skips entries marked
	/// IsDelete; an entry without effect info gets an empty icon type, and TurnCount comes from the
	/// entry's Count.
	/// </summary>
	public IEnumerator SetBuffIcon( BattleActor player, int turn ){
		if(player == null){
			yield break;
		}
		foreach(ctrlAffactIcon ctrlSkill in Affacts)
		{
			Destroy(ctrlSkill.gameObject);
		}
		Affacts.Clear();

		List<BattleSkill_Continuous> buffList = player.BuffAndDebuffList;
		for (int i = 0; i < buffList.Count; ++i){
			if(buffList[i].IsDelete == false){
				ctrlAffactIcon ctrlAffact = NGUITools.AddChild( inputSkillPos ).AddComponent<ctrlAffactIcon>();
				ctrlAffact.SkillID = buffList[i].SkillID;
				ctrlAffact.IconWidth = SkillSize;
				ctrlAffact.IconHeight = SkillSize;
		
				ctrlAffact.BuffIconType = buffList[i].SkillEffectInfo == null ? string.Empty : buffList[i].SkillEffectInfo.BuffIcon;	
		
				ctrlAffact.TurnCount = buffList[i].Count;
				Affacts.Add( ctrlAffact );
			}
		}
		
		for (int i = 0 ; i < Affacts.Count ; i++)
		{
			Vector3 pos = inputSkillPos.transform.localPosition;
			pos.x = (i*(SkillSize+SkillOff));
			pos.y = 0;
			
			Affacts[i].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Shared floating-text animation on inputPoint with the timing described in SetBuff, about 1.4
	/// seconds. msg defaults to empty, so attached child entries carry the content.
	/// </summary>
	public IEnumerator ShowInputPoint(string msg = ""){
		inputPoint.text = msg;
		TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
		TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
		TweenScale TScale = inputPoint.gameObject.GetComponent<TweenScale>();
		
		if(TPos != null){
			TPos.enabled = true;
			TPos.duration = 1.5f;
			TPos.style = UITweener.Style.Once;
			TPos.ResetToBeginning();
		}
		
		if(TAlpha != null){
			TAlpha.enabled = true;
			TAlpha.duration = 0.3f;
			TAlpha.style = UITweener.Style.Once;
			TAlpha.from = 0f;
			TAlpha.to = 1f;
			TAlpha.ResetToBeginning();
		}
		
		if(TScale != null){
			TScale.from = new Vector3(1.1f, 1.1f, 1.1f);
			TScale.to = new Vector3(1.3f, 1.3f, 1.3f);
			TScale.enabled = true;
			TScale.duration = 1.5f;
			TScale.ResetToBeginning();
		}
		
		yield return new WaitForSeconds(1.1f);
		
		if(TAlpha != null){
			TAlpha.enabled = true;
			TAlpha.duration = 0.4f;
			TAlpha.style = UITweener.Style.Once;
			TAlpha.from = 1f;
			TAlpha.to = 0f;
			TAlpha.ResetToBeginning();
		}
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// Animated by default; both values pass through the clamping int overload.
	/// </summary>
	public void SetPlayerHp( BattleActor player, bool immediatly = false ){
		SetHP( (int)player.CurHp, (int)player.MaxHp, immediatly);
	}

	public void SetPlayerMMT( BattleActor player, bool immediatly = false ){
		SetMomentum( (int)player.CurMMT, (int)player.MaxMMT, immediatly);
	}

	/// <summary>
	/// Builds one floating entry: a 100 by 100 centered icon from the icons atlas, placed 100 to
	/// the left and Index*100 up, so indexes 0, 1, 2 stack at y 0, 100, 200. The label sits 50 to
	/// the right, at the icon's right edge, and gets its font styling only when the MALGUNBD font
	/// resolves. The caller owns the returned object and destroys it.
	/// </summary>
	private GameObject MakeBuffGameObject(GameObject parent, int Index, string value, string iconString)
	{
		UISprite sprite = NGUITools.AddWidget<UISprite>(parent);
		if( sprite != null )
		{
			sprite.pivot = UIWidget.Pivot.Center;
			sprite.width = 100;
			sprite.height = 100;
			sprite.depth = 2;
			
			sprite.transform.localPosition = new Vector3(-100, Index*100, 0);
			sprite.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>( ePathT.Atlas,  sslResourceManager.ATLAS_ICONS, true );
			sprite.spriteName = iconString;
			
			UILabel label = NGUITools.AddWidget<UILabel>(sprite.gameObject);
			if( label != null ){
				Font LabelFont = sslProcess.I.Resources.GetResFont("MALGUNBD");
				if( LabelFont != null ){
					label.ambigiousFont = LabelFont;
					label.fontSize = 70;
					label.fontStyle = FontStyle.BoldAndItalic;
					label.text = value;
					label.pivot = UIWidget.Pivot.Left;
					label.alignment = NGUIText.Alignment.Left;
					label.width = 500; label.height = 70;
					label.effectStyle = UILabel.Effect.Outline;
					label.overflowMethod = UILabel.Overflow.ClampContent;
					label.depth = 3; label.spacingX = 10;
				}
				label.transform.localPosition = new Vector3(50, 0, 0);
			}
		}
		
		return sprite.gameObject;
	}

	/// <summary>
	/// Damage-over-time display: rebuilds the buff icons as SetBuff does, floats one entry for each
	/// nonzero dot value, then refreshes the bars with animation.
	/// </summary>
	public IEnumerator SetDot( BattleTurnContent turnData, float during = 1.5f ){
		if(turnData == null){
			yield break;
		}
		
		sysBattlePlayer playUser = null;
		
		// Turn decides whose icons and bars are shown.
		if( turnData.Turn == eBattleFormationT.Player ){
			playUser = turnData.turnOwner;
		}else if( turnData.Turn == eBattleFormationT.Enemy ){
			playUser = turnData.turnEnemy;
		}
		
		foreach(ctrlAffactIcon ctrlSkill in Affacts)
		{
			Destroy(ctrlSkill.gameObject);
		}
		Affacts.Clear();
		
		foreach(sysBuffInfo buff in playUser.applyBuff)
		{
			ctrlAffactIcon ctrlAffact = NGUITools.AddChild( inputSkillPos ).AddComponent<ctrlAffactIcon>();
			ctrlAffact.SkillID = (int)buff.skillR.SkillID;
			ctrlAffact.IconWidth = SkillSize;
			ctrlAffact.IconHeight = SkillSize;

			CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)buff.skillR.SkillEffectID];
			ctrlAffact.BuffIconType = skillEffectInfos.BuffIcon;
			
			ctrlAffact.TurnCount = buff.remainTurn;
			Affacts.Add( ctrlAffact );
		}
		
		for (int i = 0 ; i < Affacts.Count ; i++)
		{
			Vector3 pos = inputSkillPos.transform.localPosition;
			pos.x = (i*(SkillSize+SkillOff));
			pos.y = 0;
			
			Affacts[i].transform.localPosition = pos;
		}
		
		List<GameObject> Buffobject = new List<GameObject>();
		
		// Entries follow a fixed order of heal, blood, burns, sucking, frozen, poison, charm.
		// Using Buffobject.Count as the index stacks them without gaps, so with only burns and
		// poison present they land at indexes 0 and 1.
		if(turnData.dotHP != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FFFF00]{0}[-]", (int)turnData.dotHP ), "DC_Heal")
				);
		}
		
		if(turnData.dotBlood != 0){
			Buffobject.Add( 
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FF0000]{0}[-]", (int)turnData.dotBlood ), "Dot_Blood")
				);
		}
		
		if(turnData.dotBurns != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FF0000]{0}[-]", (int)turnData.dotBurns ), "Burns_Magic")
				);
		}
		
		if(turnData.dotSucking != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FF0000]{0}[-]", (int)turnData.dotSucking ), "Sucking_Magic")
				);
		}
		
		if(turnData.dotFrozen != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[0000FF]{0}[-]", (int)turnData.dotFrozen ), "Frozen_Magic")
				);
		}
		
		if(turnData.dotPoison != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[00FF00]{0}[-]", (int)turnData.dotPoison ), "Dot_Poison")
				);
		}
		
		if(turnData.dotCharm != 0){
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FF0000]{0}[-]", (int)turnData.dotCharm ), "Charm_Attack")
				);
		}
		
		// The label text is cleared so only the entries show; after the usual 1.4 second sequence
		// the entries are destroyed.
		if(Buffobject.Count != 0){
			inputPoint.text = string.Empty;
			TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
			TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
			TweenScale TScale = inputPoint.gameObject.GetComponent<TweenScale>();
			
			if(TPos != null){
				TPos.enabled = true;
				TPos.duration = 1.5f;
				TPos.style = UITweener.Style.Once;
				TPos.ResetToBeginning();
			}
			
			if(TAlpha != null){
				TAlpha.enabled = true;
				TAlpha.duration = 0.3f;
				TAlpha.style = UITweener.Style.Once;
				TAlpha.from = 0f;
				TAlpha.to = 1f;
				TAlpha.ResetToBeginning();
			}
			
			if(TScale != null){
				TScale.from = new Vector3(1.1f, 1.1f, 1.1f);
				TScale.to = new Vector3(1.3f, 1.3f, 1.3f);
				TScale.enabled = true;
				TScale.duration = 1.5f;
				TScale.ResetToBeginning();
			}
			
			yield return new WaitForSeconds(1.1f);
			
			if(TAlpha != null){
				TAlpha.enabled = true;
				TAlpha.duration = 0.4f;
				TAlpha.style = UITweener.Style.Once;
				TAlpha.from = 1f;
				TAlpha.to = 0f;
				TAlpha.ResetToBeginning();
			}
			yield return new WaitForSeconds(0.3f);
			
			
			for(int i = 0 ; i < Buffobject.Count ; ++i)
			{
				DestroyImmediate(Buffobject[i].gameObject, true);
			}
			Buffobject.Clear();
			Buffobject = null;
		}
		
		// The bars animate only after the notice has finished.
		SetHP( playUser.figure );
		SetMomentum( playUser.figure );
	}

	/// <summary>
	/// Floats a single heal entry for a nonzero backSkill.recoveryHP, then animates the HP bar of
	/// turnEnemy's figure whichever side owns the turn; a recovery of zero does nothing.
	/// </summary>
	public IEnumerator SetRecoveryHP( BattleTurnContent turnData ){
		
		if(turnData == null){
			yield break;
		}
		
		if(turnData.backSkill.recoveryHP != 0){
			List<GameObject> Buffobject = new List<GameObject>();
			
			Buffobject.Add(
				MakeBuffGameObject(inputPoint.gameObject, Buffobject.Count, string.Format( "[FFFF00]{0}[-]", (int)turnData.backSkill.recoveryHP ), "D_Heal")
				);
			
			if(Buffobject.Count != 0){
				inputPoint.text = string.Empty;
				TweenAlpha TAlpha = inputPoint.gameObject.GetComponent<TweenAlpha>();
				TweenPosition TPos = inputPoint.gameObject.GetComponent<TweenPosition>();
				TweenScale TScale = inputPoint.gameObject.GetComponent<TweenScale>();
				
				if(TPos != null){
					TPos.enabled = true;
					TPos.duration = 1.5f;
					TPos.style = UITweener.Style.Once;
					TPos.ResetToBeginning();
				}
				
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.duration = 0.3f;
					TAlpha.style = UITweener.Style.Once;
					TAlpha.from = 0f;
					TAlpha.to = 1f;
					TAlpha.ResetToBeginning();
				}
				
				if(TScale != null){
					TScale.from = new Vector3(1.1f, 1.1f, 1.1f);
					TScale.to = new Vector3(1.3f, 1.3f, 1.3f);
					TScale.enabled = true;
					TScale.duration = 1.5f;
					TScale.ResetToBeginning();
				}
				
				yield return new WaitForSeconds(1.1f);
				
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.duration = 0.4f;
					TAlpha.style = UITweener.Style.Once;
					TAlpha.from = 1f;
					TAlpha.to = 0f;
					TAlpha.ResetToBeginning();
				}
				yield return new WaitForSeconds(0.3f);
				
				
				for(int i = 0 ; i < Buffobject.Count ; ++i)
				{
					DestroyImmediate(Buffobject[i].gameObject, true);
				}
				Buffobject.Clear();
				Buffobject = null;
			}
			
			SetHP( turnData.turnEnemy.figure );
		}
	}



	/// <summary>
	/// Animated refresh of both bars from the figure; does nothing when setup failed validation.
	/// </summary>
	public void SetStatus( sysBattlePlayer user, BattleHistory data = null )
	{
		if( isValid == false )
		{
			return;
		}

		SetHP( user.figure );
		SetMomentum( user.figure );
	}

	/// <summary>
	/// The bars animate from the figure, then the damage numbers start as a separate coroutine, so
	/// this returns at once and the numbers play alongside later calls. A zero or negative
	/// damagePoint shows no numbers.
	/// </summary>
	public void SetDamage( sysBattlePlayer user, BattleHistory data )
	{
		
		SetHP( user.figure );
		SetMomentum( user.figure );

		if(data.damagePoint > 0f)
		{
			StartCoroutine( DamageMatinee( data ) );
		}
	}

	/// <summary>
	/// Same damage numbers built from raw values; this starts even for zero damage.
	/// </summary>
	public void SetDamage( int damage, CT_SkillInfos.Row skillR, bool isLinkSkill, bool isCritical){
		StartCoroutine( DamageMatinee( damage, skillR, isLinkSkill , isCritical) );
	}

	/// <summary>
	/// Shows a damage as several smaller numbers in random slots, followed by the total. The number
	/// of pieces is the effect's EffectDamageCnt minus one, so a count of 1 shows only the total.
	/// </summary>
	private IEnumerator DamageMatinee( BattleHistory data )
	{
		if(data == null){
			yield break;
		}
		int damage = (int)data.damagePoint;

		int divShowCount = 0;
		// Color is Normal by default, Skill for a skill, LinkSkill when the skill carries deck
		// links, and Critical overrides all of them. A plain attack sets the piece count but keeps
		// Normal.
		ctrlNumberBattle.eNumberColor colorT = ctrlNumberBattle.eNumberColor.Normal;
		if( data.ex_SkillR != null )
		{
			CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)data.ex_SkillR.SkillEffectID];
			divShowCount = skillEffectInfos.EffectDamageCnt - 1;
			if(data.ex_DeckLinks.Count > 0)
			{
				colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
			}
			else
			{
				colorT = ctrlNumberBattle.eNumberColor.Skill;
			}
		}
		else if( data.ex_AttackR != null )
		{
			CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)data.ex_AttackR.SkillEffectID];
			divShowCount = skillEffectInfos.EffectDamageCnt - 1;
		}

		if(data.isCritical == true)
		{
			colorT = ctrlNumberBattle.eNumberColor.Critical;
			// Critical sprites are shown and their ping-pong tweens restarted; they stay visible
			// until the end of this coroutine.
			foreach(UISprite sprite in sprCritical){
				sprite.gameObject.SetActive(true);
				TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.ResetToBeginning();
				}
			}
		}

		// Splits 100 percent: every piece except the last gets a random whole share of at most
		// 100/count, and the last piece takes the rest. Example with 3 pieces: 20 and 10, then 70.
		// Because the earlier shares stay under their even part, the last piece is usually the
		// largest.
		damageDiv.Clear();
		int percent = 0;
		for(int i = 0 ; i < divShowCount ; i++)
		{
			if(i == (divShowCount-1))
			{
				damageDiv.Add( 100 - percent );
			}
			else
			{
				damageDiv.Add( (int)Random.Range(0f, 100f/(float)divShowCount) );
				percent += damageDiv[i];
			}
		}


		// Starts with every divideNumber slot and randomly drops Length minus count of them,
		// leaving one slot per piece. The int Random.Range excludes its upper bound, so each draw
		// is 0..Count-2 and the last slot in the list is never dropped.
		damagePos.Clear();
		for(int ra = 0 ; ra < divideNumber.Length ; ra ++)
		{
			damagePos.Add(ra);
		}

		for(int r = 0 ; r < (divideNumber.Length - divShowCount) ; r ++)
		{
			int removePos = Random.Range(0, damagePos.Count-1);
			for(int i = 0 ; i < damagePos.Count ; i ++)
			{
				if(removePos == i)
				{
					damagePos.RemoveAt(i);
					break;
				}
			}
		}


		// Each piece shows its share of the damage, truncated: 1000 damage at 20, 10 and 70
		// percent gives 200, 100 and 700. Pieces are spaced 1/count seconds apart, so all of them
		// take about one second, and truncation can make them sum to less than the total.
		for(int i = 0 ; i < divShowCount ; i ++){
			int divValue = (int)(damage * damageDiv[i] * 0.01f);
			divideNumber[damagePos[i]].Action(divValue, ctrlNumberBattle.eNumberAction.DamageDivide, colorT);
			yield return new WaitForSeconds(1f / (float)(divShowCount));
		}

		// The total appears after the pieces and stays for one second before the critical sprites
		// are hidden.
		totalNumber.Action( damage, data.isCritical == false ? ctrlNumberBattle.eNumberAction.Damage : ctrlNumberBattle.eNumberAction.DamageCritical, colorT );
		yield return new WaitForSeconds(1f);
		
		foreach(UISprite sprite in sprCritical){
			sprite.gameObject.SetActive(false);
		}

		yield return null;
	}

	/// <summary>
	/// Same sequence driven by raw arguments: skillR supplies the piece count and the Skill or
	/// LinkSkill color; without skillR only the total shows, in Normal color unless the hit is
	/// critical.
	/// </summary>
	private IEnumerator DamageMatinee(int damage, CT_SkillInfos.Row skillR, bool isLinkSkill, bool isCritical)
	{
		int divShowCount = 0;
		ctrlNumberBattle.eNumberColor colorT = ctrlNumberBattle.eNumberColor.Normal;
		if( skillR != null )
		{
			CT_SkillEffectInfos.Row skillEffectInfos = CT_SkillEffectInfos.I[(long)skillR.SkillEffectID];
			divShowCount = skillEffectInfos.EffectDamageCnt - 1;
			if(isLinkSkill == true)
			{
				colorT = ctrlNumberBattle.eNumberColor.LinkSkill;
			}
			else
			{
				colorT = ctrlNumberBattle.eNumberColor.Skill;
			}
		}
		
		if(isCritical == true)
		{
			colorT = ctrlNumberBattle.eNumberColor.Critical;
			foreach(UISprite sprite in sprCritical){
				sprite.gameObject.SetActive(true);
				TweenAlpha TAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
				if(TAlpha != null){
					TAlpha.enabled = true;
					TAlpha.ResetToBeginning();
				}
			}
		}
		
		damageDiv.Clear();
		int percent = 0;
		for(int i = 0 ; i < divShowCount ; i++)
		{
			if(i == (divShowCount-1))
			{
				damageDiv.Add( 100 - percent );
			}
			else
			{
				damageDiv.Add( (int)Random.Range(0f, 100f/(float)divShowCount) );
				percent += damageDiv[i];
			}
		}
		
		
		damagePos.Clear();
		for(int ra = 0 ; ra < divideNumber.Length ; ra ++)
		{
			damagePos.Add(ra);
		}
		
		for(int r = 0 ; r < (divideNumber.Length - divShowCount) ; r ++)
		{
			int removePos = Random.Range(0, damagePos.Count-1);
			for(int i = 0 ; i < damagePos.Count ; i ++)
			{
				if(removePos == i)
				{
					damagePos.RemoveAt(i);
					break;
				}
			}
		}
		
		
		// Timing and truncation match the BattleHistory overload.
		for(int i = 0 ; i < divShowCount ; i ++){
			int divValue = (int)(damage * damageDiv[i] * 0.01f);
			divideNumber[damagePos[i]].Action(divValue, ctrlNumberBattle.eNumberAction.DamageDivide, colorT);
			yield return new WaitForSeconds(1f / (float)(divShowCount));
		}
		
		totalNumber.Action( damage, isCritical == false ? ctrlNumberBattle.eNumberAction.Damage : ctrlNumberBattle.eNumberAction.DamageCritical, colorT );
		yield return new WaitForSeconds(1f);
		
		foreach(UISprite sprite in sprCritical){
			sprite.gameObject.SetActive(false);
		}
		
		yield return null;
	}

}
