using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

/// <summary>
/// The event scene that the ero intro popup leads to. The intro creates it hidden and hands it the
/// event row, its callback and the music to restore (SetData, SaveSound); when the player accepts,
/// ActiveOn shows it over the other dialogs, which are hidden meanwhile. Closing restores those
/// dialogs and the music, runs the callback and, during the tutorial, moves the tutorial on.
/// </summary>
public class unitDEroEventPopup : sslDialogUnit
{
	#region SerializeField
	[SerializeField] private UILabel		lblTitle;
	[SerializeField] private UILabel		lblName;
	[SerializeField] private UITexture		texBackground;
	#endregion

	#region Instance Field
	private CT_EroEventInfos.Row	_eroEventInfo		= null;
	private Action					_callBack			= null;
	private Action					_disableBackDialog	= null;
	private CT_SoundInfos.Row		_soundSave			= null;
	private bool					_isTutorial			= false;
	private bool					_isActive			= false;
	private List<GameObject>		_hiddenDialogs		= new List<GameObject>();
	#endregion

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();
	}

	/// <summary>
	/// While it waits hidden behind the intro, its widgets are switched off too.
	/// </summary>
	public override void DialogEnable()
	{
		base.DialogEnable();
		SetChildrenActive(true);
	}

	public override void DialogDisable()
	{
		base.DialogDisable();
		SetChildrenActive(false);
	}

	private void SetChildrenActive(bool isActive)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(isActive);
		}
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
	}

	public override IEnumerator Shutdown()
	{
		if (_isActive)
		{
			AndroidManager.I.RemoveBackButtonAction();
		}
		yield return StartCoroutine(base.Shutdown());
	}
	#endregion

	#region Defines
	public IEnumerator SetData(CT_EroEventInfos.Row eroEventInfo, Action callBack, Action disableBackDialog)
	{
		_eroEventInfo		= eroEventInfo;
		_callBack			= callBack;
		_disableBackDialog	= disableBackDialog;

		// Waits hidden behind the intro until ActiveOn.
		DialogDisable();

		if (null == _eroEventInfo)
		{
			yield break;
		}

		if (null != lblTitle)	lblTitle.text = _eroEventInfo.EventTitle;
		if (null != lblName)	lblName.text = Localization.Get(_eroEventInfo.EventName);

		string bg = _eroEventInfo.IntroBG;
		if (null != texBackground && false == string.IsNullOrEmpty(bg) && false == bg.Equals("NULL"))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, bg));
			Material mat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, bg);
			if (null != mat)
			{
				texBackground.material = mat;
				texBackground.mainTexture = mat.mainTexture;
			}
		}
	}

	public IEnumerator SetTutorial()
	{
		_isTutorial = true;
		yield return null;
	}

	public void SaveSound(CT_SoundInfos.Row soundInfo)
	{
		_soundSave = soundInfo;
	}

	public void ActiveOn()
	{
		// The intro's callback hides every dialog but the intro, this one included; the ones it
		// hides are noted first so that closing can bring them back.
		_hiddenDialogs.Clear();
		foreach (var item in manager.dicDialogs)
		{
			if (null != item.Value && item.Value != gameObject && item.Value.activeSelf)
			{
				_hiddenDialogs.Add(item.Value);
			}
		}

		if (null != _disableBackDialog)
		{
			_disableBackDialog();
		}
		_hiddenDialogs.RemoveAll(dialog => null == dialog || dialog.activeSelf);

		gameObject.SetActive(true);
		DialogEnable();
		GotoTop();
		_isActive = true;

		AndroidManager.I.SetBackButtonAction(MsgClose);
		sslProcess.I.GetInput.SetClickAllowAll();
	}
	#endregion

	#region Message
	public void MsgClose()
	{
		sslProcess.I.Sound.Play_Sound(101);

		foreach (GameObject dialog in _hiddenDialogs)
		{
			if (null != dialog)
			{
				dialog.SetActive(true);
			}
		}
		_hiddenDialogs.Clear();

		if (null != _soundSave)
		{
			sslProcess.I.Sound.Play_SoundBG(_soundSave);
		}

		if (null != _callBack)
		{
			_callBack();
		}

		if (_isTutorial && sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
		{
			sslProcess.I.StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
		}

		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}
	#endregion
}
