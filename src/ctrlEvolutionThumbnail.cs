/*
 * Shows one card's number, grade and thumbnail image, along with a popup layer that starts hidden
 * and is toggled by PopupOpen and PopupClose. CardSetting fills both labels, waits for the card's
 * thumbnail bundle to load, and only then reads the loaded material and puts it and its texture on
 * the thumbnail.
 */
using Dorvaria.Japan;
using Mosframe;
using System;
using System.Collections;
using UnityEngine;

public class ctrlEvolutionThumbnail : sslControlUnit
{
	[SerializeField] private UILabel lblNumber;

	[SerializeField] private UILabel lblGrade;

	[SerializeField] private UILabel lblTitle;

	[SerializeField] private UILabel lblName;

	[SerializeField] private UILabel lblContents;

	[SerializeField] private UITexture texThumbnail;

	[SerializeField] private GameObject popupLayer;

	public override IEnumerator Restore(Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}

	protected override void Awake()
	{
		base.Awake();
		// The popup is hidden only when every serialized reference is assigned; if any is missing,
		// an error is logged and the popup keeps its scene state.
		if (lblNumber != null && lblGrade != null && texThumbnail != null && popupLayer != null && lblTitle != null && lblName != null && lblContents != null)
		{
			popupLayer.SetActive(false);
		}
		else
		{
			Debug.LogError("ctrlEvolutionThumbnail in not Valid");
		}
	}

	public IEnumerator CardSetting(CT_CardInfos.Row CardR, bool active)
	{
		if (CardR == null)
		{
			yield break;
		}
		lblNumber.text = $"{Localization.Get("ctrlEvolutionThumbnail000")}{CardR.CardID}";
		lblGrade.text = CardR.Grade.ToString();
		// The bundle must finish loading before GetBundleAsset reads it. A null asset leaves
		// whatever image the thumbnail already had.
		yield return StartCoroutine(base.LoadBundle(SSL.ePathT.CardPng, CardR.IconThumbnail, true));
		Material bundleAsset = GetBundleAsset<Material>(SSL.ePathT.CardPng, CardR.IconThumbnail, true);
		if (bundleAsset != null)
		{
			texThumbnail.material = bundleAsset;
			texThumbnail.mainTexture = bundleAsset.mainTexture;
		}
	}

	public void PopupOpen()
	{
		sslProcess.I.Sound.Play_Sound(100);
		popupLayer.gameObject.SetActive(value: true);
	}

	public void PopupClose()
	{
		popupLayer.gameObject.SetActive(value: false);
	}
}
