/*
 * Hosts an NPC character on a layer. Start loads the NPC prefab from an asset bundle under npcRoot
 * and adds a speech-bubble prefab. It then registers this control as
 * sslProcess.I.dataLocal.ctrlNpc, builds the touch zones and runs an endless idle-talk loop.
 * AddExpandedAbility sorts the NPC's touch-table rows into head, chest, body and leg lists, and
 * gives each layer a child with a BoxCollider and a button bound by name to MsgClickHead,
 * MsgClickChest, MsgClickBody or MsgClickLeg. A tap draws an unused row at random, plays its voice
 * clip and shows its text. The canBeNextVoice flag blocks further taps until MsgCompleteVoiceClip
 * or ForceCloseVoice runs. Release unregisters the control, destroys the instantiated objects and
 * drops the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using UnityEngine;

using Dorvaria.Japan;

    /// <summary>
    /// Class ctrlLayerNpc.
    /// </summary>
    public class ctrlLayerNpc : sslControlUnit
    {
        //--Name
        /// <summary>
        /// The npc name
        /// </summary>
        public string npcName;
        //--Parent of New Npc Prefab
        /// <summary>
        /// The npc root
        /// </summary>
        public GameObject npcRoot;
        //--UITexture of DefaultBG for Size and Depth Checking
        /// <summary>
        /// The background
        /// </summary>
        public UITexture background;
        /// <summary>
        /// The npc type
        /// </summary>
        public Table.Enumerations.Npc npcType;

        /// <summary>
        /// The speech popup2
        /// </summary>
        GameObject speechPopup2;
        /// <summary>
        /// The char sound
        /// </summary>
        SOUNDDATA charSound;
        /// <summary>
        /// The inst objs
        /// </summary>
        List<GameObject> InstObjs = new List<GameObject>();

        /// <summary>
        /// The head touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> headTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The chest touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> chestTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The body touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> bodyTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The leg touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> legTouchInfoList = new List<CT_NpcTouchInfos.Row>();

        /// <summary>
        /// The used head touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> usedHeadTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The used chest touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> usedChestTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The used body touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> usedBodyTouchInfoList = new List<CT_NpcTouchInfos.Row>();
        /// <summary>
        /// The used leg touch information list
        /// </summary>
        List<CT_NpcTouchInfos.Row> usedLegTouchInfoList = new List<CT_NpcTouchInfos.Row>();

        /// <summary>
        /// False while a voice or speech is active, and click handlers then refuse new taps. Only
        /// MsgCompleteVoiceClip and ForceCloseVoice set it back to true, and the summon-voice
        /// overload of PlayVoiceClip clears it without starting any sound.
        /// </summary>
        bool canBeNextVoice = true;

        /// <summary>
        /// Restores the specified set function.
        /// </summary>
        /// <param name="SetFunction">The set function.</param>
        /// <returns>IEnumerator.</returns>
        public override IEnumerator Restore(Action SetFunction = null)
        {
            yield return StartCoroutine(base.Restore(SetFunction));
        }
        /// <summary>
        /// Releases this instance.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        public override IEnumerator Release()
        {
            // Unregisters only if this control is still the registered one, so a newer NPC layer's
            // registration is kept.
            if (sslProcess.I.dataLocal.ctrlNpc == this)
                sslProcess.I.dataLocal.ctrlNpc = null;
            // Passes true for allowDestroyingAssets, so the instantiated NPC and any other tracked
            // objects are destroyed at once rather than at the end of the frame.
            for (int i = 0; i < InstObjs.Count; i++)
                DestroyImmediate(InstObjs[i], true);
            InstObjs.Clear(); InstObjs = null;

            // GetRandomTouchInfo returns null for a null list, so a click handled after this point
            // plays nothing.
            headTouchInfoList.Clear(); headTouchInfoList = null;
            chestTouchInfoList.Clear(); chestTouchInfoList = null;
            bodyTouchInfoList.Clear(); bodyTouchInfoList = null;
            legTouchInfoList.Clear(); legTouchInfoList = null;

            usedHeadTouchInfoList.Clear(); usedHeadTouchInfoList = null;
            usedChestTouchInfoList.Clear(); usedChestTouchInfoList = null;
            usedBodyTouchInfoList.Clear(); usedBodyTouchInfoList = null;
            usedLegTouchInfoList.Clear(); usedLegTouchInfoList = null;

            // The base release runs after this control's own cleanup.
            yield return StartCoroutine(base.Release());
        }
        /// <summary>
        /// Start this instance.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        protected override IEnumerator Start()
        {
            // The base start completes before any bundle is loaded here.
            yield return StartCoroutine(base.Start());

            // The NPC model is loaded only when both a parent and a bundle name are set; without
            // it, AddExpandedAbility later returns without building touch zones.
            if (npcRoot != null && string.IsNullOrEmpty(npcName) == false)
            {
                // 1. Load Npc
                yield return StartCoroutine(LoadBundle(SSL.ePathT.Object, npcName, true));
                GameObject npcData = GetBundleAsset<GameObject>(SSL.ePathT.Object, npcName, true);

                // 2. Add Npc as new child to control
                if (npcData != null)
                {
                    // The NPC instance is added first, so it is InstObjs[0], which
                    // AddExpandedAbility relies on.
                    GameObject InstNpc = NGUITools.AddChild(npcRoot, npcData);
                    if (InstNpc != null)
                    {
                        InstObjs.Add(InstNpc); 

                        // Links the NPC's render-queue pack to the background widget, which the
                        // field comment names as the reference for depth checking.
                        ctrlRenderQueuePack packRQ = InstNpc.GetComponent<ctrlRenderQueuePack>();
                        if (packRQ != null && background != null)
                            packRQ.SetWidget(background);
                    }
                }
            }

            // The speech bubble is created whether or not an NPC model was loaded.
            GameObject ctrl = sslProcess.I.Resources.GetResPrefabControl("prefNpcSpeech");
            if (ctrl != null)
            {
                speechPopup2 = NGUITools.AddChild(npcRoot, ctrl);
                if (null != speechPopup2)
                {
                    ctrlRenderQueuePack rq = speechPopup2.GetComponent<ctrlRenderQueuePack>();
                    if (null != rq)
                    {
                        rq.SetWidget(background);
                    }

                    // Runs only after speechPopup2 is assigned, because SetPosition positions that
                    // object.
                    SetPosition();
                }
            }

            //-- for Npc Animation on behind the BG
            sslProcess.I.dataLocal.ctrlNpc = this;

            // AddExpandedAbility waits until data is ready. SetNpcMessage never ends, so this
            // Start coroutine never completes.
            yield return StartCoroutine(AddExpandedAbility());
            yield return StartCoroutine(SetNpcMessage());
        }

        /// <summary>
        /// Idle-talk loop. Each pass waits 10 s. If a visible web view, a running tutorial, a
        /// visible story popup, a gacha in the NetOk state, a visible loading dialog or a front
        /// dialog other than coin collection, main menu or ticker is present, it waits 20 s more
        /// and starts over. Otherwise it speaks through MsgClickBody, as if the body had been
        /// tapped.
        /// </summary>
        public IEnumerator SetNpcMessage()
        {
            // Example: after a talk the loop waits timeTable[index] and then 10 s, so talks come
            // 30 s, 30 s and 30 s apart, then every 60 s, because index stops at 3. Blocked passes
            // do not advance index.
            float[] timeTable = { 20f, 20f, 20f, 50f };
            int index = 0;
            while(true)
            {
                yield return new WaitForSeconds(10f);
                
                layoutGacha gacha = sslProcess.I.Layer.CurrentLayoutUnit as layoutGacha;
                sslDialogUnit storyPop = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.StoryPopup);
                sslDialogUnit topPop = sslProcess.I.Layer.GetDialogAgent().GetFrontDialog();
                sslDialogUnit loading = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Loading);
                unitDWebView webView = sslProcess.I.Layer.GetDialogAgent().GetWeb();

                if (webView != null && webView.IsVisible) // Web view is on the screen
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }
                else if (sslProcess.I.Tutorial.IsPlaying) // When Tutorial
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }
                else if (storyPop != null && storyPop.IsVisible)
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }
                else if (gacha != null && gacha.currentState == layoutGacha.State.NetOk)
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }
                else if(loading != null && loading.IsVisible)
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }
                else if(topPop != null && topPop.instType != SSL.eDialogInst.CoinCollection 
                    && topPop.instType != SSL.eDialogInst.MainMenu 
                    && topPop.instType != SSL.eDialogInst.TickerMessage)
                {
                    yield return new WaitForSeconds(20f);
                    continue;
                }

                // While a voice is still active, MsgClickBody only calls SetClickAllowAll, yet
                // index still advances.
                MsgClickBody();
                yield return new WaitForSeconds(timeTable[index]);
                index++;
                if (index == timeTable.Length)
                    index--;
            }
        }

        /// <summary>
        /// Adds the expanded ability.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        IEnumerator AddExpandedAbility()
        {
            // Needs the NPC instance added by Start; without it, no touch zones are built.
            if (0 >= InstObjs.Count || null == InstObjs[0])
                yield break;
            GameObject NpcObj = InstObjs[0];
            if (null == NpcObj)
                yield break;

            // Polls every 0.25 s until the process reports that data is ready, and only then
            // queries the touch table.
            while(sslProcess.I.isDataReadyEnable == false)
                yield return new WaitForSeconds(0.25f);

            // This NPC type gets no touch zones and keeps its own collider and button.
            if (Table.Enumerations.Npc.SSL_NPC_NIRD_00 == npcType)
                yield break;

            #region Make BoxCollider Lists
            // Fetches rows whose Npc column equals the enum's integer value; rows with a
            // TouchLayer other than the four listed are dropped by the switch.
            List<CT_NpcTouchInfos.Row> touchInfos = CT_NpcTouchInfos.I.Finds<CT_NpcTouchInfos.Row>("Npc", (int)npcType);
            if (touchInfos != null)
            {
                for (int i = 0; i < touchInfos.Count; i++)
                {
                    switch (touchInfos[i].TouchLayer)
                    {
                        case Table.Enumerations.TouchLayer.Head: headTouchInfoList.Add(touchInfos[i]); break; 
                        case Table.Enumerations.TouchLayer.Chest: chestTouchInfoList.Add(touchInfos[i]); break;
                        case Table.Enumerations.TouchLayer.Body: bodyTouchInfoList.Add(touchInfos[i]); break;
                        case Table.Enumerations.TouchLayer.Leg: legTouchInfoList.Add(touchInfos[i]); break;
                    }
                }
            }
            #endregion

            //-- Add Each Parent Object of Touch Layer
            for (Table.Enumerations.TouchLayer layer = Table.Enumerations.TouchLayer.Head; layer <= Table.Enumerations.TouchLayer.Leg; layer++)
            {
            	// Every enum value from Head through Leg gets a child object; a layer without rows
            	// keeps an empty child with no collider or button.
            	GameObject childObj = NGUITools.AddChild(gameObject);
            	if (null == childObj)
            		continue;

                childObj.name = layer.ToString() + " Touch Layer";

                List<CT_NpcTouchInfos.Row> curList = null;
                switch (layer)
                {
                    case Table.Enumerations.TouchLayer.Head: curList = headTouchInfoList; break; 
                    case Table.Enumerations.TouchLayer.Chest: curList = chestTouchInfoList; break;
                    case Table.Enumerations.TouchLayer.Body: curList = bodyTouchInfoList; break;
                    case Table.Enumerations.TouchLayer.Leg: curList = legTouchInfoList; break;
                }
                // Only the first row of a layer defines its hit area; the other rows of that layer
                // only supply voices and texts.
                if (null == curList || 0 >= curList.Count || null == curList[0])
                    continue;
                CT_NpcTouchInfos.Row npcTouchInfosR = curList[0]; 

                BoxCollider collider = childObj.AddComponent<BoxCollider>();
                if (null != collider)
                {
                    // Touch_y is negated. The box is centred at z = -15 with depth 30, so it spans
                    // z from -30 to 0.
                    collider.center = new Vector3(npcTouchInfosR.Touch_x, -npcTouchInfosR.Touch_y, -15f);
                    collider.size = new Vector3(npcTouchInfosR.width, npcTouchInfosR.height, 30f);
                }

                UIButtonManaged button = childObj.AddComponent<UIButtonManaged>();
                if (null != button)
                {
                    // Bound by method name, so "MsgClick" + "Head" calls MsgClickHead; renaming an
                    // enum value or one of those methods breaks the binding.
                    button.onClick.Add(new EventDelegate(this, "MsgClick" + layer.ToString()));
                    button.m_LockSupport = SSL.eInputLock.None;

                    // The chest zone also forwards the tap to the NPC's animation component.
                    if (Table.Enumerations.TouchLayer.Chest == layer)
                    {
                        ctrlNpcAnimation npcAnimComp = NpcObj.GetComponentInChildren<ctrlNpcAnimation>();
                        if (null != npcAnimComp)
                            button.onClick.Add(new EventDelegate(npcAnimComp, "MsgClick"));
                    }
                }

            } // for each touch layer

            // Removes the NPC prefab's own collider and button so that taps reach only the new
            // layer zones.
            if (null != NpcObj.GetComponent<BoxCollider>())
                Destroy(NpcObj.GetComponent<BoxCollider>());
            if (null != NpcObj.GetComponent<UIButton>())
                Destroy(NpcObj.GetComponent<UIButton>());

        } // IEnumerator AddExpandedAbility()
        /// <summary>
        /// Sets the position.
        /// </summary>
        void SetPosition()
        {
            // Positions the bubble from the grid values of this NPC's CT_NpcInfos row; if no row
            // is found, nothing moves.
            CT_NpcInfos.Row record = CT_NpcInfos.I.Find<CT_NpcInfos.Row>("Npc", (int)npcType);
            if (record != null)
            {
                Vector2 v = new Vector2((float)record.XGrid, (float)record.YGrid);

                if (null != speechPopup2)
                {
                    ctrlNpcSpeech comp = speechPopup2.GetComponent<ctrlNpcSpeech>();
                    if (comp != null)
                    {
                        comp.SetPosition(v);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the npc speech.
        /// </summary>
        /// <param name="npcTouchInfosR">The npc touch information r.</param>
        /// <param name="autoClose">if set to <c>true</c> [automatic close].</param>
        /// <returns>IEnumerator.</returns>
        IEnumerator SetNpcSpeech(CT_NpcTouchInfos.Row npcTouchInfosR, bool autoClose)
        {
            // Starts the popup's coroutine without waiting for it; the overload below does the
            // same for summon-voice rows.
            if( npcTouchInfosR == null ) yield break;

            if (null != speechPopup2)
            {
                ctrlNpcSpeech popup = speechPopup2.GetComponent<ctrlNpcSpeech>();
                if (popup != null)
                    StartCoroutine(popup.SetSpeech(npcTouchInfosR, autoClose));
            }
        }
        /// <summary>
        /// Sets the npc speech.
        /// </summary>
        /// <param name="npcTouchInfosR">The npc touch information r.</param>
        /// <param name="autoClose">if set to <c>true</c> [automatic close].</param>
        /// <returns>IEnumerator.</returns>
        IEnumerator SetNpcSpeech(CT_SummonVoiceInfos.Row npcTouchInfosR, bool autoClose)
        {
            if (npcTouchInfosR == null) yield break;

            if (null != speechPopup2)
            {
                ctrlNpcSpeech popup = speechPopup2.GetComponent<ctrlNpcSpeech>();
                if (popup != null)
                    StartCoroutine(popup.SetSpeech(npcTouchInfosR, autoClose));
            }
        }

        /// <summary>
        /// Draws without replacement: the picked row moves from the available list to the used
        /// list, and when the available list is empty all used rows are moved back. Example: with 3
        /// rows, the first 3 draws empty the list and the 4th draw refills it before picking.
        /// </summary>
        CT_NpcTouchInfos.Row GetRandomTouchInfo(List<CT_NpcTouchInfos.Row> curInfoList, List<CT_NpcTouchInfos.Row> curUsedInfoList)
        {
            if( curInfoList == null || curUsedInfoList == null ) return null;

            if( 0 >= curInfoList.Count )
            {
                curInfoList.AddRange( curUsedInfoList );
                curUsedInfoList.Clear();
            }
            if( 0 >= curInfoList.Count ) return null;

            int index = UnityEngine.Random.Range( 0, curInfoList.Count-1 );
            curUsedInfoList.Add( curInfoList[index] );
            curInfoList.RemoveAt( index );

            // Returns the row just moved into the used list.
            return curUsedInfoList[curUsedInfoList.Count-1];
        }

        /// <summary>
        /// Plays the voice clip.
        /// </summary>
        /// <param name="touchInfosR">The touch information r.</param>
        public void PlayVoiceClip(CT_NpcTouchInfos.Row touchInfosR)
        {
            if (null == touchInfosR)
                return;
            // Callers that skip the click handlers' guard cut off the current voice and speech
            // first.
            if (false == canBeNextVoice)
                ForceCloseVoice();

            // A row with VoiceClip 0 plays no sound and shows no text, and canBeNextVoice is left
            // as it was.
            if (0 != touchInfosR.VoiceClip)
            {
                canBeNextVoice = false;
                // MsgCompleteVoiceClip is the completion callback, which closes the bubble and
                // allows taps again.
                charSound = sslProcess.I.Sound.Play_Sound((int)touchInfosR.VoiceClip, null, MsgCompleteVoiceClip);
                // autoClose is false because the completion callback closes the bubble.
                StartCoroutine(SetNpcSpeech(touchInfosR, false));
            }
        }
        /// <summary>
        /// Shows the speech of a summon voice.
        /// </summary>
        /// <param name="touchInfosR">The summon voice information.</param>
        /// <param name="autoClose">if set to <c>true</c> [automatic close].</param>
        public void PlayVoiceClip(CT_SummonVoiceInfos.Row touchInfosR, bool autoClose = true)
        {
            if (null == touchInfosR)
                return;

            // Shows text only, with no sound and no completion callback, so taps stay blocked
            // until ForceCloseVoice or a later MsgCompleteVoiceClip runs.
            canBeNextVoice = false;
            StartCoroutine(SetNpcSpeech(touchInfosR, autoClose));
        }

        /// <summary>
        /// Button target for the head zone. While busy it only calls SetClickAllowAll; the chest,
        /// body and leg handlers below work the same way on their own lists.
        /// </summary>
        public void MsgClickHead()
        {
            if (false == canBeNextVoice)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            CT_NpcTouchInfos.Row touchInfosR = GetRandomTouchInfo(headTouchInfoList, usedHeadTouchInfoList);
            PlayVoiceClip(touchInfosR);
        }
        public void MsgClickChest()
        {
            if (false == canBeNextVoice)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            CT_NpcTouchInfos.Row touchInfosR = GetRandomTouchInfo(chestTouchInfoList, usedChestTouchInfoList);
            PlayVoiceClip(touchInfosR);
        }
        public void MsgClickBody()
        {
            if (false == canBeNextVoice)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            CT_NpcTouchInfos.Row touchInfosR = GetRandomTouchInfo(bodyTouchInfoList, usedBodyTouchInfoList);
            PlayVoiceClip(touchInfosR);
        }
        public void MsgClickLeg()
        {
            if (false == canBeNextVoice)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            CT_NpcTouchInfos.Row touchInfosR = GetRandomTouchInfo(legTouchInfoList, usedLegTouchInfoList);
            PlayVoiceClip(touchInfosR);
        }

        public void MsgCompleteVoiceClip(SOUNDDATA data)
        {
            if (null != speechPopup2)
            {
                ctrlNpcSpeech comp = speechPopup2.GetComponent<ctrlNpcSpeech>();
                if (comp != null)
                {
                    // ForceCloseVoice makes the same close call with 0.01 in place of 0.5.
                    comp.tweenClose(0f, 0.5f, true);
                }
            } // speechPopup2

            charSound = null;
            canBeNextVoice = true;
        }

        /// <summary>
        /// Also works when nothing is playing, since both the bubble close and the sound stop are
        /// null-checked.
        /// </summary>
        public void ForceCloseVoice()
        {
            if ( null != speechPopup2)
            {
                ctrlNpcSpeech comp = speechPopup2.GetComponent<ctrlNpcSpeech>();
                if (comp != null)
                {
                    comp.tweenClose(0f, 0.01f, true);
                }
            }

            if (charSound != null)
            {
                sslProcess.I.Sound.Stop_Sound(charSound);
            }

            charSound = null;
            canBeNextVoice = true;
        }
    } // public class ctrlLayerNpc : sslControlUnit
