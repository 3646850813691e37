/*
 * Shows a battle number as per-digit atlas sprites and plays a timed animation on them. Init
 * builds Digits hidden sprites on parentUI's layer, plus an optional hidden critical effect
 * instance. Action then lays out the slots, attaches position and alpha tweens on first use, and
 * starts one coroutine picked by the action type. Each coroutine fills the sprites right-aligned
 * with the digits, tints them from colorSet by the colour type, and hides them again after its
 * waits. Action does not stop coroutines from earlier calls, so overlapping calls drive the same
 * sprites and tweens.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class ctrlNumberBattle : sslControlUnit
{
	/// 要記得自行用 NGUITools.AddChild() 把物件加入該节点

	public GameObject	parentUI;							//新增完成的數字pivot的位置 然後呈現的位置都會以他的位置為基準
	public string		prefixName;							//atlas內數字的 prefix 
	public float		MarginWidth;
	/// <summary>
	/// Prefab that Init instantiates once under CriticalPos; both fields must be set for the
	/// critical effect to exist.
	/// </summary>
	public GameObject	CriticalMatinee;					//爆击
	public GameObject	CriticalPos;						//爆击位置

	/// <summary>
	/// Instance of CriticalMatinee created by Init and destroyed in OnDestroy; it stays null when
	/// no effect was set up.
	/// </summary>
	GameObject			CriticalInst = null;
	/// <summary>
	/// Set at the end of Init; Action ignores every call before that.
	/// </summary>
	bool				isValid = false;


	UIAtlas				atlas;

	/// <summary>
	/// Picks the animation in Action. The aliases after Max share values with earlier members, so
	/// Damage and Once both start ActionDamageMain. None and Max start nothing.
	/// </summary>
	public enum eNumberAction
	{
		None = 0x000,			// 穩穩不動
		DamageMainCritical,		// 往上浮動 ( 爆击 )
		DamageMain,				// 往上浮動
		DamageDivide,			// 震動浮動
		Healing,				// 變色震動浮動
		Max,
		DamageCritical = DamageMainCritical,
		Damage = DamageMain,
		Critical = DamageMainCritical,
		Once = DamageMain,

	}

	/// <summary>
	/// Each value indexes colorSet by its integer value, so the order here must match the six
	/// colorSet entries.
	/// </summary>
	public enum eNumberColor
	{
		Normal = 0x0000,
		Skill,
		LinkSkill,
		Critical,
		Dot,
		Heal,
	}
	private eNumberColor colorType		= eNumberColor.Normal;

	private eNumberAction actionType	= eNumberAction.None;
	/// <summary>
	/// Numbers with more characters than Digits are still laid out, but they start no animation.
	/// </summary>
	public void Action( int number, eNumberAction actionT, eNumberColor colorT )
	{
		if( isValid == false )
			return;

		this.colorType = colorT;
		this.actionType = actionT;

		// Layout runs on every call, so each animation starts from the slot positions rather than
		// from where the last exit tween left the sprites.
		this.ResetSpriteUnit( number );

		string numberText = number.ToString();
		if( Digits < numberText.Length )
		{
			return;
		}

		switch( this.actionType )
		{
			case eNumberAction.None:
				break;
			case eNumberAction.DamageMainCritical:
				StartCoroutine(ActionDamageMainCritical( numberText ));
				break;
			case eNumberAction.DamageMain:
				StartCoroutine(ActionDamageMain( numberText ));
				break;
			case eNumberAction.DamageDivide:
				StartCoroutine(ActionDamageDivide( numberText ));
				break;
			case eNumberAction.Healing:
				StartCoroutine(ActionDamageHealing( numberText ));
				break;
		}
	}


	/// <summary>
	/// Half-range, per axis, of the random offset that ActionDamageDivide adds to this object's
	/// local position.
	/// </summary>
	public Vector2		noise = Vector2.zero;
	
	public int			Digits = 2;							//顯示數字的 placeeholder
	
	public int			Width = 100;						//每個數字的 width
	public int			height = 100;						//每個數字的 height
	public int			SpriteDepth = 1;					//渲染順序 
	/// <summary>
	/// Hold time of the middle phase; the alpha pulse during it uses a tenth of this per leg.
	/// </summary>
	public float		unitShowDuring = 1.0f;				//單位上下跳動時間
	/// <summary>
	/// Length of each enter and exit tween, and of the waits around them.
	/// </summary>
	public float		unitMoveDuring = 0.1f;				//單位上下逐個移動時間
	/// <summary>
	/// Vertical distance the digits drop in from above and fall below when they leave.
	/// </summary>
	public float		unitMoveDist = 300f;
	public float		CriticalScale = 1.0f;
	public UIWidget.Pivot basePivot = UIWidget.Pivot.BottomLeft;		//個字數字 對齊方式
	/// <summary>
	/// Indexed by (int)eNumberColor, so it needs one entry for each eNumberColor value.
	/// </summary>
	Color[]				colorSet = { Color.white, Color.yellow, new Color(255/255.0f, 100/255.0f, 0/255.0f), Color.red, new Color(140/255.0f, 0/255.0f, 240/255.0f), Color.green};

	List<UISprite>		Sprites = new List<UISprite>();
	private void CreateSpriteUnit( int digitspos )
	{
		UISprite usedSprite = NGUITools.AddWidget<UISprite>(parentUI);
		this.Sprites.Add(usedSprite);
		usedSprite.name = "Digits(" + digitspos + ")";
		usedSprite.atlas = this.atlas;
		usedSprite.spriteName = this.prefixName + "0";
		usedSprite.pivot = this.basePivot;
		// Depth is SpriteDepth as is, and the layer is copied from parentUI so the digits share
		// their parent's layer.
		usedSprite.depth = this.SpriteDepth;
		if( this.parentUI != null )
			SSLUtil.ChangeLayersRecursively( usedSprite.gameObject.transform , this.parentUI.layer );
		usedSprite.gameObject.SetActive(false);
	}

	private void ResetSpriteUnit( int changeNumer )
	{
		// Uses the same right-to-left placement as ctrlNumber. i = 0 is the ones digit in the last
		// sprite; with a step of 110, a two-digit number under a left pivot puts the tens at 0 and
		// the ones at 110.
		int numberLength = changeNumer.ToString().Length;
		float totalwidth = (float)(Width + MarginWidth);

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

			// 設定 UIAnimation
			TweenPosition TPos = usedSprite.gameObject.GetComponent<TweenPosition>();
			// Tweens are added once per sprite and disabled so they don't play on creation. The
			// animations overwrite from, to, delay and duration before each run, so the values set
			// here only matter until then.
			if( null == TPos ) {
				TPos = usedSprite.gameObject.AddComponent<TweenPosition>();
				TPos.enabled = false;
				TPos.style = UITweener.Style.Once;
				TPos.from = new Vector3( posX , posY , 0f );
				TPos.to = new Vector3( posX , posY , 0f );
			}
			
			TweenAlpha TAlpha = usedSprite.gameObject.GetComponent<TweenAlpha>();
			if( null == TAlpha ) {
				TAlpha = usedSprite.gameObject.AddComponent<TweenAlpha>();
				TAlpha.enabled = false;
				TAlpha.style = UITweener.Style.Once;
			}
		}
	}

	public void Init( UIAtlas numberatlas )
	{
		if( string.IsNullOrEmpty(prefixName) || numberatlas == null ){
			return;
		}

		if( this.parentUI == null ) 
			this.parentUI = this.gameObject;

		this.atlas = numberatlas;
		for( int i = Digits ; i > 0  ; --i ){
			CreateSpriteUnit( i );
		}
		
		// The effect is scaled uniformly by CriticalScale and moved onto parentUI's layer. If it
		// carries a ctrlRenderQueuePack, that component is handed the last sprite, which holds the
		// ones digit.
		if( null != CriticalMatinee && null != CriticalPos )
		{
			CriticalInst = NGUITools.AddChild( CriticalPos , CriticalMatinee );
			this.CriticalInst.transform.localScale = new Vector3( this.CriticalScale , this.CriticalScale , this.CriticalScale );
			if( this.parentUI != null )
				SSLUtil.ChangeLayersRecursively( this.CriticalInst.gameObject.transform , this.parentUI.layer );

			ctrlRenderQueuePack _pack = this.CriticalInst.gameObject.GetComponent<ctrlRenderQueuePack>();
			if( null != _pack )
				_pack.SetWidget( this.Sprites[ Sprites.Count - 1] );
			this.CriticalInst.gameObject.SetActive( false );
		}

		this.isValid = true;
	}
	
	/// <summary>
	/// Destroys the effect instance made in Init and clears the reference.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if( null != this.CriticalInst )
		{
			DestroyImmediate( this.CriticalInst , true );
			this.CriticalInst = null;
		}
		
	}

	/// <summary>
	/// Runs in four phases: grow in, pulse, shrink out, hide. The total time is about
	/// unitMoveDuring + unitShowDuring + unitMoveDuring.
	/// </summary>
	IEnumerator ActionDamageMainCritical( string text )
	{
		// 設定數字 Main scale 變化
		TweenScale TScale = gameObject.GetComponent<TweenScale>();
		if( null == TScale ){
			TScale = gameObject.AddComponent<TweenScale>();
		}
		if( null != TScale ) {
			TScale.enabled = true;
		    TScale.from = new Vector3( 0.5f , 0.5f , 0.5f );
		    TScale.to = Vector3.one;
		    TScale.duration = this.unitMoveDuring;
			TScale.ResetToBeginning();
		}

		// 設定數字 浮動
		bool first = true;
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				string each = text[ text.Length - (Digits - i) ].ToString();
				// The effect, its sound and its CriticalActive coroutine start once, on the first
				// visible digit; that coroutine runs on this component.
				if( true == first && null != CriticalInst )
				{
				    CriticalInst.gameObject.SetActive( true );
					matineeBattleCritical scriptCritical = CriticalInst.gameObject.GetComponent<matineeBattleCritical>();
					if( null != scriptCritical ){
						sslProcess.I.Sound.Play_Sound( 5008 , null , null );
						StartCoroutine( scriptCritical.CriticalActive() );
					}
					first = false;
				}
				this.Sprites[i].spriteName = this.prefixName + each;
				this.Sprites[i].color = this.colorSet[ (int)colorType ];
				this.Sprites[i].gameObject.SetActive( true );
				
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 0.5f;
				    TAlpha.to = 1.0f;
				    TAlpha.duration = this.unitMoveDuring;
					TAlpha.ResetToBeginning();
				}

				TweenPosition TPos = this.Sprites[i].gameObject.GetComponent<TweenPosition>();
				if( null != TPos ) {
					TPos.enabled = true;
				    // Each digit drops in from unitMoveDist above the slot that ResetSpriteUnit
				    // just set, down to that slot.
				    TPos.from = new Vector3( this.Sprites[i].gameObject.transform.localPosition.x , this.Sprites[i].gameObject.transform.localPosition.y + this.unitMoveDist , this.Sprites[i].gameObject.transform.localPosition.z );
				    TPos.to = this.Sprites[i].gameObject.transform.localPosition;
				    // Stagger is i * unitMoveDuring * 0.01, counted from index 0 even when that
				    // slot is hidden. With Digits 3, number 42 and unitMoveDuring 0.1, the visible
				    // slots 1 and 2 wait 0.001 s and 0.002 s.
				    TPos.delay = i * this.unitMoveDuring * 0.01f;
				    TPos.duration = this.unitMoveDuring;
					TPos.ResetToBeginning();
				}
			}
			else
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return new WaitForSeconds(this.unitMoveDuring);

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 0.5f;
				    TAlpha.to = 1.0f;
				    // Switches alpha to a repeating 0.5 to 1 pulse; with unitShowDuring 1.0 each
				    // leg takes 0.1 s, and it keeps pulsing for the hold time.
				    TAlpha.style = UITweener.Style.PingPong;
				    TAlpha.duration = this.unitShowDuring * 0.1f;
					TAlpha.ResetToBeginning();
				}
			}
		}
		yield return new WaitForSeconds(this.unitShowDuring);

		// Exit phase: shrinks the object back to half size, fades the digits, and moves them down
		// by unitMoveDist from where they rest.
		if( null != TScale ) {
			TScale.enabled = true;
		    TScale.from = Vector3.one;
		    TScale.to = new Vector3( 0.5f , 0.5f , 0.5f );
		    TScale.duration = this.unitMoveDuring;
			TScale.ResetToBeginning();
		}

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 1.0f;
				    TAlpha.to = 0.5f;
				    TAlpha.duration = this.unitMoveDuring;
					TAlpha.ResetToBeginning();
				}
				
				TweenPosition TPos = this.Sprites[i].gameObject.GetComponent<TweenPosition>();
				if( null != TPos ) {
					TPos.enabled = true;
				    TPos.from = this.Sprites[i].gameObject.transform.localPosition;
				    TPos.to = new Vector3( this.Sprites[i].gameObject.transform.localPosition.x , this.Sprites[i].gameObject.transform.localPosition.y - this.unitMoveDist , this.Sprites[i].gameObject.transform.localPosition.z );
				    TPos.delay = i * this.unitMoveDuring * 0.01f;
				    TPos.duration = this.unitMoveDuring;
					TPos.ResetToBeginning();
				}
			}
		}
		yield return new WaitForSeconds(this.unitMoveDuring);
		
		// After the exit, the effect and the visible digits are hidden, while the object's scale
		// stays at half.
		if( null != CriticalInst ){
			CriticalInst.gameObject.SetActive( false );
		}

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return null;
	}

	/// <summary>
	/// Same phases and timing as ActionDamageMainCritical, without the critical effect and its
	/// sound.
	/// </summary>
	IEnumerator ActionDamageMain( string text )
	{
		// 設定數字 Main scale 變化
		TweenScale TScale = gameObject.GetComponent<TweenScale>();
		if( null == TScale ){
			TScale = gameObject.AddComponent<TweenScale>();
		}
		if( null != TScale ) {
			TScale.enabled = true;
		    TScale.from = new Vector3( 0.5f , 0.5f , 0.5f );
		    TScale.to = Vector3.one;
		    TScale.duration = this.unitMoveDuring;
			TScale.ResetToBeginning();
		}

		// 設定數字 浮動
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				string each = text[ text.Length - (Digits - i) ].ToString();
				this.Sprites[i].spriteName = this.prefixName + each;
				this.Sprites[i].color = this.colorSet[ (int)colorType ];
				this.Sprites[i].gameObject.SetActive( true );
				
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 0.5f;
				    TAlpha.to = 1.0f;
				    TAlpha.duration = this.unitMoveDuring;
					TAlpha.ResetToBeginning();
				}

				TweenPosition TPos = this.Sprites[i].gameObject.GetComponent<TweenPosition>();
				if( null != TPos ) {
					TPos.enabled = true;
				    TPos.from = new Vector3( this.Sprites[i].gameObject.transform.localPosition.x , this.Sprites[i].gameObject.transform.localPosition.y + this.unitMoveDist , this.Sprites[i].gameObject.transform.localPosition.z );
				    TPos.to = this.Sprites[i].gameObject.transform.localPosition;
				    TPos.delay = i * this.unitMoveDuring * 0.01f;
				    TPos.duration = this.unitMoveDuring;
					TPos.ResetToBeginning();
				}
			}
			else
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return new WaitForSeconds(this.unitMoveDuring);

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 0.5f;
				    TAlpha.to = 1.0f;
				    TAlpha.style = UITweener.Style.PingPong;
				    TAlpha.duration = this.unitShowDuring * 0.1f;
					TAlpha.ResetToBeginning();
				}
			}
		}
		yield return new WaitForSeconds(this.unitShowDuring);

		if( null != TScale ) {
			TScale.enabled = true;
		    TScale.from = Vector3.one;
		    TScale.to = new Vector3( 0.5f , 0.5f , 0.5f );
		    TScale.duration = this.unitMoveDuring;
			TScale.ResetToBeginning();
		}
 
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				TweenAlpha TAlpha = this.Sprites[i].gameObject.GetComponent<TweenAlpha>();
				if( null != TAlpha ) {
					TAlpha.enabled = true;
				    TAlpha.from = 1.0f;
				    TAlpha.to = 0.5f;
				    TAlpha.duration = this.unitMoveDuring;
					TAlpha.ResetToBeginning();
				}
				
				TweenPosition TPos = this.Sprites[i].gameObject.GetComponent<TweenPosition>();
				if( null != TPos ) {
					TPos.enabled = true;
				    TPos.from = this.Sprites[i].gameObject.transform.localPosition;
				    TPos.to = new Vector3( this.Sprites[i].gameObject.transform.localPosition.x , this.Sprites[i].gameObject.transform.localPosition.y - this.unitMoveDist , this.Sprites[i].gameObject.transform.localPosition.z );
				    TPos.delay = i * this.unitMoveDuring * 0.01f;
				    TPos.duration = this.unitMoveDuring;
					TPos.ResetToBeginning();
				}
			}
		}
		yield return new WaitForSeconds(this.unitMoveDuring);
		
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Shows the digits at once with no tweens, holds them for unitShowDuring plus unitMoveDuring,
	/// then hides them.
	/// </summary>
	IEnumerator ActionDamageDivide( string text )
	{
		// Shifts this object by a random amount within plus or minus noise on each axis. The shift
		// is added to the current position and never undone, so repeated calls accumulate.
		Vector3 noiseGap = Vector3.zero;
		noiseGap.x = UnityEngine.Random.Range( -noise.x , noise.x );
		noiseGap.y = UnityEngine.Random.Range( -noise.y , noise.y );
		gameObject.transform.localPosition = gameObject.transform.localPosition + noiseGap;

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				string each = text[ text.Length - (Digits - i) ].ToString();
				this.Sprites[i].spriteName = this.prefixName + each;
				this.Sprites[i].color = this.colorSet[ (int)colorType ];
				this.Sprites[i].gameObject.SetActive( true );
			}
			else
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return new WaitForSeconds(this.unitShowDuring);

		yield return new WaitForSeconds(this.unitMoveDuring);

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return null;
	}

	
	/// <summary>
	/// Same show-hold-hide sequence as ActionDamageDivide, without the random shift. The green tint
	/// appears only when the caller passes eNumberColor.Heal, since the colour comes from colorT
	/// and not from the action.
	/// </summary>
	IEnumerator ActionDamageHealing( string text )
	{
		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				string each = text[ text.Length - (Digits - i) ].ToString();
				this.Sprites[i].spriteName = this.prefixName + each;
				this.Sprites[i].color = this.colorSet[ (int)colorType ];
				this.Sprites[i].gameObject.SetActive( true );
			}
			else
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return new WaitForSeconds(this.unitShowDuring);

		yield return new WaitForSeconds(this.unitMoveDuring);

		for( int i = 0 ; i < Digits ; ++i )
		{
			if( Digits - i <= text.Length )
			{
				this.Sprites[i].gameObject.SetActive( false );
			}
		}
		yield return null;
	}
}
