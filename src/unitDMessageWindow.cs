/*
 * Pops up a two-field input window for a message and hands the result back to whoever opened it.
 * Setting activates the window and records a caller object plus a method name. MsgSend later
 * invokes that method on the caller through Unity's SendMessage, passing this window so the
 * receiver can read both inputs. Cancelling, by the cancel handler or by the Android back key
 * registered in Initialize, plays a sound, re-allows key-event clicks and hides the window;
 * Shutdown removes that back-key binding again.
 */
using UnityEngine;

public class unitDMessageWindow : sslDialogUnit
{
    //--------------------------------------------------------------------------
    private GameObject _caller;
    private string _function;
    //--------------------------------------------------------------------------
    public UIInput inputName;			// 우편물 받는 사람
    public UIInput inputDesc;			// 우편물 내용
    //--------------------------------------------------------------------------
    public override void GotoTop()
    {
        base.GotoTop();
    }

    //--------------------------------------------------------------------------
    public override System.Collections.IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(MsgCancel);

        yield return null;
    }

    //--------------------------------------------------------------------------
    public override System.Collections.IEnumerator Shutdown()
    {
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }

    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // Only checks that both inputs were assigned; a missing one logs an error, but the window
        // is still usable and later calls may then fail on the missing field.
        if (inputName != null && inputDesc != null)
        //----------------------------------------------------------------------
        {

        }
        else
        //----------------------------------------------------------------------
        {
            Debug.LogError("unitDMessageWindow in not Valid");
        }
    }

    //--------------------------------------------------------------------------
    public void Setting(GameObject caller, string function, string targetname="")
    {
        gameObject.SetActive(true);

        _caller = caller;
        _function = function;

        // An empty or omitted targetname leaves whatever the name field already holds.
        if (!string.IsNullOrEmpty(targetname))
        {
            inputName.value = targetname;
        }
    }

    //--------------------------------------------------------------------------
    public void windowDestroy()
    {
        // Key-event clicks are allowed again through the input manager before the window hides.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
        Hide();
    }

    //--------------------------------------------------------------------------
    public void MsgCancel()
    {
        sslProcess.I.Sound.Play_Sound(101, null, null);
        windowDestroy();
    }

    //---------------------------------------------------------
    public void MsgSend()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

        // Nothing is sent unless Setting supplied both a caller and a non-empty method name. The
        // window stays open either way, so closing it after a send is left to the receiver.
        if (_caller != null && string.IsNullOrEmpty(_function) == false)
        {
            _caller.SendMessage(_function, this);      
        }
    }
}
