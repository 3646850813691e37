/*
 * Loads an elemental character prefab for a card under rootElemental, adds a speech popup beside
 * it, and builds touch zones for head, chest, body and leg that play a random voice line with a
 * speech bubble when clicked. SetElementalData drives setup: it loads the bundle, maps the card's
 * animation name to an NPC type, and runs AddExpandedAbility, which waits for table data, sorts
 * touch rows by layer and adds a BoxCollider button per layer. SetPosition then places the popup
 * from the NPC's face grid. Clicks run MsgClick*, GetRandomTouchInfo and PlayVoiceClip, and
 * canBeNextVoice blocks new voices until MsgCompleteVoiceClip or ForceCloseVoice resets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dorvaria.Japan;
using Mosframe;

public class ctrlElemental : sslControlUnit
{

	#region Members

	[SerializeField]
	private GameObject					rootElemental				= null;
	private GameObject					ElementalObj				= null;

	/// <summary>
	/// Stays None until setNpcType matches a known animation name; while None, AddExpandedAbility
	/// builds no touch zones and SetPosition finds no NPC row.
	/// </summary>
	private Table.Enumerations.Npc		npcType						= Table.Enumerations.Npc.None;
	private GameObject					speechPopup2				= null;
	private SOUNDDATA					charSound					= null;

	/// <summary>
	/// Rows not yet played in the current cycle, one list per layer; GetRandomTouchInfo moves each
	/// picked row into the matching used list and refills from it once this list is empty.
	/// </summary>
	private List<CT_NpcTouchInfos.Row>	headTouchInfoList			= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	chestTouchInfoList			= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	bodyTouchInfoList			= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	legTouchInfoList			= new List<CT_NpcTouchInfos.Row>();

	/// <summary>
	/// Rows already played in the current cycle; the last entry is always the row most recently
	/// returned by GetRandomTouchInfo.
	/// </summary>
	private List<CT_NpcTouchInfos.Row>	usedHeadTouchInfoList		= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	usedChestTouchInfoList		= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	usedBodyTouchInfoList		= new List<CT_NpcTouchInfos.Row>();
	private List<CT_NpcTouchInfos.Row>	usedLegTouchInfoList		= new List<CT_NpcTouchInfos.Row>();

	/// <summary>
	/// Cleared only when a voice actually starts and set again only by MsgCompleteVoiceClip or
	/// ForceCloseVoice, so at most one touch voice plays at a time.
	/// </summary>
	private bool	canBeNextVoice	= true;

	#endregion


	/// <summary>
	/// Hides the elemental's own speech before destroying the spawned object, then empties and
	/// drops all eight touch lists before running the base release.
	/// </summary>
	public override IEnumerator Release()
	{
		if(ElementalObj != null)
		{
			matineeElementalBase elementObjBase = ElementalObj.GetComponent<matineeElementalBase>();
			if(elementObjBase != null)
			{
				elementObjBase.elementalSpeechHide();
			}
			DestroyImmediate( ElementalObj , true );
			ElementalObj = null;
		}
		headTouchInfoList.Clear();			headTouchInfoList = null;
		chestTouchInfoList.Clear();			chestTouchInfoList = null;
		bodyTouchInfoList.Clear();			bodyTouchInfoList = null;
		legTouchInfoList.Clear();			legTouchInfoList = null;

		usedHeadTouchInfoList.Clear();		usedHeadTouchInfoList = null;
		usedChestTouchInfoList.Clear();		usedChestTouchInfoList = null;
		usedBodyTouchInfoList.Clear();		usedBodyTouchInfoList = null;
		usedLegTouchInfoList.Clear();		usedLegTouchInfoList = null;

		yield return StartCoroutine( base.Release() );
	}


	protected override void Awake ()
	{
		base.Awake ();
		if(rootElemental != null)
		{
		}
		else
		{
			Debug.LogError("ctrlElemental in not Valid");
		}
		return;
	}

	public IEnumerator SetElementalData(int ElementalCardId, UIWidget uiwidget = null, bool isLayerDefault = true)
	{
		// If no card row exists, the elemental setup is skipped entirely, but the speech popup
		// below is still created.
		CT_CardInfos.Row cardInfo = Dorvaria.Japan.CT_CardInfos.I[ ElementalCardId ];
		if( null != cardInfo )
		{
			// For example, an AniName of "Spica" loads the asset "prefElementalSpica" from the
			// object bundle.
			string assetName = string.Format( "prefElemental{0}" , cardInfo.AniName );
			// LoadBundle
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Object, assetName,true) );

			GameObject prefElemental = GetBundleAsset<GameObject>( SSL.ePathT.Object, assetName,true );
			if(prefElemental != null)
			{
				ElementalObj = NGUITools.AddChild(rootElemental,prefElemental);
				if(ElementalObj != null)
				{
					ctrlRenderQueuePack rqPack = ElementalObj.GetComponent<ctrlRenderQueuePack>();
					if(rqPack != null)
					{
						rqPack.SetWidget( uiwidget );
					}

					// When false, the whole spawned hierarchy is moved to the "Dialog" layer.
					if(isLayerDefault == false)
					{
						sslDialogUnit.SetDialogChangeLayerRecursively(ElementalObj.transform , "Dialog");
					}

					// npcType must be set before AddExpandedAbility and SetPosition, because both
					// look up table rows by it.
					setNpcType( cardInfo.AniName );
					// NPCタッチ情報追加
					yield return StartCoroutine( AddExpandedAbility() );

					// FindChild searches the whole hierarchy; a "BreastBtn" child, if present, is
					// both deactivated and moved far out of view at y 10000.
					GameObject btn = FindChild(ElementalObj, "BreastBtn");
					if (btn != null) {
						btn.SetActive (false);
						btn.transform.localPosition = new Vector3 (0f, 10000f, 0f);

					}
				}
			}
		}

		// NPC吹き出し
		GameObject ctrl = sslProcess.I.Resources.GetResPrefabControl( "prefNpcSpeech" );
		if( null != ctrl )
		{
			// The popup is parented under rootElemental even when the card or prefab failed to
			// load; SetPosition then uses whatever npcType holds.
			speechPopup2 = NGUITools.AddChild(rootElemental,ctrl);
			if( null != speechPopup2 )
			{
				ctrlRenderQueuePack rq = speechPopup2.GetComponent<ctrlRenderQueuePack>();
				if( null != rq ){
					rq.SetWidget( uiwidget );
				}
				SetPosition();
			}
		}
	}

	/// <summary>
	/// 子オブジェクトの探索
	/// </summary>
	/// <param name="pRoot">親オブジェクト</param>
	/// <param name="pName">探索オブジェクト名</param>
	/// <returns>探索されたオブジェクト</returns>
	private GameObject FindChild(GameObject pRoot, string pName) {
		// Depth-first search: each direct child is compared by name, then its subtree is searched
		// before the next sibling, so the first match in that order wins; pRoot itself is never
		// compared and null means no descendant matched.
		var tRoot = pRoot.GetComponent<Transform>();
		GameObject tFindObj = null;
		foreach (Transform t in tRoot) {
			if (t.gameObject.name == pName) {
				return t.gameObject;
			} else {
				tFindObj = FindChild(t.gameObject, pName);
				if (tFindObj != null) {
					return tFindObj;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// アセットの名称からNPC種別を判断しセットします.
	/// </summary>
	/// <param name="AniName">アセット名称</param>
	private void setNpcType( string AniName )
	{
		// Names not listed here leave npcType unchanged.
		switch( AniName )
		{
			case "Arius"	:	npcType = Table.Enumerations.Npc.NPCArius; break;
			case "Denebola"	:	npcType = Table.Enumerations.Npc.NPCDenebola; break;
			case "Spica"	:	npcType = Table.Enumerations.Npc.NPCSpica; break;
			case "Aquarius"	:	npcType = Table.Enumerations.Npc.NPCAquarius; break;
			case "Pisces"	:	npcType = Table.Enumerations.Npc.NPCPisces; break;
			case "Este"		:	npcType = Table.Enumerations.Npc.NPCEste; break;
			case "Vahasya"	:	npcType = Table.Enumerations.Npc.NPCVahasya; break;
			case "Seth"		:	npcType = Table.Enumerations.Npc.NPCSeth; break;
			case "Hina"		:	npcType = Table.Enumerations.Npc.NPCHina; break;
			case "Tethys"	:	npcType = Table.Enumerations.Npc.NPCTethys; break;
		}
	}

	/// <summary>
	/// NPCタッチ情報追加.
	/// </summary>
	/// <returns>The expanded ability.</returns>
	private IEnumerator AddExpandedAbility()
	{
		// DataReadyを待つ
		while( sslProcess.I.isDataReadyEnable == false )
		{
			// Polls every quarter second until table data is ready, since the touch rows come from
			// CT_NpcTouchInfos.
			yield return new WaitForSeconds(0.25f);
		}

		if( npcType == Table.Enumerations.Npc.None )
		{
			yield break;
		}

		// NPCタッチ情報取得
		List<CT_NpcTouchInfos.Row> touchInfos = CT_NpcTouchInfos.I.Finds<CT_NpcTouchInfos.Row>( "Npc" , (int)npcType );
		// Rows whose TouchLayer is not one of the four handled layers are ignored.
		if( null != touchInfos )
		{
			for( int i=0; i<touchInfos.Count; ++i )
			{
				switch( touchInfos[ i ].TouchLayer )
				{
					case Table.Enumerations.TouchLayer.Head	:	{ headTouchInfoList.Add( touchInfos[ i ] ); }break;
					case Table.Enumerations.TouchLayer.Chest :	{ chestTouchInfoList.Add( touchInfos[ i ] ); }break;
					case Table.Enumerations.TouchLayer.Body	:	{ bodyTouchInfoList.Add( touchInfos[ i ] ); }break;
					case Table.Enumerations.TouchLayer.Leg	:	{ legTouchInfoList.Add( touchInfos[ i ] ); }break;
				}
			}
		}

		// One child object is created per layer from Head up to Max, even for layers with no rows;
		// those children get no collider or button.
		for( Table.Enumerations.TouchLayer layer = Table.Enumerations.TouchLayer.Head; layer < Table.Enumerations.TouchLayer.Max; ++layer )
		{
			GameObject childObj = NGUITools.AddChild( this.gameObject );
			if( null == childObj )
			{
				continue;
			}

			// For example, the Head layer's object is named "Head Touch Layer".
			childObj.name = layer.ToString() + " Touch Layer";

			List<CT_NpcTouchInfos.Row> curList = null;
			switch( layer )
			{
				case Table.Enumerations.TouchLayer.Head		: {curList = headTouchInfoList;} break;
				case Table.Enumerations.TouchLayer.Chest	: {curList = chestTouchInfoList;} break;
				case Table.Enumerations.TouchLayer.Body		: {curList = bodyTouchInfoList;} break;
				case Table.Enumerations.TouchLayer.Leg		: {curList = legTouchInfoList;} break;
			}

			// Only the first row of each layer defines that zone's collider geometry.
			if( null == curList || 0 == curList.Count )
			{
				continue;
			}

			// 使用する情報の取得(１つ目を取得)
			CT_NpcTouchInfos.Row npcTouchInfosR = curList[ 0 ];

			// タッチレイヤの作成
			BoxCollider collider = childObj.AddComponent<BoxCollider>();
			if( null != collider )
			{
				// The table's Y is negated, so a Touch_y of 120 puts the collider centre at -120
				// in local space; the depth is fixed at 30.
				collider.center	= new Vector3( npcTouchInfosR.Touch_x, -npcTouchInfosR.Touch_y, 0 );
				collider.size	= new Vector3( npcTouchInfosR.width, npcTouchInfosR.height, 30 );
			}

			// ボタンイベントの作成
			UIButtonManaged button = childObj.AddComponent<UIButtonManaged>();
			if( null != button )
			{
				// The handler is bound by name, so layer Chest calls MsgClickChest; the MsgClick*
				// method names must match the enum names.
				button.onClick.Add( new EventDelegate(this, "MsgClick" + layer.ToString() ) );
				button.m_LockSupport = SSL.eInputLock.ManagedEvent;
				matineeElementalBase npcAnimComp = ElementalObj.GetComponentInChildren<matineeElementalBase>();
				if( null != npcAnimComp )
				{
					// Every layer's button, not only the chest, also triggers BreastAction on the
					// animation component.
					button.onClick.Add( new EventDelegate(npcAnimComp, "BreastAction" ) );
				}
			}
		}

		// The prefab root's own collider and UIButton are removed, leaving only the per-layer
		// zones to receive touches; this is skipped when npcType is None.
		if( null != ElementalObj.GetComponent<BoxCollider>() )
		{
			Destroy( ElementalObj.GetComponent<BoxCollider>() );
		}
		if( null != ElementalObj.GetComponent<UIButton>() )
		{
			Destroy( ElementalObj.GetComponent<UIButton>() );
		}
	}

	/// <summary>
	/// 吹き出しの位置を調整します.
	/// </summary>
	private void SetPosition()
	{
		// If no NPC row matches, the popup keeps its prefab position.
		CT_NpcInfos.Row npcInfoR = CT_NpcInfos.I.Find<CT_NpcInfos.Row>( "Npc" , (int)npcType );
		if( null != npcInfoR )
		{
			Vector2 faceGrid = new Vector2( (float)npcInfoR.XGrid , (float)npcInfoR.YGrid );

			if( null != speechPopup2 )
			{
				ctrlNpcSpeech ctrNpcSpeech = speechPopup2.GetComponent<ctrlNpcSpeech>();
				if( null != ctrNpcSpeech )
				{
					ctrNpcSpeech.SetPosition( faceGrid );
				}
			}
		}
	}

	/// <summary>
	/// NPCの吹き出しの位置および文言、フェイスを調整します.
	/// </summary>
	/// <returns>The do.</returns>
	/// <param name="npcTouchInfosR">Npc touch infos r.</param>
	/// <param name="autoClose">If set to <c>true</c> auto close.</param>
	IEnumerator SetNpcSpeech( CT_NpcTouchInfos.Row npcTouchInfosR, bool autoClose )
	{
		if( null == npcTouchInfosR )
		{
			yield break;
		}

		if( null != speechPopup2 )
		{
			ctrlNpcSpeech popup = speechPopup2.GetComponent<ctrlNpcSpeech>();
			if( null !=  popup )
			{
				// Called with autoClose false from PlayVoiceClip; the bubble is then closed by
				// MsgCompleteVoiceClip or ForceCloseVoice.
				StartCoroutine( popup.SetSpeech( npcTouchInfosR, autoClose ) );
			}
		}
	}

	/// <summary>
	/// Gets the random touch info.
	/// </summary>
	/// <returns>The random touch info.</returns>
	/// <param name="curInfoList">Current info list.</param>
	/// <param name="curUsedInfoList">Current used info list.</param>
	private CT_NpcTouchInfos.Row GetRandomTouchInfo( List<CT_NpcTouchInfos.Row> curInfoList, List<CT_NpcTouchInfos.Row> curUsedInfoList )
	{
		// Draws without repetition: with three rows, three calls return each once in random order;
		// the fourth call finds the list empty, moves all three back, clears the used list and
		// draws again. Returns null when both lists are empty or either is null.
		if( null == curInfoList || null == curUsedInfoList )
		{
			return null;
		}

		if( 0 >= curInfoList.Count )
		{
			curInfoList.AddRange( curUsedInfoList );
			curUsedInfoList.Clear();
		}

		if( curInfoList.Count > 0 )
		{
			int count = UnityEngine.Random.Range(0, curInfoList.Count );
			curUsedInfoList.Add( curInfoList[ count ] );
			curInfoList.RemoveAt( count );
		}

		if( 0 == curUsedInfoList.Count )
		{
			return null;
		}

		// The row just moved is last in the used list.
		return curUsedInfoList[ curUsedInfoList.Count - 1 ];
	}

	private void PlayVoiceClip(CT_NpcTouchInfos.Row touchInfosR)
	{
		// Voices play only while the main layout is active.
		if( sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Main )
		{
			return ;
		}
		// 次のボイス再生可能か
		if (canBeNextVoice == false) {
			return;
		}

		if( null == touchInfosR )
		{
			return ;
		}

		// ボイスが取得可能か
		if( 0 != touchInfosR.VoiceClip )
		{
			// 表示
			StartCoroutine( SetNpcSpeech( touchInfosR,false ) );

			// MsgCompleteVoiceClip is the completion callback that closes the bubble and
			// re-enables voices.
			charSound = sslProcess.I.Sound.Play_Sound ((int)touchInfosR.VoiceClip, null, MsgCompleteVoiceClip);

			// Set only when a clip exists, so a row with VoiceClip 0 shows nothing and leaves
			// touches open.
			canBeNextVoice = false;
		}
	}

	#region MSG


	/// <summary>
	/// 頭部クリック時処理.
	/// </summary>
	public void MsgClickHead()
	{
		// Every path ends with SetClickAllowAll, so input is re-allowed whether or not a voice
		// plays.
		if(!canBeNextVoice){
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}

		CT_NpcTouchInfos.Row  touchInfosR = GetRandomTouchInfo( headTouchInfoList, usedHeadTouchInfoList );

		PlayVoiceClip (touchInfosR);

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// 胸部クリック時処理.
	/// </summary>
	public void MsgClickChest()
	{
		// Same flow as MsgClickHead, drawing from the chest lists.
		if(!canBeNextVoice){
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}

		CT_NpcTouchInfos.Row  touchInfosR = GetRandomTouchInfo( chestTouchInfoList, usedChestTouchInfoList );

		PlayVoiceClip (touchInfosR);

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// ボディクリック時処理.
	/// </summary>
	public void MsgClickBody()
	{
		// Same flow as MsgClickHead, drawing from the body lists.
		if(!canBeNextVoice){
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}

		CT_NpcTouchInfos.Row  touchInfosR = GetRandomTouchInfo( bodyTouchInfoList, usedBodyTouchInfoList );

		PlayVoiceClip (touchInfosR);

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// 足部クリック時処理.
	/// </summary>
	public void MsgClickLeg()
	{
		// Same flow as MsgClickHead, drawing from the leg lists.
		if(!canBeNextVoice){
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}

		CT_NpcTouchInfos.Row  touchInfosR = GetRandomTouchInfo( legTouchInfoList, usedLegTouchInfoList );

		PlayVoiceClip (touchInfosR);

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// タッチ反応の音声再生の終了にて閉じる.
	/// </summary>
	public void MsgCompleteVoiceClip( SOUNDDATA data )
	{
		if( null != speechPopup2 )
		{
			ctrlNpcSpeech ctrNpcSpeech = speechPopup2.GetComponent<ctrlNpcSpeech>();
			if( null != ctrNpcSpeech )
			{
				// Closes the bubble over half a second once the voice ends.
				ctrNpcSpeech.tweenClose(0, 0.50f, true );
			}
		}
		charSound = null;

		// 状態を戻す
		canBeNextVoice = true ;
	}

	/// <summary>
	/// Closes the bubble almost at once (0.01 seconds), stops the current voice if one is playing,
	/// and resets the flag so the next touch can play.
	/// </summary>
	public void ForceCloseVoice()
	{
		if( null != speechPopup2 )
		{
			ctrlNpcSpeech ctrNpcSpeech = speechPopup2.GetComponent<ctrlNpcSpeech>();
			if( null != ctrNpcSpeech )
			{
				ctrNpcSpeech.tweenClose(0, 0.01f, true );
			}
		}

		if (null != charSound) {
			sslProcess.I.Sound.Stop_Sound(charSound);
		}

		charSound = null;
		canBeNextVoice = true;
	}
	#endregion
}
