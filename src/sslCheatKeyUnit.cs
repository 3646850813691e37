/*
 * Draws an in-game debug button panel with IMGUI and exists only in the Windows editor, since
 * Awake destroys the object on every other platform. Each OnGUI pass resets the button layout,
 * then draws the common column 0 buttons. When the panel is open it also draws layout-specific
 * buttons in column 1. Buttons are stacked in columns held in buttonStack, and a running counter
 * caps the total per pass. Most actions go through the sslProcess singleton: time scale, scene
 * reload, layout changes and local data counters.
 */
using Dorvaria.Japan;
using SSL;
using System;
using System.Collections.Generic;
using UnityEngine;

public class sslCheatKeyUnit : MonoBehaviour
{
	/// <summary>
	/// One inner list per column; each entry marks one button drawn in that column during the
	/// current OnGUI pass, so a column's count is its next row index.
	/// </summary>
	private List<List<bool>> buttonStack = new List<List<bool>>();

	/// <summary>
	/// Number of rows the screen height is split into; 30 on a 1080-pixel screen gives 36-pixel
	/// buttons.
	/// </summary>
	public float hParty = 30f;

	/// <summary>
	/// Open state of the panel, flipped by the "Cheat key" button and closed by the layout buttons
	/// that leave the panel.
	/// </summary>
	private bool cheatSwitch;

	/// <summary>
	/// Buttons drawn so far in this OnGUI pass, reset by ProcButtonSorting.
	/// </summary>
	private int buttonCounter;

	public bool ApplyAtNewBattle;

	public int AtkNewBattle;

	public int HpNewBattle;

	public int DpNewBattle;

	public int DamageReduceNewBattle;

	public int StartMMT;

	public int MonsterHp;

	public int MonsterMMT;

	public sslLayoutUnit currentLayout
	{
		// Returns null when the layer reports no layout; OnGUI checks this before any
		// layout-dependent button is drawn.
		get
		{
			if (sslProcess.I.Layer.GetLayoutType() == eLayOutInst.None)
			{
				return null;
			}
			return sslProcess.I.Layer.CurrentLayoutUnit;
		}
	}

	private void Awake()
	{
		if (Application.platform != RuntimePlatform.WindowsEditor)
		{
			base.gameObject.SetActive(false);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	private void OnGUI()
	{
		if (this.currentLayout == null)
		{
			this.DrawButton(0, "레이아웃을 참조 할수 없습니다.");
			return;
		}
		// The layout is rebuilt from scratch on every OnGUI call, so rows must be cleared before
		// any button is drawn.
		this.ProcButtonSorting();
		if (this.cheatSwitch)
		{
			// Two full-screen boxes are stacked so the open panel covers the scene more heavily
			// than a single box would.
			GUI.Box(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), string.Empty);
			GUI.Box(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), string.Empty);
		}
		this.DrawCommon();
		if (!this.cheatSwitch)
		{
			return;
		}
		this.DrawMain();
		this.DrawBattle();
	}

	private void ProcButtonSorting()
	{
		// Columns are kept and only their rows are emptied, so the column count and column widths
		// stay stable between passes.
		this.buttonCounter = 0;
		for (int i = 0; i < this.buttonStack.Count; i++)
		{
			this.buttonStack[i].Clear();
		}
	}

	private bool DrawButton(int widthPartyID, string label)
	{
		// Buttons past index 100 in one pass are neither drawn nor clickable.
		int buttonIndex = this.buttonCounter;
		this.buttonCounter = buttonIndex + 1;
		if (buttonIndex > 100)
		{
			return false;
		}
		// Only one column is added per call, so columns must first be used in order: column 1
		// relies on column 0 already existing.
		if (this.buttonStack.Count <= widthPartyID)
		{
			this.buttonStack.Add(new List<bool>());
		}
		// Screen.width divided by the column count is integer division; 1920 pixels over 2 columns
		// gives 480.
		float rowHeight = (float)Screen.height / this.hParty;
		float columnWidth = (float)(Screen.width / this.buttonStack.Count);
		this.buttonStack[widthPartyID].Add(true);
		// With fewer than 4 columns, each column is still a quarter of the screen wide, so 2
		// columns give 480 pixels each on a 1920-pixel screen, not 960.
		if (this.buttonStack.Count < 4)
		{
			columnWidth = (float)(Screen.width / 4);
		}
		// While closed, or when only the toggle button exists, buttons shrink to a twelfth of the
		// width (160 pixels at 1920) so the toggle stays small in the corner.
		if (!this.cheatSwitch || (this.buttonStack.Count == 1 && this.buttonStack[0].Count == 1))
		{
			columnWidth = (float)(Screen.width / 12);
		}
		// The x position is the column index times the width, and the y position is the row index,
		// which is the column's count minus one, times the row height.
		return GUI.Button(new Rect((float)widthPartyID * columnWidth, (float)(this.buttonStack[widthPartyID].Count - 1) * rowHeight, columnWidth, rowHeight), label);
	}

	private void DrawCommon()
	{
		if (this.DrawButton(0, "Cheat key"))
		{
			this.cheatSwitch = !this.cheatSwitch;
		}
		if (!this.cheatSwitch)
		{
			return;
		}
		// Steps up by 0.1 below 1x and by 0.5 from 1x upward, then wraps to 0.1 once past 5: 4.5
		// goes to 5.0, and 5.0 goes to 5.5, which becomes 0.1. From Pause (0) the first click
		// gives 0.1.
		if (this.DrawButton(0, Time.timeScale + "X"))
		{
			if (Time.timeScale < 1f)
			{
				Time.timeScale += 0.1f;
			}
			else
			{
				Time.timeScale += 0.5f;
			}
			if (Time.timeScale > 5f)
			{
				Time.timeScale = 0.1f;
			}
		}
		if (this.DrawButton(0, "1X"))
		{
			Time.timeScale = 1f;
		}
		if (this.DrawButton(0, "Pause"))
		{
			Time.timeScale = 0f;
		}
		if (this.DrawButton(0, "ReloadScene"))
		{
			sslProcess.I.ReloadMainScene();
		}
		// The && short-circuits, so the button for the layout already shown is neither drawn nor
		// given a row.
		if (this.currentLayout.GetType() != typeof(layoutMain) && this.DrawButton(0, "Main"))
		{
			// Closing the panel before the change stops the next pass from drawing its buttons
			// over the new layout.
			this.cheatSwitch = false;
			sslProcess.I.Layer.Change(eLayOutInst.Main, false);
		}
		if (this.currentLayout.GetType() != typeof(layoutSocialRaidEncounter) && this.DrawButton(0, "ENCOUNTER"))
		{
			sslProcess.I.Layer.Change(eLayOutInst.SocialRaidEncounter, false);
		}
		if (this.currentLayout.GetType() != typeof(layoutBattleList) && this.DrawButton(0, "BATTLE LIST"))
		{
			this.cheatSwitch = false;
			sslProcess.I.dataLocal.isPopRaidBattleList = 2;
			sslProcess.I.Layer.Change(eLayOutInst.BattleList, false);
		}
	}

	private void DrawMain()
	{
		layoutMain layoutMain = this.currentLayout as layoutMain;
		if (layoutMain == null)
		{
			return;
		}
		if (this.DrawButton(1, "RaidListCount" + sslProcess.I.dataLocal.TickerMessage_OpenRaidCount))
		{
			int raidCount = sslProcess.I.dataLocal.TickerMessage_OpenRaidCount;
			// Cycles the count 0 to 10 and back to 0: 10 becomes 0, not 11.
			raidCount = ((raidCount + 1 <= 10) ? (raidCount + 1) : 0);
			sslProcess.I.dataLocal.TickerMessage_OpenRaidCount = raidCount;
			// The banners are rebuilt from the new count, and the coroutine runs on this component
			// rather than on the layout.
			base.StartCoroutine(layoutMain.CreateRaidBanner());
		}
		if (this.DrawButton(1, "OutpostCount" + sslProcess.I.dataLocal.TickerMessage_OpenOutpostCount))
		{
			int outpostCount = sslProcess.I.dataLocal.TickerMessage_OpenOutpostCount;
			outpostCount = ((outpostCount + 1 <= 10) ? (outpostCount + 1) : 0);
			sslProcess.I.dataLocal.TickerMessage_OpenOutpostCount = outpostCount;
			base.StartCoroutine(layoutMain.CreateRaidBanner());
		}
		if (this.DrawButton(1, "GuerrillaClear"))
		{
			CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", GuerrillaStatic.GetGuerrileInfo().LandMarkID);
		}
	}

	private void DrawBattle()
	{
		layoutBattle layoutBattle = this.currentLayout as layoutBattle;
		if (layoutBattle == null)
		{
			return;
		}
	}
}
