/*
 * Shared base for the character scripts: it opens one NPC speech popup through the dialog agent,
 * positions it from the NPC table and shows lines in it, reusing the same popup across calls while
 * speechPopup is set.
 */
using UnityEngine;
using System.Collections;

using Table;
using Dorvaria.Japan;

public class matineeElementalBase : MonoBehaviour 
{
	protected unitDNPCSpeechPopup speechPopup = null;

	protected bool canBeNextVoice = true;


	protected IEnumerator CreateNpcSpeechPopup(Enumerations.Npc npcType)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.NpcSpeechPopup));
		
		System.Guid lastID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		// An empty ID means no dialog was registered, so speechPopup stays null and SetNpcSpeech
		// shows nothing.
		if (System.Guid.Empty == lastID)
		{
			yield break;
		}
		
		speechPopup = sslProcess.I.Layer.GetDialogAgent().Find(lastID) as unitDNPCSpeechPopup;
		
		if (null != speechPopup && Enumerations.Npc.None != npcType)
		{
			CT_NpcInfos.Row npcInfosR = CT_NpcInfos.I.Find<CT_NpcInfos.Row>("Npc", npcType);
			if (null != npcInfosR)
			{
				Vector2 targetPosition = new Vector2(npcInfosR.XGrid, npcInfosR.YGrid);
				speechPopup.SetPosition(targetPosition);
			}
		}
	}


	protected IEnumerator SetNpcSpeech(CT_NpcTouchInfos.Row npcTouchInfosR)
	{
		if (null == npcTouchInfosR)
		{
			yield break;
		}
		
		// 표시중인 대사창이 없을 경우.
		if (null == speechPopup)
		{
			yield return StartCoroutine(CreateNpcSpeechPopup(npcTouchInfosR.Npc));
		}
		
		if (null != speechPopup)
		{
			StartCoroutine(speechPopup.SetSpeech(npcTouchInfosR, true));
		}
	}


	protected void PlayVoiceClip(Table.Enumerations.Npc npcType)
	{
	}

	
	public void MsgCompleteVoiceClip(SOUNDDATA data)
	{
		canBeNextVoice = true;
	}
	
	public void elementalSpeechHide()
	{
		if ( speechPopup != null )
		{
			// The reference is kept after hiding, so the next SetNpcSpeech reuses this popup
			// instead of creating another.
			speechPopup.Hide();
		}
	}
}
