/*
 * Shows a friend's deck as a fixed set of cards. Initialize instantiates one card per posCard
 * anchor, restores it, and stores it in InstList in anchor order. SetFriendDeckInfo then fills the
 * cards from the friend's Deck_Friend map, and Shutdown releases and destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDFriendDeckInfo : sslDialogUnit
{
	#region Serialize Field
	[SerializeField] private GameObject				prefDialogCard;
	[SerializeField] private GameObject[]			posCard;
	#endregion
	
	#region Private Field
	List<GameObject>								InstList			= new List<GameObject>();
	#endregion
	
	public unitDFriendDeckInfo()
	{

	}

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return	StartCoroutine(base.Initialize());

		for(int i = 0; i < posCard.Length; i++)
		{
			GameObject		obj = AddChild(posCard[i], prefDialogCard, true);
			ctrlCard		card = obj.GetComponent<ctrlCard>();
			if(null != card)
			{
				yield return	StartCoroutine(card.Restore(null));
			}

			InstList.Add(obj);
		}

		AndroidManager.I.SetBackButtonAction(MsgClickClse);
		yield return null;	
	}
		
	public override IEnumerator Shutdown()
	{
		for(int i = 0; i < InstList.Count; i++)
		{
			ctrlCard card = InstList[i].GetComponent<ctrlCard>();
			if(null != card)
			{
				// Cards hidden for empty slots are made active again before Release runs.
				card.gameObject.SetActive(true);
				yield return StartCoroutine(card.Release());
			}

			DestroyImmediate(InstList[i], true);
		}

		InstList.Clear();
		// The references are cleared after teardown, so this instance is not reused.
		InstList			= null;
		prefDialogCard		= null;
		posCard				= null;
		
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}
	#endregion

	#region Mono
	protected override void Awake()
	{
		base.Awake();

		if(	null			== prefDialogCard							||
			null			== posCard)
		{
			Debug.LogError("unitDFriendDeckInfo in not Valid");
		}
	}
	#endregion
	
	#region Defines
	public IEnumerator SetFriendDeckInfo(FriendDetailData data)
	{
		// Deck slots 2 to 9 map to InstList indices 0 to 7 (slot 2 goes to index 0), so posCard
		// needs at least eight anchors.
		for(int i = 2; i <= 9; i++)
		{
			ctrlCard deckCard = InstList[i - 2].GetComponent<ctrlCard>();
			
			if(null != deckCard)
			{
				if(data.Deck_Friend.ContainsKey((SSL.DeckSlotNum)i))
				{
					StartCoroutine(deckCard.CardSetting(data.Deck_Friend[(SSL.DeckSlotNum)i], null, string.Empty));
				}
				else
				{	
					// A slot missing from the friend's deck hides its card instead of showing
					// stale data.
					deckCard.gameObject.SetActive(false);
				}
			}
		}

		yield return null;
	}
    #endregion
    	
	public void MsgClickClse()
	{
		Hide();
	}
}
