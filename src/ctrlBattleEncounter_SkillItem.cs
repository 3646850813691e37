/*
 * Displays one skill's name and icon in the battle encounter view, with both icon sprites drawing
 * from the shared icons atlas.
 */
using System.Collections;
using UnityEngine;

using Dorvaria;
using Dorvaria.Japan;

using SSL;

public class ctrlBattleEncounter_SkillItem : sslControlUnit
{
    [SerializeField]
    private UILabel input_SkillName;
    [SerializeField]
    private UISprite iconOut_Skill;
    [SerializeField]
    private UISprite iconIn_Skill;

    public ctrlBattleEncounter_SkillItem()
    {
    }

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        // Both sprites take the shared icons atlas before the base restore; if the atlas is not
        // found, they keep whatever atlas they had.
        UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
        if (iconAtlas != null)
        {
            iconOut_Skill.atlas = iconAtlas;
            iconIn_Skill.atlas = iconAtlas;
        }

        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        // Atlas and sprite name are cleared before the references are dropped, so the sprites stop
        // drawing the icon.
        iconOut_Skill.atlas = null;
        iconOut_Skill.spriteName = string.Empty;
        iconIn_Skill.atlas = null;
        iconIn_Skill.spriteName = string.Empty;

        iconOut_Skill = null;
        iconIn_Skill = null;

        yield return StartCoroutine(base.Release());
    }

    public void SetBattleEncounterSkill(int skillID)
    {
        // Zero means no skill and leaves the label and icon unchanged; the icon name comes from
        // the skill's effect row, and only the inner sprite is set.
        if (skillID == 0)
            return;

        CT_SkillInfos.Row skillInfo = CT_SkillInfos.I[skillID];

        if (skillInfo != null)
        {
            CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[skillInfo.SkillEffectID];

            input_SkillName.text = skillInfo.Name;
            iconIn_Skill.spriteName = skillEffectInfo.SkillIcon;
        }
    }
}
