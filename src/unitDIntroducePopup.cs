/*
 * Lets the user edit their greeting text in a popup. Initialize loads the NPC image with a
 * scale-in tween, registers cancel as the back-button action and caches the input's label;
 * SetIntroducePopup then fills that label with the stored greeting and records who to notify, so
 * it needs Initialize to have run. On OK the text is checked for length and disallowed words, sent
 * to the server, and on success passed to the caller by SendMessage before the popup hides.
 */
using System.Collections;
using UnityEngine;
using Japan = Dorvaria.Japan;

public class unitDIntroducePopup : sslDialogUnit
{
    [SerializeField]
    UITexture TexNpc;

    [SerializeField]
    string TexNpcName;
    
    [SerializeField]
    UIInput input_Introduce;
	
    UILabel inputLabel;

    /// <summary>
    /// The object and method name that receive the saved greeting; nothing is sent if either is
    /// missing.
    /// </summary>
    GameObject _caller;
    string _func = string.Empty;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, TexNpcName));
        Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, TexNpcName);

        if (matNpc != null)
        {
            // The image grows from zero to full size over 0.1 seconds, and this happens only when
            // the material loaded.
            TweenScale TScale = TexNpc.gameObject.AddComponent<TweenScale>();
            TScale.enabled = true;
            TScale.duration = 0.1f;
            TScale.from = Vector3.zero;
            TScale.to = Vector3.one;
            TScale.ResetToBeginning();

            TexNpc.material = matNpc;
            TexNpc.mainTexture = matNpc.mainTexture;
        }
        Japan.AndroidManager.I.SetBackButtonAction(MsgClickCancel);

		if (input_Introduce != null)
		{			
			inputLabel = input_Introduce.label;
		}

		yield return null;
    }

    public override IEnumerator Shutdown()
    {
        Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    public void SetIntroducePopup(GameObject caller, string func)
    {
        _caller = caller;
        _func = func;

        inputLabel.text = Japan.DB_User.O.Attribute.Greeting;
    }
	
    /// <summary>
    /// Plays the button sound, then runs the same validation and save as MsgClickOK2, which can be
    /// called without a sound.
    /// </summary>
    public void MsgClickOK()
    {
		sslProcess.I.Sound.Play_Sound(SSL.eSystemSound.SSL_SND_BUTTON_001);
        MsgClickOK2();
    }

    public void MsgClickOK2()
    {
        string message = string.Empty;

        // The length check comes first, so a 33-character text gets only the length message even
        // if it also contains a disallowed word.
        if (inputLabel.text.Length > 32)    //인사말 32자 초과됨
        {
            message = Localization.Get("unitDIntroducePopup0");
        }
        else if(NetUtil.IsCheckIntroduce(inputLabel.text))  //부적절한 단어가 포함됨
        {
            message = Localization.Get("PE0921");
        }

        if (!string.IsNullOrEmpty(message))
        {
            // On a validation failure the popup stays open; ClickAllow runs when the notice is
            // dismissed to restore input.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(message, Localization.Get("common0"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
            return;
        }

        // The caller is notified and the popup hidden only in the success callback, so a failed
        // request leaves the popup open.
        Japan.RM.SetUser(inputLabel.text).RequestSuccess((rm) =>
            {
                if (_caller != null && !string.IsNullOrEmpty(_func))
                {
                    _caller.SendMessage(_func, inputLabel.text);
                }
                Hide();
            }, true);
    }
    
    public void MsgClickCancel()
    {
        sslProcess.I.Sound.Play_Sound(SSL.eSystemSound.SSL_SND_BUTTON_003);

        ClickAllow();

        Hide();
    }

    /// <summary>
    /// Re-allows clicks only for the KEY_EVENT input key.
    /// </summary>
    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }
}
