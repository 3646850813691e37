/*
 * Fills a reward banner for a lucky dice event with three things: an item or collection name with
 * a count, a localized label for the reward tier, and an icon texture taken from the caller's
 * material. SetCollectionEvent also loads an effect prefab from the Effect bundle and instantiates
 * it under effectWiget. It keeps that instance in _CollectCoinEffect until CollectEffDestroy
 * destroys it. The two SetAddItemEvent overloads fill the same widgets without any effect. Every
 * setter is an iterator, so its body only runs when the caller starts or enumerates it as a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class ctrlLuckyEvent : sslControlUnit
{
	/// <summary>
	/// Optional widget: each setter checks it for null before assigning the material, while the
	/// three label and sprite widgets are used without a check.
	/// </summary>
	[SerializeField]	private UITexture		inputTex_Collection;
	[SerializeField]	private UILabel			input_CollectionName;
	[SerializeField]	private UILabel			input_Type;
	/// <summary>
	/// Parent for the instantiated collection effect; a ctrlRenderQueuePack on that effect also
	/// receives this widget.
	/// </summary>
	[SerializeField]	private UISprite		effectWiget;

	    
	///// =============================================== <summary>
	///// Restore 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Restore //// +++++++++++++++++++++++++++++++++++++++++++++++ //


	///// =============================================== <summary>
	///// Release 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Release //// +++++++++++++++++++++++++++++++++++++++++++++ //

    
	///// =============================================== <summary>
	///// SetCollectionEvent 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator SetCollectionEvent(DiceEndData data, Material material, CT_CollectCoinInfos.Row infoR)
	{
		// コレクション名 + 最大値
		input_CollectionName.text		= string.Format("{0} x{1}", infoR.Name, data.CheckValue);

		// 何倍データか？
		switch(data.rewardType)
		{
		// Only the three listed tiers write input_Type; any other reward type leaves the previous
		// text in place.
		case Table.Enumerations.LuckyEventRewardType.Luck:
			input_Type.text	= Localization.Get("ctrlLuckyEvent000");
			break;
		case Table.Enumerations.LuckyEventRewardType.Big:
			input_Type.text	= Localization.Get("ctrlLuckyEvent001");
			break;
		case Table.Enumerations.LuckyEventRewardType.Huge:
			input_Type.text	= Localization.Get("ctrlLuckyEvent002");
			break;
		}

		// アイコン情報
		if(inputTex_Collection != null)
		{
			// The widget's mainTexture is taken from the same material, so the icon and its
			// material stay in step.
			inputTex_Collection.material		= material;
			inputTex_Collection.mainTexture	= material.mainTexture;
		}

		// アバター取得演出
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, infoR.CollectionEffect));
		// The bundle load is awaited before GetBundleAsset; a missing asset yields null and the
		// whole effect step is skipped.
		GameObject collectcoineffect	= GetBundleAsset<GameObject>(SSL.ePathT.Effect, infoR.CollectionEffect);
		if(collectcoineffect != null)
		{
			// Only the latest instance is held in _CollectCoinEffect, and CollectEffDestroy
			// removes just that one.
			_CollectCoinEffect = NGUITools.AddChild(effectWiget.gameObject, collectcoineffect);
			if(_CollectCoinEffect != null)
			{
				// Iterating a Transform visits direct children only, so grandchildren of the
				// effect keep their own layer.
				foreach(Transform pe_child in _CollectCoinEffect.transform)
				{
					pe_child.gameObject.layer	= this.gameObject.layer;
				}
				// Optional on the prefab; when present it is handed effectWiget.
				ctrlRenderQueuePack rqpack		= _CollectCoinEffect.GetComponent<ctrlRenderQueuePack>();
				if(rqpack != null)
				{
					rqpack.SetWidget(effectWiget);
				}
			}
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetCollectionEvent //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// SetAddItemEvent 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator SetAddItemEvent(DiceEndData data, Material material, CT_ItemInfos.Row infoR)
	{
		// コレクション名 + 最大値
		input_CollectionName.text		= string.Format("{0} x{1}", infoR.Name, data.CheckValue);

		// 何倍データか？
		switch(data.rewardType)
		{
		case Table.Enumerations.LuckyEventRewardType.Luck:
			input_Type.text	= Localization.Get("ctrlLuckyEvent000");
			break;
		case Table.Enumerations.LuckyEventRewardType.Big:
			input_Type.text	= Localization.Get("ctrlLuckyEvent001");
			break;
		case Table.Enumerations.LuckyEventRewardType.Huge:
			input_Type.text	= Localization.Get("ctrlLuckyEvent002");
			break;
		}

		// アイコン情報
		if(inputTex_Collection != null)
		{
			inputTex_Collection.material		= material;
			inputTex_Collection.mainTexture	= material.mainTexture;
		}

		// Yields once so this runs as a coroutine like SetCollectionEvent; the widget updates
		// above happen on the first step.
		yield return null;
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetAddItemEvent //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// SetAddItemEvent 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator SetAddItemEvent(DiceData data, Material material, CT_ItemInfos.Row infoR)
	{
		// コレクション名 + 最大値
		input_CollectionName.text		= string.Format("{0}", data.eventValue);

		// 何倍データか？
		switch(data.rewardType)
		{
		// This overload shows only data.eventValue in the name label, without the item name or a
		// count.
		case Table.Enumerations.LuckyEventRewardType.Luck:
			input_Type.text	= Localization.Get("ctrlLuckyEvent000");
			break;
		case Table.Enumerations.LuckyEventRewardType.Big:
			input_Type.text	= Localization.Get("ctrlLuckyEvent001");
			break;
		case Table.Enumerations.LuckyEventRewardType.Huge:
			input_Type.text	= Localization.Get("ctrlLuckyEvent002");
			break;
		}

		// アイコン情報
		if(inputTex_Collection != null)
		{
			inputTex_Collection.material		= material;
			inputTex_Collection.mainTexture	= material.mainTexture;
		}

		yield return null;
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetAddItemEvent //// +++++++++++++++++++++++++++++++++++++++++++++ //

	#region エフェクト再生用

	GameObject		_CollectCoinEffect;

	/// <summary>
	/// Destroys the effect created by SetCollectionEvent and clears the reference; with no effect
	/// it only clears the field, so repeated calls do nothing more.
	/// </summary>
	public void CollectEffDestroy()
	{
		if(_CollectCoinEffect != null)
		{
			// Unity's Destroy takes effect at the end of the frame, but the field is cleared at
			// once so a new effect can be stored immediately.
			Destroy(_CollectCoinEffect);
		}
		_CollectCoinEffect	= null;
	}

	#endregion
}
