/*
 * Fills a card detail panel from a card master row and, when the large layout is requested, also
 * fills number widgets, up to four skill slots and a season mark. Awake finds the fixed UI parts
 * and hides all six stars. SetInfo then writes the text fields, lights one star per grade and
 * starts one image-loading coroutine, LoadBigImage or LoadSmallImage. LoadBigImage uses the arrays
 * and SeasonMark that SetInfo looks up just before starting it, so the big path depends on that
 * order. Clicking opens a card popup and hides Root, and OnActiveRoot shows Root again when the
 * popup calls back.
 */
using UnityEngine;
using System.Collections;

public class ctrlObtainCard : sslDialogUnit
{
	/// <summary>
	/// Indexes into CardNum; END is only the array length, not a slot.
	/// </summary>
	private enum CARD_NUM
	{
		COST,
		LEVEL,
		ATK,
		HP,
		END,
	}
	/// <summary>
	/// Indexes into the skill arrays; END gives their length, so all three arrays have four slots.
	/// </summary>
	private enum SKILL_LABEL
	{
		GENERAL,
		PASSIVE,
		HIDDEN,
		LINK,
		END,
	}
	/// <summary>
	/// Awake expects children Star00 to Star05 under Contents/Grade, one per grade step.
	/// </summary>
	const int GRADE_MAX = 6;
	//==============================================================
	ctrlNumber[]		CardNum;
	GameObject[]		SkillObject;
	UILabel[]			SkillLabel;
	UISprite[]			SkillSprite;
	GameObject[]		GradeObject;
	//==============================================================
	public UITexture		CardImg;		//カード画像
	public UISprite			CardGrade;		//カードレアリティ
	public UILabel			Name;			//カード名
	public UILabel			Cost;			//コスト
	public UILabel			Atk;			//ATK
	public UILabel			Hp;				//HP
	public UISprite			SeasonMark;		//季節マーク
	
	/// <summary>
	/// Set by SetInfo and read later by the loader coroutines and the popup callback.
	/// </summary>
	Dorvaria.Japan.CT_CardInfos.Row			MyInfo;				//DBマスター
	Dorvaria.Japan.CT_CardStatInfos.Data	MyStat;				//DBマスター(ステータス情報)
	/// <summary>
	/// Hidden while the card popup is open and shown again by OnActiveRoot.
	/// </summary>
	GameObject								Root;

	protected override void Awake()
	{
		base.Awake();
		//========================================================================
		CardImg			= this.transform.FindChild("CardImage/CardImage").GetComponent<UITexture>();
		CardGrade		= this.transform.FindChild("CardImage/Rank").GetComponent<UISprite>();
		//カード名
		Name			= this.transform.FindChild("Contents/CardName").GetComponent<UILabel>();
		//カード用コスト
		Cost			= this.transform.FindChild("Contents/Status/COST/CostValue").GetComponent<UILabel>();
		//カードののATK
		Atk				= this.transform.FindChild("Contents/Status/ATK/AtkValue").GetComponent<UILabel>();
		Hp				= this.transform.FindChild("Contents/Status/HP/HpValue").GetComponent<UILabel>();
		// Stars start hidden so SetInfo only has to turn on as many as the grade asks for.
		GradeObject		= new GameObject[GRADE_MAX];
		for(int i = 0;i < GRADE_MAX;i++)
		{
			string obj = string.Format("Contents/Grade/Star0{0}",i);
			GradeObject[i] = this.transform.FindChild(obj).gameObject;
			GradeObject[i].SetActive(false);
		}
		UILabel Cost_Name	= this.transform.FindChild("Contents/Status/COST/Name").GetComponent<UILabel>();
		UILabel Atk_Name	= this.transform.FindChild("Contents/Status/ATK/Name").GetComponent<UILabel>();
		UILabel Hp_Name		= this.transform.FindChild("Contents/Status/HP/Name").GetComponent<UILabel>();
		//================================================================================
	}
	
	//カードランク参照
	void SetRank()
	{
		string RankTex	= string.Empty;
		// Grades pair onto three sprites: 1 or 2 gives Image_Rank01_E, 3 or 4 gives
		// Image_Rank02_E, and 5 or 6 gives Image_Rank03_E.
		switch((int)MyInfo.Grade)
		{
		case 1:
		case 2:
			RankTex = "Image_Rank01_E";
			break;
		case 3:
		case 4:
			RankTex = "Image_Rank02_E";
			break;
		case 5:
		case 6:
			RankTex = "Image_Rank03_E";
			break;
		}
		
		CardGrade.spriteName	= RankTex;
	}
	/// <summary>
	/// Must run after Awake, since it writes to the labels Awake found; big picks which loader
	/// coroutine starts.
	/// </summary>
	public void SetInfo(Dorvaria.Japan.CT_CardInfos.Row Info,GameObject root,bool big)
	{
		Root			= root;
		MyInfo			= Info;
		// The stat row is fetched with the card ID and 1; the big layout also shows 1 as the level
		// number.
		MyStat			= Dorvaria.Japan.CT_CardStatInfos.I.GetData((int)MyInfo.CardID,1);
		//カード名
		Name.text		= MyInfo.Name;
		//カードランク参照
		SetRank();
		//カードのｺｽﾄ
		Cost.text		= MyInfo.Cost.ToString();
		//カードのATK
		Atk.text		= MyStat.ATK.ToString();
		Hp.text			= MyStat.HP.ToString();
		//ランク表示
		for(int i = 0;i < MyInfo.Grade;i++)
		{
			GradeObject[i].SetActive(true);
		}
		
		if(big)
		{
			//==========================================================
			//大画像のMaterial設定
			//==========================================================
			SeasonMark		= transform.FindChild("CardImage/Season").GetComponent<UISprite>();

			CardNum = new ctrlNumber[(int)CARD_NUM.END];
			CardNum[(int)CARD_NUM.COST]		= transform.FindChild("CardImage/Cost").GetComponent<ctrlNumber>();
			CardNum[(int)CARD_NUM.LEVEL]	= transform.FindChild("CardImage/Lv").GetComponent<ctrlNumber>();
			CardNum[(int)CARD_NUM.ATK]		= transform.FindChild("CardImage/ATK").GetComponent<ctrlNumber>();
			CardNum[(int)CARD_NUM.HP]		= transform.FindChild("CardImage/HP").GetComponent<ctrlNumber>();
			
			SkillObject		= new GameObject[(int)SKILL_LABEL.END];
			SkillLabel		= new UILabel[(int)SKILL_LABEL.END];
			SkillSprite		= new UISprite[(int)SKILL_LABEL.END];
			SkillObject[(int)SKILL_LABEL.GENERAL]		= transform.FindChild("Contents/Skills/General").gameObject;
			SkillSprite[(int)SKILL_LABEL.GENERAL]		= transform.FindChild("Contents/Skills/General/GskillImg").GetComponent<UISprite>();
			SkillLabel[(int)SKILL_LABEL.GENERAL]		= transform.FindChild("Contents/Skills/General/Gskillname").GetComponent<UILabel>();
			// Each skill slot starts hidden; LoadBigImage shows again only those whose skill row
			// is found.
			SkillObject[(int)SKILL_LABEL.GENERAL].SetActive(false);
			SkillObject[(int)SKILL_LABEL.PASSIVE]		= transform.FindChild("Contents/Skills/Passive").gameObject;
			SkillSprite[(int)SKILL_LABEL.PASSIVE]		= transform.FindChild("Contents/Skills/Passive/PskillImg").GetComponent<UISprite>();
			SkillLabel[(int)SKILL_LABEL.PASSIVE]		= transform.FindChild("Contents/Skills/Passive/Pskillname").GetComponent<UILabel>();
			SkillObject[(int)SKILL_LABEL.PASSIVE].SetActive(false);
			SkillObject[(int)SKILL_LABEL.LINK]			= transform.FindChild("Contents/Skills/Link").gameObject;
			SkillSprite[(int)SKILL_LABEL.LINK]			= transform.FindChild("Contents/Skills/Link/LskillImg").GetComponent<UISprite>();
			SkillLabel[(int)SKILL_LABEL.LINK]			= transform.FindChild("Contents/Skills/Link/Lskillname").GetComponent<UILabel>();
			SkillObject[(int)SKILL_LABEL.LINK].SetActive(false);
			SkillObject[(int)SKILL_LABEL.HIDDEN]		= transform.FindChild("Contents/Skills/Hidden").gameObject;
			SkillSprite[(int)SKILL_LABEL.HIDDEN]		= transform.FindChild("Contents/Skills/Hidden/HskillImg").GetComponent<UISprite>();
			SkillLabel[(int)SKILL_LABEL.HIDDEN]			= transform.FindChild("Contents/Skills/Hidden/Hskillname").GetComponent<UILabel>();
			SkillObject[(int)SKILL_LABEL.HIDDEN].SetActive(false);
			// Started after every lookup above, because once the bundle is loaded it writes into
			// CardNum, the skill arrays and SeasonMark.
			StartCoroutine(LoadBigImage());
		}
		else
		{
			StartCoroutine(LoadSmallImage());
		}
	}
	
	IEnumerator LoadSmallImage()
	{
		// Waits for the bundle load so the GetBundleAsset call below can return the thumbnail
		// material. If it returns null, the current image stays.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng,MyInfo.IconThumbnail, true));
		
		// テクスチャ差し替え処理 ここから-------------------------
		Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng,MyInfo.IconThumbnail, true);
		if(mat != null)
		{
			// The texture is taken from the same material so the UITexture draws that material's
			// image.
			CardImg.material		= mat;
			CardImg.mainTexture		= mat.mainTexture;
		}
	}
	
	//中サイズの画像を読み込み
	IEnumerator LoadBigImage()
	{
		//カード画像Load処理------------------------------------
		yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng,MyInfo.NormalImage, true));
		
		// テクスチャ差し替え処理 ここから-------------------------
		Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng,MyInfo.NormalImage, true);
		// Same swap as LoadSmallImage but with NormalImage; a null material leaves the image
		// unchanged.
		if(mat != null)
		{
			CardImg.material		= mat;
			CardImg.mainTexture		= mat.mainTexture;
		}

		// Each number widget is set up with the number atlas before its value is assigned. LEVEL
		// shows 1, and COST, ATK and HP repeat the values SetInfo put in the text labels.
		CardNum[(int)CARD_NUM.COST].Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas,sslResourceManager.ATLAS_NUMBER,true),null);
		CardNum[(int)CARD_NUM.COST].InputNumber = (int)MyInfo.Cost;
		
		CardNum[(int)CARD_NUM.LEVEL].Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas,sslResourceManager.ATLAS_NUMBER,true),null);
		CardNum[(int)CARD_NUM.LEVEL].InputNumber = 1;
		
		CardNum[(int)CARD_NUM.ATK].Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas,sslResourceManager.ATLAS_NUMBER,true),null);
		CardNum[(int)CARD_NUM.ATK].InputNumber = (int)MyStat.ATK;
		
		CardNum[(int)CARD_NUM.HP].Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas,sslResourceManager.ATLAS_NUMBER,true),null);
		CardNum[(int)CARD_NUM.HP].InputNumber = (int)MyStat.HP;
		//========================================================
		UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas,sslResourceManager.ATLAS_ICONS,true);
		//========================================================
		int										skillid	= 0;
		Dorvaria.Japan.CT_SkillInfos.Row			Tempskill;
		Dorvaria.Japan.CT_SkillEffectInfos.Row	TempskillE;
		//ｽｷﾙ名
		if(MyInfo.GeneralSkillID > 0)
		{
			//ｽｷﾙ名
			skillid		= (int)Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID",MyInfo.GeneralSkillID).SkillID;
			// The card stores a skill group ID, and the SkillListInfos row found by SkillGroupID
			// supplies the skill ID looked up here. A group ID of zero or less skips the block, so
			// the slot stays hidden.
			Tempskill	= Dorvaria.Japan.CT_SkillInfos.I[skillid];
			// The effect row is looked up only when the skill row exists.
			TempskillE	= Tempskill != null ? Dorvaria.Japan.CT_SkillEffectInfos.I[Tempskill.SkillEffectID] : null;
			// The slot is shown only when the skill row was found. When SkillIcon is null, the
			// sprite keeps its prefab atlas and icon.
			if(Tempskill != null)
			{
				SkillObject[(int)SKILL_LABEL.GENERAL].SetActive(true);
				SkillLabel[(int)SKILL_LABEL.GENERAL].text = Tempskill.Name;
				
				string TempIcon = TempskillE.SkillIcon;
				if(TempIcon != null)
				{
					SkillSprite[(int)SKILL_LABEL.GENERAL].atlas		= iconAtlas;
					SkillSprite[(int)SKILL_LABEL.GENERAL].spriteName	= TempIcon;
				}
			}
		}

		// Same steps as the general skill, written into the PASSIVE slot.
		if(MyInfo.PassiveSkillID > 0)
		{
			//ｽｷﾙ名
			skillid		= (int)Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID",MyInfo.PassiveSkillID).SkillID;
			Tempskill	= Dorvaria.Japan.CT_SkillInfos.I[skillid];
			TempskillE	= Tempskill != null ? Dorvaria.Japan.CT_SkillEffectInfos.I[Tempskill.SkillEffectID] : null;
			if(Tempskill != null)
			{
				SkillObject[(int)SKILL_LABEL.PASSIVE].SetActive(true);
				SkillLabel[(int)SKILL_LABEL.PASSIVE].text = Tempskill.Name;
				
				string TempIcon = TempskillE.SkillIcon;
				if(TempIcon != null)
				{
					SkillSprite[(int)SKILL_LABEL.PASSIVE].atlas		= iconAtlas;
					SkillSprite[(int)SKILL_LABEL.PASSIVE].spriteName	= TempIcon;
				}
			}
		}
		
		// Same steps, written into the LINK slot.
		if(MyInfo.LinkSkillID > 0)
		{
			//ｽｷﾙ名
			skillid		= (int)Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID",MyInfo.LinkSkillID).SkillID;
			Tempskill	= Dorvaria.Japan.CT_SkillInfos.I[skillid];
			TempskillE	= Tempskill != null ? Dorvaria.Japan.CT_SkillEffectInfos.I[Tempskill.SkillEffectID] : null;
			if(Tempskill != null)
			{
				SkillObject[(int)SKILL_LABEL.LINK].SetActive(true);
				SkillLabel[(int)SKILL_LABEL.LINK].text = Tempskill.Name;
				
				string TempIcon = TempskillE.SkillIcon;
				if(TempIcon != null)
				{
					SkillSprite[(int)SKILL_LABEL.LINK].atlas		= iconAtlas;
					SkillSprite[(int)SKILL_LABEL.LINK].spriteName	= TempIcon;
				}
			}
		}
		
		// Same steps, written into the HIDDEN slot.
		if(MyInfo.HiddenSkillID > 0)
		{
			//ｽｷﾙ名
			skillid		= (int)Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID",MyInfo.HiddenSkillID).SkillID;
			Tempskill	= Dorvaria.Japan.CT_SkillInfos.I[skillid];
			TempskillE	= Tempskill != null ? Dorvaria.Japan.CT_SkillEffectInfos.I[Tempskill.SkillEffectID] : null;
			if(Tempskill != null)
			{
				SkillObject[(int)SKILL_LABEL.HIDDEN].SetActive(true);
				SkillLabel[(int)SKILL_LABEL.HIDDEN].text = Tempskill.Name;
				
				string TempIcon = TempskillE.SkillIcon;
				if(TempIcon != null)
				{
					SkillSprite[(int)SKILL_LABEL.HIDDEN].atlas		= iconAtlas;
					SkillSprite[(int)SKILL_LABEL.HIDDEN].spriteName	= TempIcon;
				}
			}
		}
		//季節カードか
		SeasonMark.enabled			= false;
		// The mark is shown only when GetSeasonCard returns a value for this card and
		// CT_SeasonCardInfos also has a row keyed by the card ID. Its sprite then comes from that
		// row's SeasonIcon.
		if(MyInfo != null)
		{
			Dorvaria.Japan.CT_SeasonCardInfos.Row	seasonCardInfoR = null;
			if(Dorvaria.Japan.DB_CardMultiple.GetSeasonCard((int)MyInfo.CardID) != null)
			{
				seasonCardInfoR = Dorvaria.Japan.CT_SeasonCardInfos.I[MyInfo.CardID];
			}
			//開催中のイベントならon
			if(seasonCardInfoR != null)
			{
				SeasonMark.enabled			= true;
				SeasonMark.spriteName	= seasonCardInfoR.SeasonIcon;
			}

		}
		
		yield return null;
	}
	// OnClickイベント ここから-------------------------
	public void OnClickShowBigCard()
	{
		// Shows the popup, and SetDialog_CardInfoPopup then runs with the new dialog's ID.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CardInfoPopup, SetDialog_CardInfoPopup, true));
	}
	
	//　カード詳細表示反映処理
	void SetDialog_CardInfoPopup(System.Guid dialogID)
	{
		// Needs SetInfo to have run so that Root and MyInfo are set. The popup gets OnActiveRoot
		// so it can bring Root back.
		Root.SetActive(false);
		unitDCardInfoPopup infoPopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogID).GetComponent<unitDCardInfoPopup>();
		if(infoPopup != null)
		{
			infoPopup.Setting_BasicInfo((int)MyInfo.CardID,OnActiveRoot);
		}
	}
	public void OnActiveRoot()
	{
		Root.SetActive(true);
	}
}
