using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using SSL;

/// <summary>
/// One card cut of the skill splash (ctrlBattle_Splash): the card's cut image, and on the first
/// cut the skill's name. ActionStart slides it in from the acting side, holds it, and slides it out.
/// </summary>
public class ctrlBattle_CutThumbnail : sslControlUnit
{
	public UITexture inputCut;			// 카드 컷 이미지
	public UILabel inputSkillName;		// 스킬 이름 (첫 장만)
	public float slideDistance = 1200f;	// 화면 밖 거리

	private float posX;

	public override IEnumerator Release()
	{
		if (inputCut != null)
		{
			inputCut.material = null;
			inputCut.mainTexture = null;
		}
		yield return StartCoroutine(base.Release());
	}

	public void Visible(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Loads the card's cut image and places the cut at x = pos in the row. skill is set only on
	/// the first cut.
	/// </summary>
	public IEnumerator ReadyThumbnail(CT_CardInfos.Row cardInfo, float pos, CT_SkillInfos.Row skill)
	{
		posX = pos;

		if (cardInfo != null && inputCut != null && !string.IsNullOrEmpty(cardInfo.CutImage))
		{
			yield return LoadBundle(ePathT.CardPng, cardInfo.CutImage, true);
			Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.CutImage, true);
			if (mat != null)
			{
				inputCut.material = mat;
				inputCut.mainTexture = mat.mainTexture;
			}
		}

		if (inputSkillName != null)
		{
			inputSkillName.text = skill != null ? skill.Name : string.Empty;
			inputSkillName.gameObject.SetActive(skill != null);
		}

		Visible(false);
	}

	/// <summary>
	/// Waits delay seconds, slides in over slideTime (from the right for the enemy, from the left
	/// for the player), stays stopTime seconds, slides out to the other side and hides itself.
	/// </summary>
	public IEnumerator ActionStart(float delay, float stopTime, float slideTime, bool isEnemy)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		float side = isEnemy ? 1f : -1f;
		Vector3 center = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
		Vector3 start = center + new Vector3(slideDistance * side, 0f, 0f);
		Vector3 end = center - new Vector3(slideDistance * side, 0f, 0f);

		transform.localPosition = start;
		Visible(true);

		yield return StartCoroutine(Slide(start, center, slideTime));
		if (stopTime > 0f)
			yield return new WaitForSeconds(stopTime);
		yield return StartCoroutine(Slide(center, end, slideTime));

		Visible(false);
	}

	private IEnumerator Slide(Vector3 from, Vector3 to, float during)
	{
		float time = 0f;
		while (time < during)
		{
			transform.localPosition = Vector3.Lerp(from, to, time / during);
			yield return null;
			time += Time.deltaTime;
		}
		transform.localPosition = to;
	}
}
