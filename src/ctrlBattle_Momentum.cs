using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;

/// <summary>
/// The momentum prompt: when a side's gauge is full it shows up to three momentum skills and a
/// countdown. A click on a skill button, or the end of MomentumWait (which picks the first skill),
/// reports the choice back to the layout: the newer layouts get object[] { gameObject, index } on
/// their select message, the older one reads turnData.Momentum_Choose after its wait message.
/// </summary>
public class ctrlBattle_Momentum : sslControlUnit
{
	public UIButton[] btnSkills;		// 모멘텀 스킬 버튼
	public UILabel[] inputSkillNames;	// 버튼 위 스킬 이름
	public UILabel inputTime;			// 남은 시간
	public UIProgressBar progressTime;

	[HideInInspector]
	public float MomentumWait = 5f;

	private readonly List<string> skillNames = new List<string>();
	private GameObject sender;
	private string function;
	private string functionOnClick;
	private BattleTurnContent turnData;
	private bool isWaiting;
	private float remainTime;

	public override IEnumerator Release()
	{
		isWaiting = false;
		skillNames.Clear();
		yield return StartCoroutine(base.Release());
	}

	/// <summary>
	/// Takes the momentum skills of a battle actor.
	/// </summary>
	public IEnumerator ReadyMomentum(BattleActor player)
	{
		skillNames.Clear();
		if (player != null)
		{
			List<CT_SkillInfos.Row> skills = player.GetMmtSkillInfos();
			for (int i = 0; skills != null && i < skills.Count; i++)
				skillNames.Add(skills[i] != null ? skills[i].Name : string.Empty);
		}
		BindButtons();
		yield return null;
	}

	/// <summary>
	/// Older pipeline: takes the momentum skills a sysBattlePlayer collected.
	/// </summary>
	public IEnumerator ReadyMomentum(sysBattlePlayer user)
	{
		skillNames.Clear();
		if (user != null)
		{
			for (int i = 0; i < user.collectSkillMomentum.Count; i++)
			{
				CT_SkillInfos.Row skillR = CT_SkillInfos.I[user.collectSkillMomentum[i].skillID];
				skillNames.Add(skillR != null ? skillR.Name : string.Empty);
			}
		}
		BindButtons();
		yield return null;
	}

	private void BindButtons()
	{
		if (btnSkills == null)
			return;

		for (int i = 0; i < btnSkills.Length; i++)
		{
			if (btnSkills[i] == null)
				continue;

			int index = i;
			btnSkills[i].onClick.Clear();
			EventDelegate.Add(btnSkills[i].onClick, () => OnClickSkill(index));
			btnSkills[i].gameObject.SetActive(i < skillNames.Count);

			if (inputSkillNames != null && i < inputSkillNames.Length && inputSkillNames[i] != null)
				inputSkillNames[i].text = i < skillNames.Count ? skillNames[i] : string.Empty;
		}
	}

	public void BattleMomentum(GameObject sender, string function)
	{
		Begin(sender, function, function, null);
	}

	public void BattleMomentum(GameObject sender, string function, BattleTurnContent turnData)
	{
		Begin(sender, function, function, turnData);
	}

	/// <summary>
	/// Social raid: function is sent when the time runs out, functionOnClick (empty: buttons
	/// disabled, as for the boss) when a skill is clicked.
	/// </summary>
	public void SocialraidMomentum(GameObject sender, string function, string functionOnClick, BattleActor actor)
	{
		Begin(sender, function, functionOnClick, null);
	}

	private void Begin(GameObject sender, string function, string functionOnClick, BattleTurnContent turnData)
	{
		this.sender = sender;
		this.function = function;
		this.functionOnClick = functionOnClick;
		this.turnData = turnData;
		remainTime = MomentumWait;
		isWaiting = true;

		if (btnSkills != null)
		{
			for (int i = 0; i < btnSkills.Length; i++)
			{
				if (btnSkills[i] != null)
					btnSkills[i].isEnabled = !string.IsNullOrEmpty(functionOnClick);
			}
		}
		UpdateTime();
	}

	private void Update()
	{
		if (!isWaiting)
			return;

		remainTime -= Time.deltaTime;
		UpdateTime();

		if (remainTime <= 0f)
			Select(0, function);
	}

	private void UpdateTime()
	{
		float time = Mathf.Max(0f, remainTime);
		if (inputTime != null)
			inputTime.text = Mathf.CeilToInt(time).ToString();
		if (progressTime != null)
			progressTime.value = MomentumWait > 0f ? time / MomentumWait : 0f;
	}

	public void OnClickSkill(int index)
	{
		if (!isWaiting || string.IsNullOrEmpty(functionOnClick))
			return;

		Select(index, functionOnClick);
	}

	private void Select(int index, string message)
	{
		isWaiting = false;

		if (turnData != null)
		{
			turnData.Momentum_Choose = index;
			if (sender != null && !string.IsNullOrEmpty(message))
				sender.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}

		if (sender != null && !string.IsNullOrEmpty(message))
			sender.SendMessage(message, new object[] { gameObject, index }, SendMessageOptions.DontRequireReceiver);
	}
}
