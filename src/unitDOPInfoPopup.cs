/*
 * An info popup whose Initialize loads the icons atlas from the layer's bundle assets and assigns
 * it to every family icon sprite. It then maps the Android back button to MsgClickClose. Closing
 * plays a sound and hides the popup, and Shutdown removes the back-button action.
 */
using System.Collections;
using Dorvaria.Japan;
using Mosframe;
using UnityEngine;

public class unitDOPInfoPopup : sslDialogUnit
{
    #region Private Fields
    private float curdelay;
    private float delay = 1;
    #endregion

    #region Public Fields
    /// <summary>
    /// Each entry must be assigned before Initialize, because the atlas loop dereferences every
    /// element.
    /// </summary>
    public UISprite[] icon_family = new UISprite[3];
    public UILabel inputChePoint;
    public UILabel inputConPoint;
    public UILabel inputVerPoint;
    public UILabel inputMyRank;
    public UILabel inputMyScore;
    public UILabel inputNotice;
    public UILabel inputOpen;
    public UILabel inputTime;
    public UISprite familyOccupation;
    public UISprite iconOccupation;
    public UILabel lblOccupation;
    public UITexture monsterTex;
    public UILabel inputMonsterDes;
    public UILabel inputMonsterName;
    public UILabel inputMonsterSkillDes;
    #endregion
    
    #region Init
    public unitDOPInfoPopup()	{}

    public override void GotoTop() {
        base.GotoTop();
    }

    public override IEnumerator Initialize() {
        yield return StartCoroutine(base.Initialize());

        UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>
            (SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);

        // If the atlas is not found, the icons keep whatever atlas they already had.
        if (iconAtlas != null)
        {
            for (int i = 0; i < icon_family.Length; i++)
            {
                icon_family[i].atlas = iconAtlas;
            }
        }

        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(delegate { MsgClickClose(); });

        yield return null;
    }

    public override IEnumerator Shutdown() {
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion

    #region MonoBehaviour Events
    void Update()
    {
    }
    #endregion

    #region Dialog Setting
    public void Setting(int monsterCardId)
    {

    }
    #endregion

    #region Events
    /// <summary>
    /// Also runs when the Android back button is pressed, until Shutdown removes that action.
    /// </summary>
    public void MsgClickClose()
    {
        sslProcess.I.Sound.Play_Sound(101);
        Hide();
    }
    #endregion
}
