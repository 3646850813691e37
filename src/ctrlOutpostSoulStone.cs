/*
 * Shows a confirmation popup for using soul stones, with the player's current count, an item image
 * and an NPC image. SetData stores the OK and cancel actions, then loads both images from bundles
 * named by the inspector strings; the NPC image scales in over 0.1 seconds. Every button hides the
 * popup, runs its matching action, and then calls the shared callback. The close button behaves
 * the same as cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>  
/// 요정석 사용 팝업
/// </summary>
public class ctrlOutpostSoulStone : sslControlUnit
{
	#region Variables
	/// <summary>  
	/// NPC 텍스쳐
	/// </summary>
	public UITexture	_texNpc;

	/// <summary>  
	/// NPC 이름
	/// </summary>
	public string		_strNpcName;

	/// <summary>  
	/// 팝업창 설명
	/// </summary>
	public UILabel		_lblPopupDesc;

	/// <summary>  
	/// 요정석 텍스쳐
	/// </summary>
	public UITexture	_texItem;

	/// <summary>  
	/// 요정석 이름
	/// </summary>
	public string		_strItemName;

	/// <summary>
	/// 요정석 갯수
	/// </summary>
	public UILabel		_lblItemCount;

	/// <summary>
	/// 요정석 설명
	/// </summary>
	public UILabel		_lblItemDesc;

	/// <summary>
	/// Run by MsgClickOk; it may be null.
	/// </summary>
	private Action						_actionOk;
	/// <summary>
	/// Run by both cancel and close; it defaults to null.
	/// </summary>
	private Action						_actionCancel;
	/// <summary>
	/// Called with (true, 0f) after any button is pressed.
	/// </summary>
	private Action<bool, float>			_callBack;
	#endregion 


	#region Base
	/// <summary>  
	/// 리스토어  
	/// </summary>
	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}
	
	/// <summary>  
	/// 릴리즈  
	/// </summary>
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}

	/// <summary>  
	/// 초기화  
	/// </summary>
	protected override void Awake()
	{
		
	}
	#endregion 

	#region Functions
	/// <summary>  
	/// Init  
	/// </summary>
	public IEnumerator SetData( Action ok, Action cancel = null )
	{
		_actionOk						= ok;
		_actionCancel					= cancel;

		// The count is set before the bundles load, so it appears while the images are still
		// loading.
		_lblItemCount.text				= Dorvaria.Japan.DB_Character.O.SoulStone.Value.ToString();
		yield return StartCoroutine( LoadBundle( SSL.ePathT.Item, _strItemName, true ) );
		var matItem						= GetBundleAsset<Material>( SSL.ePathT.Item, _strItemName, true );

		if ( matItem != null )
		{
			_texItem.material			= matItem;
			_texItem.mainTexture		= matItem.mainTexture;
		}

		yield return StartCoroutine( LoadBundle( SSL.ePathT.Tex2DNpc, _strNpcName, true ) );
		var matNpc						= GetBundleAsset<Material>( SSL.ePathT.Tex2DNpc, _strNpcName, true );

		if ( matNpc != null )
		{
			// Adds a tween that scales the NPC image from zero to full size in 0.1 seconds;
			// ResetToBeginning restarts it from zero.
			var TScale					= _texNpc.gameObject.AddComponent<TweenScale>();

			TScale.enabled				= true;
			TScale.duration				= 0.1f;
			TScale.from					= Vector3.zero;
			TScale.to					= Vector3.one;
			TScale.ResetToBeginning();

			_texNpc.material			= matNpc;
			_texNpc.mainTexture			= matNpc.mainTexture;
		}

		// Yields one extra frame before the coroutine ends.
		yield return null;
	}

	/// <summary>  
	/// 콜백설정
	/// </summary>
	public void SetCallBack( System.Action<bool, float> callBack )
	{
		_callBack	= callBack;
	}
	#endregion

	#region CallBack
	/// <summary>  
	/// 확인버튼  
	/// </summary>
	public void MsgClickOk()
	{
		// The popup is hidden first, then the OK action runs, then the shared callback.
		gameObject.SetActive( false );

		if ( _actionOk != null )
		{
			_actionOk();
		}

		if ( _callBack != null )
		{
			_callBack( true, 0f );
		}
	}

	/// <summary>  
	/// 취소버튼
	/// </summary>
	public void MsgClickCancel()
	{
		gameObject.SetActive( false );

		if ( _actionCancel != null )
		{
			_actionCancel();
		}

		if ( _callBack != null )
		{
			_callBack( true, 0f );
		}
	}

	/// <summary>  
	/// 닫기버튼
	/// </summary>
	public void MsgClickClose()
	{
		// Close runs the cancel action, so closing the popup counts as declining.
		gameObject.SetActive( false );
 
		if ( _actionCancel != null )
		{
			_actionCancel();
		}

		if ( _callBack != null )
		{
			_callBack( true, 0f );
		}
	}
	#endregion 
}
