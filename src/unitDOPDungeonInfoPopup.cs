/*
 * Shows a dungeon info popup. Setting fills the labels from the current dungeon in local data and
 * enables the dialog. Initialize starts a background load of an NPC image and routes the Android
 * back button to the close handler. The OK handler calls back into the GameObject and method name
 * that Setting stored, then disables the dialog, while close only disables it. Shutdown removes
 * the back-button action.
 */
using System.Collections;
using Dorvaria.Japan;
using UnityEngine;

public class unitDOPDungeonInfoPopup : sslDialogUnit
{
    #region Private Fields
    /// <summary>
    /// Caller and method name kept by Setting for OnOKClick. If Setting was never called, OK only
    /// plays its sound and closes.
    /// </summary>
    private GameObject _caller;
    private string _function;

    [SerializeField]
    private UITexture texNPC;
    [SerializeField]
    private UILabel lblTitle;
    [SerializeField]
    private UILabel lblDungeonName;
    [SerializeField]
    private UILabel lblDungeonDescription;
    [SerializeField]
    private UILabel lblDungeonLv;
    [SerializeField]
    private UILabel lblDungeonClearFame;

    /// <summary>
    /// Bundle asset name of the NPC material; leaving it empty skips the image load.
    /// </summary>
    [SerializeField]
    private string NpcName = string.Empty;
    #endregion
    
    #region Init
    public unitDOPDungeonInfoPopup()	{}

    public override void GotoTop() {
        base.GotoTop();
    }

    public override IEnumerator Initialize() {
        yield return StartCoroutine(base.Initialize());

        // Started without a yield, so Initialize finishes before the NPC image arrives.
        StartCoroutine(InitializeAsync());

        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(delegate {
            OnCloseClick();
        });

        yield return null;
    }

    public override IEnumerator Shutdown() {
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion

    #region Initialize Asynchronously
    IEnumerator InitializeAsync()
    {
        // NPC Image
        if (texNPC != null && !string.IsNullOrEmpty(NpcName))
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcName, true));
            Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName, true);
            if (matNpc != null)
            {
                // Adds a new TweenScale that grows the texture from zero to full size in 0.1
                // seconds, but only once the material has been found.
                TweenScale TScale = texNPC.gameObject.AddComponent<TweenScale>();
                TScale.enabled = true;
                TScale.duration = 0.1f;
                TScale.from = Vector3.zero;
                TScale.to = Vector3.one;
                TScale.ResetToBeginning();

                texNPC.material = matNpc;
                texNPC.mainTexture = matNpc.mainTexture;
            }                
        }

        yield return null;
    }
    #endregion

    #region Dialog Setting
    public IEnumerator Setting(GameObject caller, string function, string title)
    {
        _caller = caller;
        _function = function;

        lblTitle.text = title;

        CT_DungeonInfos.Row dungeonInfo = sslProcess.I.dataLocal.current_Dungeon;
        if (dungeonInfo != null)
        {
            lblDungeonName.text = dungeonInfo.Name;
            lblDungeonDescription.text = dungeonInfo.Description;
            // The localized format receives the minimum player level as {0} and the maximum as
            // {1}.
            lblDungeonLv.text = string.Format(Localization.Get("unitDOPDungeonInfoPopup1"), dungeonInfo.PlayerMinLevel, dungeonInfo.PlayerMaxLevel);
            lblDungeonClearFame.text = Localization.Get("unitDOPDungeonInfoPopup2");
        }
        else
        {
            lblDungeonName.text = string.Empty;
            lblDungeonDescription.text = string.Empty;
            lblDungeonLv.text = string.Empty;
            // The clear-fame label gets the same localized text whether or not a dungeon is set.
            lblDungeonClearFame.text = Localization.Get("unitDOPDungeonInfoPopup2");
        }


        DialogEnable();

        yield return null;
    }
    #endregion

    #region Events
    public void OnOKClick()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // SendMessage calls the method named by _function on the components of the caller object.
        if (_caller != null)
            _caller.SendMessage(_function);

        DialogDisable();
    }

    public void OnCloseClick()
    {
        sslProcess.I.Sound.Play_Sound(101);

        DialogDisable();
    }
    #endregion
}
