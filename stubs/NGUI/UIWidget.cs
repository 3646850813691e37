// NGUI stand-in: the drawn things. UIRect (base of widgets and panels), UIWidget (colour, alpha,
// depth, size, pivot), UILabel, UIBasicSprite, UISprite, UITexture, UIAtlas, UISpriteData and
// UIDrawCall. Nothing is drawn: widgets hold their values, and the ones a player reads report
// them to the `screen` command (UnityEngine.IScreenInfo).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	static UIRect () { UICamera.RegisterHooks(); }

	protected virtual void Awake () { UICamera.RegisterHooks(); }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }
}

public class UIDrawCall
{
	public int renderQueue;
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// Alpha as drawn: the widget's own times that of every panel above it.
	public float finalAlpha
	{
		get
		{
			float a = mColor.a;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) a *= p.alpha;
			}
			return a;
		}
	}

	/// Seen on screen: not fully transparent.
	protected bool isVisible { get { return finalAlpha > 0.001f; } }

	/// Where the pivot sits in the widget: (0,0) bottom-left, (1,1) top-right.
	public Vector2 pivotOffset
	{
		get
		{
			float x = (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) ? 0f
				: (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) ? 1f : 0.5f;
			float y = (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) ? 0f
				: (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	/// The widget's centre in its own local space.
	public Vector3 localCenter
	{
		get
		{
			Vector2 po = pivotOffset;
			return new Vector3((0.5f - po.x) * width, (0.5f - po.y) * height, 0f);
		}
	}

	/// The draw call this widget goes into: its panel's queue plus its depth.
	public UIDrawCall drawCall
	{
		get
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			UIDrawCall dc = new UIDrawCall();
			// A new UIDrawCall is built on every read, unlike NGUI's widget, which points to the
			// draw call its panel built. Its queue is the panel's starting queue, or 3000 with no
			// panel, plus the depth: depth 5 under a panel that starts at 3000 gives 3005.
			dc.renderQueue = (panel != null ? panel.startingRenderQueue : 3000) + mDepth;
			return dc;
		}
	}

	/// Places the widget so that its rectangle is (x, y, width, height) in the parent's space.
	public void SetRect (float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		transform.localPosition = new Vector3(x + po.x * width, y + po.y * height, transform.localPosition.z);
	}

	/// Fits a BoxCollider on the widget to its rectangle.
	public void ResizeCollider ()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.center = localCenter;
		box.size = new Vector3(width, height, box.size.z);
	}

	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		// Only the position is rounded. NGUI's widget also resets the local scale to the sign of
		// each axis, which this stub leaves unchanged.
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}
}

public class UILabel : UIWidget, IScreenInfo
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] Object mFont;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
			{
				Vector2 size = printedSize;
				if (mOverflow == Overflow.ResizeFreely) width = Mathf.Max(2, Mathf.CeilToInt(size.x));
				height = Mathf.Max(2, Mathf.CeilToInt(size.y));
			}
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; } }
	public Object ambigiousFont { get { return mFont; } set { mFont = value; } }

	/// Size of the text as printed at this label's font size.
	public Vector2 printedSize
	{
		get
		{
			// Only the font size is handed to NGUIText for the measurement. Unlike in NGUI, the
			// label's font, style, spacing and line limit play no part in the printed size.
			int keep = NGUIText.fontSize;
			NGUIText.fontSize = mFontSize;
			Vector2 size = NGUIText.CalculatePrintedSize(mText);
			NGUIText.fontSize = keep;
			return size;
		}
	}

	public override void MakePixelPerfect ()
	{
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.Max(2, Mathf.CeilToInt(size.x));
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) height = Mathf.Max(2, Mathf.CeilToInt(size.y));
		base.MakePixelPerfect();
	}

	public string ScreenInfo ()
	{
		return isVisible && !string.IsNullOrEmpty(mText) ? "label \"" + NGUIText.StripSymbols(mText).Replace("\n", "\\n") + "\"" : null;
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;

	public Type type { get { return mType; } set { mType = value; } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite, IScreenInfo
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	/// Sizes the widget to its sprite as the atlas describes it.
	public override void MakePixelPerfect ()
	{
		UISpriteData sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sp != null && sp.width > 0 && sp.height > 0 && mType != Type.Sliced && mType != Type.Tiled)
		{
			width = sp.width;
			height = sp.height;
		}
		base.MakePixelPerfect();
	}

	public string ScreenInfo ()
	{
		return isVisible && !string.IsNullOrEmpty(mSpriteName) ? "sprite " + mSpriteName : null;
	}
}

public class UITexture : UIBasicSprite, IScreenInfo
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}

	public Material material { get { return mMat; } set { mMat = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	/// Sizes the widget to its texture.
	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex != null && tex.width > 0 && tex.height > 0)
		{
			width = Mathf.RoundToInt(tex.width * mRect.width);
			height = Mathf.RoundToInt(tex.height * mRect.height);
		}
		base.MakePixelPerfect();
	}

	public string ScreenInfo ()
	{
		Texture tex = mainTexture;
		return isVisible && tex != null && !string.IsNullOrEmpty(tex.name) ? "texture " + tex.name : null;
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	/// The named sprite. An atlas that lists no sprites is a placeholder for art that is not
	/// shipped, and holds every name.
	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in mSprites)
			if (sp != null && sp.name == name) return sp;
		// NGUI's atlas gives null for a name it does not list. Here an empty list instead yields a
		// fresh entry with that name and zero width and height, so UISprite.MakePixelPerfect keeps
		// the widget's size.
		if (mSprites.Count == 0)
		{
			UISpriteData sp = new UISpriteData();
			sp.name = name;
			return sp;
		}
		return null;
	}
}
