/*
 * Shows a single-choice NPC message dialog. Setting fills the NPC portrait, title, description and
 * one button label, then enables the dialog. The button's GameObject is renamed to the function
 * text, and MessageProcess compares the pressed object's name with that text to decide whether to
 * run the stored callback and hide. Initialize binds the Android back key to that same button and
 * Shutdown removes the binding, so the back key and the button take one path.
 */
using UnityEngine;
using System.Collections;
using System;


public class unitDMessageOne : sslDialogUnit
{
    public GameObject   Description;
    public UITexture    TexNpc;
    public UILabel      title;

    /// <summary>
    /// Label shown on the button and also the name given to its GameObject; MessageProcess matches
    /// on it.
    /// </summary>
    string _functiontext;
    Action _function;

    public UIButtonManaged[] btnSet;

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

        yield return StartCoroutine(base.Shutdown());
    }

    public IEnumerator Setting(string description, string functext, Action func, string titleText, SSL.eNpcPopupT NpcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
        gameObject.SetActive(true);

        _function = func;
        _functiontext = functext;

        Material matNpc = null;
        // The NPC portrait is only loaded when the asset bundle manager is ready; otherwise matNpc
        // stays null and the portrait is left unchanged.
        if(Mosframe.AssetBundle.xAssetBundleManager.IsInitialize)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcType.ToString(),true));
            matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcType.ToString(), true);
        }

        if (matNpc != null)
        {
            // Pop-in effect: scales the portrait from zero to full size over 0.1 seconds,
            // restarted from the beginning.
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

        title.text = titleText;

        if (Description != null)
        {
            UILabel desc = Description.GetComponent<UILabel>();
            if (desc != null)
            {
                desc.text = description;
            }
        }

        // Only a one-button layout is labelled; with a null array or any other count the coroutine
        // ends here and DialogEnable is not called.
        if (btnSet == null || ((btnSet.Length != 1)))
        {
            yield break;
        }

        for (int i = 0; i < btnSet.Length; i++)
        {
            string buttonid = string.Format("codeButton{0}", i);
            // A button still named codeButton0 is renamed to functext, which is the name
            // MessageProcess later expects.
            if (btnSet[i].gameObject.name == buttonid)
            {
                btnSet[i].gameObject.name = functext;

                UILabel label = btnSet[i].gameObject.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = _functiontext;
                }
            }
        }

        DialogEnable();
    }

    public void MessageProcess(GameObject input)
    {
        GameObject caller_ = input.gameObject;

        if (sslProcess.I.isDataReadyEnable)
        {
            sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_OK, null, null);
        }

        // A pressed object whose name differs from the function text still plays the OK sound
        // above, but neither runs the callback nor hides the dialog.
        if (caller_.name == _functiontext)
        {
            if (_function != null)
                _function.Invoke();

            Hide();
        }
    }

    public void Close()
    {
        if (sslProcess.I.isDataReadyEnable)
        {
            sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_CLOSE, null, null);
        }

        Hide();
    }

    public void BackButtonClose()
    {
        // The back key acts exactly like pressing the first button, including running the
        // callback.
        MessageProcess(btnSet[0].gameObject);
    }
}
