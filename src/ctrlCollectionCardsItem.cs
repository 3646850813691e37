/*
 * Shows one card of the collection as a thumbnail, covered by a blind when the player does not own
 * it. SetCollectionCardsItem binds a card row and fills the thumbnail through a material cache
 * that the caller shares across items. EroEffect shows an extra overlay on owned cards that have a
 * qualifying event. MsgClickItem reports owned cards to the callback set by SetCallback.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

public class ctrlCollectionCardsItem : sslControlUnit
{
	// Thumbnail Texture
    [SerializeField] private UITexture textureThumbnail = null;
    // 미보유 카드 블라인드표시
	[SerializeField] private UISprite sprBlind = null;

	private CT_CardInfos.Row			_cardInfosR = null;
	private bool						_hasOwned = false;
	public UITexture texEffect;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (null == textureThumbnail || null == sprBlind)
		{
			return;
		}
	}


	private GameObject			_caller = null;
	private string				_function = string.Empty;
	public void SetCallback(GameObject caller, string function)
	{
		_caller = caller;
		_function = function;
	}

	public IEnumerator SetCollectionCardsItem(CT_CardInfos.Row cardInfosRecord, bool hasOwned, Dictionary<int, Material> dicMat)
	{
		// Stops any earlier load on this reused item, so an older, slower card cannot overwrite
		// the new thumbnail.
		StopAllCoroutines();

		if (null == cardInfosRecord)
		{
			gameObject.SetActive(false);
			yield break;
		}

		_cardInfosR = cardInfosRecord;
		_hasOwned = hasOwned;

		gameObject.SetActive(true);
        sprBlind.gameObject.SetActive(!_hasOwned);

		// A null entry marks a card whose material is not loaded yet. If loading fails, the entry
		// stays null and the next item with the same card tries again.
		if (false == dicMat.ContainsKey(_cardInfosR.CardID))
		{
			Material mat = null;
			dicMat.Add(_cardInfosR.CardID, mat);
		}

		if (null == dicMat[_cardInfosR.CardID])
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, _cardInfosR.IconThumbnail));
			
			Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, _cardInfosR.IconThumbnail);
			if (null != mat)
			{
				dicMat[_cardInfosR.CardID] = mat;
				textureThumbnail.material = dicMat[_cardInfosR.CardID];
				textureThumbnail.mainTexture = dicMat[_cardInfosR.CardID].mainTexture;
			}
		}
		else
		{
			textureThumbnail.material = dicMat[_cardInfosR.CardID];
			textureThumbnail.mainTexture = dicMat[_cardInfosR.CardID].mainTexture;			
		}
		
		yield return null;
	}

	public void EroEffect(Material Mat)
	{
		// The overlay material is set only on the first call, while the overlay has no texture.
		if (texEffect.mainTexture == null)
		{
			texEffect.mainTexture = Mat.mainTexture;
			texEffect.material = Mat;
		}
		// Get에 이벤트 처리
		if (_hasOwned)
		{
			// An owned card shows the overlay for a card-get event, or for a max-level or max-rank
			// event once the archive holds a value above zero for it. Every other case hides the
			// overlay.
			if (CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.CardGet, _cardInfosR.CardID) != SSL.eEroValidType.None) // 카드 획득
			{
				texEffect.gameObject.SetActive(true);
			}
			else if (CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.MaxLevel, _cardInfosR.CardID) != SSL.eEroValidType.None && DB_GetCardArchive.I.ContainsKey(_cardInfosR.CardID) && DB_GetCardArchive.I[_cardInfosR.CardID].Attribute.MaxLevel > 0) // 최대 레벨달성
			{
				texEffect.gameObject.SetActive(true);
			}
			else if (CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.MaxRank, _cardInfosR.CardID) != SSL.eEroValidType.None && DB_GetCardArchive.I.ContainsKey(_cardInfosR.CardID) && DB_GetCardArchive.I[_cardInfosR.CardID].Attribute.MaxRank > 0)  // 최대 랭크 달성
			{
				texEffect.gameObject.SetActive(true);
			}
			else
			{
				texEffect.gameObject.SetActive(false);
			}
		}
		else
		{
			texEffect.gameObject.SetActive(false);
		}
	}

	public void MsgClickItem()
	{
		// Unowned or unset items only re-allow input clicks and send nothing.
		if (false == _hasOwned || null == _cardInfosR || null == _caller || string.IsNullOrEmpty(_function))
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}
		_caller.SendMessage(_function, _cardInfosR.CardID.Value);
	}
}
