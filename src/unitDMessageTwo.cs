/*
 * Multi-button NPC message dialog whose buttons run callbacks. Setting stores one label and one
 * Action per button, loads and sizes the NPC portrait, renames each codeButtonN button to its
 * label and enables the dialog. MessageProcess maps a pressed button back to its Action by name.
 * Close and the Android back key both route through the first button, so they behave like pressing
 * it.
 */
using UnityEngine;
using System.Collections;
using System;


public class unitDMessageTwo : sslDialogUnit {

    public GameObject   Description;
    public GameObject   TitleText;
    public UITexture    TexNpc;
    public UIButtonManaged[] btnSet;

    string[]   _functiontext;
    /// <summary>
    /// Indexed alongside _functiontext; a null entry makes that button only close the dialog.
    /// </summary>
    Action[]    _function;


    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        
        // Android 백키 이벤트 추가
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(BackButtonClose);

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Android 백키 이벤트 삭제
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();

        // On shutdown the portrait is hidden and its material and texture are cleared.
        TexNpc.gameObject.SetActive(false);
        TexNpc.material = null;
        TexNpc.mainTexture = null;

        yield return StartCoroutine(base.Shutdown());
    }

    public IEnumerator Setting(string description, string[] functext, Action[] func, string titleText, SSL.eNpcPopupT NpcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
        gameObject.SetActive(true);

        _function = func;
        _functiontext = functext;

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcType.ToString()));
        Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcType.ToString());

        if (matNpc != null)
        {
            var TScale = TexNpc.gameObject.AddComponent<TweenScale>();
            TScale.enabled = true;
            TScale.duration = 0.1f;
            TScale.from = Vector3.zero;
            TScale.to = Vector3.one;
            TScale.ResetToBeginning();

            TexNpc.material = matNpc;
            TexNpc.mainTexture = matNpc.mainTexture;
            SSL.SIZE npcSize = SSL.SSLConvert.NpcPopupSize(NpcType);
            TexNpc.width = (int)npcSize.x;
            TexNpc.height = (int)npcSize.y;
        }

        if (Description != null)
        {
            UILabel desc = Description.GetComponent<UILabel>();
            if (desc != null)
            {
                desc.text = description;
            }
        }

        if (titleText != null)
        {
            UILabel title = TitleText.GetComponent<UILabel>();
            if (title != null)
            {
                title.text = titleText;
            }
        }

        // On a length mismatch the coroutine ends before relabelling and before DialogEnable.
        if (btnSet.Length != _functiontext.Length 
            || btnSet.Length != _function.Length)
        {
            yield break;
        }

        for (int i = 0; i < btnSet.Length; i++)
        {
            // A button named codeButtonJ takes label J, so label order follows the button names
            // rather than the btnSet order. Buttons renamed on an earlier call are skipped.
            for (int j = 0; j < btnSet.Length; j++)
            {
                string buttonid = string.Format("codeButton{0}", j);
                if (btnSet[i].gameObject.name == buttonid)
                {
                    btnSet[i].gameObject.name = _functiontext[j];

                    UILabel label = btnSet[i].gameObject.GetComponentInChildren<UILabel>();
                    if (label != null)
                    {
                        label.text = _functiontext[j];
                    }

                    break;
                }
            }
        }

        DialogEnable();
    }

    public void MessageProcess(GameObject input)
    {
       GameObject caller_ = input.gameObject;

       for (int i = 0; i < _function.Length; i++)
       {
           if (caller_.name == _functiontext[i])
           {
               if (_function[i] != null)
               {
                   if (sslProcess.I.isDataReadyEnable)
                   {
                       sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_OK, null, null);
                   }

                   // Hide runs before the callback is invoked.
                   Hide();
                   _function[i].Invoke();
               }
               else
               {
                   if (sslProcess.I.isDataReadyEnable)
                   {
                       sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_CLOSE, null, null);
                   }

                   Hide();
               }

               return;
           }
       }

       // A press that matches no label hides the dialog without a sound.
       Hide();
    }

    public void Close()
    {
        // With labels set, Close finds the child button named after the first label and presses
        // it, running its callback. With no labels it plays the close sound and hides.
        if (_functiontext != null && _functiontext.Length > 0)
        {
            UIButtonManaged[] buttons = gameObject.GetComponentsInChildren<UIButtonManaged>();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].gameObject.name == _functiontext[0])
                {
                    MessageProcess(buttons[i].gameObject);
                    break;
                }
            }
        }
        else
        {
            if (sslProcess.I.isDataReadyEnable)
            {
                sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_CLOSE, null, null);
            }

            Hide();
        }
    }

    public void BackButtonClose()
    {
        // The back key presses the first button.
        MessageProcess(btnSet[0].gameObject);
    }

}
