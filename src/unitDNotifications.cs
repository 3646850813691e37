/*
 * A confirm-or-cancel dialog: SetDialog stores two optional callbacks, and OnConfirm or OnCancel
 * runs the matching one and then hides the dialog.
 */
using System;
using System.Collections;

public class unitDNotifications : sslDialogUnit
{
    private Action AcceptCallback = null;
    private Action CancelCallback = null;

    #region Init
    public unitDNotifications()	{}

    public override void GotoTop() {
        base.GotoTop();
    }

    public override IEnumerator Initialize() {
        yield return StartCoroutine(base.Initialize());
        yield return null;
    }

    public override IEnumerator Shutdown() {
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion

    #region Dialog Callback
    /// <summary>
    /// Both callbacks are replaced on each call, so leaving one out clears the earlier one, and
    /// that button then only hides the dialog.
    /// </summary>
    public void SetDialog(Action accept = null, Action cancel = null) {
        AcceptCallback = accept;
        CancelCallback = cancel;
    }

    public void OnConfirm() {
        if (AcceptCallback != null)
            AcceptCallback();

        Hide();
    }

    public void OnCancel() {
        if (CancelCallback != null)
            CancelCallback();

        Hide();
    }
    #endregion


}
