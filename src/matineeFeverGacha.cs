/*
 * Runs a fever gacha presentation. Awake caches the tweens and hides every part. FeverGachaActive
 * starts a coroutine that shows the background, brings two lights together at the centre, slides
 * kamiObj in from the left, and scales in the first fever object 0.3 s later. SetDinaEffect and
 * SetCardEffect each pop in one item image with its message, SetEffectPos spreads the two images
 * apart when both are showing, TimeCounter scales in the time display, and FeverGachaPasive hides
 * everything again.
 */
using UnityEngine;
using System.Collections;
using SSL;
using Dorvaria;

public class matineeFeverGacha : MonoBehaviour
{
	private TweenPosition twpKamiObj;
	public GameObject kamiObj;
	public GameObject bgObj;

    public GameObject timeObj;
    public  UILabel   limitTime;

    private TweenScale twsTimeObj;

    //システムメッセージに表示する文言
    public UILabel lbl_Dina;
    public UILabel lbl_Card;

	public GameObject[] feverObj = new GameObject[2];	//FEVERオブジェクト
	public GameObject[] itemObj = new GameObject[2];		//アイテム画像
	public GameObject[] lightObj = new GameObject[2];	//光オブジェクト
	public float _chancePer = 0.4f;			// 発生する確率

	private TweenScale[] twsFeverObj = new TweenScale[2];	//FEVERオブジェクトのTween
	private TweenScale[] twsItemObj = new TweenScale[2];	//アイテム画像のTween
	private TweenPosition[] twpLightObj = new TweenPosition[2];	//光オブジェクトのTween
	private float _randomNum;
	private float _timer = 600f; //10分で実行できる

	/// <summary>
	/// This pop-in scale goes from 0.2 to full size and is shared by the fever object, the item
	/// images and the time display.
	/// </summary>
	private Vector3[] vecFever = {new Vector3(0.2f, 0.2f, 0.2f), 
										new Vector3(1f, 1f, 1f)};

	/// <summary>
	/// kamiObj slides 454 units to the right, from -878 to -424.
	/// </summary>
	private Vector3[] vecKami = {new Vector3(-878,0,0), 
									new Vector3(-424,0,0)};

	/// <summary>
	/// The two lights start 72 units below and 72 units above and meet at 0.
	/// </summary>
	private Vector3[] vecLight = {new Vector3(0,-72, 0), 
									new Vector3(0,0, 0),
									new Vector3(0,72, 0)};
	

	// Use this for initialization
	void Awake () 
	{
		if (kamiObj != null && timeObj != null && bgObj != null)
        {
			// The tween arrays hold two entries, so feverObj, itemObj and lightObj need at least
			// two entries each, and more than two fever entries would index past them.
			for (int n = 0; n < feverObj.Length; n++) 
			{
				twsFeverObj[n] = feverObj[n].GetComponent<TweenScale>();
				twsItemObj[n] = itemObj[n].GetComponent<TweenScale>();
				twpLightObj[n] = lightObj[n].GetComponent<TweenPosition>();
				twsFeverObj[n].gameObject.SetActive(false);
				twsItemObj[n].gameObject.SetActive(false);
				twpLightObj[n].gameObject.SetActive(false);
			}
			twpKamiObj = kamiObj.GetComponent<TweenPosition>();
            twsTimeObj = timeObj.GetComponent<TweenScale>();
			twpKamiObj.gameObject.SetActive(false);
            twsTimeObj.gameObject.SetActive(false);
			bgObj.SetActive(false);
		}
	}

	public void FeverGachaActive()
	{
		StartCoroutine(FeverGachaAction());
	}

	//電脳ダイブガシャで無限大を引いた時のシステムメッセージ
	public void SetDinaEffect(string effect)
	{
        

		itemObj[0].gameObject.SetActive(true);
		// This is the position used when only this item shows; SetEffectPos moves it if the card
		// item is also active.
		itemObj[0].gameObject.transform.localPosition = new Vector3(140,-233,0);
		twsItemObj[0].from = vecFever[0];
		twsItemObj[0].to = vecFever[1];
		twsItemObj[0].enabled = true;
		twsItemObj[0].ResetToBeginning();
		lbl_Dina.text = effect;
	}

	//カードガシャ中であればカードがでる。
	public void SetCardEffect(string effect)
	{
		itemObj[1].gameObject.SetActive(true);
		itemObj[1].gameObject.transform.localPosition = new Vector3(133,-233,0);
		twsItemObj[1].from = vecFever[0];
		twsItemObj[1].to = vecFever[1];
		twsItemObj[1].enabled = true;
		twsItemObj[1].ResetToBeginning();
		lbl_Card.text = effect;
	}

	//無限大ディナとカード両方引いた発生時の見え方。1個だけだと表示位置が違う。
	public void SetEffectPos()
	{
		// This must run after both setters; when only one image is showing, it keeps the position
		// its setter gave it.
		if(itemObj[0].gameObject.activeSelf == true && itemObj[1].gameObject.activeSelf == true)
		{
			itemObj[0].gameObject.transform.localPosition = new Vector3(-82f,-233f,0);
			itemObj[1].gameObject.transform.localPosition = new Vector3(311f,-233f,0);
		}
	}
    //◆時間制御を行う

    //時間制御設定
    public void TimeCounter()
    {
        timeObj.gameObject.SetActive(true);
        // The time display reuses the fever pop-in from 0.2 to full scale.
        twsTimeObj.from = vecFever[0];
        twsTimeObj.to = vecFever[1];
        twsTimeObj.enabled = true;
        twsTimeObj.ResetToBeginning();
    }

	//fever_gacha用の演出
	private IEnumerator FeverGachaAction()
	{		
		bgObj.SetActive(true);
		//光
		lightObj[0].SetActive(true);
		twpLightObj[0].from = vecLight[0];
		twpLightObj[0].to = vecLight[1];
		twpLightObj[0].enabled = true;
		twpLightObj[0].ResetToBeginning();
		
		lightObj[1].SetActive(true);
		twpLightObj[1].from = vecLight[2];
		twpLightObj[1].to = vecLight[1];
		twpLightObj[1].enabled = true;
		twpLightObj[1].ResetToBeginning();

		
		//神
		twpKamiObj.gameObject.SetActive(true);
		twpKamiObj.from = vecKami[0];
		twpKamiObj.to = vecKami[1];
		twpKamiObj.enabled = true;
		twpKamiObj.ResetToBeginning();
		
		yield return new WaitForSeconds(0.3f);
		
		//フィーバー
		feverObj[0].SetActive(true);
		twsFeverObj[0].from = vecFever[0];
		twsFeverObj[0].to = vecFever[1];
		twsFeverObj[0].enabled = true;
		twsFeverObj[0].ResetToBeginning();
		
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.2f);
	}

	private void FeverGachaPasive()
	{
        // Both slots of the light, fever and item objects are hidden, along with kamiObj, the time
        // display and the background.
        for (int n = 0; n < 2; n++)
        {
            twpLightObj[n].gameObject.SetActive(false);
            twsFeverObj[n].gameObject.SetActive(false);
            twsItemObj[n].gameObject.SetActive(false);
        }
		twpKamiObj.gameObject.SetActive(false);
        twsTimeObj.gameObject.SetActive(false);
		bgObj.SetActive(false);
        StopCoroutine("TimeCounter");
    }


}
