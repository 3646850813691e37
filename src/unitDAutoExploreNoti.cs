/*
 * Shows a small notice in one of two modes: a live auto-explore countdown or a used-item notice
 * with its icon. SetAutoExploreNoti picks the mode, and Update keeps redrawing the countdown for
 * as long as that mode stays selected.
 */
using UnityEngine;
using System.Collections;

using Dorvaria.Japan;

public class unitDAutoExploreNoti : sslDialogUnit
{
	public enum eNotiType
	{
		autoExplore,			// 자동 탐색 알림 표시
		itemUse			// 아이템 사용 알림 표시
	}

	private const int ELIXIRID = 1030001;	//엘릭서
	private const int SMALLELIXIRID = 1030002;	//요정의 소약

    [SerializeField] private GameObject layerAutoNoti;
	[SerializeField] private GameObject layerItemUseNoti;
	[SerializeField] private UILabel autoNotiText;
	[SerializeField] private UILabel itemUseNotiText;
	[SerializeField] private UISprite itemThumbnail;	//아이템 아이콘

	/// <summary>
	/// Defaults to autoExplore, so Update refreshes the countdown label even before
	/// SetAutoExploreNoti runs.
	/// </summary>
	eNotiType			_nType;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {     
        yield return StartCoroutine(base.Initialize());      
    }

    // 닫기버튼, Android 뒤로가기
    public override IEnumerator Shutdown()
    {
		yield return StartCoroutine(base.Shutdown());    
    }

	void Update()
	{
		if( _nType == eNotiType.autoExplore )
		{
			// The remaining time is cut to whole seconds and padded to at least two digits, so 7.9
			// shows as "00:07".
			autoNotiText.text = string.Format( Localization.Get("DiceAuto00"), string.Format( "00:{0:d2}", (int)AutoExplorationManager.I.remainTime ) );
		}
	}

	/// <summary>
	/// The itemUse mode reads itemInfo, so callers must pass a non-null row for it.
	/// </summary>
	public IEnumerator SetAutoExploreNoti( eNotiType nType, CT_ItemInfos.Row itemInfo = null )
	{
		_nType = nType;
		switch( nType )
		{
		case eNotiType.autoExplore:
			layerAutoNoti.SetActive( true );
			layerItemUseNoti.SetActive( false );
			autoNotiText.text = string.Format( Localization.Get("DiceAuto00"), string.Format( "00:{0:d2}", (int)AutoExplorationManager.I.remainTime ) );
			break;
		case eNotiType.itemUse:
			layerAutoNoti.SetActive( false );
			layerItemUseNoti.SetActive( true );

			// Stays empty for any item other than the two known IDs, which blanks the label.
			string notiText = string.Empty;
			if( itemInfo.ItemlID == ELIXIRID )
			{
				notiText = string.Format( Localization.Get("DiceAuto02") );	
			}
			else if( itemInfo.ItemlID == SMALLELIXIRID )
			{
				notiText = string.Format( Localization.Get("DiceAuto01") );	
			}						
			itemUseNotiText.text = notiText;

			//아이템 이미지
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Atlas, itemInfo.Atlas) );
			itemThumbnail.atlas = this.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, itemInfo.Atlas );
			itemThumbnail.spriteName = itemInfo.Thumbnail;
		break;
		}
		yield return null;
	}
}
