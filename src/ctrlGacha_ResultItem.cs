/*
 * SetGachaResultItem has to run before SetAdult and MsgClick. It stores the target, the message
 * name and the inventory entry that those two read, resets the badge widgets, fills the labels
 * from the card table row and loads the thumbnail material. SetAdult then decides the badge from
 * that stored card, and MsgClick passes the same entry on to the target.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

/// <summary>
/// One card drawn by the gacha, in the result grid: thumbnail, name and grade. A card with a
/// card-get event is marked with the adult badge (sprite from the atlas the screen passes) and
/// the screen's effect material. A tap sends the card to the target's function, when one is given.
/// </summary>
public class ctrlGacha_ResultItem : sslControlUnit
{
	#region SerializeField
	[SerializeField] private UITexture		texThumbnail;
	[SerializeField] private UILabel		lblName;
	[SerializeField] private UILabel		lblGrade;
	[SerializeField] private UISprite		sprAdult;
	[SerializeField] private UITexture		texAdultEffect;
	[SerializeField] private string			adultSpriteName	= string.Empty;
	#endregion

	#region Instance Field
	private GameObject		_target			= null;
	private string			_targetFunc		= string.Empty;
	private InventoryData	_data			= null;
	#endregion

	public InventoryData Data { get { return _data; } }

	public IEnumerator SetGachaResultItem(GameObject target, string targetFunc, InventoryData data)
	{
		_target		= target;
		_targetFunc	= targetFunc;
		_data		= data;

		// The badges start hidden on every call, so a reused cell never keeps the mark of an
		// earlier card; only SetAdult turns them on again.
		if (null != sprAdult)		sprAdult.gameObject.SetActive(false);
		if (null != texAdultEffect)	texAdultEffect.gameObject.SetActive(false);

		CT_CardInfos.Row cardInfo = (null != _data) ? CT_CardInfos.I[_data.CardID] : null;
		// With no data, or no table row for its CardID, the labels are left blank and no thumbnail
		// loads.
		if (null == cardInfo)
		{
			if (null != lblName)	lblName.text = string.Empty;
			if (null != lblGrade)	lblGrade.text = string.Empty;
			yield break;
		}

		if (null != lblName)	lblName.text = cardInfo.Name;
		// One star per rarity step, so GetRare 3 gives three stars; a negative value is clamped to
		// zero and gives an empty label.
		if (null != lblGrade)	lblGrade.text = new string('★', Mathf.Max(0, _data.GetRare));

		if (null != texThumbnail && false == string.IsNullOrEmpty(cardInfo.IconThumbnail))
		{
			// The bundle must be loaded before GetBundleAsset can return the material. The texture
			// takes both the material and its main texture.
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.IconThumbnail));
			Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.IconThumbnail);
			if (null != mat)
			{
				texThumbnail.material = mat;
				texThumbnail.mainTexture = mat.mainTexture;
			}
		}
	}

	public void SetAdult(UIAtlas atlasAdult, Material effectMaterial)
	{
		if (null == _data)
		{
			return;
		}

		// The badge is shown only when the card-get event for this card is Enable; any other
		// result hides it.
		bool isAdult = CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.CardGet, _data.CardID) == SSL.eEroValidType.Enable;

		if (null != sprAdult)
		{
			sprAdult.gameObject.SetActive(isAdult);
			if (isAdult)
			{
				sprAdult.atlas = atlasAdult;
				if (false == string.IsNullOrEmpty(adultSpriteName))
				{
					sprAdult.spriteName = adultSpriteName;
				}
			}
		}

		if (null != texAdultEffect)
		{
			// The effect texture needs both the adult mark and a material to show; with a null
			// material it stays hidden.
			texAdultEffect.gameObject.SetActive(isAdult && null != effectMaterial);
			if (isAdult && null != effectMaterial)
			{
				texAdultEffect.material = effectMaterial;
			}
		}
	}

	public void MsgClick()
	{
		if (null != _target && false == string.IsNullOrEmpty(_targetFunc) && null != _data)
		{
			_target.SendMessage(_targetFunc, _data, SendMessageOptions.DontRequireReceiver);
		}
	}
}
