/*
 * Draws a non-negative integer as a row of per-digit sprites from an NGUI atlas. Init builds
 * Digits hidden sprites under parentUI and shows InitNumber. After that, assigning InputNumber
 * swaps the sprite names through SetNumber and places the used slots through ResetPosition. Update
 * keeps the sprites' depth tied to depthWidget's render queue whenever that queue changes.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class ctrlNumber : sslControlUnit
{
	/// 要記得自行用 NGUITools.AddChild() 把物件加入該节点

	public GameObject	parentUI;							//新增完成的數字pivot的位置 然後呈現的位置都會以他的位置為基準
	public string		prefixName;							//atlas內數字的 prefix 
	/// <summary>
	/// Optional widget whose draw call's render queue the digits follow; Init's depthUI argument
	/// replaces it when one is given.
	/// </summary>
	public UIWidget		depthWidget;
	/// <summary>
	/// Extra gap added to Width between neighbouring digits; ResetPosition steps by Width +
	/// MarginWidth.
	/// </summary>
	public float		MarginWidth;

	/// <summary>
	/// Last render queue seen on depthWidget's draw call; Update compares against it so depths are
	/// only recalculated when that queue moves.
	/// </summary>
	int					keepParentRQ = 0;
	/// <summary>
	/// Set at the end of Init; until then SetNumber does nothing and Sprites is empty, so
	/// ResetPosition places nothing.
	/// </summary>
	bool				isValid = false;

	UIAtlas				atlas;

	/// <summary>
	/// Starts at 0. Init draws InitNumber directly, so a starting match with InitNumber does not
	/// leave the sprites hidden.
	/// </summary>
	int inputNumber = 0;
	public int InputNumber
	{
		get{ return inputNumber; }
		set{
			// Redraws only when the value changes. Numbers below zero, or with more characters
			// than Digits, are turned away inside SetNumber and leave the previous digits shown,
			// yet they are still stored here.
			if( inputNumber != value ){
				SetNumber(value);
				ResetPosition(value);
			}
			inputNumber = value;
		}
	}

	public int			InitNumber = 99;					//要呈現的数字
	public int			Digits = 2;							//顯示數字的 placeeholder

	public int			Width = 100;						//每個數字的 width
	public int			height = 100;						//每個數字的 height
	public int			SpriteDepth = 1;					//渲染順序 
	public UIWidget.Pivot basePivot = UIWidget.Pivot.BottomLeft;		//個字數字 對齊方式

	List<UISprite>		Sprites = new List<UISprite>();

	private void CreateSprite( int digitspos )
	{
		UISprite usedSprite = NGUITools.AddWidget<UISprite>(parentUI);
		this.Sprites.Add(usedSprite);
		usedSprite.name = "Digits(" + digitspos + ")";
		usedSprite.atlas = this.atlas;
		usedSprite.spriteName = this.prefixName + "0";
		usedSprite.pivot = this.basePivot;

		// Depth is the parent queue plus SpriteDepth minus this sprite's own queue, e.g. 3000 + 1
		// - 2999 = 2; without both draw calls SpriteDepth is used as is.
		if( depthWidget != null && depthWidget.drawCall != null && usedSprite.drawCall != null ){
			int parentDepth = depthWidget.drawCall.renderQueue + SpriteDepth;
			usedSprite.depth = parentDepth - usedSprite.drawCall.renderQueue;
		}else{
			usedSprite.depth = SpriteDepth;
		}
		usedSprite.gameObject.SetActive(false);
	}

	void ResetPosition( int changeNumer )
	{
		if( changeNumer < 0 )
		{
			return;
		}

		int numberLength = changeNumer.ToString().Length;
		float totalwidth = (float)(Width + MarginWidth);

		// Only the lowest numberLength slots are placed. i counts from the ones digit, which lives
		// in the last sprite (initpos = Digits - 1), and moves toward index 0.
		for( int i = 0 ; i < numberLength && i < Digits ; ++i )
		{
			int initpos = Digits - i - 1;
			if( 0 > initpos || Sprites.Count <= initpos )
				continue;

			UISprite usedSprite = Sprites[ initpos ]; 
			usedSprite.width = Width;
			usedSprite.height = height;

			float posX = 0f;
			float posY = 0f;

			switch( this.basePivot )
			{
				case UIWidget.Pivot.Top:
				case UIWidget.Pivot.Center:
				case UIWidget.Pivot.Bottom:
					// Example with Width 100, MarginWidth 10 (step 110) and a two-digit number:
					// left pivots put the tens at 0 and the ones at 110, centre pivots shift both
					// by -55, and right pivots shift both by -110 so the ones digit sits on the
					// pivot.
					posX = ( (numberLength - ( i + 1 )) * totalwidth ) - ((numberLength - 1) * totalwidth * 0.5f);
					break;
			
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Left:
				case UIWidget.Pivot.BottomLeft:
					posX = ( (numberLength - ( i + 1 )) * totalwidth );
					break;
			
				case UIWidget.Pivot.TopRight:
				case UIWidget.Pivot.Right:
				case UIWidget.Pivot.BottomRight:
					posX = ( (numberLength - ( i + 1 )) * totalwidth - ((numberLength - 1) * totalwidth) );
					break;
			}

			// 設定 y 軸位置
			usedSprite.gameObject.transform.localPosition = new Vector3( posX , posY , 0f );
		}
	}

	public void Init( UIAtlas numberatlas, UIWidget depthUI = null )
	{
		if( string.IsNullOrEmpty(prefixName) || numberatlas == null ){
			return;
		}

		if( this.parentUI == null ) 
			this.parentUI = this.gameObject;

		if( depthUI != null ){
			depthWidget = depthUI;
		}

		if( depthWidget != null && depthWidget.drawCall != null ){
			keepParentRQ = depthWidget.drawCall.renderQueue;
		}

		this.atlas = numberatlas;
		// Sprites are added in index order 0..Digits-1 while their names count down, so Sprites[0]
		// is named Digits(Digits) and holds the highest place.
		for( int i = Digits ; i > 0  ; --i ){
			CreateSprite( i );
		}
		this.isValid = true;
		SetNumber(InitNumber);
		ResetPosition(InitNumber);
		inputNumber = InitNumber;
	}
	
	// Update is called once per frame
	void Update () {
		if( depthWidget != null && depthWidget.drawCall != null && this.Sprites.Count > 0 && keepParentRQ != depthWidget.drawCall.renderQueue ){
			keepParentRQ = depthWidget.drawCall.renderQueue;
			foreach( UISprite each in this.Sprites )
			{
				if( depthWidget.drawCall != null && each.drawCall != null ){
					int parentDepth = depthWidget.drawCall.renderQueue + this.SpriteDepth;
					each.depth = parentDepth - each.drawCall.renderQueue;
				}
			}
		}
	}

	private void SetNumber( int number )
	{
		if( isValid == false )
			return;

		if( number < 0 )
		{
			return;
		}

		string numberText = number.ToString();
		if( Digits < numberText.Length )
		{
			return;
		}

		// Right-aligns the text. With Digits 3 and number 42, Sprites[0] is hidden, Sprites[1]
		// shows prefixName + "4" and Sprites[2] shows prefixName + "2".
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= numberText.Length )
			{
				string each = numberText[ numberText.Length - (Digits - i) ].ToString();
				this.Sprites[i].spriteName = this.prefixName + each;
				this.Sprites[i].gameObject.SetActive( true );

			}
			else
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
	}
}
