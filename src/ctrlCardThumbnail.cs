/*
 * Displays one inventory card as a thumbnail slot whose visible parts depend on a display style
 * and on the bound InventoryData. A caller first calls Make to choose the style and the message
 * target, then Setting or SettingTab to bind data. Each of these ends in UpdateStyle, which hides
 * every part through Clear and then shows the parts the style needs. RestoreAction runs the same
 * Make-then-Setting order after the base Restore coroutine. The select, lock and disable marks are
 * toggled afterwards without a redraw, and MsgClick forwards clicks to the target by SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Table.Enumerations;
using Dorvaria.Japan;

public class ctrlCardThumbnail : sslControlUnit
{
	public enum Style
	{
		Inventory,
		Deck,
		Dialog,
		DeckSelect,
		Monster,
		DropCard,
		Max
	}
	public enum StateToggle
	{
		ReadyNormal,
		ReadySelect,
		ReadyLock,
		Max,
	}
	[HideInInspector]
	public StateToggle			currState = StateToggle.ReadyNormal;
	public bool					IsSelect = false;
	public bool					IsLock = false;
	public bool					IsDisable = false;
	
	// 스크립트 ValidCheck
	private bool				isValid = false;
	// Event Message Receive Target Object
	private GameObject			msgTargetObject = null;
	/// <summary>
	/// Default method name used by MsgClick; Make replaces it only when given a non-empty name.
	/// </summary>
	private string				msgTargetFunction = "MsgReceiveFunction";
	// Empty Check
	public bool					IsEmpty = true;

    public UISprite frameStar = null;		// 별 프레임
    public UISprite frameBorder = null;		// 외곽검정선
    public UISprite frameSelect = null;	// 선택표시
    public UISprite frameNew = null;			// NEW표시
    public UISprite frameLock = null;		// 잠금아이콘
    public UITexture frameThumbnail = null;		// 카드썸네일 표시용
	public UISprite frameDisable = null;
    public UILabel textLevel = null;			// 카드레벨표시
    public UILabel textStar = null;			// 카드별 레어도

	public Style				_style = Style.Inventory;
	public Table.Enumerations.ItemType _tabKind = Table.Enumerations.ItemType.Max;
	public int					_dataIndex = -1;
	public InventoryData		_data = null;

	/// <summary>
	/// Waits for the base Restore coroutine before calling ActionMake and then ActionSetting, so
	/// the style and target are in place before data is drawn. Either callback may be null and is
	/// then skipped.
	/// </summary>
	public IEnumerator RestoreAction(Style style, GameObject msgtarget, string msgfunc, int index, InventoryData data, Action<Style, GameObject, string> ActionMake = null, Action<int, InventoryData> ActionSetting = null)
	{
		yield return StartCoroutine(Restore());
		if (null != ActionMake)
		{
			ActionMake(style, msgtarget, msgfunc);				
		}
		if (null != ActionSetting)
		{
			ActionSetting(index, data);					
		}
		yield return null;
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
		yield return null;
	}
	
	protected override void Awake()
	{
		base.Awake();
		if (null != frameStar && null != frameSelect && null != frameNew && null != frameLock
			&& null != frameThumbnail && null != textLevel && null != textStar
			)
		{
			// Clear and Make return at once while this is false, so a slot missing any checked
			// part is never drawn.
			isValid = true;
			currState = StateToggle.ReadyNormal;
		}
		else
		{
			Debug.LogError("ctrlCardThumbnail in not Valid");
		}
	}
	/// <summary>
	/// Resets the flags and hides every part, including the disable mark, but keeps _data, the
	/// style and the message target.
	/// </summary>
	public void Clear()
	{
		if (false == isValid)
			return;

		IsEmpty = true;
		IsSelect = false;
		IsLock = false;
        frameStar.gameObject.SetActive(false);		// 별 프레임
		frameBorder.gameObject.SetActive(false);
        frameSelect.gameObject.SetActive(false);	// 선택표시
        frameNew.gameObject.SetActive(false);			// NEW표시
        frameLock.gameObject.SetActive(false);		// 잠금아이콘
        frameThumbnail.gameObject.SetActive(false);		// 카드썸네일 표시용
		frameDisable.gameObject.SetActive(false);     // 비활성표시
        textLevel.gameObject.SetActive(false);			// 카드레벨표시
        textStar.gameObject.SetActive(false);			// 카드별 레어도
	}
	/// <summary>
	/// A null target or empty name keeps the earlier one. Drawing uses whatever _data is already
	/// bound, so a fresh slot stays empty until Setting or SettingTab runs.
	/// </summary>
	public void Make(Style style, GameObject msgtarget, string msgfunc)
	{
		if (false == isValid)
			return;
		
		IsEmpty = true;
		IsSelect = false;
		IsLock = false;
	
		if (null != msgtarget)
			msgTargetObject = msgtarget;
		if (false == string.IsNullOrEmpty(msgfunc))
			msgTargetFunction = msgfunc;

		_style = style;

		Clear();

		UpdateStyle(_style);
	}
	/// <summary>
	/// Starts from the fully hidden state of Clear, so each case only turns parts on. If the card
	/// table has no row for the card ID, the slot stays hidden and IsEmpty stays true.
	/// </summary>
	private void UpdateStyle(Style _style)
	{
		Clear();
				
		if (null == _data)
		{
			IsEmpty = true;
		}
		else
		{
		    CT_CardInfos.Row cardInfoR = CT_CardInfos.I[_data.CardID];
			if (null == cardInfoR)
				return;
			
            #region Thumbnail
			// Reads an already loaded material without loading its bundle; when none is found, the
			// texture keeps its previous material.
			Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfoR.IconThumbnail);
			if (null != mat)
			{
                frameThumbnail.material = mat;
                frameThumbnail.mainTexture = mat.mainTexture;
			}
            #endregion
			
			IsEmpty = false;
			switch (_style)
			{
				// The level label is the localized prefix, a space and the level, so level 15
				// reads as the prefix followed by 15. The star label is the grade from the card
				// table.
				case Style.Inventory:
	                    frameStar.gameObject.SetActive(true);		// 별 프레임
						frameBorder.gameObject.SetActive(true);
	                    frameThumbnail.gameObject.SetActive(true);    // 카드썸네일 표시용  
	                    textLevel.gameObject.SetActive(true);         // 카드레벨표시
	                    textStar.gameObject.SetActive(true);          // 카드별 레어도

	                    IsLock = _data.IsLock;

	                    // 인벤토리에서 만들어진지 24시간 이내면 NEW표시
					var currentTime = DB_Result.I.ServerTime;
	                    TimeSpan span = currentTime - _data.RegDate;
	                    // NEW shows while the card is at most 24 hours old by server time. A card
	                    // registered 20 hours ago gives 20 and shows the mark; one registered 30
	                    // hours ago hides it.
	                    if (24 >= span.TotalHours)
	                    {
	                        frameNew.gameObject.SetActive(true);    // NEW표시
	                    }
	                    else
	                    {
	                        frameNew.gameObject.SetActive(false);   // NEW표시
	                    }
	                    // IsLock이 true라면 Lock Image 노출
	                    if (true == IsLock)
	                    {
	                        frameLock.gameObject.SetActive(true);
	                    }
	                    else
	                    {
	                        frameLock.gameObject.SetActive(false);
	                    }
	                    // 별 Level 정보 갱신
	                    textStar.text = cardInfoR.Grade.ToString();
	                    // Card 정보 갱신
	                    textLevel.text = string.Format("{0} {1}", Localization.Get("ctrlCardThumbnail000"), _data.Lv);
	                    break;

                // Deck views never show the NEW or lock marks, and IsLock stays false as Clear
                // left it.
                case Style.Deck:
                case Style.DeckSelect:
                       frameStar.gameObject.SetActive(true);		// 별 프레임
					frameBorder.gameObject.SetActive(true);
                       frameThumbnail.gameObject.SetActive(true);    // 카드썸네일 표시용  
                       textLevel.gameObject.SetActive(true);         // 카드레벨표시
                       textStar.gameObject.SetActive(true);          // 카드별 레어도
                       frameLock.gameObject.SetActive(false);        // 잠금아이콘
                       frameNew.gameObject.SetActive(false);         // NEW표시

                       // 별 Level 정보 갱신
                       textStar.text = cardInfoR.Grade.ToString();
                       // Card 정보 갱신
                       textLevel.text = string.Format("{0} {1}", Localization.Get("ctrlCardThumbnail000"), _data.Lv);
                       break;

                case Style.Dialog:
                       frameStar.gameObject.SetActive(true);		// 별 프레임
					frameBorder.gameObject.SetActive(true);
					frameThumbnail.gameObject.SetActive(true);    // 카드썸네일 표시용  
					textLevel.gameObject.SetActive(true);         // 카드레벨표시
					textStar.gameObject.SetActive(true);          // 카드별 레어도

					IsLock = _data.IsLock;

					if (24 >= (DB_Result.I.ServerTime - _data.RegDate).TotalHours)
					{
						frameNew.gameObject.SetActive(true);    // NEW표시
					}
					else
					{
						frameNew.gameObject.SetActive(false);   // NEW표시
					}

					// IsLock이 true라면 Lock Image 노출
					if (true == IsLock)
					{
						frameLock.gameObject.SetActive(true);
					}
					else
					{
						frameLock.gameObject.SetActive(false);
					}
					// 별 Level 정보 갱신
					textStar.text = cardInfoR.Grade.ToString();
					// Card 정보 갱신
					textLevel.text = string.Format("{0} {1}", Localization.Get("ctrlCardThumbnail000"), _data.Lv);
					
					break;

				// Only the border and thumbnail show here. IsLock still takes the stored flag, but
				// the lock mark stays hidden.
				case Style.Monster:
				case Style.DropCard:
					frameStar.gameObject.SetActive(false);		// 별 프레임
					frameBorder.gameObject.SetActive(true);
					frameThumbnail.gameObject.SetActive(true);    // 카드썸네일 표시용  
					textLevel.gameObject.SetActive(false);         // 카드레벨표시
					textStar.gameObject.SetActive(false);          // 카드별 레어도

					IsLock = _data.IsLock;

					frameNew.gameObject.SetActive(false);         // NEW표시
					frameLock.gameObject.SetActive(false);        // 잠금아이콘

					// 별 Level 정보 갱신
					textStar.text = string.Empty;
					// Card 정보 갱신
					textLevel.text = string.Empty;

					break;
			}
		}
	}
	/// <summary>
	/// Binds the card at this position of the sorted list for the tab, keyed by the tab name. A
	/// null list or an index past the end leaves the old data and drawing unchanged.
	/// </summary>
	public void SettingTab(ItemType tab, int index)
	{
		List<InventoryData> list = unitDCardSelect.SortCards.Items[tab.ToString()];
		
		if (null == list || index >= list.Count)
			return;
		InventoryData data = list[index];
		
		_tabKind = tab;
		_dataIndex = index;
		_data = data;
			
		UpdateStyle(_style);
	}
	/// <summary>
	/// Binds data without a tab, so _tabKind becomes Max; null data draws the slot as empty.
	/// </summary>
	public void Setting(int index, InventoryData data)
	{
		switch(_style)
		{
			case Style.Inventory: break;
			case Style.Deck: break;
			case Style.Dialog: break;
			case Style.DeckSelect: break;
			case Style.Monster: break;
			case Style.DropCard: break;
		}
		_tabKind = ItemType.Max;
		_dataIndex = index;
		_data = data;

		UpdateStyle(_style);
	}
	public void ClickLock(bool isLock)
	{
		if (IsDisable)
			return;
		IsLock = isLock;
		frameLock.gameObject.SetActive(IsLock);
	}
    public void ClickCheck(bool isSelect)
    {
		if (IsDisable)
			return;
        IsSelect = isSelect;

        if (IsSelect)
        {
            frameSelect.gameObject.SetActive(true);
        }
        else
        {
            frameSelect.gameObject.SetActive(false);
        }
    }
	/// <summary>
	/// This setter ignores its own flag, so it is the only way out of the disabled state. While the
	/// slot is disabled, ClickLock, ClickCheck and MsgClick do nothing.
	/// </summary>
	public void DisableCheck(bool _isDisable)
	{
		IsDisable = _isDisable;
		if (IsDisable)
		{
			frameDisable.gameObject.SetActive(true);
		}
		else
		{
			frameDisable.gameObject.SetActive(false);
		}
	}

	private void UpdateClick() //마우스가 눌린 시점
    {
		if (IsDisable)
			return;
    }

	/// <summary>
	/// Passes this slot's GameObject, so the receiving method can tell which slot was clicked.
	/// </summary>
	public void MsgClick()
	{
		if (IsDisable)
			return;
		//떼어진 시점 처리하기
		if (null != msgTargetObject)
			msgTargetObject.gameObject.SendMessage(msgTargetFunction, gameObject);
	}
}
