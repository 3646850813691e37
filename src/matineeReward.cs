/*
 * Plays a six-card reward animation by reconfiguring and replaying tween components on the cards
 * in rootRewardCard, with coroutines spacing the steps by fixed waits. RewardStart slides cards 5
 * down to 0 in from the left into six slots, bunches them at x = 0, fans them back out, then
 * chains RewardCardAtive, which flips each card to 180 degrees in turn. Each RandGetCardN plays a
 * sound and starts GetCardN, which enlarges card N at the centre, slides the RewardText label in,
 * spawns the EffectGetCard prefab, then returns the card to its slot and shows its glow. Back
 * hides every glow and parks and unflips every card, and CashActiveEnd slides the label out to the
 * right. Every step reuses the same tween component per card, so sequences that overlap overwrite
 * each other's from, to and duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

/// <summary>
/// Each tween step sets from and to (and sometimes duration) on a component, enables it, and calls
/// ResetToBeginning so it replays from the new start. Every GetComponent result is null-checked, so
/// a card without that tween type skips the step. rootRewardCard itself must hold at least six
/// non-null cards, or the indexing throws.
/// </summary>
public class matineeReward : MonoBehaviour
{
    /// <summary>
    /// Cards are indexed 0 to 5, and in every sequence below index 0 takes the leftmost slot (x =
    /// -490) and index 5 the rightmost (x = 490).
    /// </summary>
    [SerializeField]public GameObject[] rootRewardCard;
    [SerializeField]public GameObject RewardCard0;
    [SerializeField]public GameObject RewardCard1;
    [SerializeField]public GameObject RewardCard2;
    [SerializeField]public GameObject RewardCard3;
    [SerializeField]public GameObject RewardCard4;
    [SerializeField]public GameObject RewardCard5;
    /// <summary>
    /// Prefab cloned by every GetCard coroutine at the position of the scene object
    /// tag_CardEffect0.
    /// </summary>
    [SerializeField]public GameObject EffectGetCard;
    /// <summary>
    /// One glow per card index. Start and Back hide all six, and GetCardN shows only glow N, so
    /// glows from earlier picks stay on until Back runs.
    /// </summary>
    [SerializeField]public GameObject EffectCardGlow0;
    [SerializeField]public GameObject EffectCardGlow1;
    [SerializeField]public GameObject EffectCardGlow2;
    [SerializeField]public GameObject EffectCardGlow3;
    [SerializeField]public GameObject EffectCardGlow4;
    [SerializeField]public GameObject EffectCardGlow5;

    [SerializeField]public GameObject rootEffectGetCard;

	// Use this for initialization
	void Start ()
    {
        // Hides all six glows at startup so none shows before a card has been picked.
        EffectCardGlow0.SetActive(false);
        EffectCardGlow1.SetActive(false);
        EffectCardGlow2.SetActive(false);
        EffectCardGlow3.SetActive(false);
        EffectCardGlow4.SetActive(false);
        EffectCardGlow5.SetActive(false);

    }

    /// <summary>
    /// Deal sequence started through RandRewardStart. Its waits add up to 0.5 s of staggered
    /// launches, a 0.5 s hold, 0.25 s of gathering, a 0.2 s hold and 0.5 s after the fan-out, about
    /// 1.95 s before RewardCardAtive starts.
    /// </summary>
    IEnumerator RewardStart()
    {
			sslProcess.I.Sound.Play_Sound (303);
			
			// Only card 0 is switched on here, so cards 1 to 5 are expected to be active already,
			// since tweens on an inactive object do not run.
			rootRewardCard[0].SetActive(true);
			// The slide-in leaves duration unchanged, so it runs at whatever the component holds:
			// its scene value on a first run, and 0.1 s once this sequence or a GetCard coroutine
			// has run on that card. Each next card starts 200 units further left and lands about
			// 195 units further left, so each travels about 1190 to 1210 units. For example, card
			// 5 goes from -700 to 490 (1190) and card 0 from -1700 to -490 (1210).
			TweenPosition twReward5 = rootRewardCard[5].GetComponent<TweenPosition>();
			if (null != twReward5)
			{
				twReward5.from = new Vector3(-700, 0, -10);
				twReward5.to = new Vector3(490, 0, -10);
				twReward5.enabled = true;
				// Called after from and to are set, so the tween rewinds to the new from value
				// instead of resuming where it last stopped.
				twReward5.ResetToBeginning();
			}

			// A 0.1 s stagger between launches, so the sixth card starts 0.5 s after the first.
			yield return new WaitForSeconds(0.1f);

			TweenPosition twReward4 = rootRewardCard[4].GetComponent<TweenPosition>();
			if (null != twReward4)
			{
				twReward4.from = new Vector3(-900, 0, -10);
				twReward4.to = new Vector3(295, 0, -10);
				twReward4.enabled = true;
				twReward4.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.1f);

			TweenPosition twReward3 = rootRewardCard[3].GetComponent<TweenPosition>();
			if (null != twReward3)
			{
				twReward3.from = new Vector3(-1100, 0, -10);
				twReward3.to = new Vector3(98, 0, -10);
				twReward3.enabled = true;
				twReward3.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.1f);

			TweenPosition twReward2 = rootRewardCard[2].GetComponent<TweenPosition>();
			if (null != twReward2)
			{
				twReward2.from = new Vector3(-1300, 0, -10);
				twReward2.to = new Vector3(-98, 0, -10);
				twReward2.enabled = true;
				twReward2.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.1f);

			TweenPosition twReward1 = rootRewardCard[1].GetComponent<TweenPosition>();
			if (null != twReward1)
			{
				twReward1.from = new Vector3(-1500, 0, -10);
				twReward1.to = new Vector3(-295, 0, -10);
				twReward1.enabled = true;
				twReward1.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.1f);

			// Card 0 launches last and from farthest left, landing in the leftmost slot.
			TweenPosition twReward0 = rootRewardCard[0].GetComponent<TweenPosition>();
			if (null != twReward0)
			{
				twReward0.from = new Vector3(-1700, 0, -10);
				twReward0.to = new Vector3(-490, 0, -10);
				twReward0.enabled = true;
				twReward0.ResetToBeginning();
			}

			// A 0.5 s hold with all six cards resting in their slots.
			yield return new WaitForSeconds(0.5f);


			// Gathering. Each card moves from its slot to x = 0 over 0.1 s, in the order 2, 1, 3,
			// 0, 4, 5, 0.05 s apart, so the inner cards reach the stack first. Each from value
			// must equal that card's slot above, or the card jumps when its tween restarts.
			if (null != twReward2)
			{
				twReward2.from = new Vector3(-98, 0, -10);
				twReward2.to = new Vector3(0, 0, -10);
				twReward2.duration = 0.1f;
				twReward2.enabled = true;
				twReward2.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.05f);

			if (null != twReward1)
			{
				twReward1.from = new Vector3(-295, 0, -10);
				twReward1.to = new Vector3(0, 0, -10);
				twReward1.duration = 0.1f;
				twReward1.enabled = true;
				twReward1.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.05f);

			if (null != twReward3)
			{
				twReward3.from = new Vector3(98, 0, -10);
				twReward3.to = new Vector3(0, 0, -10);
				twReward3.duration = 0.1f;
				twReward3.enabled = true;
				twReward3.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.05f);

			if (null != twReward0)
			{
				twReward0.from = new Vector3(-490, 0, -10);
				twReward0.to = new Vector3(0, 0, -10);
				twReward0.duration = 0.1f;
				twReward0.enabled = true;
				twReward0.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.05f);

			if (null != twReward4)
			{
				twReward4.from = new Vector3(295, 0, -10);
				twReward4.to = new Vector3(0, 0, -10);
				twReward4.duration = 0.1f;
				twReward4.enabled = true;
				twReward4.ResetToBeginning();
			}

			yield return new WaitForSeconds(0.05f);

			if (null != twReward5)
			{
				twReward5.from = new Vector3(490, 0, -10);
				twReward5.to = new Vector3(0, 0, -10);
				twReward5.duration = 0.1f;
				twReward5.enabled = true;
				twReward5.ResetToBeginning();
			}

			// Card 5's 0.1 s gather ends halfway through this wait, leaving the stack still for
			// 0.1 s.
			yield return new WaitForSeconds(0.2f);

			

			// All six fan back out to their slots together, with no waits between them, each over
			// 0.1 s.
			if (null != twReward0)
			{
				twReward0.from = new Vector3(0, 0, -10);
				twReward0.to = new Vector3(-490, 0, -10);
				twReward0.duration = 0.1f;
				twReward0.enabled = true;
				twReward0.ResetToBeginning();
			}

			if (null != twReward1)
			{
				twReward1.from = new Vector3(0, 0, -10);
				twReward1.to = new Vector3(-295, 0, -10);
				twReward1.duration = 0.1f;
				twReward1.enabled = true;
				twReward1.ResetToBeginning();
			}

			if (null != twReward2)
			{
				twReward2.from = new Vector3(0, 0, -10);
				twReward2.to = new Vector3(-98, 0, -10);
				twReward2.duration = 0.1f;
				twReward2.enabled = true;
				twReward2.ResetToBeginning();
			}

			if (null != twReward3)
			{
				twReward3.from = new Vector3(0, 0, -10);
				twReward3.to = new Vector3(98, 0, -10);
				twReward3.duration = 0.1f;
				twReward3.enabled = true;
				twReward3.ResetToBeginning();
			}

			if (null != twReward4)
			{
				twReward4.from = new Vector3(0, 0, -10);
				twReward4.to = new Vector3(295, 0, -10);
				twReward4.duration = 0.1f;
				twReward4.enabled = true;
				twReward4.ResetToBeginning();
			}

			if (null != twReward5)
			{
				twReward5.from = new Vector3(0, 0, -10);
				twReward5.to = new Vector3(490, 0, -10);
				twReward5.duration = 0.1f;
				twReward5.enabled = true;
				twReward5.ResetToBeginning();
			}

			// The fan-out takes 0.1 s, leaving 0.4 s of rest before the flips begin.
			yield return new WaitForSeconds(0.5f);



			// Starts the flips as a separate coroutine, so this one ends at once without waiting
			// for them.
			StartCoroutine(RewardCardAtive());
    }

    /// <summary>
    /// Flips cards 0 to 5 from y = 0 to y = 180 degrees, left to right, 0.05 s apart. Duration is
    /// not set, so each flip runs at the rotation tween's current duration, which is 0.1 s after
    /// any GetCard run on that card. The trailing wait only delays the end of this coroutine.
    /// </summary>
    IEnumerator RewardCardAtive()
    {
        TweenRotation twReward0 = rootRewardCard[0].GetComponent<TweenRotation>();
        if (null != twReward0)
        {
            twReward0.from = new Vector3(0,0,0);
            twReward0.to = new Vector3(0,180,0);
            twReward0.enabled = true;
            twReward0.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        TweenRotation twReward1 = rootRewardCard[1].GetComponent<TweenRotation>();
        if (null != twReward1)
        {
            twReward1.from = new Vector3(0,0,0);
            twReward1.to = new Vector3(0,180,0);
            twReward1.enabled = true;
            twReward1.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        TweenRotation twReward2 = rootRewardCard[2].GetComponent<TweenRotation>();
        if (null != twReward2)
        {
            twReward2.from = new Vector3(0,0,0);
            twReward2.to = new Vector3(0,180,0);
            twReward2.enabled = true;
            twReward2.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        TweenRotation twReward3 = rootRewardCard[3].GetComponent<TweenRotation>();
        if (null != twReward3)
        {
            twReward3.from = new Vector3(0,0,0);
            twReward3.to = new Vector3(0,180,0);
            twReward3.enabled = true;
            twReward3.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        TweenRotation twReward4 = rootRewardCard[4].GetComponent<TweenRotation>();
        if (null != twReward4)
        {
            twReward4.from = new Vector3(0,0,0);
            twReward4.to = new Vector3(0,180,0);
            twReward4.enabled = true;
            twReward4.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        TweenRotation twReward5 = rootRewardCard[5].GetComponent<TweenRotation>();
        if (null != twReward5)
        {
            twReward5.from = new Vector3(0,0,0);
            twReward5.to = new Vector3(0,180,0);
            twReward5.enabled = true;
            twReward5.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);
    }

	/// <summary>
	/// Pick animation for card 0. GetCard1 to GetCard5 repeat it with their own index, slot x and
	/// glow. At 0 s the card scales to 1.5 over the scale tween's own duration, moves from its slot
	/// to (0, -20, -40) over 0.2 s and makes a 0.1 s half-turn. At 0.1 s it makes a second
	/// half-turn, the label slides in and the effect spawns. At 1.1 s it shrinks and returns over
	/// 0.1 s, and at 1.2 s the glow shows.
	/// </summary>
	IEnumerator GetCard0(GameObject card)
	{
		TweenScale twReward0_Scale = rootRewardCard[0].GetComponent<TweenScale>();
		if (null != twReward0_Scale)
		{
			twReward0_Scale.from = new Vector3(1,1,1);
			twReward0_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward0_Scale.enabled = true;
			twReward0_Scale.ResetToBeginning();
		}

		TweenPosition twReward0_Move = rootRewardCard[0].GetComponent<TweenPosition>();
		if (null != twReward0_Move)
		{
			// Starts at z = -20, not the -10 that RewardStart leaves the card at, and the return
			// also ends at z = -20, so the card keeps that depth afterwards.
			twReward0_Move.from = new Vector3(-490, 0, -20);
			twReward0_Move.to = new Vector3(0, -20, -40);
			twReward0_Move.duration = 0.2f;
			twReward0_Move.enabled = true;
			twReward0_Move.ResetToBeginning();
		}

		// Because from is 0, a card already flipped to 180 by RewardCardAtive jumps back to 0
		// before turning.
		TweenRotation twReward0_Rotate = rootRewardCard[0].GetComponent<TweenRotation>();
		if (null != twReward0_Rotate)
		{
			twReward0_Rotate.from = new Vector3(0, 0, 0);
			twReward0_Rotate.to = new Vector3(0, 180, 0);
			twReward0_Rotate.duration = 0.1f;
			twReward0_Rotate.enabled = true;
			twReward0_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		// Replays the same 0 to 180 half-turn once the first has ended, so the card shows two
		// successive turns.
		if (null != twReward0_Rotate)
		{
			twReward0_Rotate.from = new Vector3(0, 0, 0);
			twReward0_Rotate.to = new Vector3(0, 180, 0);
			twReward0_Rotate.duration = 0.1f;
			twReward0_Rotate.enabled = true;
			twReward0_Rotate.ResetToBeginning();
		}

		// GameObject.Find returns null when no active object named RewardText exists, and the next
		// line dereferences the result, so the label must be present and active by now.
		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			// Slides the label from x = -840 to the centre at a fixed y of 222. CashActiveEnd
			// continues it from 0 to 840.
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}

		// Every GetCard coroutine spawns the effect at tag_CardEffect0, whatever the card index,
		// so that object must likewise be active for Find to return it.
		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		// The card holds at the centre, enlarged, for about 0.8 s after its 0.2 s move ends.
		yield return new WaitForSeconds(1.0f);

		// The shrink and the return both take 0.1 s, matching the wait below, so the glow appears
		// as the card lands.
		if (null != twReward0_Scale)
		{
			twReward0_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward0_Scale.to = new Vector3(1,1,1);
			twReward0_Scale.duration = 0.1f;
			twReward0_Scale.enabled = true;
			twReward0_Scale.ResetToBeginning();
		}

		if (null != twReward0_Move)
		{
			twReward0_Move.from = new Vector3(0, -20, -40);
			twReward0_Move.to = new Vector3(-490, 0, -20);
			twReward0_Move.duration = 0.1f;
			twReward0_Move.enabled = true;
			twReward0_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		EffectCardGlow0.SetActive(true);

		// CashActiveStart has an empty body, so the glow is the last visible step of this
		// coroutine.
		CashActiveStart();
	}

	/// <summary>
	/// Card 1 version of GetCard0, with its slot at x = -295.
	/// </summary>
	IEnumerator GetCard1(GameObject card)
	{
		TweenScale twReward1_Scale = rootRewardCard[1].GetComponent<TweenScale>();
		if (null != twReward1_Scale)
		{
			twReward1_Scale.from = new Vector3(1,1,1);
			twReward1_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward1_Scale.enabled = true;
			twReward1_Scale.ResetToBeginning();
		}

		TweenPosition twReward1_Move = rootRewardCard[1].GetComponent<TweenPosition>();
		if (null != twReward1_Move)
		{
			// -295 is card 1's landing x in RewardStart, so the card leaves from where it rests
			// apart from the z change.
			twReward1_Move.from = new Vector3(-295, 0, -20);
			twReward1_Move.to = new Vector3(0, -20, -40);
			twReward1_Move.duration = 0.2f;
			twReward1_Move.enabled = true;
			twReward1_Move.ResetToBeginning();
		}

		TweenRotation twReward1_Rotate = rootRewardCard[1].GetComponent<TweenRotation>();
		if (null != twReward1_Rotate)
		{
			twReward1_Rotate.from = new Vector3(0, 0, 0);
			twReward1_Rotate.to = new Vector3(0, 180, 0);
			twReward1_Rotate.duration = 0.1f;
			twReward1_Rotate.enabled = true;
			twReward1_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if (null != twReward1_Rotate)
		{
			twReward1_Rotate.from = new Vector3(0, 0, 0);
			twReward1_Rotate.to = new Vector3(0, 180, 0);
			twReward1_Rotate.duration = 0.1f;
			twReward1_Rotate.enabled = true;
			twReward1_Rotate.ResetToBeginning();
		}




		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}

		// Same spawn point as for card 0.
		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1.0f);

		if (null != twReward1_Scale)
		{
			twReward1_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward1_Scale.to = new Vector3(1,1,1);
			twReward1_Scale.duration = 0.1f;
			twReward1_Scale.enabled = true;
			twReward1_Scale.ResetToBeginning();
		}

		if (null != twReward1_Move)
		{
			twReward1_Move.from = new Vector3(0, -20, -40);
			twReward1_Move.to = new Vector3(-295, 0, -20);
			twReward1_Move.duration = 0.1f;
			twReward1_Move.enabled = true;
			twReward1_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);
		// Shows glow 1 only after the card is back in its slot.
		EffectCardGlow1.SetActive(true);
		CashActiveStart();
	}

	/// <summary>
	/// Card 2 version of GetCard0, with its slot at x = -98.
	/// </summary>
	IEnumerator GetCard2(GameObject card)
	{
		TweenScale twReward2_Scale = rootRewardCard[2].GetComponent<TweenScale>();
		if (null != twReward2_Scale)
		{
			twReward2_Scale.from = new Vector3(1,1,1);
			twReward2_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward2_Scale.enabled = true;
			twReward2_Scale.ResetToBeginning();
		}

		TweenPosition twReward2_Move = rootRewardCard[2].GetComponent<TweenPosition>();
		if (null != twReward2_Move)
		{
			// -98 matches card 2's slot in RewardStart.
			twReward2_Move.from = new Vector3(-98, 0, -20);
			twReward2_Move.to = new Vector3(0, -20, -40);
			twReward2_Move.duration = 0.2f;
			twReward2_Move.enabled = true;
			twReward2_Move.ResetToBeginning();
		}

		TweenRotation twReward2_Rotate = rootRewardCard[2].GetComponent<TweenRotation>();
		if (null != twReward2_Rotate)
		{
			twReward2_Rotate.from = new Vector3(0, 0, 0);
			twReward2_Rotate.to = new Vector3(0, 180, 0);
			twReward2_Rotate.duration = 0.1f;
			twReward2_Rotate.enabled = true;
			twReward2_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if (null != twReward2_Rotate)
		{
			twReward2_Rotate.from = new Vector3(0, 0, 0);
			twReward2_Rotate.to = new Vector3(0, 180, 0);
			twReward2_Rotate.duration = 0.1f;
			twReward2_Rotate.enabled = true;
			twReward2_Rotate.ResetToBeginning();
		}




		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}

		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1f);

		if (null != twReward2_Scale)
		{
			twReward2_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward2_Scale.to = new Vector3(1,1,1);
			twReward2_Scale.duration = 0.1f;
			twReward2_Scale.enabled = true;
			twReward2_Scale.ResetToBeginning();
		}

		if (null != twReward2_Move)
		{
			twReward2_Move.from = new Vector3(0, -20, -40);
			twReward2_Move.to = new Vector3(-98, 0, -20);
			twReward2_Move.duration = 0.1f;
			twReward2_Move.enabled = true;
			twReward2_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);


		// Shows glow 2 once the 0.1 s return has finished.
		EffectCardGlow2.SetActive(true);
		CashActiveStart();
	}

	/// <summary>
	/// Card 3 version of GetCard0, with its slot at x = 98.
	/// </summary>
	IEnumerator GetCard3(GameObject card)
	{
		TweenScale twReward3_Scale = rootRewardCard[3].GetComponent<TweenScale>();
		if (null != twReward3_Scale)
		{
			twReward3_Scale.from = new Vector3(1,1,1);
			twReward3_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward3_Scale.enabled = true;
			twReward3_Scale.ResetToBeginning();
		}

		TweenPosition twReward3_Move = rootRewardCard[3].GetComponent<TweenPosition>();
		if (null != twReward3_Move)
		{
			// 98 matches card 3's slot in RewardStart.
			twReward3_Move.from = new Vector3(98, 0, -20);
			twReward3_Move.to = new Vector3(0, -20, -40);
			twReward3_Move.duration = 0.2f;
			twReward3_Move.enabled = true;
			twReward3_Move.ResetToBeginning();
		}

		TweenRotation twReward3_Rotate = rootRewardCard[3].GetComponent<TweenRotation>();
		if (null != twReward3_Rotate)
		{
			twReward3_Rotate.from = new Vector3(0, 0, 0);
			twReward3_Rotate.to = new Vector3(0, 180, 0);
			twReward3_Rotate.duration = 0.1f;
			twReward3_Rotate.enabled = true;
			twReward3_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if (null != twReward3_Rotate)
		{
			twReward3_Rotate.from = new Vector3(0, 0, 0);
			twReward3_Rotate.to = new Vector3(0, 180, 0);
			twReward3_Rotate.duration = 0.1f;
			twReward3_Rotate.enabled = true;
			twReward3_Rotate.ResetToBeginning();
		}



		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}
		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1f);

		if (null != twReward3_Scale)
		{
			twReward3_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward3_Scale.to = new Vector3(1,1,1);
			twReward3_Scale.duration = 0.1f;
			twReward3_Scale.enabled = true;
			twReward3_Scale.ResetToBeginning();
		}

		if (null != twReward3_Move)
		{
			twReward3_Move.from = new Vector3(0, -20, -40);
			twReward3_Move.to = new Vector3(98, 0, -20);
			twReward3_Move.duration = 0.1f;
			twReward3_Move.enabled = true;
			twReward3_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);


		// Shows glow 3 once the card has returned.
		EffectCardGlow3.SetActive(true);
		CashActiveStart();
	}

	/// <summary>
	/// Card 4 version of GetCard0, with its slot at x = 295.
	/// </summary>
	IEnumerator GetCard4(GameObject card)
	{
		TweenScale twReward4_Scale = rootRewardCard[4].GetComponent<TweenScale>();
		if (null != twReward4_Scale)
		{
			twReward4_Scale.from = new Vector3(1,1,1);
			twReward4_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward4_Scale.enabled = true;
			twReward4_Scale.ResetToBeginning();
		}

		TweenPosition twReward4_Move = rootRewardCard[4].GetComponent<TweenPosition>();
		if (null != twReward4_Move)
		{
			// 295 matches card 4's slot in RewardStart.
			twReward4_Move.from = new Vector3(295, 0, -20);
			twReward4_Move.to = new Vector3(0, -20, -40);
			twReward4_Move.duration = 0.2f;
			twReward4_Move.enabled = true;
			twReward4_Move.ResetToBeginning();
		}

		TweenRotation twReward4_Rotate = rootRewardCard[4].GetComponent<TweenRotation>();
		if (null != twReward4_Rotate)
		{
			twReward4_Rotate.from = new Vector3(0, 0, 0);
			twReward4_Rotate.to = new Vector3(0, 180, 0);
			twReward4_Rotate.duration = 0.1f;
			twReward4_Rotate.enabled = true;
			twReward4_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if (null != twReward4_Rotate)
		{
			twReward4_Rotate.from = new Vector3(0, 0, 0);
			twReward4_Rotate.to = new Vector3(0, 180, 0);
			twReward4_Rotate.duration = 0.1f;
			twReward4_Rotate.enabled = true;
			twReward4_Rotate.ResetToBeginning();
		}



		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}
		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1.0f);

		if (null != twReward4_Scale)
		{
			twReward4_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward4_Scale.to = new Vector3(1,1,1);
			twReward4_Scale.duration = 0.1f;
			twReward4_Scale.enabled = true;
			twReward4_Scale.ResetToBeginning();
		}

		if (null != twReward4_Move)
		{
			twReward4_Move.from = new Vector3(0, -20, -40);
			twReward4_Move.to = new Vector3(295, 0, -20);
			twReward4_Move.duration = 0.1f;
			twReward4_Move.enabled = true;
			twReward4_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);


		// Shows glow 4 once the card has returned.
		EffectCardGlow4.SetActive(true);
		CashActiveStart();
	}

	/// <summary>
	/// Card 5 version of GetCard0, with its slot at x = 490.
	/// </summary>
	IEnumerator GetCard5(GameObject card)
	{
		TweenScale twReward5_Scale = rootRewardCard[5].GetComponent<TweenScale>();
		if (null != twReward5_Scale)
		{
			twReward5_Scale.from = new Vector3(1,1,1);
			twReward5_Scale.to = new Vector3(1.5f,1.5f,1.5f);
			twReward5_Scale.enabled = true;
			twReward5_Scale.ResetToBeginning();
		}

		TweenPosition twReward5_Move = rootRewardCard[5].GetComponent<TweenPosition>();
		if (null != twReward5_Move)
		{
			// 490 matches card 5's slot in RewardStart, the rightmost.
			twReward5_Move.from = new Vector3(490, 0, -20);
			twReward5_Move.to = new Vector3(0, -20, -40);
			twReward5_Move.duration = 0.2f;
			twReward5_Move.enabled = true;
			twReward5_Move.ResetToBeginning();
		}

		TweenRotation twReward5_Rotate = rootRewardCard[5].GetComponent<TweenRotation>();
		if (null != twReward5_Rotate)
		{
			twReward5_Rotate.from = new Vector3(0, 0, 0);
			twReward5_Rotate.to = new Vector3(0, 180, 0);
			twReward5_Rotate.duration = 0.1f;
			twReward5_Rotate.enabled = true;
			twReward5_Rotate.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);

		if (null != twReward5_Rotate)
		{
			twReward5_Rotate.from = new Vector3(0, 0, 0);
			twReward5_Rotate.to = new Vector3(0, 180, 0);
			twReward5_Rotate.duration = 0.1f;
			twReward5_Rotate.enabled = true;
			twReward5_Rotate.ResetToBeginning();
		}



		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(-840, 222, -20);
			twSlideText.to = new Vector3(0, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}
		GameObject effect_p = GameObject.Find("tag_CardEffect0");
		Instantiate (EffectGetCard, effect_p.transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1f);

		if (null != twReward5_Scale)
		{
			twReward5_Scale.from = new Vector3(1.5f,1.5f,1.5f);
			twReward5_Scale.to = new Vector3(1,1,1);
			twReward5_Scale.duration = 0.1f;
			twReward5_Scale.enabled = true;
			twReward5_Scale.ResetToBeginning();
		}

		if (null != twReward5_Move)
		{
			twReward5_Move.from = new Vector3(0, -20, -40);
			twReward5_Move.to = new Vector3(490, 0, -20);
			twReward5_Move.duration = 0.1f;
			twReward5_Move.enabled = true;
			twReward5_Move.ResetToBeginning();
		}

		yield return new WaitForSeconds(0.1f);


		// Shows glow 5 once the card has returned.
		EffectCardGlow5.SetActive(true);
		CashActiveStart();
	}

	/// <summary>
	/// Resets the board. It hides all six glows, then for each card sets the position tween's from
	/// and to to the same point, (-800, 0, -10), and turns the card from 180 back to 0 over the
	/// rotation tween's current duration. The cards are not deactivated, so a later RewardStart
	/// restarts them from their slide-in start points.
	/// </summary>
	void Back()
	{
		 EffectCardGlow0.SetActive(false);
		EffectCardGlow1.SetActive(false);
		EffectCardGlow2.SetActive(false);
		EffectCardGlow3.SetActive(false);
		EffectCardGlow4.SetActive(false);
		EffectCardGlow5.SetActive(false);

        TweenPosition twReward0 = rootRewardCard[0].GetComponent<TweenPosition>();
        if (null != twReward0)
        {
            // With from equal to to, the tween holds the card at x = -800 for its whole run
            // instead of moving it.
            twReward0.from = new Vector3(-800, 0, -10);
            twReward0.to = new Vector3(-800, 0, -10);
            twReward0.enabled = true;
            twReward0.ResetToBeginning();
        }

        TweenRotation twReward0_2 = rootRewardCard[0].GetComponent<TweenRotation>();
        if (null != twReward0_2)
        {
            // Assumes the card was left at 180 degrees. A card still at 0 jumps to 180 first and
            // then turns back.
            twReward0_2.from = new Vector3(0, 180, 0);
            twReward0_2.to = new Vector3(0, 0, 0);
            twReward0_2.enabled = true;
            twReward0_2.ResetToBeginning();
        }

        TweenPosition twReward1 = rootRewardCard[1].GetComponent<TweenPosition>();
        if (null != twReward1)
        {
            twReward1.from = new Vector3(-800, 0, -10);
            twReward1.to = new Vector3(-800, 0, -10);
            twReward1.enabled = true;
            twReward1.ResetToBeginning();
        }

        TweenRotation twReward1_2 = rootRewardCard[1].GetComponent<TweenRotation>();
        if (null != twReward1_2)
        {
            twReward1_2.from = new Vector3(0, 180, 0);
            twReward1_2.to = new Vector3(0, 0, 0);
            twReward1_2.enabled = true;
            twReward1_2.ResetToBeginning();
        }

        TweenPosition twReward2 = rootRewardCard[2].GetComponent<TweenPosition>();
        if (null != twReward2)
        {
            twReward2.from = new Vector3(-800, 0, -10);
            twReward2.to = new Vector3(-800, 0, -10);
            twReward2.enabled = true;
            twReward2.ResetToBeginning();
        }

        TweenRotation twReward2_2 = rootRewardCard[2].GetComponent<TweenRotation>();
        if (null != twReward2_2)
        {
            twReward2_2.from = new Vector3(0, 180, 0);
            twReward2_2.to = new Vector3(0, 0, 0);
            twReward2_2.enabled = true;
            twReward2_2.ResetToBeginning();
        }

        TweenPosition twReward3 = rootRewardCard[3].GetComponent<TweenPosition>();
        if (null != twReward3)
        {
            twReward3.from = new Vector3(-800, 0, -10);
            twReward3.to = new Vector3(-800, 0, -10);
            twReward3.enabled = true;
            twReward3.ResetToBeginning();
        }

        TweenRotation twReward3_2 = rootRewardCard[3].GetComponent<TweenRotation>();
        if (null != twReward3_2)
        {
            twReward3_2.from = new Vector3(0, 180, 0);
            twReward3_2.to = new Vector3(0, 0, 0);
            twReward3_2.enabled = true;
            twReward3_2.ResetToBeginning();
        }

        TweenPosition twReward4 = rootRewardCard[4].GetComponent<TweenPosition>();
        if (null != twReward4)
        {
            twReward4.from = new Vector3(-800, 0, -10);
            twReward4.to = new Vector3(-800, 0, -10);
            twReward4.enabled = true;
            twReward4.ResetToBeginning();
        }

        TweenRotation twReward4_2 = rootRewardCard[4].GetComponent<TweenRotation>();
        if (null != twReward4_2)
        {
            twReward4_2.from = new Vector3(0, 180, 0);
            twReward4_2.to = new Vector3(0, 0, 0);
            twReward4_2.enabled = true;
            twReward4_2.ResetToBeginning();
        }

        TweenPosition twReward5 = rootRewardCard[5].GetComponent<TweenPosition>();
        if (null != twReward5)
        {
            twReward5.from = new Vector3(-800, 0, -10);
            twReward5.to = new Vector3(-800, 0, -10);
            twReward5.enabled = true;
            twReward5.ResetToBeginning();
        }

        TweenRotation twReward5_2 = rootRewardCard[5].GetComponent<TweenRotation>();
        if (null != twReward5_2)
        {
            twReward5_2.from = new Vector3(0, 180, 0);
            twReward5_2.to = new Vector3(0, 0, 0);
            twReward5_2.enabled = true;
            twReward5_2.ResetToBeginning();
        }
    }

	/// <summary>
	/// Empty body. Each GetCard coroutine calls it as its last step, after showing that card's
	/// glow.
	/// </summary>
	public void CashActiveStart()
	{
	}

	/// <summary>
	/// Sends the RewardText label off to the right, from the centre where GetCard left it to x =
	/// 840, at the tween's current duration. It needs RewardText to be active, or Find returns null
	/// and the next line throws.
	/// </summary>
	public void CashActiveEnd()
	{

		GameObject SlideText = GameObject.Find("RewardText");
		TweenPosition twSlideText = SlideText.GetComponent<TweenPosition>();
		if (null != twSlideText)
		{
			twSlideText.from = new Vector3(0, 222, -20);
			twSlideText.to = new Vector3(840, 222, -20);
			twSlideText.enabled = true;
			twSlideText.ResetToBeginning();
		}
	}

    /// <summary>
    /// Each call starts an independent coroutine, so calling it while a deal is still running lets
    /// both drive the same tweens.
    /// </summary>
    public void RandRewardStart()
    {
        StartCoroutine(RewardStart());
    }

    /// <summary>
    /// Starts only the flip step, without the slide-in.
    /// </summary>
    public void RandRewardCardActive()
    {
        StartCoroutine(RewardCardAtive());
    }

	/// <summary>
	/// Plays sound 105, then starts the card 0 pick with sender passed on unchanged. RandGetCard1
	/// to RandGetCard5 below do the same for their own index.
	/// </summary>
	public void RandGetCard0(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard0 (sender));
	}

	public void RandGetCard1(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard1 (sender));
	}
	public void RandGetCard2(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard2 (sender));
	}

	public void RandGetCard3(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard3 (sender));
	}

	public void RandGetCard4(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard4 (sender));
	}

	public void RandGetCard5(GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound (105);
		StartCoroutine (GetCard5 (sender));
	}

	/// <summary>
	/// Empty body, so calling it has no effect.
	/// </summary>
	public void EndState()
	{
	}
}
