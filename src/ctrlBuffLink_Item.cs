/*
 * Exposes four serialized widgets for a single entry (title, type and contents labels, and an icon
 * sprite) through read-write properties so other code can fill the entry in. Awake only defers to
 * the base.
 */
using UnityEngine;

public class ctrlBuffLink_Item : sslControlUnit
{
	[SerializeField]
	UILabel					_labelTitle;
	[SerializeField]
	UILabel					_labelType;
	[SerializeField]
	UILabel					_labelContents;
	[SerializeField]
	UISprite				_spriteIcon;
	
	public UILabel labelTitle
	{
		get {return _labelTitle;}
		set {_labelTitle = value;}
	}

	public UILabel labelType
	{
		get {return _labelType;}
		set {_labelType = value;}
	}
	
	public UILabel labelContents
	{
		get {return _labelContents;}
		set {_labelContents = value;}
	}
	
	public UISprite spriteIcon
	{
		get {return _spriteIcon;}
		set {_spriteIcon = value;}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
}
