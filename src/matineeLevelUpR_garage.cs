/*
 * Plays a level-up banner. Awake clones the level-up text, shield panel, completion text and two
 * letterbox bars under pos, then hides the three banner clones. LevelUpActive slides the bars in
 * and waits LetterBoxTime. It then spawns a short-lived shield-icon effect if one is set and shows
 * the banner with shrink and slide-in tweens. LevelUpPasive waits waitTime and then reverses the
 * banner: the text and panel rise, the completion text leaves to the right, and the bars close.
 * Both coroutines reuse the tween components cached in Awake, so Awake must have found all clones
 * first.
 */
using UnityEngine;
using System.Collections;

public class matineeLevelUpR_garage : MonoBehaviour
{
	/*
	 * @ LevelUpText
	 * (0)LevelUpText / (1)ShieldBD / (2)strongIcon
	 * 
	 * @ Decorate and destroy
	 * (0)LevelUpText / (1)ShieldBD / (2)strongIcon 
	*/
	public GameObject levelUpText;					// @0 레벨업 텍스트
	public GameObject shieldBD;						// @1 쉴드 패널
	public GameObject strongText;					// @2 강화완료 텍스트
	/*
	 * @Decorate and destroy
	 * (3)shieldIcon
	 */
	public GameObject effectShieldIconSpawn;					// @3 쉴드 변경 아이콘이펙트
	/// <summary>
	/// Cloned twice in Awake, once for the upper bar and once for the lower bar.
	/// </summary>
	public GameObject letterBox;					// @4 레터박스
	/// <summary>
	/// Parent for every clone made here; all local positions below are relative to it.
	/// </summary>
	public GameObject pos;							// @5 생성할 위치

	/////////////////////////////////////////////
	// instantiate base
	/////////////////////////////////////////////
	private GameObject instLevelUpText;					// @0 레벨업 텍스트
	private GameObject instShieldBD;						// @1 쉴드 패널
	private GameObject instStrongText;					// @2 강화완료 텍스트
	private GameObject instEffectShieldIcon;					// @3 쉴드 변경 아이콘
	private GameObject instLetterBoxH;					// @4 레터박스 위
	private GameObject instLetterBoxL;					// @5 레터박스 아래

	/*
	 * 0 = TweenScale
	 * 1 = FromValue
	 * 2 = ToValue
	 * 3 = TweenDuration
	 * 4 = TweenStyle
	 */
	private Vector3 bigSize =  new Vector3(2f, 2f, 2f);
	/// <summary>
	/// Used as the from/to pair of the scale tweens, so the level-up text and shield panel shrink
	/// from double size to normal.
	/// </summary>
	private Vector3 nomalSize =  new Vector3(1f, 1f, 1f);
	private TweenScale twsLevelUpText;
	private TweenScale twsShieldIcon;
	private TweenScale twsStrongText;
	/*
	 * 0 = TweenPosition
	 * 1 = FromValue
	 * 2 = ToValue
	 * 3 = TweenDelay
	 */
	private Vector3 startLevelUpText = new Vector3(0f,10f,-1f);
	private Vector3 endLevelUpText = new Vector3(0f,420f,-1f);
	private TweenPosition twpLevelUpText;
	
	/// <summary>
	/// The completion text crosses in two legs at y=-227: from x=-1020 to the centre in
	/// LevelUpActive, then from the centre to x=1020 in LevelUpPasive.
	/// </summary>
	private Vector3 startStrongText = new Vector3(-1020f, -227f, 0f);
	private Vector3 midStrongText = new Vector3(0f, -227f, 0f);
	private Vector3 endStrongText = new Vector3(1020f, -227f, 0f);
	private TweenPosition twpStrongText;
	
	private Vector3 startShieldBD = new Vector3(0f,50f,-1f);
	private Vector3 endShieldBD = new Vector3(0f,500f,-1f);
	private TweenPosition twpShieldIcon;

	/// <summary>
	/// Each bar starts at ±470 and slides inward to ±295, a move of 175 units; the closing tween
	/// swaps from and to.
	/// </summary>
	private Vector3 startLetterBoxH = new Vector3(0f,470f,0f);
	private Vector3 endLetterBoxH = new Vector3(0f,295f,0f);
	private TweenPosition twpLetterBoxH;
	private Vector3 endLetterBoxL = new Vector3(0f,-295f,0f);
	private Vector3 startLetterBoxL = new Vector3(0f,-470f,0f);	
	private TweenPosition twpLetterBoxL;

	// @ Timer
	private float waitTime = 4f;				// 최초 대기시간
	/// <summary>
	/// Pause between the bars starting to move and the banner appearing, and between the exit
	/// tweens and the bars closing.
	/// </summary>
	private float LetterBoxTime = .4f;			// 레터박스가 보이는 시간
	/// <summary>
	/// Lifetime passed to Destroy for each shield-icon effect clone.
	/// </summary>
	private float destroyTime = 3f;				// 쉴드 변경에 사용한 이펙트가 사라질 시간
	
	void Awake()
	{
		if	(levelUpText	!=	null	&&
			shieldBD		!=	null	&&
			strongText		!=	null	&&
			pos				!=	null	&&
			letterBox		!=	null)
		{
			// Instantiate
			instLevelUpText	= NGUITools.AddChild(pos, levelUpText);		// @0 레벨업 텍스트
			instShieldBD	= NGUITools.AddChild(pos, shieldBD);		// @1 쉴드 패널
			instStrongText	= NGUITools.AddChild(pos, strongText);		// @2 강화완료 텍스트
			// Both bars come from the same prefab and are told apart only by the start positions
			// set below.
			instLetterBoxH	= NGUITools.AddChild(pos, letterBox);
			instLetterBoxL	= NGUITools.AddChild(pos, letterBox);
		}
		twsLevelUpText	= instLevelUpText.GetComponent<TweenScale>();
		twpLevelUpText	= instLevelUpText.GetComponent<TweenPosition>();
		twsShieldIcon	= instShieldBD.GetComponent<TweenScale>();
		twpShieldIcon	= instShieldBD.GetComponent<TweenPosition>();
		twpStrongText	= instStrongText.GetComponent<TweenPosition>();
		twpLetterBoxH	= instLetterBoxH.GetComponent<TweenPosition>();
		twpLetterBoxL	= instLetterBoxL.GetComponent<TweenPosition>();
		// 레터박스 초기 설정
		twpLetterBoxH.transform.localPosition = startLetterBoxH;
		twpLetterBoxL.transform.localPosition = startLetterBoxL;
		instLevelUpText.SetActive(false);
		instShieldBD.SetActive(false);
		instStrongText.SetActive(false);
	}
	void Start()
	{
	}
	public IEnumerator LevelUpActive()
	{
		// Letter Box Animation
		twpLetterBoxH.from = startLetterBoxH;
		twpLetterBoxH.to = endLetterBoxH;
		twpLetterBoxH.delay = 0f;
		twpLetterBoxH.enabled = true;
		twpLetterBoxH.ResetToBeginning();
		twpLetterBoxL.from = startLetterBoxL;
		twpLetterBoxL.to = endLetterBoxL;
		twpLetterBoxL.delay = 0f;
		twpLetterBoxL.enabled = true;
		twpLetterBoxL.ResetToBeginning();
		yield return new WaitForSeconds(LetterBoxTime);
		// Shield Icon Animaton
		if(effectShieldIconSpawn != null)
		{
			instEffectShieldIcon = NGUITools.AddChild (pos, effectShieldIconSpawn);
			// Each effect clone is removed destroyTime seconds after it is made.
			Destroy(instEffectShieldIcon, destroyTime);
		}
		// 연출 시작
		instLevelUpText.SetActive(true);
		instShieldBD.SetActive(true);
		instStrongText.SetActive(true);
		// Only the completion text gets a position tween here, so the level-up text and panel are
		// put back at their start positions directly.
		twpLevelUpText.transform.localPosition = startLevelUpText;
		twpShieldIcon.transform.localPosition = startShieldBD;
		twpStrongText.transform.localPosition = startStrongText;
		twsLevelUpText.from = bigSize;
		twsLevelUpText.to = nomalSize;
		twsLevelUpText.enabled = true;
		twsLevelUpText.ResetToBeginning();
		twsShieldIcon.from = bigSize;
		twsShieldIcon.to = nomalSize;
		twsShieldIcon.enabled = true;
		twsShieldIcon.ResetToBeginning();
		twpStrongText.from = startStrongText;
		twpStrongText.to = midStrongText;
		// The completion text waits one second before sliding in, so it arrives after the scale
		// tweens have started.
		twpStrongText.delay = 1f;
		twpStrongText.enabled = true;
		twpStrongText.ResetToBeginning();
	}
	IEnumerator LevelUpPasive()
	{
		// Keeps the banner on screen for waitTime seconds before it leaves.
		yield return new WaitForSeconds(waitTime);
		twpLevelUpText.from = startLevelUpText;
		twpLevelUpText.to = endLevelUpText;
		twpLevelUpText.enabled = true;
		twpLevelUpText.ResetToBeginning();
		twpShieldIcon.from = startShieldBD;
		twpShieldIcon.to = endShieldBD;
		twpShieldIcon.enabled = true;
		twpShieldIcon.ResetToBeginning();
		twpStrongText.from = midStrongText;
		twpStrongText.to = endStrongText;
		// Clears the one-second delay set by LevelUpActive so the exit slide begins at once.
		twpStrongText.delay = 0f;
		twpStrongText.enabled = true;
		twpStrongText.ResetToBeginning();
		yield return new WaitForSeconds(LetterBoxTime);
		// Letter Box Animation
		twpLetterBoxH.from = endLetterBoxH;
		twpLetterBoxH.to = startLetterBoxH;
		// The bars start closing 0.3 s after LetterBoxTime has passed, so they begin about 0.7 s
		// into the exit.
		twpLetterBoxH.delay = .3f;
		twpLetterBoxH.enabled = true;
		twpLetterBoxH.ResetToBeginning();
		twpLetterBoxL.from = endLetterBoxL;
		twpLetterBoxL.to = startLetterBoxL;
		twpLetterBoxL.delay = .3f;
		twpLetterBoxL.enabled = true;
		twpLetterBoxL.ResetToBeginning();
	}
}
