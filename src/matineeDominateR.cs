/*
 * Controls a map of landmark stage buttons. Awake wraps each dominateStage object in a
 * LandmarkObject keyed by the object's name, and each wrapper starts locked and unclickable. Start
 * runs an intro that slides every stage outward and then into a slow ping-pong bob. SetData
 * supplies the landmark data and a selection callback, and it must come before SetActiveStage and
 * SelectStage because both read that data. SetActiveStage and SetActiveEffect unlock landmarks in
 * two visual states, SelectStage moves the highlight and reports the choice through the callback,
 * and SetRewardOutpostDungeon toggles the reward markers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria;
using Dorvaria.Japan;

public class matineeDominateR : MonoBehaviour
{
	#region MEMBER

	System.Action<layoutOccupation.LandmarkData> _callBack;
	Dictionary<long, layoutOccupation.LandmarkData>	_dicLandmarkInfo;
	/// <summary>
	/// Keyed by the stage object's name, which is also its numeric landmark ID in text form.
	/// </summary>
	Dictionary<string, LandmarkObject> _dicLandmark = new Dictionary<string, LandmarkObject>();


	public GameObject[] dominateStage = new GameObject[8];
	/// <summary>
	/// The three arrays share slots with the stages in enumeration order: the intro moves each
	/// stage from Sta to End, then bobs it between End and Down, which differ by about one unit in
	/// y.
	/// </summary>
	Vector3[] posStageSta = new Vector3[]{new Vector3(-351,-28,0),
											new Vector3(-376,78,0),
											new Vector3(-312,155,0),
											new Vector3(-71,-22,0),
											new Vector3(-79,78,0),
											new Vector3(-407,-208,0),
											new Vector3(-193,-114,0),
											new Vector3(-39,-96,0)};
	Vector3[] posStageEnd = new Vector3[]{new Vector3(-432,-28,0),
											new Vector3(-443,143,0),
											new Vector3(-347,259,0),
											new Vector3(-52,6,0),
											new Vector3(7,164,0),
											new Vector3(-440,-240,0),
											new Vector3(-175,-197,0),
											new Vector3(25,-151,0)};
	Vector3[] posStageDown = new Vector3[]{new Vector3(-432,-29,0),
											new Vector3(-443,142.5f,0),
											new Vector3(-347,260,0),
											new Vector3(-52,7,0),
											new Vector3(7,163,0),
											new Vector3(-440,-239,0),
											new Vector3(-175,-198,0),
											new Vector3(25,-152,0)};

	/// <summary>
	/// This is null until SetCurrLandmark runs, so SelectStage depends on a prior SetCurrLandmark
	/// call.
	/// </summary>
	LandmarkObject _currSelectObject = null;

	/// <summary>
	/// Caches the child components of one stage object, found by fixed child paths, and switches
	/// its look and clickability.
	/// </summary>
	public class LandmarkObject
	{
		public LandmarkObject(GameObject go)
		{
			Root = go;
			Transform root = Root.transform;
			twpStage = root.GetComponent<TweenPosition>();
			twsStage = root.GetComponent<TweenScale>();
			btnLandmark = root.GetComponent<UIButtonManaged>();
			bcLandamrk = root.GetComponents<BoxCollider>();
			texBack = root.GetComponent<UITexture>();
			sprLandmark = root.FindChild("Landmark").GetComponent<UISprite>();
			goSelectEffect = root.FindChild("Landmark/Effect_Select").gameObject;
			goActiveEffect = root.FindChild("Landmark/Effect_Active").gameObject;
			lblLandmarkName = root.FindChild("Landmark/UI_Bar/Label").GetComponent<UILabel>();
			goBattle = root.FindChild("Landmark/UI_Bar/BattleIco").gameObject;
			goLock  = root.FindChild("Landmark/UI_Bar/RockIco").gameObject;
			sprFamily = root.FindChild("Landmark/UI_Bar/FamilyIco").GetComponent<UISprite>();
			goRewardDungeon = root.FindChild("Landmark/prefMatineeMainMenu02").gameObject;
			// The object's name must parse as a long, otherwise this throws a FormatException, and
			// it must also exist in CT_LandmarkInfos.
			long landmarkID = long.Parse(Root.name);
			lblLandmarkName.text = Localization.Get(CT_LandmarkInfos.I[landmarkID].Name);
			// Initial state: no effects, no battle icon, lock icon shown, crest hidden, and the
			// button disabled and greyed.
			SetSelectEffect(false);
			SetActiveEffect(false);
			goBattle.SetActive(false);
			goLock.SetActive(true);
			sprFamily.gameObject.SetActive(false);
			ButtonEnable(false);
		}

		public GameObject Root;
		public TweenPosition twpStage;
		public TweenScale twsStage;
		public UIButtonManaged btnLandmark;
		public BoxCollider[] bcLandamrk;
		public UITexture	texBack;
		public UISprite sprLandmark;
		public GameObject goSelectEffect;
		public GameObject goActiveEffect;
		public UILabel lblLandmarkName;
		public GameObject goBattle;
		public GameObject goLock;
		public UISprite sprFamily;
		public GameObject goRewardDungeon;

		/// <summary>
		/// 選択中のエフェクトの表示制御
		/// </summary>
		/// <param name="active">true : 表示 , false: 非表示</param>
		public void SetSelectEffect(bool active)
		{
			goSelectEffect.SetActive(active);
		}


		/// <summary>
		/// 発見した状態のエフェクトの表示制御
		/// </summary>
		/// <param name="active"></param>
		public void SetActiveEffect(bool active)
		{
			goActiveEffect.SetActive(active);
		}


		/// <summary>
		/// 有効時か無効時で見た目を切替 
		/// </summary>
		/// <param name="enable"></param>
		public void SetStageEnable(bool enable)
		{
			// Every button state colour is set to the same value, so hover and press never change
			// the tint; enabled means white and disabled means half grey.
			if(enable)
			{
				sprLandmark.color = new Color(1,1,1);
				btnLandmark.defaultColor = new Color(1,1,1);
				btnLandmark.hover = new Color(1,1,1);
				btnLandmark.pressed = new Color(1,1,1);
				btnLandmark.disabledColor = new Color(1,1,1);
			}
			else
			{
				sprLandmark.color = new Color(0.5f,0.5f,0.5f);
				btnLandmark.defaultColor = new Color(0.5f,0.5f,0.5f);
				btnLandmark.hover = new Color(0.5f,0.5f,0.5f);
				btnLandmark.pressed = new Color(0.5f,0.5f,0.5f);
				btnLandmark.disabledColor = new Color(0.5f,0.5f,0.5f);
			}
		}


		/// <summary>
		/// クリック判定を有効か無効か
		/// </summary>
		/// <param name="enable"></param>
		public void ButtonEnable(bool enable)
		{
			btnLandmark.isEnabled = enable;
			if(bcLandamrk != null)
			{
				for (int i = 0; i < bcLandamrk.Length; i++) 
				{
					bcLandamrk[i].enabled = enable;
				}
			}
			// Disabling the click therefore also greys the stage, and enabling it also shows it in
			// full colour.
			SetStageEnable(enable);
		}
	

	}

	#endregion

	// Use this for initialization
	void Awake()
	{
		if(dominateStage != null)
		{
			for (int i = 0; i < dominateStage.Length; i++) 
			{
				// If two stage objects share a name, the later one replaces the earlier entry.
				_dicLandmark[dominateStage[i].name] = new LandmarkObject(dominateStage[i]);
			}
		}
	}


	void Start () 
	{
		StartCoroutine("OpenDominate");
	}

	IEnumerator OpenDominate()
	{
		// Each stage's 0.3 s outward move starts after a 0.5 s delay, and the bob starts as soon
		// as that move ends.
		yield return new WaitForSeconds(0.5f);
		int index = 0;
		// The index pairs each landmark with the array slot at the same position, so more than
		// eight landmarks would index past the eight-entry arrays.
		foreach(var data in _dicLandmark)
		{
			LandmarkObject val = data.Value;
			val.twpStage.from = posStageSta[index];
			val.twpStage.to = posStageEnd[index];
			val.twpStage.enabled = true;
			val.twpStage.duration = 0.3f;
			val.twpStage.style = UITweener.Style.Once;
			val.twpStage.ResetToBeginning();
			index++;
		}
		yield return new WaitForSeconds(0.3f);
		index = 0;
		foreach (var data in _dicLandmark)
		{
			LandmarkObject val = data.Value;
			val.twpStage.from = posStageEnd[index];
			val.twpStage.to = posStageDown[index];
			val.twpStage.enabled = true;
			// Each stage ping-pongs between End and Down over 2 s per leg, for example slot 0
			// moves between y -28 and -29.
			val.twpStage.duration = 2f;
			val.twpStage.style = UITweener.Style.PingPong;
			val.twpStage.ResetToBeginning();
			index++;
		}
	}


	/// <summary>
	/// 指定したランドマークの有効化
	/// </summary>
	/// <param name="landmarkID"></param>
	public void SetActiveStage(string[] landmarkID)
	{
		if(landmarkID == null)
		{
			return;
		}

		// Unknown IDs are skipped. A known landmark becomes clickable but is drawn grey, loses its
		// battle and lock icons and shows its house crest.
		for(int i=0;i<landmarkID.Length; i++)
		{
			if(_dicLandmark.ContainsKey(landmarkID[i]))
			{
				_dicLandmark[landmarkID[i]].ButtonEnable(true);
				_dicLandmark[landmarkID[i]].SetStageEnable(false);
				_dicLandmark[landmarkID[i]].goBattle.SetActive(false);
				_dicLandmark[landmarkID[i]].goLock.SetActive(false);

				SetFamilyMark(landmarkID[i]);
			}
		}
	}


	void SetFamilyMark(string landmarkID)
	{
		_dicLandmark[landmarkID].sprFamily.gameObject.SetActive(true);
		// This reads the data passed to SetData and throws if that data has no entry for this ID.
		var rankData = _dicLandmarkInfo[long.Parse(landmarkID)];
		// The crest follows the house of the first entry in Ranks; any other house ID leaves the
		// sprite name as it was while still showing the crest.
		switch (rankData.Ranks[0].HouseID)
		{
			case (int)SSL.HouseID.Verus:
				_dicLandmark[landmarkID].sprFamily.spriteName = "Behrooz";
				break;
			
			case (int)SSL.HouseID.Chester:
				_dicLandmark[landmarkID].sprFamily.spriteName = "Chester";
				break;
			
			case (int)SSL.HouseID.Konrad:
				_dicLandmark[landmarkID].sprFamily.spriteName = "Conrad";
				break;
		}
	}


	public void SetActiveEffect(string[] landmarkID)
	{
		if(landmarkID == null)
		{
			return;
		}
		
		// Like SetActiveStage, except that the active effect and battle icon are shown and the
		// crest is hidden.
		for(int i=0;i<landmarkID.Length; i++)
		{
			if(_dicLandmark.ContainsKey(landmarkID[i]))
			{
				_dicLandmark[landmarkID[i]].ButtonEnable(true);
				_dicLandmark[landmarkID[i]].SetStageEnable(false);
				
				_dicLandmark[landmarkID[i]].SetActiveEffect(true);
				_dicLandmark[landmarkID[i]].goBattle.SetActive(true);
				_dicLandmark[landmarkID[i]].goLock.SetActive(false);
				_dicLandmark[landmarkID[i]].sprFamily.gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// 外部からランドマークとコールバックを設定。
	/// </summary>
	public void SetData(Dictionary<long, layoutOccupation.LandmarkData> dic, System.Action<layoutOccupation.LandmarkData> callBack)
	{
		_dicLandmarkInfo = dic;
		_callBack = callBack;
	}


	public void SetCurrLandmark(string landmarkID)
	{
		_currSelectObject = _dicLandmark[landmarkID];
		// The select effect appears only on landmarks whose active effect is on, and every
		// selected stage is drawn in full colour as the highlight.
		if(_currSelectObject.goActiveEffect.activeSelf)
		{
			_currSelectObject.SetSelectEffect(true);
		}
		_currSelectObject.SetStageEnable(true);
	}


	public void SelectStage(GameObject go)
	{
		// Clears the previous selection's effect and grey tint before the tapped stage, found by
		// its object name, becomes the current one.
		_currSelectObject.SetSelectEffect(false);
		_currSelectObject.SetStageEnable(false);
		SetCurrLandmark(go.name);
		if(_callBack != null)
		{
			// The tapped object's name must parse as an ID present in the SetData dictionary,
			// otherwise this lookup throws.
			_callBack(_dicLandmarkInfo[long.Parse(go.name)]);
		}
	}


	public void SetRewardOutpostDungeon()
	{
		// For each outpost dungeon row, the outpost's reward marker is shown when the row's
		// victory house matches DB_Character.O.House and hidden otherwise; an outpost name missing
		// from _dicLandmark throws.
		foreach(var id in DB_OutpostDungeon.I)
		{
			var row = id.Value as DB_OutpostDungeon.Row;
			if(row.VictoryHouseID.Value == DB_Character.O.House.Value)
			{
				_dicLandmark[(string)row.Attribute.outpost].goRewardDungeon.SetActive(true);
			}
			else
			{
				_dicLandmark[(string)row.Attribute.outpost].goRewardDungeon.SetActive(false);
			}
		}
	}
}
