/*
 * Shows an NPC speech bubble. SetSpeech puts text in _lblSpeech and starts every TweenAlpha in
 * arrayTweenAlpha, either fading in and staying or, in auto-close mode, fading out after a delay.
 * SetPosition moves the bubble root to a given point relative to the current layout.
 * MsgCompleteTweenAlpha clears the text only when the last SetSpeech asked for auto-close.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class ctrlNpcSpeech : sslControlUnit
{
	[SerializeField]	GameObject	_rootPosition;
	[SerializeField]	UILabel		_lblSpeech;
	[SerializeField]	TweenAlpha[] arrayTweenAlpha;

	/// <summary>
	/// Remembered from the last SetSpeech and read by MsgCompleteTweenAlpha.
	/// </summary>
	private bool m_AutoClose = true;

	private static EventDelegate.Callback dch;

	/// <summary>
	/// Fade-out delay for the touch-speech overload; the voice overload uses a fixed 1.2 s.
	/// </summary>
	[SerializeField]	private float twDelay = 2.5f;
	[SerializeField]	private float twDuration = 0.5f;

	///// =============================================== <summary>
	///// Restore 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Restore //// +++++++++++++++++++++++++++++++++++++++++++++++ //


	///// =============================================== <summary>
	///// Release 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}
    ////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of Release //// +++++++++++++++++++++++++++++++++++++++++++++ //





	///// =============================================== <summary>
	///// SetPosition 
	///// </summary>
	//// ----------------------------------------------- <comment>
	/// 
	//// ----------------------------------------------- </comment>
	public void SetPosition(Vector2 pos)
	{
		if(null != _rootPosition)
		{
			sslLayoutUnit attachLayout = sslProcess.I.Layer.CurrentLayoutUnit;

			// World position of the parent's origin, converted into the local space of the first
			// child of the current layout unit.
			Vector3	worldPos	= transform.parent.localToWorldMatrix.MultiplyPoint(Vector3.zero);
			Vector3	attachPos	= attachLayout.transform.GetChild(0).worldToLocalMatrix.MultiplyPoint(worldPos);
			Vector3 myWorldPos	= _rootPosition.transform.localPosition;
			// Offsets are added to the root's current local position, so repeated calls
			// accumulate, and the y term is subtracted. With pos (100, 50), attachPos (20, -10)
			// and a root at (0, 0), x becomes 80 and y becomes -40.
			myWorldPos.x	+= pos.x - attachPos.x;
			myWorldPos.y	-= pos.y + attachPos.y;

			_rootPosition.transform.localPosition	= myWorldPos;
		}



	}
	////// ++++++++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetPosition //// ++++++++++++++++++++++++++++++++++++++++++++++++++++ //
	

	///// =============================================== <summary>
	///// SetSpeech 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator SetSpeech(CT_NpcTouchInfos.Row npcTouchInfoR, bool autoClose = true)
	{
		// As an iterator, nothing here runs until the caller starts it as a coroutine; a null row
		// stops it before any widget changes.
		if(npcTouchInfoR == null)
		{
			yield break;
		}
		
		// Uses Description as it is, while the voice overload passes it through Localization.Get.
		_lblSpeech.text	= npcTouchInfoR.Description;

		m_AutoClose = autoClose;
		// Auto-close fades out from full opacity. Otherwise each tween fades in from 0 to 1 over
		// 0.5 s with no delay, and the text stays.
		if(autoClose)
		{
			tweenClose(twDelay, twDuration);
		}
		else
		{
			foreach(TweenAlpha twAlpha in arrayTweenAlpha)
			{
				twAlpha.enabled	= true;
				twAlpha.from	= 0;
				twAlpha.to		= 1;
				twAlpha.delay	= 0f;
				twAlpha.duration = 0.5f;
				twAlpha.ResetToBeginning();
			}
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetSpeech //// +++++++++++++++++++++++++++++++++++++++++++++ //


	///// =============================================== <summary>
	///// SetSpeech 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public IEnumerator SetSpeech(CT_SummonVoiceInfos.Row summonVoiceInfoR, bool autoClose = true)
	{
		if(summonVoiceInfoR == null)
		{
			yield break;
		}
		
		_lblSpeech.text	= Localization.Get(summonVoiceInfoR.Description);

		m_AutoClose = autoClose;
		if(autoClose)
		{
			tweenClose(1.2f, 0.5f);
		}
		else
		{
			foreach(TweenAlpha twAlpha in arrayTweenAlpha)
			{
				twAlpha.enabled	= true;
				twAlpha.from	= 0;
				twAlpha.to		= 1;
				twAlpha.delay	= 0f;
				twAlpha.duration = 0.5f;
				twAlpha.ResetToBeginning();
			}
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of SetSpeech //// +++++++++++++++++++++++++++++++++++++++++++++ //

	///// =============================================== <summary>
	///// TweenClose 
	///// </summary>
	//// ----------------------------------------------- <comment>
	//// 
	//// ----------------------------------------------- </comment>
	public void tweenClose(float delaytime, float duration , bool forceClose = false)
	{
		// With no delay and an already transparent label there is nothing to fade, so the tweens
		// are left untouched.
		if(delaytime == 0f)
		{
			if(_lblSpeech.color.a == 0f)
			{
				return;
			}
		}

		// Every tween fades from 1 to 0 over 0.5 s after delaytime and is restarted from its
		// beginning.
		foreach(TweenAlpha twAlpha in arrayTweenAlpha)
		{
			twAlpha.enabled	= true;
			twAlpha.from	= 1;
			twAlpha.to		= 0;
			twAlpha.delay	= delaytime;
			twAlpha.duration = 0.5f;
			if(forceClose)
			{
				twAlpha.AddOnFinished(delegate()
				{
				});
			}

			twAlpha.ResetToBeginning();
		}
	}
	////// +++++++++++++++++++++++++++++++++++++++++++++++ //// End of TweenClose //// +++++++++++++++++++++++++++++++++++++++++++++ //
	public void MsgCompleteTweenAlpha()
	{
		// In manual mode the text is kept, so a finished fade-in does not erase it.
		if(m_AutoClose)
		{
			_lblSpeech.text	= string.Empty;
		}
	}

}
