/*
 * Chat-style message panel built on NGUI. AddMessage either shows a message at once or queues it.
 * Update fades the panel in or out, then types queued messages one token at a time with a trailing
 * cursor, and blinks the cursor once the queue is empty. Each finished message records its printed
 * size in Messagelist, and the sum of those heights places the next message below the last one and
 * drives bottom scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public struct MESSAGE
{
	public string text;
	public Vector2 size;
};

public class yMessageBox : MonoBehaviour {

	/// <summary>
	/// Finished messages; only their heights are read, to stack new ones.
	/// </summary>
	[HideInInspector] public List<MESSAGE>	Messagelist = new List<MESSAGE>();
	/// <summary>
	/// Strings waiting to be typed; index 0 is the one in progress.
	/// </summary>
	[HideInInspector] public List<string>	ReserveMessagelist = new List<string>();

	public int				MyFontSize = 18;
	public Color			FontColor;
	public float			TypingTick = 0.5f;
	public float			CursorTick = 0.1f;
	Char Cursor				= '_';
	
	public Vector2		    MyScrollSize;
	public UIPanel			MyScrollView;
	public UIGrid			MyGrid;
	public UISlider			MyScrollBar;
	public UISprite			MyBG;
	public GameObject		rMessage;

	GameObject NowMessage;

	float TypingTime;
	int TypingCount;
	UILabel MyLastLabel;
	float MyTime;

	/// <summary>
	/// 0 is hidden or idle, 1 fading in, 2 shown, 3 fading out; only step 2 lets Update type or
	/// blink.
	/// </summary>
	int ApperanceStep = 0;
	float ApperanceSpeed =2f;
	UIPanel MyPanel;

	public Vector2 ViewPadding;

	// Use this for initialization
	void Awake () {
		MyPanel = GetComponent<UIPanel>();
	}

	void Start() 
	{
	}

	public void SetSize(Vector2 Size){	this.MyScrollSize = Size;	SetSize();	}

	void Init()
	{			
		SetSize ();
	}

	void SetSize()
	{
		// The clip area is the scroll size less ViewPadding.
		MyScrollView.SetRect (0, 0, MyScrollSize.x-ViewPadding.x, MyScrollSize.y - ViewPadding.y);


		Vector3 pos = MyGrid.transform.localPosition;
		// Puts the grid at the top-left of the padded view, 40 units below its top.
		pos.x = -(MyScrollSize.x/2)+(ViewPadding.x/2);	pos.y = MyScrollView.clipOffset.y+(MyScrollSize.y/2)-(ViewPadding.y/2) - 40.0f;
		MyGrid.transform.localPosition = pos;

		MyBG.SetRect (-(MyScrollSize.x/2), -(MyScrollSize.y/2), MyScrollSize.x, MyScrollSize.y);

		if (MyScrollBar != null) {
			Vector3 posB = MyScrollBar.transform.localPosition;
			posB.x = (MyScrollSize.x / 2) - 25; MyScrollBar.transform.localPosition = posB;
			Vector3 sizeB = MyScrollBar.GetComponent<BoxCollider>().size;
			sizeB.y = MyScrollSize.y; MyScrollBar.GetComponent<BoxCollider>().size = sizeB;
			UISprite BG = MyScrollBar.transform.Find("Background").GetComponent<UISprite>();
			UISprite FG = MyScrollBar.transform.Find("Foreground").GetComponent<UISprite>();
			BG.SetRect (0, -(MyScrollSize.y / 2), BG.localSize.x, MyScrollSize.y);
			FG.SetRect (0, 10.0f+-(MyScrollSize.y / 2), FG.localSize.x, MyScrollSize.y-10.0f);
		}
	}

	// Update is called once per frame
	void Update () {
		// While hidden nothing runs, so queued text waits until On is called; fades also pause
		// typing.
		if (ApperanceStep == 0) {
			return;
		} else if (ApperanceStep == 1) {
				MyPanel.alpha += Time.deltaTime * ApperanceSpeed;
				if(MyPanel.alpha >= 1.0f)
				{
					ApperanceStep = 2;
				}
				return;
		}
		else if (ApperanceStep == 3) {
				MyPanel.alpha -= Time.deltaTime * ApperanceSpeed;
				if(MyPanel.alpha <= 0.0f)
				{ApperanceStep = 0;}
				return;
		}
				
		if (ReserveMessagelist.Count > 0) {

			if(NowMessage == null)
			{				
				CreateMessageObj();

				if(MyLastLabel != null)
				{
					Char[] CharList = MyLastLabel.text.ToCharArray();
					// The previous message's blinking cursor is overwritten with a null character.
					if(CharList[CharList.Length-1] == Cursor)
					{
						CharList[CharList.Length-1] = '\0';
						MyLastLabel.text = new string(CharList);
					}
				}
			}

			TypingTime += Time.deltaTime;
			
			if (TypingTime >= TypingTick) {
				TypingTime = 0;
				
				string renewString = ReserveMessagelist[0][TypingCount++].ToString ();
				// A bracket starts an NGUI markup tag such as a colour code, so the whole tag up
				// to ] is typed in one step and never shows half-written.
				if ( renewString == "[" ) {
					while (true) {
						string next = ReserveMessagelist [0] [TypingCount++].ToString ();
						renewString += next;
						if ( next == "]" ) {
							break;
						}
					}
				}				
				
				AddLabelText(renewString);

				if (TypingCount == ReserveMessagelist[0].Length) {

					// 후 처리
					MyLastLabel = NowMessage.GetComponentInChildren<UILabel>();
					MESSAGE msg = new MESSAGE();
					msg.text = MyLastLabel.text;
					msg.size = MyLastLabel.printedSize;
					Messagelist.Add (msg);
					
					NowMessage = null;

					// Remove drops the first equal string, which is the front entry.
					ReserveMessagelist.Remove(ReserveMessagelist[0]);
					TypingCount = 0;
				}
			}
		
		}
		else
		{			
			
			if( MyLastLabel != null )
			{
				MyTime += Time.deltaTime;
				
				if (MyTime >= CursorTick) {
					MyTime = 0;
					
					Char[] CharList = MyLastLabel.text.ToCharArray();
					// Toggles the cursor: it is removed if present, else appended.
					if(CharList[CharList.Length-1] == Cursor)
					{
						MyLastLabel.text = new string(CharList, 0, CharList.Length-1);
					}
					else
					{
						MyLastLabel.text += Cursor;
					}
				}
			}
		}
		
	}

	float GetNowHeight()
	{
		float height = 0.0f;

		for (int i = 0; i < Messagelist.Count; ++i) {
						height += Messagelist [i].size.y;
				}

		return height;
	}

	/// <summary>
	/// Non-direct text replaces the trailing cursor: label "Hi_" with Data "!" becomes "Hi!_".
	/// Direct text sets the localization key and its looked-up text.
	/// </summary>
	void AddLabelText(string Data, bool bDirect=false, bool bPivotBottom=false )
	{
		//	message box
		UILabel kLabel = NowMessage.GetComponentInChildren<UILabel>();
		kLabel.fontSize = MyFontSize;
		kLabel.SetRect(0, 0, MyScrollSize.x-ViewPadding.x, MyScrollSize.y-ViewPadding.y);

		
		if( bDirect )
		{
			kLabel.GetComponent<UILocalize>().key = Data;
			kLabel.text = Localization.Get(Data);
		} else {
			if( kLabel.text.Length > 1 )
			{
				Char[] CharList = kLabel.text.ToCharArray();
				kLabel.text = new string(CharList, 0, CharList.Length-1);
			}
		
			kLabel.text += Data + Cursor;
		}


		// The label and its collider extend downward from the message origin.
		Vector2 vec = kLabel.printedSize;	kLabel.SetRect( 0, -vec.y, vec.x, vec.y);

		BoxCollider coll = NowMessage.GetComponent<BoxCollider>();
		coll.size = new Vector3(vec.x, vec.y, 0.0f);
		coll.center = new Vector3(vec.x/2.0f, -(vec.y/2.0f), 0.0f);

		float nowHeight = GetNowHeight() + vec.y;


		Vector2 pos = MyScrollView.clipOffset;
				// Only bottom pivoting scrolls: view height 300 and total height 420 give
				// clipOffset y -120 and panel y 120, keeping the newest line at the bottom.
				if (bPivotBottom == true) {
						if (nowHeight > MyScrollView.GetViewSize ().y) {
								pos.y = MyScrollView.GetViewSize ().y - nowHeight;
								MyScrollView.transform.localPosition = new Vector3 (0, -(pos.y), 0); 
								MyScrollView.clipOffset = pos;
						}
				}
	}

	void CreateMessageObj()
	{
		NowMessage = GameObject.Instantiate (rMessage) as GameObject;
		NowMessage.transform.parent = MyGrid.transform;
		NowMessage.transform.localScale = new Vector3 (1, 1, 1);
		NowMessage.transform.localPosition = new Vector3 (0, -GetNowHeight(), 0);
		AddLabelText (string.Empty, true);
	}

	/// <summary>
	/// bDirect true adds a finished message at once; false queues Data for typing in Update.
	/// </summary>
	public void	AddMessage(string Data, bool bBottom=false, bool bDirect=true)
	{
		On ();


		if( bDirect == true )
		{
			NowMessage = GameObject.Instantiate (rMessage) as GameObject;
			NowMessage.transform.parent = MyGrid.transform;
			NowMessage.transform.localScale = new Vector3 (1, 1, 1);
			NowMessage.transform.localPosition = new Vector3 (0, -GetNowHeight(), 0);
			
			AddLabelText(Data, true, bBottom);

		
			UILabel kLabel = NowMessage.GetComponentInChildren<UILabel>();

			kLabel.color = FontColor;

			MESSAGE msg = new MESSAGE();
			msg.text = kLabel.text;
			msg.size = kLabel.printedSize;
			Messagelist.Add (msg);		

			NowMessage = null;
		}
		else
		{
			ReserveMessagelist.Add(Data);
		}

	
	}

	public void On()
	{
		// On only starts from hidden and Off only from fully shown, so calls during a fade are
		// ignored.
		if(ApperanceStep == 0)
		{

			ApperanceStep = 1;
		}
	}

	public void Off()
	{
		if( ApperanceStep == 2 )
		{
			ApperanceStep = 3;
		}
	}

	public void SetWindowRect(float Height)
	{
		if (MyPanel != null) {
			// Centres a panel of the given height within the scroll height: 400 and 200 give a y
			// offset of 100.
			MyPanel.SetRect(0, (MyScrollSize.y-Height)/2, MyPanel.GetViewSize().x, Height);
		}
	}

	public void CloseWindow()
	{
		if (MyPanel != null) {
			MyPanel.SetRect(0, 12, MyPanel.GetViewSize().x, 0.01f);
		}
	}
}
