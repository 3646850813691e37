/*
 * Plays one tutorial narration line: an NPC object loaded from a bundle and placed or slid into
 * position, a description panel that slides up, and speech that is typed out, possibly with a
 * voice clip. EnterTutorialLine builds these parts, and narContents records which of typing and
 * voice are still running. Each completion callback clears its own flag. When none remain and
 * skipDelayTime passes with the same row still active, LeaveTutorialLine tears the line down and
 * restarts the tutorial manager. curStatus stops a second leave and lets ClickSkip act only once
 * setup has finished.
 */
using Dorvaria.Japan;
using Mosframe;
using SSL;
using System;
using System.Collections;
using System.Collections.Generic;
using static Table.Enumerations;
using UnityEngine;

public class tutLayerNarration : sslTutorialUnit
{
	public enum FadeType
	{
		Slide,
		Blink
	}

	[Flags]
	public enum NarrationContentType
	{
		None = 0,
		Voice = 1,
		Typing = 2,
		Max = 3
	}

	public enum NarrationStatus
	{
		None,
		ValidData,
		InvalidData
	}

	[SerializeField]
	protected tutLayerNarration.FadeType fadeType = tutLayerNarration.FadeType.Blink;

	[SerializeField]
	protected GameObject attachNpc;

	[SerializeField]
	protected UISprite npcDepthSpr;

	[SerializeField]
	protected UILabel inputSpeach;

	[SerializeField]
	protected UISprite nextBtn;

	[SerializeField]
	protected TweenPosition TPosDesc;

	[SerializeField]
	protected GameObject npcPosLeft;

	[SerializeField]
	protected GameObject npcPosRight;

	[SerializeField]
	protected GameObject npcPosCenter;

	[SerializeField]
	protected UILabel inputName;

	[SerializeField]
	protected GameObject namePosLeft;

	[SerializeField]
	protected GameObject namePosRight;

	[SerializeField]
	protected GameObject namePosCenter;

	[SerializeField]
	protected GameObject indicator;

	[SerializeField]
	protected float skipDelayTime = 1.5f;

	[SerializeField]
	protected float skipTerm = 0.75f;

	/// <summary>
	/// Cache of spawned NPC objects, each named after its eTutNpc value and looked up by substring
	/// match on that name.
	/// </summary>
	private List<GameObject> InstNpcList = new List<GameObject>();

	/// <summary>
	/// Characters per second handed to the typewriter.
	/// </summary>
	private int typeWriterCPS = 10;

	/// <summary>
	/// Whether the description panel is currently slid up, so the slide in and out each run only
	/// once.
	/// </summary>
	private bool isDescShow;

	private CT_TutorialData.Row activeData;

	private SOUNDDATA soundData;

	/// <summary>
	/// Flags for speech parts still in progress; auto-advance fires only after this returns to
	/// None.
	/// </summary>
	protected NarrationContentType narContents;

	/// <summary>
	/// ValidData only between the end of setup and the start of leaving; InvalidData marks a line
	/// already being left.
	/// </summary>
	protected tutLayerNarration.NarrationStatus curStatus;

	public int TypeWriterCPS
	{
		get
		{
			return this.typeWriterCPS;
		}
		set
		{
			this.typeWriterCPS = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.attachNpc == null || this.inputSpeach == null || this.nextBtn == null)
		{
			unitTypewriter component = this.inputSpeach.gameObject.GetComponent<unitTypewriter>();
			if (component != null)
			{
				component.StartTypewrite(string.Empty, this.typeWriterCPS, null, null);
			}
			UnityEngine.Debug.LogError("tutLayerGuid in not Valid");
			return;
		}
	}

	public override IEnumerator EnterTutorialLine(CT_TutorialData.Row data)
	{
		if (data == null)
		{
			yield break;
		}
		xDebug.Log(new object[]
		{
			"나레이션 시작 Index=" + data.Index
		});
		this.activeData = data;
		// ParamCmd1 must be "true" or "false" in any case, or bool.Parse throws. When it is true,
		// the previous line's NPCs and panel are removed before the new ones are built.
		if (!string.IsNullOrEmpty(this.activeData.ParamCmd1) && bool.Parse(this.activeData.ParamCmd1))
		{
			yield return base.StartCoroutine(this.DeleteTutorialData());
		}
		if (this.activeData.Npc != eTutNpc.None)
		{
			yield return base.StartCoroutine(this.CreateNpc(this.activeData));
		}
		if (!string.IsNullOrEmpty(this.activeData.NpcSpeech))
		{
			yield return base.StartCoroutine(this.CreateDesc(this.activeData));
		}
		// Set only after every step above has finished, so ClickSkip is ignored while the NPC and
		// text are still being set up.
		this.curStatus = tutLayerNarration.NarrationStatus.ValidData;
		yield return null;
		yield break;
	}

	public override IEnumerator LeaveTutorialLine(CT_TutorialData.Row data)
	{
		// Skip, voice end and typing end can each lead here; the first caller flips the status, so
		// later callers return without tearing down twice.
		if (this.curStatus == tutLayerNarration.NarrationStatus.InvalidData)
		{
			yield break;
		}
		this.curStatus = tutLayerNarration.NarrationStatus.InvalidData;
		// The Voice flag is still set only if the clip has not reported completion, so only a
		// running clip is stopped.
		if ((this.narContents & NarrationContentType.Voice) != NarrationContentType.None)
		{
			sslProcess.I.Sound.Stop_Sound(this.soundData);
		}
		if (this.activeData != null)
		{
			if (this.activeData.Npc != eTutNpc.None)
			{
				yield return base.StartCoroutine(this.FadeOutNpc(this.activeData));
			}
			if (!string.IsNullOrEmpty(this.activeData.NpcSpeech))
			{
				yield return base.StartCoroutine(this.FadeOutDesc(this.activeData));
			}
		}
		// Deletion named by ParamCmd2 happens after the fade-outs, unlike ParamCmd1, which deletes
		// before the next line is built.
		if (!string.IsNullOrEmpty(this.activeData.ParamCmd2) && bool.Parse(this.activeData.ParamCmd2))
		{
			yield return base.StartCoroutine(this.DeleteTutorialData());
		}
		// The manager's run is started and not awaited, so this coroutine ends without waiting for
		// the next line.
		base.StartCoroutine(this.tutMgr.TutorialRun());
		yield return null;
		yield break;
	}

	/// <summary>
	/// Slides the panel down from y -160 to -400 over 0.3 seconds, waits for it, then destroys
	/// every cached NPC before the base cleanup runs.
	/// </summary>
	public override IEnumerator DeleteTutorialData()
	{
		if (this.isDescShow && this.TPosDesc != null)
		{
			this.TPosDesc.enabled = true;
			this.TPosDesc.style = UITweener.Style.Once;
			this.TPosDesc.from.y = -160f;
			this.TPosDesc.to.y = -400f;
			this.TPosDesc.duration = 0.3f;
			this.TPosDesc.ResetToBeginning();
			yield return new WaitForSeconds(0.3f);
			this.isDescShow = false;
		}
		for (int i = 0; i < this.InstNpcList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(this.InstNpcList[i], true);
		}
		this.InstNpcList.Clear();
		yield return base.StartCoroutine(base.DeleteTutorialData());
		yield return null;
		yield break;
	}

	/// <summary>
	/// Eleven-word summary aside, NPC objects are reused across lines: a cached object is moved
	/// rather than reloaded, and the bundle is loaded only on a cache miss.
	/// </summary>
	private IEnumerator CreateNpc(CT_TutorialData.Row data)
	{
		if (data.Npc == eTutNpc.None || data.Npc == eTutNpc.Nothing)
		{
			yield break;
		}
		GameObject npc = null;
		// The first cached name that contains the enum's text is reused.
		for (int i = 0; i < this.InstNpcList.Count; i++)
		{
			if (this.InstNpcList[i].name.Contains(data.Npc.ToString()))
			{
				npc = this.InstNpcList[i];
				break;
			}
		}
		if (npc == null)
		{
			// The bundle name is "pref" followed by the enum name.
			string bundleName = string.Format("pref{0}", data.Npc.ToString());
			yield return base.StartCoroutine(this.LoadBundle(ePathT.Object, bundleName, true));
			GameObject prefab = this.GetBundleAsset<GameObject>(ePathT.Object, bundleName, true);
			npc = NGUITools.AddChild(this.attachNpc, prefab);
			npc.gameObject.name = data.Npc.ToString();
			this.InstNpcList.Add(npc);
			SSLUtil.ChangeLayersRecursively(npc.transform, "Dialog");
			// The render queue is offset by -1 from npcDepthSpr so the NPC draws just behind that
			// sprite.
			ctrlRenderQueuePack renderQueue = npc.GetComponent<ctrlRenderQueuePack>();
			if (renderQueue != null && this.npcDepthSpr != null)
			{
				renderQueue.offset = -1;
				renderQueue.SetWidget(this.npcDepthSpr);
			}
		}
		if (npc == null)
		{
			yield break;
		}
		// Without a fade-in value, the NPC keeps its current position: the prefab's local position
		// when new, or wherever it was left when reused.
		if (data.Fade == eTutFade.NpcFadeIn || data.Fade == eTutFade.NpcFadeBoth)
		{
			if (this.fadeType == tutLayerNarration.FadeType.Blink)
			{
				switch (data.NpcPos)
				{
				case eTutPosition.Left:
					npc.gameObject.transform.localPosition = this.npcPosLeft.gameObject.transform.localPosition;
					break;
				case eTutPosition.Center:
					npc.gameObject.transform.localPosition = this.npcPosCenter.gameObject.transform.localPosition;
					break;
				case eTutPosition.Right:
					npc.gameObject.transform.localPosition = this.npcPosRight.gameObject.transform.localPosition;
					break;
				}
			}
			else if (this.fadeType == tutLayerNarration.FadeType.Slide)
			{
				TweenPosition tween = null;
				switch (data.NpcPos)
				{
				case eTutPosition.Left:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					// Left slides in from the mirrored x: an anchor at x -300 starts at 300 and
					// ends at -300.
					tween.from = tween.to = this.npcPosLeft.gameObject.transform.localPosition;
					tween.from.x = -tween.from.x;
					break;
				case eTutPosition.Center:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					tween.from = tween.to = this.npcPosCenter.gameObject.transform.localPosition;
					break;
				case eTutPosition.Right:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					tween.from = tween.to = this.npcPosRight.gameObject.transform.localPosition;
					// This sets from.x to ResWork.width itself: with an anchor at 300 and a width
					// of 1280, the NPC slides from 1280 to 300. Center has from equal to to, so it
					// does not move.
					tween.from.x += sslProcess.I.ResWork.width - tween.from.x;
					break;
				}
				if (tween != null)
				{
					// A zero duration becomes 0.5 and is written back into the row, so FadeOutNpc
					// for this row later waits 0.5 seconds as well.
					data.FadeDuring = ((data.FadeDuring != 0f) ? data.FadeDuring : 0.5f);
					tween.enabled = true;
					tween.style = UITweener.Style.Once;
					tween.duration = data.FadeDuring;
					tween.ResetToBeginning();
				}
			}
		}
		yield return null;
	}

	private void SetNameAndIndicatorPosition(CT_TutorialData.Row data)
	{
		// Values outside 2 to 4 return early; in range, only Left, Center and Right set a target,
		// and any other value leaves the target x at 0.
		if (2 > (int)data.NpcPos || 5 <= (int)data.NpcPos)
		{
			return;
		}
		Vector3 zero = Vector3.zero;
		switch (data.NpcPos)
		{
		case eTutPosition.Left:
			zero = this.namePosLeft.transform.localPosition;
			break;
		case eTutPosition.Center:
			zero = this.namePosCenter.transform.localPosition;
			break;
		case eTutPosition.Right:
			zero = this.namePosRight.transform.localPosition;
			break;
		}
		Vector3 localPosition = this.inputName.transform.localPosition;
		TweenPosition component = this.inputName.GetComponent<TweenPosition>();
		// Only x changes; y and z are kept. With a tween present, the label animates from where it
		// is now, otherwise it jumps.
		if (null != component)
		{
			component.from = this.inputName.transform.localPosition;
			component.to = new Vector3(zero.x, localPosition.y, localPosition.z);
			component.enabled = true;
			component.style = UITweener.Style.Once;
			component.ResetToBeginning();
		}
		else
		{
			this.inputName.transform.localPosition = new Vector3(zero.x, localPosition.y, localPosition.z);
		}
		Vector3 localPosition2 = this.indicator.transform.localPosition;
		TweenPosition component2 = this.indicator.GetComponent<TweenPosition>();
		if (null != component2)
		{
			component2.from = this.indicator.transform.localPosition;
			component2.to = new Vector3(zero.x, localPosition2.y, localPosition2.z);
			component2.enabled = true;
			component2.style = UITweener.Style.Once;
			component2.ResetToBeginning();
			// The move sound plays only when the indicator actually changes position.
			if (component2.from != component2.to)
			{
				sslProcess.I.Sound.Play_Sound(209, null, null);
			}
		}
		else
		{
			this.indicator.transform.localPosition = new Vector3(zero.x, localPosition2.y, localPosition2.z);
		}
	}

	/// <summary>
	/// Slides the panel up from -400 to -160 only if it is not already shown, so consecutive lines
	/// keep the panel in place.
	/// </summary>
	private IEnumerator CreateDesc(CT_TutorialData.Row data)
	{
		if (!this.isDescShow && this.TPosDesc != null)
		{
			this.TPosDesc.enabled = true;
			this.TPosDesc.style = UITweener.Style.Once;
			this.TPosDesc.from.y = -400f;
			this.TPosDesc.to.y = -160f;
			this.TPosDesc.duration = 0.3f;
			this.TPosDesc.ResetToBeginning();
			yield return new WaitForSeconds(0.3f);
			this.isDescShow = true;
		}
		this.inputName.text = this.activeData.NpcName;
		this.SetNameAndIndicatorPosition(data);
		unitTypewriter TypeWriter = this.inputSpeach.gameObject.GetComponent<unitTypewriter>();
		if (TypeWriter != null)
		{
			TypeWriter.StartTypewrite(this.activeData.NpcSpeech, this.typeWriterCPS, base.gameObject, "TypingComplete");
			// The Typing flag is set only when a typewriter exists; plain text assignment sets no
			// flag, so the line then advances on the voice or a click.
			this.narContents |= NarrationContentType.Typing;
		}
		else
		{
			this.inputSpeach.text = this.activeData.NpcSpeech;
		}
		// The handle is kept so LeaveTutorialLine can stop the clip. VoiceComplete fires on the
		// clip's end.
		if (data.NpcVoice != 0)
		{
			this.soundData = sslProcess.I.Sound.Play_Sound((int)data.NpcVoice, null, new Action<SOUNDDATA>(this.VoiceComplete));
			this.narContents |= NarrationContentType.Voice;
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Runs only when the row asks for a fade-out; otherwise the NPC stays cached and visible for
	/// reuse by a later line.
	/// </summary>
	private IEnumerator FadeOutNpc(CT_TutorialData.Row data)
	{
		GameObject npc = null;
		for (int i = 0; i < this.InstNpcList.Count; i++)
		{
			if (this.InstNpcList[i].name.Contains(data.Npc.ToString()))
			{
				npc = this.InstNpcList[i];
				break;
			}
		}
		if (npc != null && (data.Fade == eTutFade.NpcFadeOut || data.Fade == eTutFade.NpcFadeBoth))
		{
			if (this.fadeType == tutLayerNarration.FadeType.Blink)
			{
				// Blink hides the NPC at once, without waiting.
				npc.SetActive(false);
			}
			else if (this.fadeType == tutLayerNarration.FadeType.Slide)
			{
				TweenPosition tween = null;
				switch (data.NpcPos)
				{
				case eTutPosition.Left:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					tween.from = tween.to = this.npcPosLeft.gameObject.transform.localPosition;
					// Mirrors the enter slide: the NPC leaves toward the negated x of the left
					// anchor.
					tween.to.x = -tween.to.x;
					break;
				case eTutPosition.Center:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					tween.from = tween.to = this.npcPosCenter.gameObject.transform.localPosition;
					break;
				case eTutPosition.Right:
					tween = npc.gameObject.GetComponent<TweenPosition>();
					if (tween == null)
					{
						tween = npc.gameObject.AddComponent<TweenPosition>();
					}
					tween.from = tween.to = this.npcPosRight.gameObject.transform.localPosition;
					// Leaves toward x = ResWork.width, the same off-screen point the Right
					// slide-in starts from.
					tween.to.x += sslProcess.I.ResWork.width - tween.to.x;
					break;
				}
				if (tween != null)
				{
					tween.enabled = true;
					tween.style = UITweener.Style.Once;
					tween.duration = data.FadeDuring;
					tween.ResetToBeginning();
				}
				// FadeDuring is read from the row; a row that went through CreateNpc has been
				// given at least 0.5 here.
				yield return new WaitForSeconds(data.FadeDuring);
			}
			// After removal the NPC is gone from the cache, so the next line using it loads the
			// bundle again.
			this.InstNpcList.Remove(npc);
			UnityEngine.Object.DestroyImmediate(npc, true);
		}
		yield return null;
	}

	/// <summary>
	/// Clears the speech by typing an empty string, which also resets every flag, Voice included.
	/// The panel itself stays shown.
	/// </summary>
	private IEnumerator FadeOutDesc(CT_TutorialData.Row data)
	{
		unitTypewriter TypeWriter = this.inputSpeach.gameObject.GetComponent<unitTypewriter>();
		if (TypeWriter != null)
		{
			TypeWriter.StartTypewrite(string.Empty, this.typeWriterCPS, null, null);
			this.narContents = NarrationContentType.None;
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Clears Voice, and when nothing else is running waits skipDelayTime, then leaves the line.
	/// Co_TypingComplete does the same for Typing.
	/// </summary>
	private IEnumerator Co_VoiceComplete()
	{
		if ((this.narContents & NarrationContentType.Voice) != NarrationContentType.None)
		{
			this.narContents &= ~NarrationContentType.Voice;
			if (this.narContents == NarrationContentType.None)
			{
				// The row is captured before the wait; if another line has started by then,
				// activeData differs and no leave is triggered for the stale line.
				CT_TutorialData.Row row = this.activeData;
				yield return new WaitForSeconds(this.skipDelayTime);
				if (this.activeData == row)
				{
					base.StartCoroutine(this.LeaveTutorialLine(this.activeData));
				}
			}
		}
		yield return null;
		yield break;
	}

	private IEnumerator Co_TypingComplete()
	{
		if ((this.narContents & NarrationContentType.Typing) != NarrationContentType.None)
		{
			this.narContents &= ~NarrationContentType.Typing;
			if (this.narContents == NarrationContentType.None)
			{
				CT_TutorialData.Row row = this.activeData;
				yield return new WaitForSeconds(this.skipDelayTime);
				if (this.activeData == row)
				{
					base.StartCoroutine(this.LeaveTutorialLine(this.activeData));
				}
			}
		}
		yield return null;
		yield break;
	}

	public void VoiceComplete(SOUNDDATA sound)
	{
		base.StartCoroutine(this.Co_VoiceComplete());
	}

	public void TypingComplete()
	{
		base.StartCoroutine(this.Co_TypingComplete());
	}

	/// <summary>
	/// The first click while typing is still running finishes the text and consumes the click; the
	/// next click leaves the line.
	/// </summary>
	public void ClickSkip()
	{
		if (this.curStatus != tutLayerNarration.NarrationStatus.ValidData)
		{
			return;
		}
		sslProcess.I.Sound.Play_Sound(100, null, null);
		// A rate of 1000 characters per second shows the rest almost at once. Clearing Typing here
		// means the typing callback no longer counts toward auto-advance.
		if ((this.narContents & NarrationContentType.Typing) != NarrationContentType.None)
		{
			unitTypewriter component = this.inputSpeach.gameObject.GetComponent<unitTypewriter>();
			if (component != null)
			{
				component.charsPerSecond = 1000;
			}
			this.narContents &= ~NarrationContentType.Typing;
			return;
		}
		// Reached when nothing is typing, including a line whose voice is still playing;
		// LeaveTutorialLine stops that voice.
		base.StartCoroutine(this.LeaveTutorialLine(this.activeData));
	}
}
