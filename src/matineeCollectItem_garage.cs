using UnityEngine;

/// <summary>
/// Plays the item-collected banner: shows the UI and effect, fills the title, body and count
/// labels, then restarts each scale and position tween from its start value.
/// </summary>
public class matineeCollectItem_garage : MonoBehaviour
{
	/*
	 *	@ TweenScale (0)IconTexture / (1)TextText / (2)ItemText
	 *	@ TweenPosition (1)TextText / (2)ItemText
	*/
	public UITexture iconTexture;						// @0 사용할 아이콘 텍스쳐
	/// <summary>
	/// Index 0 is the title and index 1 the body text, and both get their tweens; index 2 only
	/// receives the formatted count.
	/// </summary>
	public UILabel[] label = new UILabel[3];			// @1 사용할 라벨 텍스트
	public GameObject ui;								// @2 전체를 감싸는 UI || 연출 UI의 Camera의 Depth Only 사용
	public GameObject effect;							// @3 연출에 사용할 효과
	public string[] text = new string[2];				// @4 표시할 텍스트 (제목/내용)
	public int numValue;								// @5 얻는 아이템의 개수
	/// <summary>
	/// Custom numeric format with grouping separators; 1234567 becomes "1,234,567" under an
	/// invariant culture, and 0 becomes an empty string because every digit is optional.
	/// </summary>
	private string dot = "###,###,###,###,###,###";		// 초기설정

	/*
	 *	@ TweenScale
	 *	0 = From Value
	 *	1 = To Value
	*/
	private TweenScale twsIconTexture;					// 아이템 텍스쳐
	/// <summary>
	/// Each tween array holds the from value at index 0 and the to value at index 1.
	/// </summary>
	private Vector3[] posIconTexS = new Vector3[]{						// 애니메이션 값					
		new Vector3( .5f, .5f, .5f),
		new Vector3( 1f, 1f, 1f)
	};
	private TweenScale twsTitleText;					// 타이틀 텍스트
	private Vector3[] posTitleTextS = new Vector3[]{					// 애니메이션 값					
		new Vector3( 0f, 0f, 0f),
		new Vector3( 2.2f, 2.2f, 1f)
	};
	private TweenPosition twpTitleText;					// 타이틀 텍스트
	private Vector3[] posTitleTextP = new Vector3[]{					// 애니메이션 값					
		new Vector3( 0f, 160f, 0f),
		new Vector3( 0f, 196f, 0f)
	};
	private TweenScale twsItemText;						// 아이템의 개수 텍스트
	private Vector3[] posItemTextS = new Vector3[]{						// 애니메이션 값					
		new Vector3( 0f, 0f, 0f),
		new Vector3( 1.2f, 1.2f, 1f)
	};
	private TweenPosition twpItemText;					// 아이템의 개수 텍스트
	private Vector3[] posItemTextP = new Vector3[]{						// 애니메이션 값					
		new Vector3( 0f, -180f, 0f),
		new Vector3( 0f, -228f, 0f)
	};

	void Awake()
	{
		// Tweens are cached and the UI hidden only when every reference is set and numValue is
		// positive; otherwise GetCollectItemActive hits null tweens.
		if  (iconTexture != null &&
			text.Length > 0	&&
			label.Length > 0 &&
			effect != null &&
			ui != null  &&
			numValue > 0)
		{
			twsIconTexture = iconTexture.GetComponent<TweenScale>();
			// label[0] and label[1] must carry TweenScale and TweenPosition components.
			twsTitleText = label[0].GetComponent<TweenScale>();
			twpTitleText = label[0].GetComponent<TweenPosition>();
			twsItemText = label[1].GetComponent<TweenScale>();
			twpItemText = label[1].GetComponent<TweenPosition>();
			ui.SetActive(false);
			effect.SetActive(false);
		}
	}
	public void GetCollectItemActive()
	{
		// UI와 Effect 활성화
		ui.SetActive(true);
		effect.SetActive(true);
		// text기입
		label[0].text = text[0];
		label[1].text = text[1];
		label[2].text = numValue.ToString(dot);
		// Animation
		twsIconTexture.from = posIconTexS[0];
		twsIconTexture.to = posIconTexS[1];
		// Enabling before ResetToBeginning makes a replay restart from the from value instead of
		// continuing a finished tween.
		twsIconTexture.enabled = true;
		twsIconTexture.ResetToBeginning();
		twsTitleText.from = posTitleTextS[0];
		twsTitleText.to = posTitleTextS[1];
		twsTitleText.enabled = true;
		twsTitleText.ResetToBeginning();
		twpTitleText.from = posTitleTextP[0];
		twpTitleText.to = posTitleTextP[1];
		twpTitleText.enabled = true;
		twpTitleText.ResetToBeginning();
		twsItemText.from = posItemTextS[0];
		twsItemText.to = posItemTextS[1];
		twsItemText.enabled = true;
		twsItemText.ResetToBeginning();
		twpItemText.from = posItemTextP[0];
		twpItemText.to = posItemTextP[1];
		twpItemText.enabled = true;
		twpItemText.ResetToBeginning();
	}
}
