/*
 * Awake creates two overlapping NGUI sprites, skill and buff, as children, sized from _Width and
 * _Height and drawn at SpriteDepth. Setting SkillIconType or BuffIconType activates that sprite
 * and gives it the icon atlas and sprite name. ReadyIcon instead loads a named atlas bundle and
 * applies it to both sprites. OnDestroy hands frameStack back to the resource manager when it
 * holds entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ctrlSkillIcon : sslControlUnit
{
	private GameObject parentUI;
	private UISprite IconSkill;
	private UISprite IconBuff;

	private string _IconTypeSkill;
	private string _IconTypeBuff;

	/// <summary>
	/// Filled in Awake so ReadyIcon can set the atlas on each created sprite.
	/// </summary>
	private List<UISprite> IconSprites = new List<UISprite>();

	/// <summary>
	/// Read only in Awake, so later changes do not affect existing sprites.
	/// </summary>
	public int SpriteDepth = 1;

	private int _Width = 80;
	private int _Height = 80;

	public int IconWidth
	{
		get { return _Width; }
		set
		{
			// The value is stored even before Awake, and it sizes the sprites when they are
			// created.
			_Width = value;

			if (IconSkill != null)
			{
				IconSkill.width = _Width;
			}

			if (IconBuff != null)
			{
				IconBuff.width = _Width;
			}
		}
	}

	public int IconHeight
	{
		get { return _Height; }
		set
		{
			_Height = value;

			if (IconSkill != null)
			{
				IconSkill.height = _Height;
			}
			if (IconBuff != null)
				IconBuff.height = _Height;
		}
	}

	public string SkillIconType
	{
		get { return _IconTypeSkill; }
		set
		{
			_IconTypeSkill = value;

			if (IconSkill != null)
			{
				// Activates the sprite for any value, including an empty one.
				IconSkill.gameObject.SetActive(true);
				IconSkill.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
				IconSkill.spriteName = _IconTypeSkill;
			}
		}
	}

	public string BuffIconType
	{
		get { return _IconTypeBuff; }
		set
		{
			_IconTypeBuff = value;

			if (IconBuff != null)
			{
				IconBuff.gameObject.SetActive(true);
				IconBuff.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
				IconBuff.spriteName = _IconTypeBuff;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (parentUI == null)
		{
			// Sprites become children of this object unless parentUI was already set.
			parentUI = this.gameObject;
		}

		//스킬 아이콘 하나를 생성
		IconSkill = NGUITools.AddWidget<UISprite>(parentUI);

		//생성에 성공하면
		if (IconSkill != null)
		{
			//셋팅 해줌
			IconSkill.width = _Width;
			IconSkill.height = _Height;
			IconSkill.depth = SpriteDepth;
			IconSkill.transform.localPosition = Vector3.zero;

			IconSprites.Add(IconSkill);

			if (string.IsNullOrEmpty(SkillIconType))
			{
				IconSkill.gameObject.SetActive(false);
			}
		}

		//버프 아이콘 하나를 생성
		IconBuff = NGUITools.AddWidget<UISprite>(parentUI);

		//생성에 성공하면
		if (IconBuff != null)
		{
			//셋팅 해줌
			IconBuff.width = _Width;
			IconBuff.height = _Height;
			IconBuff.depth = SpriteDepth;
			IconBuff.transform.localPosition = Vector3.zero;

			IconSprites.Add(IconBuff);

			// Visibility checks SkillIconType, so both sprites start hidden while no skill type is
			// set.
			if (string.IsNullOrEmpty(SkillIconType))
			{
				IconBuff.gameObject.SetActive(false);
			}
		}
	}

	public IEnumerator ReadyIcon(string atlasName)
	{
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, atlasName, true));

		// 랜더링 아틀라스 설정
		foreach (UISprite spr in IconSprites)
		{
			spr.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, atlasName, true);
		}

		yield return null;
	}

	//소멸시
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// frameStack belongs to the base class and is released only when non-empty.
		if (frameStack.Count > 0)
		{
			sslProcess.I.Resources.DropStack(frameStack);
		}
	}
}
