/*
 * Plays a trophy level-up presentation with NGUI tweens on objects assigned in the Inspector.
 * SetMatineeTrophy must run first: it caches the tween components, hides every trophy and text,
 * and stores the caller and the message name. TrophyActive then slides letterbox bars in, spawns
 * effects, and scales or slides in the level-up text, the trophy picked by trophyNum and its
 * ability text. TrophyPasive reverses those moves, hides everything, and sends the stored message
 * to the caller, sometimes after a notice dialog. parentScript.isClick, on the caller's
 * unitDTrophyLevelUp, is set while steps run and decides whether the automatic exit starts.
 */
using UnityEngine;
using System.Collections;

public class matineeTrophy_garage : MonoBehaviour {
	//Unity上で割り当てるオブジェクト
	public GameObject	twTrophy;
	public GameObject	twTextAbility;
	public GameObject	textLevelUp;
	public GameObject	pos;
	
	//コード上使われる内容
	private TweenPosition		twpTrophy;
	private TweenScale			twsTrophy;
	private TweenPosition		twpLevelUpText;
	private TweenScale			twsLevelUpText;
	private TweenPosition		twpTextAbility;

	/// <summary>
	/// trophy and textAbility are indexed by trophyNum, and SetMatineeTrophy deactivates indices 0
	/// to 4, so each array needs at least five entries.
	/// </summary>
	public GameObject[]			trophy					= new GameObject[5];
	public GameObject[]			textAbility				= new GameObject[5];
	public GameObject[]			effect					= new GameObject[2];
	public GameObject[]			letterBox				= new GameObject[2];

	private GameObject[]		instEffect				= new GameObject[2];
	/// <summary>
	/// Picks which trophy and ability text are shown; it must be a valid index into trophy and
	/// textAbility.
	/// </summary>
	public int					trophyNum;

	/// <summary>
	/// Entry 0 moves the upper bar and entry 1 the lower bar, going by the positive and negative y
	/// values they tween between.
	/// </summary>
	private TweenPosition[]	twpLetterBox				= new TweenPosition[2];

	//調整用のVector3パラメータ
	private Vector3			strTrophyS				= new Vector3(3, 3, 3);
	private Vector3			endTrophyS				= new Vector3(1.5f,1.5f,1.5f);
	private Vector3			strTrophy				= new Vector3(0, 0, 0);
	private Vector3			endTrophy				= new Vector3(0,660,0);
	private Vector3			strLetterBoxH			= new Vector3(0,470,0);
	private Vector3			endLetterBoxH			= new Vector3(0,288,0);
	private Vector3			strLetterBoxL			= new Vector3(0,-470,0);
	private Vector3			endLetterBoxL			= new Vector3(0,-288,0);
	private Vector3			strLevelupS				= new Vector3(3f,3f,3f);
	private Vector3			endLevelupS				= new Vector3(1f,1f,1f);
	private Vector3			strLevelup				= new Vector3(0,240,0);
	private Vector3			endLevelup				= new Vector3(0,600,0);
	/// <summary>
	/// The ability text enters from x=-1660 to the centre and later leaves to x=+1660, so it
	/// crosses the screen left to right.
	/// </summary>
	private Vector3			strStrongText			= new Vector3(-1660,0,0);
	private Vector3			midStrongText			= new Vector3(0,0,0);
	private Vector3			endStrongText			= new Vector3(1660,0,0);
	
	/// <summary>
	/// destroyTime is the lifetime of the first effect; waitTime is the gap between animation steps
	/// in both coroutines.
	/// </summary>
	private float			destroyTime				= 3.0f;
	private float			waitTime				= 0.3f;

	//TrophyLevelUp UI連携
	private GameObject		_caller					= null;
	private unitDTrophyLevelUp	parentScript;
	private string			_func	= string.Empty;

	void Awake(){
		if(pos != null && textLevelUp != null && twTextAbility != null && textAbility.Length > 0 && twTrophy != null && trophy.Length > 0){
		}
	}

	/// <summary>
	/// Must be called before TrophyActive; caller must carry unitDTrophyLevelUp, and func is the
	/// method name later sent to it by SendMessageFunc.
	/// </summary>
	public void SetMatineeTrophy(GameObject caller, string func ,int useTrophyId){
		_caller = caller;
		_func = func;
		twpLevelUpText	= textLevelUp.GetComponent<TweenPosition>();
		twsLevelUpText	= textLevelUp.GetComponent<TweenScale>();
		twpTrophy		= twTrophy.GetComponent<TweenPosition>();
		twsTrophy		= twTrophy.GetComponent<TweenScale>();
		twpTextAbility	= twTextAbility.GetComponent<TweenPosition>();

		twpLetterBox[0]		= letterBox[0].GetComponent<TweenPosition>();
		twpLetterBox[1]		= letterBox[1].GetComponent<TweenPosition>();
		textLevelUp.SetActive(false);
		for(int i = 0; i < 5 ; i++){
			textAbility[i].SetActive(false);
			trophy[i].SetActive(false);
		}

		parentScript = caller.GetComponent<unitDTrophyLevelUp>();
	}
	/// <summary>
	/// Timeline: at 0 s the bars and first effect appear, at 0.3 s the level-up text and trophy, at
	/// 0.6 s the second effect and ability text, and after 3 more seconds the automatic exit may
	/// start.
	/// </summary>
	public IEnumerator TrophyActive(){
		parentScript.isClick = true;

		twpLetterBox[0].from 		= strLetterBoxH;
		twpLetterBox[0].to 			= endLetterBoxH;
		twpLetterBox[0].enabled 	= true;
		twpLetterBox[0].ResetToBeginning();
		twpLetterBox[1].from 		= strLetterBoxL;
		twpLetterBox[1].to 			= endLetterBoxL;
		twpLetterBox[1].enabled 	= true;
		twpLetterBox[1].ResetToBeginning();
		// The first effect is parented to pos, given parentScript.backSpr through its
		// ctrlRenderQueuePack if it has one, and removed after destroyTime.
		if(effect[0] != null){
			instEffect[0] = NGUITools.AddChild(pos,effect[0]);
			ctrlRenderQueuePack rqPack = instEffect[0].GetComponent<ctrlRenderQueuePack>();
			if(rqPack != null){
				rqPack.SetWidget(parentScript.backSpr);
			}
			Destroy(instEffect[0],destroyTime);
		}

		yield return new WaitForSeconds(waitTime);

		textLevelUp.SetActive(true);
		// Only the scale tween runs on entry: the text sits at y=240 and shrinks from 3 to 1; its
		// position tween is used on exit.
		textLevelUp.transform.localPosition= strLevelup;
		twsLevelUpText.from				= strLevelupS;
		twsLevelUpText.to				= endLevelupS;
		twsLevelUpText.enabled 			= true;
		twsLevelUpText.ResetToBeginning();

		trophy[trophyNum].SetActive(true);
		// The trophy starts at the origin and shrinks from 1.5× twice its final size; TrophyPasive
		// later moves it up to y=660.
		twTrophy.transform.localPosition	= strTrophy;
		twsTrophy.from					= strTrophyS;
		twsTrophy.to					= endTrophyS;
		twsTrophy.enabled 				= true;
		twsTrophy.ResetToBeginning();

		yield return new WaitForSeconds(waitTime);

		if(effect[1] != null){
			// The second effect has no timed destroy; TrophyPasive destroys it as its first step.
			instEffect[1] = NGUITools.AddChild(pos,effect[1]);
		}
		textAbility[trophyNum].SetActive(true);
		twpTextAbility.from				= strStrongText;
		twpTextAbility.to					= midStrongText;
		twpTextAbility.enabled 			= true;
		twpTextAbility.ResetToBeginning();

		// Clearing isClick here is what lets the check after the 3-second wait start the exit.
		parentScript.isClick = false;

		yield return new WaitForSeconds(3f);
		// The exit runs only if isClick is still false after the wait; setting it true first stops
		// the exit from being started twice.
		if(!parentScript.isClick){
			parentScript.isClick = true;
			StartCoroutine(TrophyPasive());
		}
	}

	/// <summary>
	/// Exit timeline: at 0 s the level-up text rises to y=600 and the trophy to y=660 after a 0.2 s
	/// delay, at 0.3 s the ability text leaves right, at 0.6 s the bars withdraw, and at 0.9 s
	/// everything is hidden.
	/// </summary>
	public IEnumerator TrophyPasive(){
		Destroy(instEffect[1]);

		twpLevelUpText.from				= strLevelup;
		twpLevelUpText.to				= endLevelup;
		twpLevelUpText.enabled 			= true;
		twpLevelUpText.ResetToBeginning();

		twpTrophy.from					= strTrophy;
		twpTrophy.to					= endTrophy;
		twpTrophy.delay					= 0.2f;
		twpTrophy.enabled 				= true;
		twpTrophy.ResetToBeginning();

		yield return new WaitForSeconds(waitTime);

		twpTextAbility.from				= midStrongText;
		twpTextAbility.to					= endStrongText;
		twpTextAbility.enabled 			= true;
		twpTextAbility.ResetToBeginning();

		yield return new WaitForSeconds(waitTime);
		twpLetterBox[0].from			= endLetterBoxH;
		twpLetterBox[0].to 				= strLetterBoxH;
		twpLetterBox[0].enabled 		= true;
		twpLetterBox[0].ResetToBeginning();
		twpLetterBox[1].from 			= endLetterBoxL;
		twpLetterBox[1].to 				= strLetterBoxL;
		twpLetterBox[1].enabled 		= true;
		twpLetterBox[1].ResetToBeginning();

		yield return new WaitForSeconds(waitTime);
		
		trophy[trophyNum].SetActive(false);
		textAbility[trophyNum].SetActive(false);
		textLevelUp.SetActive(false);

		// When BeforeTrophyLv equals the last index of CT_TrophyLevelInfos, e.g. 4 when it holds 5
		// entries, a notice dialog is shown and SendMessageFunc runs as its callback; otherwise
		// the caller is notified at once.
		if(sslProcess.I.dataLocal.BeforeTrophyLv == Dorvaria.Japan.CT_TrophyLevelInfos.I.Count - 1){
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog( Localization.Get("matineeTrophy_garage0"), Localization.Get("PE0451"), SendMessageFunc, null, SSL.eNpcPopupT.NpcPopup_Tina));
		}else{
			SendMessageFunc();
		}
	}
	
	/// <summary>
	/// Sends _func to the caller with this GameObject as the argument; does nothing if no caller
	/// was set.
	/// </summary>
	public void SendMessageFunc(){
		if(_caller != null){
			_caller.SendMessage(_func,gameObject);
		}
	}
}//public class matineeTrophy_garage : MonoBehaviour {
