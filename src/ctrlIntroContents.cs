/*
 * Runs a looping, voiced character narration, intended to fill the time while something downloads,
 * and keeps a progress bar in step with a download descriptor. Start (only when the layer layout
 * is Empty) or SettingIntro sets it up: it hides every background, fills loopRecord with localized
 * lines and calls MsgNextClick to show the first record. After that, each MsgNextClick or
 * VoicePlayEnd call either speeds up the text being typed or moves to the next record. Moving on
 * can swap the background, rebuild the speaking character under attachNpc and replace the playing
 * voice clip. SkipOn or SkipAuto stores a receiver and method name, and the skip path tears down
 * the character and voice before sending that message.
 */
using Mosframe;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Introdution Scenario management script
/// </summary>
public class ctrlIntroContents : Mosframe.AssetBundle.xAssetBundleBehaviour
{
	/// <summary>
	/// One narration line, holding the speaker's display name, which character prefab to show, the
	/// text to type, and indexes into introVoice and introBg.
	/// </summary>
	public class IntroRecord
	{
		public eNpcIntro npcIndex;
		public string npcName = string.Empty;
		public string npcNarration = string.Empty;
		public int npcVoiceId;
		public int backImageId;

		public IntroRecord(string name, eNpcIntro npcId, string nar, int voiceId, int imageId)
		{
			npcName			= name;
			npcIndex		= npcId;
			npcNarration	= nar;
			npcVoiceId		= voiceId;
			backImageId		= imageId;
		}
	}
	/// <summary>
	/// The numeric value of each entry (Tina 0, Jena 1, Khali 2, Seulgi 3, Miyu 4) is cast to int
	/// and used as an index into introNpc, so the prefab array must follow this order.
	/// </summary>
	public enum eNpcIntro
	{		
		NpcTina,
		NpcJena,
		NpcKhali,
		NpcSeulgi,
		NpcMiyu,
	}

	//Intro Material
	public UISlider progressbar;
	public UISprite progressbarStick;
	public UILabel textProgressDesc;

	/// <summary>
	/// Indexed by IntroRecord.backImageId, which runs from 0 to 10 in MakeRecord, so this array
	/// needs eleven entries for every background to appear.
	/// </summary>
	public UITexture[] introBg;
	/// <summary>
	/// Indexed by IntroRecord.npcVoiceId; a record whose id is not below this array's length plays
	/// no voice.
	/// </summary>
	public AudioClip[] introVoice;
	public AudioClip[] touchSoundTina;
	public AudioClip[] touchSoundKhali;
	public AudioClip[] touchSoundJena;
	public AudioClip[] touchSoundSeulgi;
	public AudioClip[] touchSoundMiyu;
	/// <summary>
	/// Prefabs indexed by (int)eNpcIntro; one is instantiated under attachNpc whenever the speaker
	/// changes.
	/// </summary>
	public GameObject[] introNpc;

	public GameObject btnSkip;

	//Fixed content.
	public GameObject attachNpc;

	public UILabel inputNpcName;
	public UILabel inputNarration;

	/// <summary>
	/// All narration records in play order, filled by MakeRecord and walked by recordIndex in
	/// MsgNextClick.
	/// </summary>
	private List<IntroRecord> loopRecord = new List<IntroRecord>();
	/// <summary>
	/// Character instances currently under attachNpc; every teardown destroys and clears them so
	/// only one speaker is shown at a time.
	/// </summary>
	private List<GameObject> InstList = new List<GameObject>();

	[HideInInspector]
	public SSL.sslDownloadInfo downloadInfo;

	/// <summary>
	/// Receiver of the skip message; stays null until SkipOn or SkipAuto sets it, and the skip
	/// paths do nothing while it is null.
	/// </summary>
	protected GameObject _sender;
	/// <summary>
	/// Name of the method that SendMessage calls on _sender when skipping.
	/// </summary>
	protected string _function;

	protected unitTypewriter _typeWriter;
	protected bool playingBG = false;

	/// <summary>
	/// Position in loopRecord of the record now shown; after the last record it wraps to 1, not 0.
	/// </summary>
	protected int recordIndex;
	/// <summary>
	/// Null until the first MsgNextClick; that null is what selects MsgNextClick's first-record
	/// branch.
	/// </summary>
	protected IntroRecord recordData;

	private List<AudioClip> currTouchSoundList = new List<AudioClip>();
	private List<AudioClip> usedTouchSoundList = new List<AudioClip>();

	/// <summary>
	/// Background texture last made active by showBackground; given to each new character's
	/// ctrlRenderQueuePack.
	/// </summary>
	protected UITexture recordBackImage;

	/// <summary>
	/// Handle of the voice clip now playing, kept so it can be stopped before the next clip starts
	/// or when skipping.
	/// </summary>
	protected SOUNDDATA dataSndVoice;
	/// <summary>
	/// False while the current line is still being typed; NextNarration sets it, and it decides
	/// whether a tap speeds up the text or moves on.
	/// </summary>
	protected bool _nextNarration;

	protected override IEnumerator Start()
	{
		// The base class setup has to finish before any of the scene objects below are touched.
		yield return StartCoroutine(base.Start());

		// Outside the Empty layout, nothing starts here; setup then has to come through
		// SettingIntro.
		if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Empty)
		{
			// Intro Layer 에서만 동작
			btnSkip.SetActive(false);

			_typeWriter = inputNarration.gameObject.GetComponent<unitTypewriter>();

			// int.MinValue matches no array index, so this hides every background before the first
			// record picks one.
			showBackground(int.MinValue);

			MakeRecord();
			MsgNextClick();
		}
	}

	/// <summary>
	/// Checks that every inspector reference is assigned and that each array has at least one
	/// element.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (	progressbar == null || progressbarStick == null || textProgressDesc == null
			||	introBg == null ||	0 >= introBg.Length
			||	introVoice == null || 0 >= introVoice.Length
			||	touchSoundTina == null || 0 >= touchSoundTina.Length
			||	touchSoundKhali == null || 0 >= touchSoundKhali.Length
			||	touchSoundJena == null || 0 >= touchSoundJena.Length
			||	touchSoundSeulgi == null ||	0 >= touchSoundSeulgi.Length
			||	touchSoundMiyu == null || 0 >= touchSoundMiyu.Length
			||	introNpc == null || 0 >= introNpc.Length
			||	btnSkip == null
			||	attachNpc == null
			||	inputNpcName == null || inputNarration == null
			)
		{
			// A missing reference is only logged; Start and the other methods still run against
			// it.
			Debug.LogError("ctrlIntroContents is not Valid");
			return;
		}
	}

	/// <summary>
	/// Adds 116 records, with text keys 0 to 115, in fixed order: Tina on backgrounds 0–2, Khali on
	/// 3–4, Jena on 5–6, Seulgi on 7–8 and Miyu on 9–10. Each record's voice id is one less than
	/// its text key, so key 1 uses voice 0 and key 115 uses voice 114. Appends to loopRecord
	/// without clearing it.
	/// </summary>
	protected void MakeRecord()
	{
		// The voice id int.MaxValue can never be below introVoice.Length, so this opening line is
		// always silent. Because the loop wraps back to index 1, it is shown only once.
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents0"), int.MaxValue, 0));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents1"), 0, 0));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents2"), 1, 0));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents3"), 2, 0));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents4"), 3, 0));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents5"), 4, 0));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents6"), 5, 1));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents7"), 6, 1));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents8"), 7, 1));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents9"), 8, 1));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents10"), 9, 1));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents11"), 10, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents12"), 11, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents13"), 12, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents14"), 13, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents15"), 14, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents16"), 15, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents17"), 16, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents18"), 17, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents19"), 18, 2));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname0"), eNpcIntro.NpcTina, Localization.Get("ctrlIntroContents20"), 19, 2));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents21"), 20, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents22"), 21, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents23"), 22, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents24"), 23, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents25"), 24, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents26"), 25, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents27"), 26, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents28"), 27, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents29"), 28, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents30"), 29, 3));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents31"), 30, 3));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents32"), 31, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents33"), 32, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents34"), 33, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents35"), 34, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents36"), 35, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents37"), 36, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents38"), 37, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents39"), 38, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents40"), 39, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents41"), 40, 4));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname1"), eNpcIntro.NpcKhali, Localization.Get("ctrlIntroContents42"), 41, 4));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents43"), 42, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents44"), 43, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents45"), 44, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents46"), 45, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents47"), 46, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents48"), 47, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents49"), 48, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents50"), 49, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents51"), 50, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents52"), 51, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents53"), 52, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents54"), 53, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents55"), 54, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents56"), 55, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents57"), 56, 5));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents58"), 57, 5));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents59"), 58, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents60"), 59, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents61"), 60, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents62"), 61, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents63"), 62, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents64"), 63, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents65"), 64, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents66"), 65, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents67"), 66, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents68"), 67, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents69"), 68, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents70"), 69, 6));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname2"), eNpcIntro.NpcJena, Localization.Get("ctrlIntroContents71"), 70, 6));

		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents72"), 71, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents73"), 72, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents74"), 73, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents75"), 74, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents76"), 75, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents77"), 76, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents78"), 77, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents79"), 78, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents80"), 79, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents81"), 80, 7));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents82"), 81, 7));
		
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents83"), 82, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents84"), 83, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents85"), 84, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents86"), 85, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents87"), 86, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents88"), 87, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents89"), 88, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents90"), 89, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents91"), 90, 8));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname3"), eNpcIntro.NpcSeulgi, Localization.Get("ctrlIntroContents92"), 91, 8));
		
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents93"), 92, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents94"), 93, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents95"), 94, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents96"), 95, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents97"), 96, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents98"), 97, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents99"), 98, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents100"), 99, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents101"), 100, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents102"), 101, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents103"), 102, 9));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents104"), 103, 9));
		
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents105"), 104, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents106"), 105, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents107"), 106, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents108"), 107, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents109"), 108, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents110"), 109, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents111"), 110, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents112"), 111, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents113"), 112, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents114"), 113, 10));
		loopRecord.Add(new IntroRecord(Localization.Get("npcname4"), eNpcIntro.NpcMiyu, Localization.Get("ctrlIntroContents115"), 114, 10));
	}

	/// <summary>
	/// Copies the download percentage and description into the progress UI every frame while
	/// downloadInfo reports progress, and leaves the last values in place afterwards.
	/// </summary>
	void Update()
	{
		// 다운로드 진행도 표시
		if(downloadInfo != null && downloadInfo.isProgress)
		{
			progressbar.value = downloadInfo.percent;
			textProgressDesc.text = downloadInfo.textDesc;
		}
	}

	/// <summary>
	/// Rebuilds currTouchSoundList as a copy of the given character's touch clip array and empties
	/// usedTouchSoundList. A null array leaves both lists empty.
	/// </summary>
	void SetTouchSoundList(eNpcIntro npcType)
	{
		usedTouchSoundList.Clear();
		currTouchSoundList.Clear();

		AudioClip[] tmp = null;
		switch(npcType)
		{
		case eNpcIntro.NpcTina: tmp = touchSoundTina; break;
		case eNpcIntro.NpcJena: tmp = touchSoundJena; break;
		case eNpcIntro.NpcKhali: tmp = touchSoundKhali; break;
		case eNpcIntro.NpcSeulgi: tmp = touchSoundSeulgi; break;
		case eNpcIntro.NpcMiyu: tmp = touchSoundMiyu; break;
		}
		
		// The switch covers every enum value, so this is reached only when the chosen inspector
		// array itself is null.
		if(tmp == null) return ;
		
		foreach(AudioClip name in tmp)
		{
			currTouchSoundList.Add(name);
		}
	}

	/// <summary>
	/// Setting a dynamic download information from lobby asssetBundle.
	/// </summary>
	public void SettingIntro(SSL.sslDownloadInfo downInfo)
	{
		// The other entry point besides Start: it stores the download descriptor that Update
		// reads, then runs the same setup steps as Start.
		downloadInfo = downInfo;

		btnSkip.SetActive(false);
		
		_typeWriter = inputNarration.gameObject.GetComponent<unitTypewriter>();
		
		showBackground(int.MinValue);
		
		MakeRecord();
		MsgNextClick();
	}

	/// <summary>
	/// Two passes: the first activates the background at index and records it in recordBackImage,
	/// and the second deactivates every other one. An index outside the array hides everything and
	/// leaves recordBackImage as it was.
	/// </summary>
	public void showBackground(int index)
	{
		for (int i = 0; i < introBg.Length; i++)
		{
			if (index == i)
			{
				introBg[i].gameObject.SetActive(true);
				recordBackImage = introBg[i]; 
			}
		}

		for (int i = 0; i < introBg.Length; i++)
		{
			if (index != i)
			{
				introBg[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Advances exactly as a tap would. If the current line has finished typing the next record
	/// starts; otherwise typing is only sped up.
	/// </summary>
	public void VoicePlayEnd(SOUNDDATA soundData)
	{
		MsgNextClick();
	}

	/// <summary>
	/// Three cases. With no record yet it shows record 0 and builds everything from scratch. While
	/// a line is still typing it only raises the typing speed. Otherwise it steps to the next
	/// record and changes only what differs from the previous one.
	/// </summary>
	public void MsgNextClick()
	{
		if (recordData == null)
		{
			recordIndex = 0;
			recordData = loopRecord[recordIndex];

			inputNpcName.text = recordData.npcName;
			// NextNarration is passed as StartTypewrite's third argument; once it sets
			// _nextNarration, the next call to this method advances instead of speeding up.
			_typeWriter.StartTypewrite(recordData.npcNarration, 10, NextNarration);
			_nextNarration = false;

			showBackground(recordData.backImageId);

			// Clears out any character left from earlier before the first speaker is added.
			for (int i = 0; i < InstList.Count; i++)
			{
				DestroyImmediate(InstList[i]);
			}
			InstList.Clear();
			
			// Here the prefab index is range-checked, so a short introNpc array only leaves this
			// first speaker missing.
			if ((int)recordData.npcIndex < introNpc.Length)
			{
				GameObject inst = NGUITools.AddChild(attachNpc, introNpc[(int)recordData.npcIndex]);

				InstList.Add(inst);

				UIButton btn = inst.GetComponent<UIButton>();
				if (btn != null)
				{
					// Binds the button to MsgClickNpc by its method name, so renaming that method
					// silently breaks the binding.
					btn.onClick.Add(new EventDelegate(this, "MsgClickNpc"));
				}

				ctrlRenderQueuePack pack = inst.gameObject.GetComponent<ctrlRenderQueuePack>();
				if (pack != null)
				{
					// Relies on showBackground having set recordBackImage just above.
					pack.SetWidget(recordBackImage);
				}
			}

			// Stops any previous clip so that two voices never overlap.
			if (dataSndVoice != null)
			{
				sslProcess.I.Sound.Stop_Sound(dataSndVoice);
				dataSndVoice = null;
			}
			if (recordData.npcVoiceId < introVoice.Length)
			{
				dataSndVoice = sslProcess.I.Sound.Play_SoundClip(Table.Enumerations.SoundType.Voice, introVoice[recordData.npcVoiceId], false);
			}

			SetTouchSoundList(recordData.npcIndex);
		}
		else
		if (_nextNarration == false)
		{
			// current record writing Floating...
			_typeWriter.charsPerSecond = 1000;
		}
		else
		{
			// next record
			recordIndex++;
			// Past the last record (index 116 with 116 records) the loop wraps to 1, skipping the
			// silent opening record 0. Example: from index 115 (Miyu, background 10) the next step
			// shows record 1 (Tina, background 0, voice 0), so both the background and the
			// character change.
			if (recordIndex >= loopRecord.Count)
			{
				recordIndex = 1;
			}

			IntroRecord record = loopRecord[recordIndex];
			// The background is swapped only when its id differs, for example between index 20
			// (background 2) and 21 (background 3). It is done before the character rebuild so
			// recordBackImage is current for the render queue pack.
			if (record.backImageId != recordData.backImageId)
			{
				showBackground(record.backImageId);
			}
			inputNpcName.text = record.npcName;
			_typeWriter.StartTypewrite(record.npcNarration, 10, NextNarration);
			_nextNarration = false;

			// The character is rebuilt only when the speaker changes, such as Tina to Khali at
			// index 21. Unlike the first-record branch, there is no range check on introNpc here.
			if (record.npcIndex != recordData.npcIndex)
			{
				int i;
				for (i = 0; i < InstList.Count; i++)
				{
					DestroyImmediate(InstList[i]);
				}
				InstList.Clear();

				GameObject inst = NGUITools.AddChild(attachNpc, introNpc[(int)record.npcIndex]);
				InstList.Add(inst);

				UIButton btn = inst.GetComponent<UIButton>();
				if (btn != null)
				{
					btn.onClick.Add(new EventDelegate(this, "MsgClickNpc"));
				}

				ctrlRenderQueuePack pack = inst.gameObject.GetComponent<ctrlRenderQueuePack>();
				if (pack != null)
				{
					pack.SetWidget(recordBackImage);
				}

				// The touch sound list is reset only when the speaker changes, so it stays the
				// same across one character's consecutive lines.
				SetTouchSoundList(record.npcIndex);
			}

			// Any previous voice is stopped on every advance, even for the same speaker, before
			// the new record's clip starts.
			if (dataSndVoice != null)
			{
				sslProcess.I.Sound.Stop_Sound(dataSndVoice);
				dataSndVoice = null;
			}
			if (record.npcVoiceId < introVoice.Length)
			{
				dataSndVoice = sslProcess.I.Sound.Play_SoundClip(Table.Enumerations.SoundType.Voice, introVoice[record.npcVoiceId], false);
			}

			// Assigned last because the comparisons above need the previous record's background
			// and speaker.
			recordData = record;
		}
	}

	/// <summary>
	/// Marks the current line as fully typed, so the next MsgNextClick or VoicePlayEnd moves to the
	/// next record.
	/// </summary>
	public void NextNarration()
	{
		_nextNarration = true;
	}

	/// <summary>
	/// Acts only once SkipOn or SkipAuto has given a non-null receiver and a non-empty method name;
	/// otherwise a tap does nothing.
	/// </summary>
	public void MsgSkipClick()
	{
		if(_sender != null && string.IsNullOrEmpty(_function) == false)
		{
			for (int i = 0; i < InstList.Count; i++)
			{
				DestroyImmediate(InstList[i]);
			}
			InstList.Clear();

			if (dataSndVoice != null)
			{
				sslProcess.I.Sound.Stop_Sound(dataSndVoice);
				dataSndVoice = null;
			}
			
			if (currTouchSoundList != null)
			{
				currTouchSoundList.Clear();
				// The touch sound lists are set to null here, not just emptied, and only SkipAuto
				// also does this.
				currTouchSoundList = null;
			}

			if (usedTouchSoundList != null)
			{
				usedTouchSoundList.Clear();
				usedTouchSoundList = null;
			}

			// Unity's SendMessage calls the method with this name on the receiver's components and
			// passes this GameObject as the argument.
			_sender.SendMessage(_function, this.gameObject);
		}
	}

	/// <summary>
	/// Screen 이 터치되면 해당 Object 로 Msg 를 발생시킨다.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="function">Function.</param>
	public void SkipOn(GameObject sender, string function)
	{
		this._sender = sender;
		this._function = function;
		btnSkip.SetActive(true);
	}

	/// <summary>
	/// Auto Msg 발생 
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="function">Function.</param>
	public void SkipAuto(GameObject sender, string function)
	{
		this._sender = sender;
		this._function = function;

		if(_sender != null && string.IsNullOrEmpty(_function) == false)
		{
			for (int i = 0; i < InstList.Count; i++)
			{
				DestroyImmediate(InstList[i]);
			}
			InstList.Clear();

			if (dataSndVoice != null)
			{
				sslProcess.I.Sound.Stop_Sound(dataSndVoice);
				dataSndVoice = null;
			}
			
			if (currTouchSoundList != null)
			{
				currTouchSoundList.Clear();
				currTouchSoundList = null;
			}
			
			if (usedTouchSoundList != null)
			{
				usedTouchSoundList.Clear();
				usedTouchSoundList = null;
			}
			_sender.SendMessage(_function, this.gameObject);
		}
	}

	/// <summary>
	/// Target of the EventDelegate added to each character instance's UIButton. Its body is empty,
	/// so taps on the character trigger nothing.
	/// </summary>
	public void MsgClickNpc()
	{
	}
}
