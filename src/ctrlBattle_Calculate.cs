/*
 * Fills a battle panel that shows two attack modifiers: one for the holy (attribute) matchup and
 * one for the level or advantage matchup. BattleToggle runs when a battle or turn side is set. It
 * points both arrows by side (0° for the player, -180° for the enemy), clears both labels and
 * loads the holy table row of the elemental card into HolyR. BattleCalc then writes the
 * percentages as signed text. SetHolyIcon later swaps the icon to that row's holy mark from the
 * icons atlas and tints it by holy id. ActionCalculate slides the objects held in activeUnit left,
 * holds them, and slides them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SSL;
using UnityEngine;
using SSL.Battle;

public class ctrlBattle_Calculate : sslControlUnit
{
	public UISprite[] backImage;
	public UILabel calculateLabel;
	public UILabel calculateAttibute;
	public UISprite iconAttibute;
	public UISprite holyArrow;
	public UISprite levelArrow;
	
	private List<GameObject> activeUnit = new List<GameObject>();
	/// <summary>
	/// Holy table row shown by the icon. It is set by BattleToggle and replaced by BattleCalc
	/// whenever the current history entry carries a holyRecord. SetHolyIcon does nothing while it
	/// is null.
	/// </summary>
	Dorvaria.Japan.CT_HolyInfos.Row HolyR;

	public float MoveTime = 0.15f;
	public float ShowTime = 2.5f;

	public enum calculateT : int
	{
		Attribute = 0,
		Advantage,
	}

	protected override void Awake()
	{
		base.Awake ();
		if (backImage.Length == 2 && calculateLabel != null && calculateAttibute != null && iconAttibute != null)
		{

		}
	}

	// 배틀씬이 로드되면 활성화 되는 단일 패턴함수
	public void BattleToggle(BattleTurnContent turnData)
	{
		if (turnData == null) return;
		Quaternion rot = Quaternion.Euler(0f, 0f, 0f);
		// Any formation other than Player or Enemy keeps the zero rotation set above.
		switch (turnData.turnOwner.formationT)
		{
		case eBattleFormationT.Player:
			rot = Quaternion.Euler(0f, 0f, 0f);
			break;
		case eBattleFormationT.Enemy:
			rot = Quaternion.Euler(0f, 0f, -180f);
			break;
		}
		holyArrow.transform.localRotation = rot;
		levelArrow.transform.localRotation = rot;

		calculateLabel.text = string.Empty;
		calculateAttibute.text = string.Empty;

		// 상성을 위해 홀리정보 받아옴
		Dictionary<DeckSlotNum, InventoryData> holyform = Dorvaria.Japan.RO_Deck.GetLeader(0).GetInventorys(0);
		// Takes leader 0's inventory set 0 and looks up the elemental slot. The dictionary indexer
		// throws if that slot is missing.
		HolyR = Dorvaria.Japan.CT_HolyInfos.I[(int)holyform[DeckSlotNum.ElementalSlot].GetCardInfo().HolyID];

		iconAttibute.spriteName = HolyR.HolyCard;
	}
	public void BattleToggle(BattleActor actor)
	{
		Quaternion rot = Quaternion.Euler(0f, 0f, 0f);
		if (actor is BattleActor_Player)
		{
			rot = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			rot = Quaternion.Euler(0f, 0f, -180f);
		}
		holyArrow.transform.localRotation = rot;
		levelArrow.transform.localRotation = rot;

		calculateLabel.text = string.Empty;
		calculateAttibute.text = string.Empty;
		
		HolyR = Dorvaria.Japan.CT_HolyInfos.I[(int)actor.GetElementalCard().CardHolyID];
		iconAttibute.spriteName = HolyR.HolyCard;
	}

	// 전투가 턴종료되고나면 활성화 되는 단일 패턴(턴별 정보출력)
	public void BattleCalc(BattleTurnContent turnData)
	{
		if (turnData == null) return;

		// Only the history entry at the turn's current HistoryIndex is shown.
		BattleHistory bh = turnData.Historys[turnData.HistoryIndex];
		activeUnit.Clear();
		if (bh.holyRecord != null)
		{
			//홀리상성표시는 대상이 아닌 카드 홀리와 정령의 상성 표시함
			if (bh.attackPercent_holy != 0)
			{
				// The stored value is a percentage of base, where 100 means no change. So 120
				// shows "+20 %" and 80 shows "-20 %". A stored 0 is shown as "0 %" rather than
				// "-100 %".
				int tempAdv = bh.attackPercent_holy - 100;
				if (tempAdv > 0)
				{
					calculateAttibute.text = string.Format("+{0} %", tempAdv);
				}
				else
				{
					calculateAttibute.text = string.Format("{0} %", tempAdv);
				}
			}
			else
			{
				calculateAttibute.text = string.Format("0 %");
			}
			HolyR = bh.holyRecord;
		}
		// A stored 0 leaves this label untouched, so it keeps its last text or the empty text set
		// by BattleToggle.
		if(bh.attackPercent_adventage != 0)
		{
			int tempAdv = bh.attackPercent_adventage - 100;
			if(tempAdv > 0)
			{
				calculateLabel.text = string.Format("+{0} %", tempAdv);
			}
			else
			{
				calculateLabel.text = string.Format("{0} %", tempAdv);
			}
		}
	}
	public void BattleCalc(int aaa, int lva)
	{
		activeUnit.Clear();
		// This overload takes offsets that are already computed, so nothing is subtracted. For
		// example, 15 gives "+15 %", -10 gives "-10 %" and 0 gives "0 %". The first argument goes
		// to the attribute label and the second to calculateLabel.
		calculateAttibute.text = string.Format("{0}{1} %", aaa <= 0 ? string.Empty : "+", aaa);
		calculateLabel.text = string.Format("{0}{1} %", lva <= 0 ? string.Empty : "+", lva);
	}

	public void SetHolyIcon()
	{
		UIAtlas Icon = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);

		// If the atlas fails to load or HolyR is null, the icon keeps its current atlas, sprite
		// and colour.
		if (Icon != null && HolyR != null)
		{
			iconAttibute.atlas = Icon;
			iconAttibute.spriteName = HolyR.HolyMark;
			// Holy ids not listed here keep the icon's current colour.
			switch (HolyR.HolyID)
			{
			case Table.Enumerations.HolyID.None:		iconAttibute.color = new Color(1.0f, 1.0f, 1.0f);   break;
			case Table.Enumerations.HolyID.Odius:		iconAttibute.color = new Color(0.0f, 1.0f, 0.0f);	break;
			case Table.Enumerations.HolyID.Tirsha:		iconAttibute.color = new Color(1.0f, 0.0f, 0.0f);	break;
			case Table.Enumerations.HolyID.Toninure:	iconAttibute.color = new Color(1.0f, 1.0f, 0.0f);	break;
			case Table.Enumerations.HolyID.Feisis:		iconAttibute.color = new Color(0.0f, 1.0f, 1.0f);	break;
			case Table.Enumerations.HolyID.Setinel:		iconAttibute.color = new Color(1.0f, 0.0f, 1.0f);	break;
			}
		}
	}

	private IEnumerator ActionCalculate()
	{
		// All units are activated first so their tweens can run.
		for (int i = 0; i < activeUnit.Count; ++i)
		{
			activeUnit[i].SetActive(true);
		}

		for (int i = 0; i < activeUnit.Count; ++i)
		{
			// 좌로 이동
			TweenPosition TPos = activeUnit[i].gameObject.GetComponent<TweenPosition>();

			if (TPos != null)
			{
				// 트윈 방식으로 변경
				TPos.enabled = true;
				// Each unit sits on its own row, 50 units lower per index, and slides 350 to the
				// left. The delay staggers the starts: with MoveTime 0.15, unit 2 starts 0.15 × 2
				// × 0.5 = 0.15 s later.
				TPos.from = new Vector3(0.0f, -50 * i, activeUnit[i].gameObject.transform.localPosition.z);
				TPos.to = new Vector3(-350.0f, -50 * i, activeUnit[i].gameObject.transform.localPosition.z);

				TPos.style = UITweener.Style.Once;
				TPos.delay = MoveTime * i * 0.5f;
				TPos.duration = MoveTime;
				// Called after from and to are set, so the tween restarts from the new start
				// point.
				TPos.ResetToBeginning();
			}
		}

		// 잠시 정지
		yield return new WaitForSeconds(ShowTime);

		// 리셋 후 이동
		for (int i = 0; i < activeUnit.Count; ++i)
		{
			TweenPosition TPos = activeUnit[i].gameObject.GetComponent<TweenPosition>();

			if (TPos != null)
			{
				// 트윈 방식으로 변경
				TPos.enabled = true;
				// Reverses the path back to x=0 with the same stagger.
				TPos.from = new Vector3(-350.0f, -50 * i, activeUnit[i].gameObject.transform.localPosition.z);
				TPos.to = new Vector3(0.0f, -50 * i, activeUnit[i].gameObject.transform.localPosition.z);

				TPos.style = UITweener.Style.Once;
				TPos.delay = MoveTime * i * 0.5f;
				TPos.duration = MoveTime;
				TPos.ResetToBeginning();
			}
		}

		// 촤르륵 이펙트와 같이 종료되도록 후처리 슬립 부분
		yield return new WaitForSeconds(MoveTime * 2);

		// 중단 처리
		for (int i = 0; i < activeUnit.Count; ++i)
		{
			// Units are hidden MoveTime × 2 after the return begins, which is 0.3 s with the
			// default MoveTime.
			activeUnit[i].SetActive(false);
		}

		yield return null;
	}
}
