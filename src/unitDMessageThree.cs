/*
 * Three-button NPC message dialog that reports the choice back by name. Setting renames each
 * codeButtonN button to its matching text and stores a caller object, a target and one method name
 * per button. MessageProcess finds the pressed button by name; for a non-empty method name it
 * hides the dialog and sends that message to the caller, passing the target. The Android back key
 * presses the third button, and Hide is overridden to re-enable all input.
 */
using UnityEngine;
using System.Collections;


public class unitDMessageThree : sslDialogUnit {

    GameObject  _caller;
    GameObject  _executant;

    public GameObject   Description;
    public UITexture    TexNpc;
    public UILabel      TitleText;
    public UIButtonManaged[] btnSet;

    /// <summary>
    /// Parallel arrays indexed in button order: the button text and the method name to send. An
    /// empty name only closes the dialog.
    /// </summary>
    string[]   _functiontext;
    string[]   _function;


    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Android 백키 이벤트 추가
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction( BackButtonClick );
        
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        TexNpc.material = null;
        TexNpc.mainTexture = null;

        // Android 백키 이벤트 삭제
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        
        yield return StartCoroutine(base.Shutdown());
    }

    public IEnumerator Setting(GameObject caller, GameObject target, string description, string[] functext, string[] func, string titleText, SSL.eNpcPopupT NpcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
        gameObject.SetActive(true);

        _caller = caller;
        _executant = target;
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

        // Buttons are only relabelled when all three arrays have the same length.
        if (btnSet.Length != _functiontext.Length 
            || btnSet.Length != _function.Length)
        {
            yield break;
        }

        for (int i = 0; i < btnSet.Length; i++)
        {
            // Each button is matched by its current name, so a button named codeButton2 gets
            // _functiontext[2] whatever its slot in btnSet. Because the name is replaced, a later
            // Setting call finds no codeButtonN name on it and leaves it as it is.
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
    }

    public void MessageProcess(GameObject input)
    {
       GameObject caller_ = input.gameObject;

       for (int i = 0; i < _function.Length; i++)
       {
           // With no caller set, no button matches and the dialog just hides below.
           if (caller_.name == _functiontext[i] && _caller != null)
           {
               if (_function[i] != string.Empty)
               {
                   if (sslProcess.I.isDataReadyEnable)
                   {
                       sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_OK, null, null);
                   }

                   // The dialog hides before the message is sent to the caller.
                   Hide();
                   _caller.SendMessage(_function[i], _executant);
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

       // A press that matches no button hides the dialog without a sound.
       Hide();
    }

    void BackButtonClick()
    {
        // Needs at least three buttons; the back key acts like the third one.
        MessageProcess( btnSet[2].gameObject );    
    }

    #region Close

    public void Close()
    {
        if (sslProcess.I.isDataReadyEnable)
        {
            sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_CLOSE, null, null);
        }

        // Calls base.Hide directly, so unlike the override below it does not re-enable input.
        base.Hide();
    }

    public override void Hide()
    {
        sslProcess.I.GetInput.SetClickAllowAll();
        base.Hide();
    }

    #endregion
}
