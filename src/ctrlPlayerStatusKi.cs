/*
 * Drives a status panel for the player's Ki: current and maximum counters, a refill countdown, a
 * bottle indicator, an animated bead effect and buttons for two key items. Start waits for layout
 * type 0 and ready data, then Restore sets up the counters and launches InitializeAsync, which
 * loads the bead and add-effect bundles and chooses which item icons show. LateUpdate calls
 * UpdateState every frame; it pushes the first charger's values into the labels and feeds
 * UpdateKiBead, so the bead follows Ki and plays the cached particles when Ki rises. Click
 * handlers open dialogs or the battle list and re-enable input through ClickAllow.
 */
using System;
using System.Collections;
using UnityEngine;
using Dorvaria.Japan;

public class ctrlPlayerStatusKi : sslControlUnit
{
	/// <summary>
	/// Item ID of the SR key. MsgClickedSRItem and OpenSocialItemUsePopup also write this number as
	/// a literal, so those uses must change with it.
	/// </summary>
	private const int const_SRKey_ID = 1100001;
	/// <summary>
	/// Item ID of the soul key. MsgClickedSoulItem also writes this number as a literal in its
	/// level check.
	/// </summary>
	private const int const_SoulKey_ID = 1130001;

	[SerializeField]
	private ctrlNumber _numberKi;

	[SerializeField]
	private ctrlNumber _numberKiMax;

	[SerializeField]
	private UILabel _lblTime;

	[SerializeField]
	private GameObject[] _bottleObjects;

	[SerializeField]
	private string _prefKiEffectName;

	[SerializeField]
	private GameObject _rootKiEffect;

	[SerializeField]
	private GameObject _rootAddEffect;

	[SerializeField]
	public UIWidget matineeWidget;

	[SerializeField]
	private GameObject _btnSRItem;

	[SerializeField]
	private GameObject[] _SRItemObjects;

	[SerializeField]
	private GameObject _btnSoulItem;

	[SerializeField]
	private GameObject[] _SoulItemObjects;

	/// <summary>
	/// Controller on the instantiated bead effect. It is null until InitializeAsync finds it and
	/// again after Release, and UpdateKiBead does nothing while it is null.
	/// </summary>
	private matineePlayerStatus _kiStatus;

	[SerializeField]
	private string prefEffKiAddName = string.Empty;

	/// <summary>
	/// Particle systems of the add effect, filled by InitializeAsync from the effect's render-queue
	/// entries and kept paused until KiAddEffectPlay. Null slots are skipped when playing.
	/// </summary>
	private ParticleSystem[] particleArry = new ParticleSystem[5];

	public override IEnumerator Restore(Action SetFunction = null)
	{
		// Both counters draw from the shared number atlas and are initialised before InputNumber
		// is assigned below.
		_numberKi.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER));
		_numberKiMax.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER));
		// Not awaited, so the counters below are filled and base.Restore runs while the effect
		// bundles are still loading.
		StartCoroutine(InitializeAsync());
		_numberKi.InputNumber = (int)DB_Character.O.Ki.Value;
		// Starts from the locally stored maximum. UpdateState replaces it every frame with the
		// charger's maximum.
		_numberKiMax.InputNumber = sslProcess.I.dataLocal.KiMax;
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		// Release destroys the effect when InitializeAsync has created it. Destroying it here also
		// drops the reference that UpdateKiBead checks.
		if (null != _kiStatus)
		{
			UnityEngine.Object.Destroy(_kiStatus.gameObject);
		}
		_kiStatus = null;
		yield return StartCoroutine(base.Release());
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// Any layout type other than 0 skips Restore, so the counters and effects are never set up
		// there.
		if (sslProcess.I.Layer.GetLayoutType() != 0)
		{
			yield break;
		}
		// Polls four times a second until game data is ready, because Restore reads the
		// character's Ki.
		while (!sslProcess.I.isDataReadyEnable)
		{
			yield return new WaitForSeconds(0.25f);
		}
		yield return StartCoroutine(Restore());
	}

	protected override void Awake()
	{
		base.Awake();
		// This check only logs an error and leaves the component running. _btnSoulItem is not
		// included; the code that uses it tests it for null first.
		if (null == _numberKi || null == _numberKiMax || null == _lblTime || _bottleObjects == null || 0 >= _bottleObjects.Length || _prefKiEffectName == null || null == _rootKiEffect || null == matineeWidget || null == _btnSRItem || _SRItemObjects == null)
		{
			Debug.LogError("PlayerStatusKi is not Valid");
		}
	}

	/// <summary>
	/// Returns 0 when character data or the first charger is missing, when level is not positive,
	/// or when Ki is already at its total.
	/// </summary>
	public static int GetTimeToKiMax()
	{
		if (null == DB_Character.I)
		{
			return 0;
		}
		if (null == DB_Character.O)
		{
			return 0;
		}
		Charger charger = DB_Character.I._Cahrgers[0];
		if (null == charger)
		{
			return 0;
		}
		if (DB_Character.O.Level.Value.Value <= 0)
		{
			return 0;
		}
		if ((int)DB_Character.O.Ki.Value < DB_Character.O.GetTotalKi())
		{
			// Example: a total of 100 and Ki of 70 leaves 30 missing. With a charge value of 10,
			// that is 3 charge cycles.
			int missingKi = DB_Character.O.GetTotalKi() - (int)DB_Character.O.Ki.Value;
			int chargeValue = charger.ChargeValue;
			int chargeCount = missingKi / chargeValue;
			// Continuing the example: an update cycle of 300 and 120 left on the current cycle
			// gives 3 * 300 + 120 = 1020.
			int remainTime = chargeCount * charger.UpdateCycle + charger.GetRamainTime();
			return remainTime;
		}
		return 0;
	}

	public void LateUpdate()
	{
		UpdateState();
	}

	private void UpdateKiBead()
	{
		if (null == _kiStatus)
		{
			return;
		}
		// Example: Ki 30 out of a total of 120 gives a ratio of 0.25.
		float kiRatio = (float)DB_Character.O.Ki.Value / (float)DB_Character.O.GetTotalKi();
		// Only an increase plays the add effect. A drop just moves the bead.
		if (_kiStatus.inputValue != kiRatio)
		{
			if (_kiStatus.inputValue < kiRatio)
			{
				KiAddEffectPlay();
			}
			_kiStatus.inputValue = kiRatio;
		}
		// The comparison is strict, so Ki equal to the leader's cost shows the grey colour.
		Color currColor = (((int)DB_Character.O.Ki.Value > RO_Deck.GetLeader(0L).Attribute.Cost) ? _kiStatus._originalColor : _kiStatus._glayColor);
		_kiStatus.ChangeColor(currColor);
	}

	private IEnumerator InitializeAsync()
	{
		// The bead bundle loads first, then the add effect. If either asset comes back null, that
		// part is skipped and the item icons are still set.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, _prefKiEffectName));
		GameObject refMatinee = this.GetBundleAsset<GameObject>(SSL.ePathT.Matinee, _prefKiEffectName);
		if (refMatinee != null)
		{
			GameObject matineeEffect = NGUITools.AddChild(_rootKiEffect, refMatinee);
			if (matineeEffect != null)
			{
				ctrlRenderQueuePack packRQ = matineeEffect.GetComponent<ctrlRenderQueuePack>();
				// Ties the effect's render order to matineeWidget so it draws in step with the
				// panel.
				packRQ.SetWidget(matineeWidget);
				_kiStatus = matineeEffect.GetComponent<matineePlayerStatus>();
				if (null != _kiStatus)
				{
					float currKiRatio = (float)DB_Character.O.Ki.Value / (float)DB_Character.O.GetTotalKi();
					Color currColor = (((int)DB_Character.O.Ki.Value > RO_Deck.GetLeader(0L).Attribute.Cost) ? _kiStatus._originalColor : _kiStatus._glayColor);
					// Seeds the bead with the same ratio and colour rule that UpdateKiBead applies
					// on later frames.
					_kiStatus.SetStart(currKiRatio, currColor);
				}
			}
		}
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, prefEffKiAddName));
		GameObject refMatineeKiAdd = this.GetBundleAsset<GameObject>(SSL.ePathT.Effect, prefEffKiAddName);
		if (refMatineeKiAdd != null)
		{
			GameObject matineeEffectKiAdd = NGUITools.AddChild(_rootAddEffect, refMatineeKiAdd);
			if (matineeEffectKiAdd != null)
			{
				ctrlRenderQueuePack packRQ = matineeEffectKiAdd.GetComponent<ctrlRenderQueuePack>();
				if (packRQ != null)
				{
					packRQ.SetWidget(matineeWidget);
					for (int i = 0; i < packRQ.RenderQueue.Length; i++)
					{
						particleArry[i] = packRQ.RenderQueue[i].GetComponent<ParticleSystem>();
						// Paused here so the particles play only when KiAddEffectPlay runs on a Ki
						// increase.
						particleArry[i].Pause();
					}
				}
			}
		}
		// In the Main layout, the SR button shows one of two icon states. In any other layout it
		// is hidden. The soul button is hidden in both branches.
		if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Main)
		{
			// Index 0 is shown when no SR key is owned, and index 1 when at least one is owned.
			if (RO_Item.GetItemFromID(const_SRKey_ID) != null && 0 < RO_Item.GetItemFromID(const_SRKey_ID).GetItemData().ItemCount)
			{
				_SRItemObjects[0].SetActive(false);
				_SRItemObjects[1].SetActive(true);
			}
			else
			{
				_SRItemObjects[0].SetActive(true);
				_SRItemObjects[1].SetActive(false);
			}
			Debug.LogWarning("[TODO] 버전 문제로 소울스톤 아이콘을 표시되지 않게 막아 놓았다.");
			if (_btnSoulItem != null)
			{
				_btnSoulItem.SetActive(false);
			}
		}
		else
		{
			_btnSRItem.SetActive(false);
			if (_btnSoulItem != null)
			{
				_btnSoulItem.SetActive(false);
			}
		}
		yield return null;
	}

	public void KiAddEffectPlay()
	{
		for (int i = 0; i < particleArry.Length; i++)
		{
			if (particleArry[i] != null)
			{
				particleArry[i].Play();
			}
		}
	}

	public void UpdateState()
	{
		if (null == DB_Character.O)
		{
			return;
		}
		Charger charger = DB_Character.I._Cahrgers[0];
		// Rewrites the charger's maximum from the total Ki every frame, so the max counter and the
		// countdown follow changes to the total.
		charger.MaxValue = DB_Character.O.GetTotalKi();
		_numberKi.InputNumber = (int)DB_Character.O.Ki.Value;
		_numberKiMax.InputNumber = (int)charger.MaxValue;
		_lblTime.text = charger.GetRamainTimeString();
		UpdateKiBead();
		// The bottle objects form a two-state indicator driven by the remaining count.
		int restPosionCount = SSLUtil.GetRestPosionCount();
		if (_bottleObjects[0] != null)
		{
			// Example: a count of 3 hides index 0 and shows index 1. A count of 0 does the
			// reverse.
			_bottleObjects[0].SetActive((0 < restPosionCount) ? false : true);
		}
		if (_bottleObjects[1] != null)
		{
			_bottleObjects[1].SetActive((0 < restPosionCount) ? true : false);
		}
	}

	public void OnSlide_In(float duration)
	{
		// Each child of layerRoot slides in from 260 units to the left. A TweenPosition is added
		// where missing, and ResetToBeginning restarts it on every call.
		foreach (GameObject item in layerRoot)
		{
			TweenPosition tweenPosition = item.GetComponent<TweenPosition>();
			if (tweenPosition == null)
			{
				tweenPosition = item.AddComponent<TweenPosition>();
			}
			tweenPosition.enabled = true;
			tweenPosition.from = new Vector3(-260f, 0f, 0f);
			tweenPosition.to = new Vector3(0f, 0f, 0f);
			tweenPosition.style = UITweener.Style.Once;
			tweenPosition.duration = duration;
			tweenPosition.ResetToBeginning();
		}
	}

	public void OnSlide_Out(float duration)
	{
		// Mirrors OnSlide_In: each child moves from its place to 260 units left, restarted from
		// the beginning.
		foreach (GameObject item in layerRoot)
		{
			TweenPosition tweenPosition = item.GetComponent<TweenPosition>();
			if (tweenPosition == null)
			{
				tweenPosition = item.AddComponent<TweenPosition>();
			}
			tweenPosition.enabled = true;
			tweenPosition.from = new Vector3(0f, 0f, 0f);
			tweenPosition.to = new Vector3(-260f, 0f, 0f);
			tweenPosition.duration = duration;
			tweenPosition.style = UITweener.Style.Once;
			tweenPosition.ResetToBeginning();
		}
	}

	public void MsgClickedKiBall()
	{
		sslProcess.I.Sound.Play_Sound(107);
		// Below the total, the Ki flow popup opens. At or above the total, a notice is shown, and
		// its button re-enables input.
		if ((int)DB_Character.O.Ki.Value < DB_Character.O.GetTotalKi())
		{
			sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
		}
		else
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi0"), Localization.Get("common0"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
		}
	}

	public void ClickAllow()
	{
		// Callback handed to the dialogs so that key-event clicks are allowed again once a dialog
		// is dismissed.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	public void MsgClickedSRItem()
	{
		sslProcess.I.Sound.Play_Sound(101);
		// Checks run in order: the level requirement, then existing social raids (which offer a
		// move to the battle list), then whether a key is owned. The first failing check shows its
		// dialog and stops.
		CT_ItemInfos.Row row = CT_ItemInfos.I[1100001L];
		if (row != null && (int)DB_Character.O.Level.Value < row.UseLevel)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("ctrlPlayerStatusKi1"), row.UseLevel), Localization.Get("common0"), ClickAllow, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei));
			return;
		}
		if (DB_CreatedSocialRaid.I.Count > 0)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("ctrlPlayerStatusKi2"), Localization.Get("common0"), Localization.Get("common1"), MoveBattleList_Social, ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami, false));
			return;
		}
		int itemCount = RO_Item.GetItemCount(const_SRKey_ID);
		if (itemCount > 0)
		{
			StartCoroutine(OpenSocialItemUsePopup());
		}
		else
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi3"), Localization.Get("common0"), ClickAllow, Localization.Get("common17"), SSL.eNpcPopupT.NpcPopup_Kami));
		}
	}

	public void MsgClickedSoulItem()
	{
		sslProcess.I.Sound.Play_Sound(101);
		// The key count is checked before the level, outpost and raid checks, and each of these
		// branches can open its own dialog.
		int itemCount = RO_Item.GetItemCount(const_SoulKey_ID);
		if (itemCount > 0)
		{
			StartCoroutine(OpenSoulstoneItemUsePopup());
		}
		else
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi3"), Localization.Get("common0"), ClickAllow, Localization.Get("common17"), SSL.eNpcPopupT.NpcPopup_Kami));
		}
		CT_ItemInfos.Row row = CT_ItemInfos.I[1130001L];
		if (row != null && (int)DB_Character.O.Level.Value < row.UseLevel)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("ctrlPlayerStatusKi1"), row.UseLevel), Localization.Get("common0"), ClickAllow, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei));
			return;
		}
		if (sslProcess.I.dataSingle.GetOutpostData(int.MinValue) == null)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi3"), Localization.Get("common0"), ClickAllow, Localization.Get("common17"), SSL.eNpcPopupT.NpcPopup_Kami));
			return;
		}
		if (DB_CreatedOutpostRaid.I.Count > 0)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("ctrlPlayerStatusKi2"), Localization.Get("common0"), Localization.Get("common1"), MoveBattleList_Soul, ClickAllow, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami, false));
		}
	}

	public void MsgClickAchievement()
	{
		StartCoroutine(OpenAchievement());
	}

	public void MoveBattleList_Social()
	{
		// Code 2 is stored for the battle list layout to read.
		MoveBattleList(2);
	}

	public void MoveBattleList_Soul()
	{
		// Code 4 is stored for the battle list layout to read.
		MoveBattleList(4);
	}

	public void MoveBattleList(int isPopRaidBattleList)
	{
		// Set before Change so the battle list layout can read it when it opens.
		sslProcess.I.dataLocal.isPopRaidBattleList = isPopRaidBattleList;
		sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleList);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	private IEnumerator OpenAchievement()
	{
		sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();
		yield return StartCoroutine(Agent.Show(SSL.eDialogInst.AchievementComplete));
		// Looks the dialog up by its type after Show has finished.
		unitDAchievementComplete Dlg = (unitDAchievementComplete)Agent.FindType(SSL.eDialogInst.AchievementComplete);
		if (Dlg != null)
		{
			Dlg.SetAchieveDialog();
		}
	}

	private IEnumerator OpenSocialItemUsePopup()
	{
		// The network lock covers showing the popup. It is released once Setting has been started,
		// which is not awaited.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MessageSocialKey));
		Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDMessageSocialKey socialItemUsePopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDMessageSocialKey;
		if (socialItemUsePopup != null)
		{
			// Passes this panel's object and the SR key ID into the popup's setup.
			StartCoroutine(socialItemUsePopup.Setting(base.gameObject, null, Localization.Get("common16"), 1100001));
		}
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	private IEnumerator OpenSoulstoneItemUsePopup()
	{
		yield return null;
	}

	private IEnumerator OpenShop()
	{
		// Opens the shop popup with social raid items moved to the top. On close, it calls
		// UpdateItemCount on this object by name.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup));
		Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if (Guid.Empty == shopPopupID)
		{
			yield break;
		}
		unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
		if (null == shopPopup)
		{
			yield break;
		}
		yield return StartCoroutine(shopPopup.SetItemToTop(Table.Enumerations.ShopType.SocialRaid));
		shopPopup.SetCloseFunc(base.gameObject, "UpdateItemCount");
		shopPopup.DialogEnable();
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
}
