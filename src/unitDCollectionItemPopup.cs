/*
 * Shows one card in detail with its story text and up to four evolution thumbnails, while the main
 * menu is disabled. Initialize disables the main menu, instantiates the card prefab on the Dialog
 * layer, restores it and binds the back button to MsgClose. CardSetting must run after that to
 * fill the card, the thumbnails and the story. The MsgCardChange handlers redraw the large card at
 * one evolution step. Shutdown releases the card and the thumbnails and re-enables the main menu.
 */
using UnityEngine;
using System.Collections;

public class unitDCollectionItemPopup : sslDialogUnit 
{
	[SerializeField] GameObject prefCard = null;
	[SerializeField] GameObject rootCard = null;
	[SerializeField] UILabel lblStory = null;
	/// <summary>
	/// CardSetting indexes slots 0 to 3, one per evolution step, so at least four entries are
	/// required.
	/// </summary>
	[SerializeField] ctrlEvolutionThumbnail[] Evolution = null;

	ctrlCard scriptCard;
	Dorvaria.Japan.CT_CardStoryIdInfos.Row dataStory;
	/// <summary>
	/// Set in Awake when the serialized references are present. CardSetting does nothing while it
	/// is false.
	/// </summary>
	bool isValid = false;

	public override void GotoTop()
	{
        base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
        yield return StartCoroutine(base.Initialize());
        unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
        if (dialog != null)
            dialog.DialogDisable();

        // Moves the instance and all its children to the Dialog layer.
        GameObject InstCard = AddChild(rootCard, prefCard);
        if (InstCard != null)
        {
            SSLUtil.ChangeLayersRecursively(InstCard.transform, "Dialog");
            scriptCard = InstCard.gameObject.GetComponent<ctrlCard>();
            if (scriptCard != null)
                yield return StartCoroutine(scriptCard.Restore());
        }
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(MsgClose);
        yield return null;
	}

	public override IEnumerator Shutdown()
	{
		// Releases the card before destroying its object. Passing true to DestroyImmediate also
		// permits destroying asset objects.
		yield return StartCoroutine(scriptCard.Release());

		GameObject.DestroyImmediate(scriptCard.gameObject, true);

		for( int n = 0; n < Evolution.Length; n++)
		{
			// Thumbnails that CardSetting hid are reactivated before they are released.
			Evolution[n].gameObject.SetActive(true);
			yield return StartCoroutine(Evolution[n].Release());
		}

        // Re-enables the main menu disabled in Initialize, then removes the back-button binding
        // made there.
        unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
        if (dialog != null)
            dialog.DialogEnable();

        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

		if ( prefCard != null && rootCard != null && Evolution.Length > 0 && lblStory != null)
			isValid = true;
		else Debug.LogError("ctrDCollectionItemPopup in not Valid");
    }
	
	/// <summary>
	/// Disables the dialog while the card, the four thumbnail slots and the story are filled, then
	/// enables it again. Each slot is hidden first and shown only if its step ID is non-zero and
	/// found in the card table. The slot whose ID equals cardid is flagged; if cardid equals
	/// EvolutionStep02, only slot 1 gets true. Without a story row, the slots and the story text
	/// keep their previous state.
	/// </summary>
	public IEnumerator CardSetting (int cardid)
	{
		if (isValid == false || scriptCard == null)
			yield break;
		DialogDisable();
		yield return StartCoroutine(scriptCard.CardSetting(cardid, 1));
		dataStory = Dorvaria.Japan.CT_CardStoryIdInfos.I[cardid];
		if (dataStory != null)
		{
			Dorvaria.Japan.CT_CardInfos.Row cardR = null;

			Evolution[0].gameObject.SetActive(false);
			if (dataStory.EvolutionStep01 != 0)
			{
				cardR = Dorvaria.Japan.CT_CardInfos.I[dataStory.EvolutionStep01];
				if (cardR != null)
				{
					Evolution[0].gameObject.SetActive(true);
					yield return StartCoroutine(Evolution[0].CardSetting(cardR, cardid == dataStory.EvolutionStep01));
				}
			}

			Evolution[1].gameObject.SetActive(false);
			if (dataStory.EvolutionStep02 != 0)
			{
				cardR = Dorvaria.Japan.CT_CardInfos.I[dataStory.EvolutionStep02];
				if (cardR != null)
				{
					Evolution[1].gameObject.SetActive(true);
					yield return StartCoroutine(Evolution[1].CardSetting(cardR, cardid == dataStory.EvolutionStep02));
				}
			}

			Evolution[2].gameObject.SetActive(false);
			if (dataStory.EvolutionStep03 != 0)
			{
				cardR = Dorvaria.Japan.CT_CardInfos.I[dataStory.EvolutionStep03];
				if (cardR != null)
				{
					Evolution[2].gameObject.SetActive(true);
					yield return StartCoroutine(Evolution[2].CardSetting(cardR, cardid == dataStory.EvolutionStep03));
				}
			}

			Evolution[3].gameObject.SetActive(false);
			if (dataStory.EvolutionStep04 != 0)
			{
				cardR = Dorvaria.Japan.CT_CardInfos.I[dataStory.EvolutionStep04];
				if (cardR != null)
				{
					Evolution[3].gameObject.SetActive(true);
					yield return StartCoroutine(Evolution[3].CardSetting(cardR, cardid == dataStory.EvolutionStep04));
				}
			}
			lblStory.text = dataStory.Description;
			
		}
		DialogEnable();
		yield return null;
	}	

	public override void Hide()
	{
		base.Hide();
	}	

	/// <summary>
	/// Plays the click sound and redraws the large card at this step. The thumbnails and the story
	/// stay as CardSetting left them.
	/// </summary>
	public void MsgCardChange1()
	{
		if (scriptCard != null && dataStory != null && dataStory.EvolutionStep01 !=0)
		{
			sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(scriptCard.CardSetting((int)dataStory.EvolutionStep01, 1));
		}
	}
	public void MsgCardChange2()
	{
		if (scriptCard != null && dataStory != null && dataStory.EvolutionStep02 !=0)
		{
			sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(scriptCard.CardSetting((int)dataStory.EvolutionStep02, 1));
		}
	}
	public void MsgCardChange3()
	{
		if (scriptCard != null && dataStory != null && dataStory.EvolutionStep03 !=0)
		{
			sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(scriptCard.CardSetting((int)dataStory.EvolutionStep03, 1));
		}
	}
	public void MsgCardChange4()
	{
		if (scriptCard != null && dataStory != null && dataStory.EvolutionStep04 != 0)
		{
			sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(scriptCard.CardSetting((int)dataStory.EvolutionStep04, 1));
		}
	}
	/// <summary>
	/// Also bound to the Android back button in Initialize.
	/// </summary>
	public void MsgClose()
	{
		sslProcess.I.Sound.Play_Sound(101);
		Hide();
	}


}
