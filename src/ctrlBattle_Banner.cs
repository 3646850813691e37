/*
 * Shows a banner that slides in from the right, holds, slides out to the left and then notifies a
 * caller. It has two text lines and a divider line. Awake caches the TweenPosition and UILabel of
 * the three assigned objects and disables the tweens so they stay idle until needed. Setting fills
 * the label text and effect colours. StartBattle stores the timings and callback, then runs
 * enterCoroutin, which drives all three tweens together: the upper text at y=40, the line at y=0
 * and the lower text at y=-40, moving from x=1280 to 0 and then to -1280.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ctrlBattle_Banner : sslControlUnit {
	public GameObject textUp;
	public GameObject line;
	public GameObject textDown;

	private TweenPosition textUpPos;
	private TweenPosition linePos;
	private TweenPosition textDownPos;

	private UILabel labelUp;
	private UILabel labelDown;

	private GameObject target;
	private string targetFunc;
	/// <summary>
	/// True only when textUp, line and textDown are all assigned; StartBattle does nothing
	/// otherwise.
	/// </summary>
	private bool isVaild;

	/// <summary>
	/// These are durations in seconds. They are only defaults, because StartBattle replaces all
	/// three on every call.
	/// </summary>
	private float SlideInTime = 0.5f;
	private float SlideStopTime = 1f;
	private float SlideOutTime = 0.5f;

	protected override void Awake()
	{
		base.Awake();

		if (textUp != null && line != null && textDown != null)
		{
			isVaild = true;

			textUpPos = textUp.gameObject.GetComponent<TweenPosition>();
			linePos = line.gameObject.GetComponent<TweenPosition>();
			textDownPos = textDown.gameObject.GetComponent<TweenPosition>();

			labelUp = textUp.gameObject.GetComponent<UILabel>();
			labelDown = textDown.gameObject.GetComponent<UILabel>();

			textUpPos.enabled = false;
			linePos.enabled = false;
			textDownPos.enabled = false;
		}
	}

	private IEnumerator enterCoroutin()
	{
		// 직진 애니메이션
		textUpPos.ResetToBeginning();
		// Each tween is rewound before from and to are changed, so that it restarts from the new
		// start point once enabled.
		linePos.ResetToBeginning();
		textDownPos.ResetToBeginning();

		textUpPos.from = new Vector3(1280, 40, 0);
		linePos.from = new Vector3(1280, 0, 0);
		textDownPos.from = new Vector3(1280, -40, 0);

		textUpPos.to = new Vector3(0, 40, 0);
		linePos.to = new Vector3(0, 0, 0);
		textDownPos.to = new Vector3(0, -40, 0);

		textUpPos.duration = SlideInTime;
		linePos.duration = SlideInTime;
		textDownPos.duration = SlideInTime;

		textUpPos.enabled = true;
		linePos.enabled = true;
		textDownPos.enabled = true;

		// Covers the slide-in plus the hold. With the defaults, 0.5 + 1 = 1.5 s passes before the
		// slide-out begins.
		yield return new WaitForSeconds(SlideInTime + SlideStopTime);

		// 돌아가는 애니메이션
		textUpPos.ResetToBeginning();
		linePos.ResetToBeginning();
		textDownPos.ResetToBeginning();

		textUpPos.from = new Vector3(0, 40, 0);
		linePos.from = new Vector3(0, 0, 0);
		textDownPos.from = new Vector3(0, -40, 0);

		textUpPos.to = new Vector3(-1280, 40, 0);
		linePos.to = new Vector3(-1280, 0, 0);
		textDownPos.to = new Vector3(-1280, -40, 0);

		textUpPos.duration = SlideOutTime;
		linePos.duration = SlideOutTime;
		textDownPos.duration = SlideOutTime;

		textUpPos.enabled = true;
		linePos.enabled = true;
		textDownPos.enabled = true;

		yield return new WaitForSeconds(SlideOutTime);

		// The whole run takes In + Stop + Out, or 2 s with the defaults. After that, the callback
		// receives this banner's GameObject; a null target or an empty name skips it.
		if (target != null && !string.IsNullOrEmpty(targetFunc))
		{
			target.SendMessage(targetFunc, this.gameObject);
		}

		yield return null;
	}

	public void Setting(string textUp, Color clrUp, string textDown, Color clrDown)
	{
		if (labelUp != null && labelDown != null)
		{
			labelUp.text = textUp;
			// effectColor sets the colour of the label's NGUI effect, not the text colour.
			labelUp.effectColor = clrUp;
			
			labelDown.text = textDown;
			labelDown.effectColor = clrDown;
		}
	}

	public void StartBattle(GameObject sender, string functon, float InTime, float StopTime, float OutTime)
	{
		if (isVaild == false) return;

		this.SlideInTime = InTime;
		this.SlideStopTime = StopTime;
		this.SlideOutTime = OutTime;
		
		target = sender;
		targetFunc = functon;
		StartCoroutine(enterCoroutin());
	}
}
