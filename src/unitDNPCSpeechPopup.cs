/*
 * Shows an NPC speech bubble whose text fades in and out with a set of alpha tweens. SetSpeech
 * fills the label from an NPC touch row or a summon voice row and then enables the dialog. It
 * either schedules a fade-out after a delay or fades in and stays. MsgCompleteTweenAlpha clears
 * and disables the bubble only in auto-close mode. tweenClose can also be called directly with
 * forceClose to hide the window when the fade ends.
 */
using UnityEngine;

public class unitDNPCSpeechPopup : sslDialogUnit
{
    //--------------------------------------------------------------------------
    [SerializeField]
    private GameObject  _rootPosition;

    [SerializeField]
    private UILabel     _lblSpeech;
    [SerializeField]
    private TweenAlpha[]     arrayTweenAlpha;
    [SerializeField]
    private float       twDelay=2.5f;
    [SerializeField]
    private float       twDuration=0.5f;
    //--------------------------------------------------------------------------
    private bool        m_AutoClose             = true;
    //--------------------------------------------------------------------------
    public override void GotoTop()
    {
        base.GotoTop();
    }
    //--------------------------------------------------------------------------
    public override System.Collections.IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Each opening starts with the bubble disabled and empty until SetSpeech fills it.
        DialogDisable();
        _lblSpeech.text         = string.Empty;
        yield return null;
    }
    //--------------------------------------------------------------------------
    public override System.Collections.IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }
    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // Logs an error when a reference is missing or no tweens are set, but only leaves Awake;
        // the later methods use these fields unchecked.
        if (null == _rootPosition || null == _lblSpeech || arrayTweenAlpha == null||0>=arrayTweenAlpha.Length)
        {
            Debug.LogError("unitDNPCSpeechPopup is not Valid");
            return;
        }
    }
    //--------------------------------------------------------------------------
    public void SetPosition(Vector2 pos)
    {
        // Offsets the current position, adding pos.x but subtracting pos.y, so repeated calls
        // accumulate. Example: local (10, 20) moved by (5, 8) becomes (15, 12).
        if (null != _rootPosition)
        {
            Vector3 lp  = _rootPosition.transform.localPosition;
                    lp.x = lp.x + pos.x;
                    lp.y = lp.y - pos.y;
                _rootPosition.transform.localPosition = lp;
        }
    }
    //--------------------------------------------------------------------------
    public System.Collections.IEnumerator SetSpeech(Dorvaria.Japan.CT_NpcTouchInfos.Row npcTouchInfoR, bool autoClose=true)
    {
        // A null row ends the coroutine without changing the text or the bubble's visibility.
        if (null == npcTouchInfoR)
        {
            yield break;
        }
        _lblSpeech.text     = npcTouchInfoR.Description;
        m_AutoClose         = autoClose;

        // Auto-close fades from fully visible to transparent after twDelay; otherwise each tween
        // fades in from 0 to 1 over half a second and the bubble stays up.
        if(autoClose)
        {
            tweenClose(twDelay, twDuration);
        }
        else
        {
            foreach(var twAlpha in arrayTweenAlpha)
            {
                twAlpha.enabled      = true;
                twAlpha.from         =   0.0f;
                twAlpha.to           =   1.0f;
                twAlpha.duration     =   0.50f;
                twAlpha.ResetToBeginning();
            }
        }
        DialogEnable();
    }
    //--------------------------------------------------------------------------
    public System.Collections.IEnumerator SetSpeech(Dorvaria.Japan.CT_SummonVoiceInfos.Row summonVoiceInfoR, bool autoClose = true)
    {
        // A null row ends the coroutine without changing the text or the bubble's visibility.
        if (null == summonVoiceInfoR)
        {
            yield break;
        }
        _lblSpeech.text     = summonVoiceInfoR.Description;
        m_AutoClose         = autoClose;

        if (autoClose)
        {
            tweenClose(1.2f, 0.5f);
        }
        else
        {
            foreach(TweenAlpha twAlpha in arrayTweenAlpha)
            {
                twAlpha.enabled      = true;
                twAlpha.from         =   0.0f;
                twAlpha.to           =   1.0f;
                twAlpha.duration     =   0.50f;
                twAlpha.ResetToBeginning();
            }
        }
        DialogEnable();
    }
    //--------------------------------------------------------------------------

    public void tweenClose(float delaytime, float duration, bool forceClose = false)
    {
        // Every tween in the array is restarted, so all parts of the bubble fade together after
        // the same delay.
        foreach (TweenAlpha twAlpha in arrayTweenAlpha)
        {
            twAlpha.enabled      = true;
            twAlpha.from         =   1.0f;
            twAlpha.to           =   0.0f;
            twAlpha.delay        =   delaytime;
            twAlpha.duration     =   0.5f;
            // With forceClose, a finish handler disables the dialog and hides the window whatever
            // m_AutoClose says.
            if (forceClose) {
                twAlpha.AddOnFinished(() => {
                    DialogDisable();
                    Hide();
                });
            }
            // Restarts each tween from its from value, so a fade already running is replaced
            // rather than continued.
            twAlpha.ResetToBeginning();
        }
    }
    //--------------------------------------------------------------------------
    public void MsgCompleteTweenAlpha()
    {
        // Only auto-close mode clears the label and disables the dialog here; a bubble shown with
        // the fade-in mode stays until closed another way.
        if (m_AutoClose)
        {
            _lblSpeech.text     = string.Empty;
            DialogDisable();
        }
    }
}
