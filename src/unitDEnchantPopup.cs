/*
 * Initialize builds the card under aniCard once and registers MsgClose both as the card's click
 * handler and as the Android back action. SetEnchantPopup then fills in the card and texts, waits
 * showTime seconds and calls MsgClose itself. Whichever comes first (tap, back or timeout)
 * notifies the target and hides the dialog, and _isEnd makes every later call do nothing. Shutdown
 * stops the lucky sound and removes the card and the back action.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

/// <summary>
/// Enchant result presentation: the enchanted card with the enchant (or rank-up) text and, for a
/// lucky enchant, the lucky line with its sound. It closes on a tap or after showTime seconds,
/// then notifies the caller, which opens the result dialog.
/// </summary>
public class unitDEnchantPopup : sslDialogUnit
{
	#region SerializeField
	[SerializeField] private GameObject		aniCard;
	[SerializeField] private GameObject		prefDialogCard;
	[SerializeField] private UILabel		lblEnchant;
	[SerializeField] private GameObject		goRankUp;
	[SerializeField] private GameObject		goLucky;
	[SerializeField] private UILabel		lblLucky;
	[SerializeField] private float			showTime		= 3f;
	#endregion

	#region Instance Field
	private ctrlCard		_resultCard			= null;
	private GameObject		_target				= null;
	private string			_targetFunction		= string.Empty;
	private SOUNDDATA		_soundData			= null;
	private bool			_isEnd				= false;
	#endregion

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		if (null != aniCard && null != prefDialogCard)
		{
			GameObject objCard = AddChild(aniCard, prefDialogCard, true);
			_resultCard = (null != objCard) ? objCard.GetComponent<ctrlCard>() : null;
			if (null != _resultCard)
			{
				yield return StartCoroutine(_resultCard.Restore(null));
				// Tapping the card ends the presentation, like the back button.
				_resultCard.RegistryClickEvent(gameObject, "MsgClose");
			}
		}

		// Both extras start hidden; SetEnchantPopup shows the rank-up mark and the lucky line only
		// when they apply.
		if (null != goRankUp)	goRankUp.SetActive(false);
		if (null != goLucky)	goLucky.SetActive(false);

		AndroidManager.I.SetBackButtonAction(MsgClose);
	}

	public override IEnumerator Shutdown()
	{
		// The lucky sound can still be playing when the popup closes early, so it is stopped
		// through the handle kept from Play_Sound.
		if (null != _soundData)
		{
			sslProcess.I.Sound.Stop_Sound(_soundData);
			_soundData = null;
		}

		if (null != _resultCard)
		{
			DestroyImmediate(_resultCard.gameObject, true);
		}

		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}
	#endregion

	#region Defines
	/// <summary>
	/// luckyID is the server's EnchantLuckyID (0 for an ordinary enchant).
	/// </summary>
	public IEnumerator SetEnchantPopup(InventoryData afterData, GameObject target, string targetFunc, bool isRankUp, int luckyID)
	{
		_target			= target;
		_targetFunction	= targetFunc;
		// This is cleared for each new presentation, so that run can close exactly once.
		_isEnd			= false;

		if (null != _resultCard && null != afterData)
		{
			yield return StartCoroutine(_resultCard.CardSetting(afterData, null, string.Empty));
		}

		if (null != lblEnchant)
		{
			lblEnchant.text = Localization.Get(isRankUp ? "unitDEnchantPopup1" : "unitDEnchantPopup0");
		}

		if (null != goRankUp)
		{
			goRankUp.SetActive(isRankUp);
		}

		// A luckyID of 0 skips the table lookup, and a nonzero id with no row is shown like an
		// ordinary enchant.
		CT_EnchantLuckyInfos.Row luckyInfo = (0 != luckyID) ? CT_EnchantLuckyInfos.I[luckyID] : null;
		if (null != luckyInfo)
		{
			if (null != goLucky)	goLucky.SetActive(true);
			if (null != lblLucky)	lblLucky.text = luckyInfo.Description;

			if (false == string.IsNullOrEmpty(luckyInfo.Sound))
			{
				_soundData = sslProcess.I.Sound.Play_Sound(luckyInfo.Sound, null, null);
			}
		}

		sslProcess.I.GetInput.SetClickAllowAll();

		// If a tap or the back button already closed the popup, this MsgClose returns at once
		// because _isEnd is already set.
		yield return new WaitForSeconds(showTime);
		MsgClose();
	}
	#endregion

	#region Message
	public void MsgClose()
	{
		// This prevents a second notification: a tap at 1 second closes and notifies, and the
		// timeout at showTime then returns here without sending again.
		if (_isEnd)
		{
			return;
		}
		_isEnd = true;

		if (null != _target && false == string.IsNullOrEmpty(_targetFunction))
		{
			_target.SendMessage(_targetFunction, SendMessageOptions.DontRequireReceiver);
		}

		Hide();
	}
	#endregion
}
