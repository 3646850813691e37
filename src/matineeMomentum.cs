/*
 * Drives the momentum skill-choice overlay in battle: a ready step fills up to three skill icon
 * slots for a user or actor, an intro coroutine animates the overlay in, and a click handler
 * reports which of the three buttons was picked. ReadyMomentum is meant to run first, so the slots
 * and the player or enemy effects match the side that owns the skills. MomentumStart then stores
 * the listener object, its method name and the turn data that MsgMomentumClick uses later.
 * MomentumEnd plays the intro tweens in reverse. Each slot uses the same index in MomentumBtn,
 * MomentumSkill and MomentumIconTPos, and Awake requires each of these arrays to hold exactly
 * three entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Table;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;

public class matineeMomentum : MonoBehaviour
{
    /// <summary>
    /// Particle systems that MomentumStart plays once the text has started sliding in and that
    /// MomentumEnd stops.
    /// </summary>
    public ParticleSystem[] EffectMomentumCenterParticleSys;
    /// <summary>
    /// Backdrop whose TweenScale grows its Y scale from 0 to 2 and back during MomentumStart; Awake
    /// hides it, and MomentumStart hides it again at the end.
    /// </summary>
    public GameObject EffectFlamePost;
    public GameObject EffectThunder;
    /// <summary>
    /// Objects shown when the skills belong to the player side and hidden otherwise; EffectEnemy is
    /// the mirror set.
    /// </summary>
    public GameObject[] EffectPlayer;
    public GameObject[] EffectEnemy;
    /// <summary>
    /// Renderers whose main texture ReadyMomentum(BattleActor) swaps; the default holds three empty
    /// slots, so each one must be assigned in the inspector before the swap runs.
    /// </summary>
    public GameObject[] momentumBtnObj = new GameObject[3];
    public GameObject momentumTextObj;
    public GameObject[] MomentumBtn;
    public ctrlSkillIcon[] MomentumSkill;
    /// <summary>
    /// Index 0 is used for player-side actors and index 1 for every other actor; momentumTextTex
    /// follows the same rule.
    /// </summary>
    public Material[] momentumBtnTex = new Material[2];
    public Material[] momentumTextTex = new Material[2];
    /// <summary>
    /// One tween per slot: MomentumStart moves each icon from its own offscreen offset to the
    /// origin, and MomentumEnd moves it back.
    /// </summary>
    public TweenPosition[] MomentumIconTPos;
    public TweenPosition MomentumTextTPos;

    /// <summary>
    /// Listener and method name set by MomentumStart; MsgMomentumClick calls this method by name
    /// through SendMessage and passes the chosen slot index.
    /// </summary>
    private GameObject target;
    private string targetFunc;
    /// <summary>
    /// Set only by Awake, when all slot arrays have three entries; both ReadyMomentum overloads do
    /// nothing while it is false.
    /// </summary>
    private bool isValid;
    /// <summary>
    /// Turn record whose Momentum_Choose receives the clicked slot index.
    /// </summary>
    private BattleTurnContent turnData;
    /// <summary>
    /// Number of skills the actor gave in the last ReadyMomentum(BattleActor) call.
    /// </summary>
    private int skillCount;

    private void Awake()
    {
        // The ready and tween code index these arrays directly as 0..2, so any other length leaves
        // the component disabled.
        if ((MomentumBtn.Length == 3) &&
            (MomentumSkill.Length == 3) &&
            (MomentumIconTPos.Length == 3) &&
            (MomentumTextTPos != null))
        {
            isValid = true;
            // Hidden until MomentumStart shows it, so the backdrop does not appear before the
            // intro.
            EffectFlamePost.SetActive(false);
        }
        else
        {
            Debug.LogError("matineeMomentum in not Valid");
        }
    }

    public IEnumerator ReadyMomentum(sysBattlePlayer user)
    {
        if (!isValid)
        {
            yield break;
        }
        if (user == null)
        {
            yield break;
        }

        // 전체를 비활성화.
        for (int i = 0; i < 3; ++i)
        {
            // Every slot and its icon are reset first, so slots left over from an earlier ready
            // call are not shown.
            MomentumBtn[i].gameObject.SetActive(false);
            ctrlSkillIcon ctrlSkill = MomentumSkill[i];
            if (ctrlSkill != null)
            {
                ctrlSkill.SkillIconType = null;
                ctrlSkill.gameObject.SetActive(false);
            }
        }

        // Player slots take their icon from the skill table: the skill ID gives a skill row, and
        // that row's SkillEffectID gives the effect row that holds the icon.
        if (user.formationT == eBattleFormationT.Player)
        {
            for (int i = 0; i < user.collectSkillMomentum.Count; ++i)
            {
                // A zero ID marks an empty entry, and its slot stays hidden while later entries
                // keep their own index; IDs of 5, 0, 7 show slots 0 and 2 only.
                if (user.collectSkillMomentum[i].skillID != 0)
                {
                    MomentumBtn[i].gameObject.SetActive(true);
                    MomentumSkill[i].gameObject.SetActive(true);

                    CT_SkillInfos.Row skillR = CT_SkillInfos.I[(long)user.collectSkillMomentum[i].skillID];
                    CT_SkillEffectInfos.Row skillER = CT_SkillEffectInfos.I[(long)skillR.SkillEffectID];
                    ctrlSkillIcon ctrlSkill = MomentumSkill[i];
                    if (ctrlSkill != null)
                    {
                        ctrlSkill.gameObject.SetActive(true);
                        // Waits for the icon to load the atlas before assigning the icon name, so
                        // the name is applied to an icon that is ready.
                        yield return StartCoroutine(ctrlSkill.ReadyIcon(sslResourceManager.ATLAS_ICONS));
                        ctrlSkill.SkillIconType = skillER.SkillIcon;
                    }
                }
            }

            foreach (GameObject obj in EffectPlayer)
            {
                obj.gameObject.SetActive(true);
            }
            foreach (GameObject obj in EffectEnemy)
            {
                obj.gameObject.SetActive(false);
            }
        }
        else if (user.formationT == eBattleFormationT.Enemy)
        {
            // Enemy slots read the icon straight from collectSkillERaidBoss at the same index as
            // the skill in collectSkillRaidBoss, so both lists must line up.
            for (int i = 0; i < user.collectSkillRaidBoss.Count; ++i)
            {
                if (user.collectSkillRaidBoss[i].SkillID != 0)
                {
                    MomentumBtn[i].gameObject.SetActive(true);
                    MomentumSkill[i].gameObject.SetActive(true);

                    ctrlSkillIcon ctrlSkill = MomentumSkill[i];
                    if (ctrlSkill != null)
                    {
                        ctrlSkill.gameObject.SetActive(true);
                        yield return StartCoroutine(ctrlSkill.ReadyIcon(sslResourceManager.ATLAS_ICONS));
                        ctrlSkill.SkillIconType = user.collectSkillERaidBoss[i].SkillIcon;
                    }
                }
            }

            foreach (GameObject obj in EffectPlayer)
            {
                obj.gameObject.SetActive(false);
            }
            foreach (GameObject obj in EffectEnemy)
            {
                obj.gameObject.SetActive(true);
            }
        }
    }

    public IEnumerator ReadyMomentum(BattleActor actor)
    {
        if (!isValid)
        {
            yield break;
        }
        if (actor == null)
        {
            yield break;
        }

        // 전체를 비활성화.
        for (int i = 0; i < 3; ++i)
        {
            MomentumBtn[i].gameObject.SetActive(false);
            ctrlSkillIcon ctrlSkill = MomentumSkill[i];
            if (ctrlSkill != null)
            {
                ctrlSkill.SkillIconType = null;
                ctrlSkill.gameObject.SetActive(false);
            }
        }

        // Unlike the sysBattlePlayer overload, no entry is skipped: skill n always fills slot n,
        // starting at 0.
        var skillInfos = actor.GetMmtSkillInfos();
        skillCount = skillInfos.Count;
        for (int i = 0; i < skillInfos.Count; ++i)
        {
            MomentumBtn[i].gameObject.SetActive(true);
            MomentumSkill[i].gameObject.SetActive(true);

            CT_SkillInfos.Row skillR = skillInfos[i];
            CT_SkillEffectInfos.Row effectR = CT_SkillEffectInfos.I[(long)skillR.SkillEffectID];
            ctrlSkillIcon ctrlSkill = MomentumSkill[i];
            if (ctrlSkill != null)
            {
                ctrlSkill.gameObject.SetActive(true);
                yield return StartCoroutine(ctrlSkill.ReadyIcon(sslResourceManager.ATLAS_ICONS));
                // A missing effect row leaves the icon name null, as set by the reset above, and
                // only logs a warning.
                if (effectR != null)
                {
                    ctrlSkill.SkillIconType = effectR.SkillIcon;
                }
                else
                {
                    Debug.LogWarning("SkillEffectInfos가 없습니다. SkillID:" + skillR.SkillEffectID);
                }
            }
        }

        // Only BattleActor_Player counts as the player side; any other actor type gets the enemy
        // effects and the second texture set.
        if (actor is BattleActor_Player)
        {
            foreach (GameObject obj in EffectPlayer)
            {
                obj.gameObject.SetActive(true);
            }
            foreach (GameObject obj in EffectEnemy)
            {
                obj.gameObject.SetActive(false);
            }

            // Textures are swapped only when the text object is set; momentumBtnObj is not checked
            // on its own.
            if (momentumTextObj != null)
            {
                foreach (GameObject obj in momentumBtnObj)
                {
                    // Reading Renderer.material gives this renderer its own material instance, so
                    // the texture change does not touch other objects that share the asset.
                    obj.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", momentumBtnTex[0].mainTexture);
                }
                momentumTextObj.GetComponent<Renderer>().material.SetTexture("_MainTex", momentumTextTex[0].mainTexture);
            }
        }
        else
        {
            foreach (GameObject obj in EffectPlayer)
            {
                obj.gameObject.SetActive(false);
            }
            foreach (GameObject obj in EffectEnemy)
            {
                obj.gameObject.SetActive(true);
            }

            if (momentumTextObj != null)
            {
                foreach (GameObject obj in momentumBtnObj)
                {
                    obj.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", momentumBtnTex[1].mainTexture);
                }
                momentumTextObj.GetComponent<Renderer>().material.SetTexture("_MainTex", momentumTextTex[1].mainTexture);
            }
        }
    }


    public IEnumerator MomentumStart(GameObject sender, string function, BattleTurnContent _turnData)
    {
        // Kept for MsgMomentumClick, which can only report a choice after this runs.
        target = sender;
        targetFunc = function;
        turnData = _turnData;

        // The intro waits add up to 1.0 s (0.05 + 0.1 + 0.05 + 0.05 + 0.05 + 0.5 + 0.2) before the
        // backdrop is hidden again.
        EffectFlamePost.SetActive(true);

        yield return new WaitForSeconds( 0.05f );

        TweenScale twEffectFlamePost = EffectFlamePost.GetComponent<TweenScale>();
        if (null != twEffectFlamePost)
        {
            // Scaling Y from 0 to 2 opens the backdrop vertically; ResetToBeginning restarts the
            // tween from its new from value.
            twEffectFlamePost.from = new Vector3(1.0f, 0.0f, 1.0f);
            twEffectFlamePost.to = new Vector3(1.0f, 2.0f, 1.0f);
            twEffectFlamePost.enabled= true;
            twEffectFlamePost.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);

        if (null != MomentumTextTPos)
        {
            // Slides the text horizontally from x -970 to -64, at a fixed y of 22.
            MomentumTextTPos.from = new Vector3(-970, 22, 0);
            MomentumTextTPos.to = new Vector3(-64, 22, 0);
            MomentumTextTPos.enabled = true;
            MomentumTextTPos.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        foreach(ParticleSystem parsys in EffectMomentumCenterParticleSys)
        {
            parsys.Play();
        }

        // The icons start from different offsets and meet at the origin, each one starting 0.05 s
        // after the previous one.
        if (null != MomentumIconTPos[0])
        {
            MomentumIconTPos[0].from = new Vector3(453, 255, 0);
            MomentumIconTPos[0].to = new Vector3(0, 0, 0);
            MomentumIconTPos[0].enabled = true;
            MomentumIconTPos[0].ResetToBeginning();
        }

        yield return new WaitForSeconds(0.05f);

        if (null != MomentumIconTPos[1])
        {
            MomentumIconTPos[1].from = new Vector3(406, -198, 0);
            MomentumIconTPos[1].to = new Vector3(0, 0, 0);
            MomentumIconTPos[1].enabled = true;
            MomentumIconTPos[1].ResetToBeginning();            
        }

        yield return new WaitForSeconds(0.05f);

        if (null != MomentumIconTPos[2])
        {
            MomentumIconTPos[2].from = new Vector3(193, -343, 0);
            MomentumIconTPos[2].to = new Vector3(0, 0, 0);
            MomentumIconTPos[2].enabled = true;
            MomentumIconTPos[2].ResetToBeginning();
        }

        yield return new WaitForSeconds(0.5f);

        // The same tween is reused with from and to swapped to close the backdrop, and the 0.2 s
        // wait lets it finish before the backdrop is deactivated.
        if (null != twEffectFlamePost)
        {
            twEffectFlamePost.from = new Vector3(1.0f, 2.0f, 1.0f);
            twEffectFlamePost.to = new Vector3(1.0f, 0.0f, 1.0f);
            twEffectFlamePost.enabled = true;
            twEffectFlamePost.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.2f);
        EffectFlamePost.SetActive(false);
    }
    
    public IEnumerator MomentumEnd()
    {
        // Starts every reverse tween at once instead of staggering them, then waits 0.1 s; it
        // leaves the backdrop, slot visibility and stored listener unchanged.
        foreach (ParticleSystem parsys in EffectMomentumCenterParticleSys)
        {
            parsys.Stop();
        }

        if (MomentumTextTPos != null)
        {
            // The text goes back from -64 to its offscreen x of -970, the exact reverse of
            // MomentumStart.
            MomentumTextTPos.from = new Vector3(-64, 22, 0);
            MomentumTextTPos.to = new Vector3(-970, 22, 0);
            MomentumTextTPos.enabled = true;
            MomentumTextTPos.ResetToBeginning();
        }

        if (MomentumIconTPos[0] != null)
        {
            MomentumIconTPos[0].from = new Vector3(0, 0, 0);
            MomentumIconTPos[0].to = new Vector3(453, 255, 0);
            MomentumIconTPos[0].enabled = true;
            MomentumIconTPos[0].ResetToBeginning();
        }

        if (MomentumIconTPos[1] != null)
        {
            MomentumIconTPos[1].from = new Vector3(0, 0, 0);
            MomentumIconTPos[1].to = new Vector3(406, -198, 0);
            MomentumIconTPos[1].enabled = true;
            MomentumIconTPos[1].ResetToBeginning();            
        }

        if (MomentumIconTPos[2] != null)
        {
            MomentumIconTPos[2].from = new Vector3(0, 0, 0);
            MomentumIconTPos[2].to = new Vector3(193, -343, 0);
            MomentumIconTPos[2].enabled = true;
            MomentumIconTPos[2].ResetToBeginning();
        }

        yield return new WaitForSeconds( 0.1f );
    }

    // momentumClick
    public void MsgMomentumClick(GameObject sender)
    {
        // The sound plays for any sender, even one that is not a momentum button.
        sslProcess.I.Sound.Play_Sound(5006, null, null);

        if (sender != null)
        {
            for (int a = 0; a < MomentumBtn.Length; a++)
            {
                // The slot index is found by matching the sender against MomentumBtn; a sender
                // that is not in the array changes nothing else.
                if (MomentumBtn[a].gameObject == sender)
                {
                    if (turnData != null)
                    {
                        // Written before the listener is notified, so the listener can read the
                        // choice from the turn data.
                        turnData.Momentum_Choose = a;
                    }
                    if (target != null && !string.IsNullOrEmpty(targetFunc))
                    {
                        // SendMessage calls targetFunc on the target's components with the index;
                        // the third button, for example, passes 2.
                        target.SendMessage(targetFunc, a);
                    }
                    if (sslProcess.I.enableTutorial)
                    {
                        // Advances a tutorial step only while a tutorial is playing and currently
                        // waiting.
                        if (sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
                        {
                            StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
                        }
                    }
                    break;
                }
            }
        }
    }
}
