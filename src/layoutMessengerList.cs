/*
 * Drives a mailbox screen with two tabs, reward mail and friend mail, backed by the DB_RewardMail
 * and DB_UserMail tables and the RM request layer. Initialize shows and disables the coin and
 * main-menu dialogs, then InitializeSync loads the background, builds one expanded-message item,
 * fetches message counts and the first page of each mailbox, requests sender profiles and finally
 * selects the reward tab. SetState, ItemExtend and ItemCollapse switch between the scrolling list
 * and a single expanded message, and each path ends in UpdateList, which rebuilds the sorted list
 * for the current tab. Collecting all mail sends receipts or deletions in batches of up to 50,
 * refreshes counts, compares levels captured before and after, and shows a notice, then level-up
 * dialogs, then refreshes the list. Server calls are awaited by polling a local flag, once per
 * fixed update, until the RequestSuccess callback sets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class layoutMessengerList : sslLayoutUnit
{
    /// <summary>
    /// Found in Initialize and kept disabled until LayoutEnable, which calls DialogEnable on both
    /// without a null check, so both must have been found by then.
    /// </summary>
    protected unitDMainMenu dialogMainMenu = null;
    protected unitDCoinCollection dialogCoin = null;
    //---------------------------------------------------
    public enum TabType
    {
        /// <summary>
        /// The enum names double as GameObject names: MsgSelectedTab matches sender.name against
        /// TabType.ToString(), so renaming a value breaks tab clicks unless the tab objects are
        /// renamed too.
        /// </summary>
        reward = 0,
        friend,
        max,
    }
    /// <summary>
    /// The tab that UpdateList, CheckListItem and NetSend_MessageRewardAll read to choose between
    /// the reward and user tables.
    /// </summary>
    private TabType             _tab            = TabType.reward;
    
    [SerializeField] private string texBackgroundName = string.Empty;
    //---------------------------------------------------
    [SerializeField] private GameObject[] tabArray;
    //---------------------------------------------------
    [SerializeField] private GameObject prefMessengerItem;    
    [SerializeField] private GameObject panelMessengerEach;    
    
    [SerializeField] private GameObject text_emtpy;
    [SerializeField] private UITexture texBackground;
    [SerializeField] private UILabel lblCount;
    [SerializeField] private GameObject layerNpc;

    [SerializeField] private UIDraggablePanel2 uiDraggablePanel;

    /// <summary>
    /// Tab objects to show for the current state. SetState only appends to it, and MsgSelectedTab
    /// clears it before switching, so it holds the entries of the last state.
    /// </summary>
    private List<GameObject> ActiveTabList = new List<GameObject>();
    //---------------------------------------------------
    System.Guid MessageWindowID = System.Guid.Empty;
    //---------------------------------------------------
    private List<MessageData> dicMessageData = new List<MessageData>();
    
    /// <summary>
    /// Read once in InitializeSync. Its MLL value is the level threshold that decides whether a
    /// collect-all tracks character level or trophy level.
    /// </summary>
    [HideInInspector] public Table.PlayerInfos.Record playerInfoR = null;
    /// <summary>
    /// Captured before a collect-all and compared with _afterLv in LevelUpStart; a difference
    /// triggers a level-up dialog.
    /// </summary>
    [HideInInspector] public int _beforeLv;
    [HideInInspector] public int _afterLv;
    /// <summary>
    /// True when the character level had reached playerInfoR.MLL at collect time, so the before and
    /// after levels come from the training trophy instead of the character level.
    /// </summary>
    [HideInInspector] public bool isTrophyLevelUp = false;
    [HideInInspector] public bool isTrophyMaxLvNotice = false;
    
    /// <summary>
    /// The one message item created in InitializeSync under panelMessengerEach and reused for every
    /// expanded message; Shutdown releases and destroys it.
    /// </summary>
    private ctrlMessengerList_Item itemExtend;

    /// <summary>
    /// True while the expanded view is shown and the list is hidden; SetState and LevelUpStart use
    /// it to decide between collapsing first and refreshing directly.
    /// </summary>
    private bool isExtend = false;
    /// <summary>
    /// When nonzero, NetResponse_MessageRewardAll formats this count into its notice text and then
    /// resets it to zero.
    /// </summary>
    private uint IsRewardMessageWarning = 0;

    public override IEnumerator Initialize()
    {   
        // Each step is awaited in order, so the dialogs exist before InitializeSync runs and
        // before LayoutEnable can enable them.
        yield return StartCoroutine( base.Initialize() );
        
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, (guid) => 
        {
            dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDCoinCollection;    
            // Disabled right after showing; LayoutEnable turns it back on and LayoutDisable turns
            // it off again.
            if (dialogCoin!=null) dialogCoin.DialogDisable();
        }));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, (guid) => 
        {
            dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDMainMenu;    
            if (dialogMainMenu!=null) dialogMainMenu.DialogDisable();
        }));

        yield return StartCoroutine( InitializeSync() );        
    }

    public override IEnumerator Shutdown()
    {
        if (dialogMainMenu != null) dialogMainMenu.Hide();
        if (dialogCoin != null) dialogCoin.Hide();
        // The panel and the item are activated again before their Release runs and before the
        // object is destroyed, which reverses the hiding done in InitializeSync and ItemCollapse.
        panelMessengerEach.SetActive(true);

        if (itemExtend != null)
        {
            itemExtend.gameObject.SetActive(true);
            yield return StartCoroutine(itemExtend.Release());
            Destroy(itemExtend.gameObject);
        }
        prefMessengerItem = null;
        // Release runs only when layerNpc carries a ctrlLayerNpc component; layerNpc itself must
        // be assigned or GetComponent throws.
        ctrlLayerNpc scriptNpc = layerNpc.GetComponent<ctrlLayerNpc>();
        if(scriptNpc != null)
        {
            layerNpc.SetActive(true);
            yield return StartCoroutine(scriptNpc.Release());
        }

        yield return StartCoroutine( base.Shutdown() );
    }

    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(3, null, null);

        dialogMainMenu.DialogEnable();
        dialogCoin.DialogEnable();

        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        if (dialogMainMenu != null) dialogMainMenu.DialogDisable();
        if (dialogCoin != null) dialogCoin.DialogDisable();

        base.LayoutDisable();
    }

    IEnumerator
    InitializeSync()
    {
        // The background is loaded only when both the texture widget and a bundle asset name are
        // set. The material and its main texture are copied onto the widget.
        if(texBackground != null && !string.IsNullOrEmpty(texBackgroundName))
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName, true));
            Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName, true);
            if (matBackground != null && texBackground != null)
            {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        playerInfoR = DB_Balance.GetPlayerInfo();

        // Creates the single expanded-message item from the list prefab. Once Restore finishes its
        // panel is hidden until ItemExtend shows it.
        GameObject objMessenger_Each = NGUITools.AddChild(panelMessengerEach, prefMessengerItem) as GameObject;
        itemExtend = objMessenger_Each.GetComponent<ctrlMessengerList_Item>();
        yield return StartCoroutine(itemExtend.Restore());

        panelMessengerEach.SetActive(false);

        // Counts and first pages must be in the tables before GetMailData walks them to collect
        // sender ids.
        yield return StartCoroutine(GetMessage());

        GetMailData(DB_RewardMail.I);
        // Only the user-mail call selects the reward tab, so the first SetState comes after the
        // user profiles request succeeds, or at once when no user mail needs a profile.
        GetMailData(DB_UserMail.I);
        
        yield return null;
    }
    
    IEnumerator
    GetMessage()
    {
        bool wait = true;

        // The user count is requested only inside the reward callback, so the wait flag clears
        // only after both counts have arrived and been stored.
        RM.GetMessageCount("reward", 0).RequestSuccess((rm) => {
            DB_RewardMail.I.MsgCount = (int)((RM_GetMessage)rm).MsgCount;
            RM.GetMessageCount("user", 0).RequestSuccess((rm2) => {
                DB_UserMail.I.MsgCount = (int)((RM_GetMessage)rm2).MsgCount;
                wait = false;
            });
        });

        // Polls once per fixed update until the nested callback sets wait to false; if a request
        // never succeeds, this coroutine keeps waiting.
        while (wait)
            yield return new WaitForFixedUpdate();

        yield return StartCoroutine( GetMessage(DB_RewardMail.I, "reward", DB_RewardMail.I.MsgCount) );
        yield return StartCoroutine( GetMessage(DB_UserMail.I, "user", DB_UserMail.I.MsgCount) );
    }

    /// <summary>
    /// Fetches pages of up to 50 messages of the given type starting at index 0. Nothing is
    /// requested when the server count is zero or the table already holds min(count, 50) rows.
    /// </summary>
    IEnumerator 
    GetMessage(DB_Message table, string type, int count)
    {
        if (count <= 0)
            yield break;

        // With count 120, max is 50; a table holding 30 rows causes a request for 50 from index 0,
        // after which index becomes 50 and the loop ends. Because max never exceeds 50 and each
        // response adds 50, the loop sends one request.
        int max = Mathf.Min(count, 50);
        if (table.Count >= max)
            yield break;

        int index = 0;
        bool wait = true;
        while (true)
        {
            RM.GetMessageList(type, index, 50).RequestSuccess((rm) =>
            {
                index += 50;
                wait = false;
            });

            while (wait)
                yield return new WaitForFixedUpdate();

            // The flag is set again before the next page so that the following wait blocks until
            // the next response arrives.
            wait = true;

            if (index >= max)
                break;

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Collects the sender ids of every row except those whose FromMID is 1000 and requests their
    /// user records in one call.
    /// </summary>
    private void
    GetMailData(DB_Mail MailDB)
    {
        List<long> list = new List<long>();
        foreach(var v in MailDB)
        {
            var m = v.Value as DB_Mail.Row;
            if (m.FromMID != 1000)
                list.Add(m.FromMID);
        }
                
        if (list.Count > 0)
        {
            RM.GetUsers(list.ToArray()).RequestSuccess((rm) => {
                // The reference check singles out the user-mail table, so the reward table only
                // triggers the profile request and never the tab switch.
                if (MailDB == DB_UserMail.I)
                    SetState(TabType.reward);
            });
        }
        else
        {
            if (MailDB == DB_UserMail.I)
                SetState(TabType.reward);
        }
    }

    /// <summary>
    /// Sets the current tab, appends its tab objects to ActiveTabList and shows them, then
    /// refreshes the list. tabArray needs at least four entries.
    /// </summary>
    private void
    SetState(TabType eState)
    {
        _tab = eState;

        switch (_tab)
        {
        case TabType.reward:
            {                
                // The reward state shows tabArray entries 1 and 2, and the friend state shows
                // entries 0 and 3.
                ActiveTabList.Add(tabArray[1]);
                ActiveTabList.Add(tabArray[2]);

                SetSelectedTab();
            }
            break;
        case TabType.friend:
            {
                ActiveTabList.Add(tabArray[0]);
                ActiveTabList.Add(tabArray[3]);

                SetSelectedTab();
            }
            break;
        }
        // When a message is expanded, ItemCollapse hides it and runs UpdateList itself; otherwise
        // the list is rebuilt directly. Both pass true, so the draggable panel is re-initialised
        // for the new tab.
        if (isExtend)
            StartCoroutine(ItemCollapse(true));
        else
            StartCoroutine(UpdateList(true));
    }

    private void
    SetSelectedTab()
    {
        // Every tab object is hidden first, so only the entries in ActiveTabList stay visible
        // afterwards.
        for (int i = 0; i < tabArray.Length; i++)
        {
            tabArray[i].SetActive(false);
        }

        for (int i = 0; i < ActiveTabList.Count; ++i)
        {
            ActiveTabList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Hides the list and shows the expanded item filled with msgData. When itemExtend is null,
    /// nothing is shown and isExtend stays unchanged.
    /// </summary>
    public IEnumerator ItemExtend(MessageData msgData)
    {
        if (itemExtend != null)
        {
            panelMessengerEach.SetActive(true);
            uiDraggablePanel.gameObject.SetActive(false);
            isExtend = true;
            yield return StartCoroutine(itemExtend.MessengerSetting(this, msgData, true));
        }
        yield return null;
    }

    /// <summary>
    /// Reverses ItemExtend and starts a list refresh without waiting for it; isTabChange is passed
    /// on as UpdateList's first flag.
    /// </summary>
    public IEnumerator ItemCollapse(bool isTabChange = false)
    {
        panelMessengerEach.SetActive(false);
        uiDraggablePanel.gameObject.SetActive(true);
        isExtend = false;
        StartCoroutine(UpdateList(isTabChange));
        yield return null;
    }

    /// <summary>
    /// Replaces dicMessageData with the current tab's data list, sets the empty-label state and
    /// count label, and sorts the list. Only when first is true is the panel rebuilt; otherwise it
    /// just scrolls back to its start.
    /// </summary>
    public IEnumerator
    UpdateList(bool first=false)
    {
        dicMessageData.Clear();

        if (_tab == TabType.reward)
        {
            dicMessageData = DB_RewardMail.I.GetRewardMessageDataList();
            // The empty label follows the server count in MsgCount, not the number of rows in the
            // loaded list.
            if (DB_RewardMail.I.MsgCount > 0)
                text_emtpy.SetActive(false);            
            else
                text_emtpy.SetActive(true);

            lblCount.text = string.Format("{0}", DB_RewardMail.I.MsgCount);            
        }
        else if(_tab == TabType.friend)
        {
            dicMessageData = DB_UserMail.I.GetUserMsgDataList();
            if (DB_UserMail.I.MsgCount > 0)
                text_emtpy.SetActive(false);
            else
                text_emtpy.SetActive(true);

            lblCount.text = string.Format("{0}", DB_UserMail.I.MsgCount);
        }
        // Sorts newest first by RegDate. List.Sort is not stable, so items with equal RegDate
        // have no stable order between refreshes.
        dicMessageData.Sort((r1, r2) => {
                    return (r1.RegDate < r2.RegDate) ? 1 : ((r2.RegDate < r1.RegDate) ? (-1) : 0);
                });

        if (first)
        {
            // The panel is given the item count and a fill callback that reads
            // dicMessageData[index] when each visible item is bound, so the list must stay sorted
            // in the same order the panel was initialised with.
            uiDraggablePanel.Init(dicMessageData.Count, (UIListItem item, int index) => {
                ctrlMessengerList_Item itemScript = item.Target.transform.GetComponent<ctrlMessengerList_Item>();
                StartCoroutine(itemScript.MessengerSetting(this, dicMessageData[index]));
            });

            // A short pause after Init before the coroutine ends.
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            uiDraggablePanel.ResetPosition();
        }
    }

    /// <summary>
    /// Tops the local table up to min(50, count) rows and then rebuilds the list. With count 80 and
    /// 30 rows held, max is 50, so 20 messages are requested starting at offset 30.
    /// </summary>
    private IEnumerator 
    MessageMinimum(DB_Mail mail, string type, int count)
    {
        int max = Mathf.Min(50, count);
        if (mail.Count < max)
        {
            bool wait = true;
            RM.GetMessageList(type, mail.Count, max - mail.Count).RequestSuccess((rm) => 
            {                
                wait = false;
            });

            while (wait)
                yield return new WaitForFixedUpdate();
        }

        // The list is rebuilt even when no request was needed.
        StartCoroutine(UpdateList(true));
    }

    /// <summary>
    /// Re-reads the server count for the current tab only, stores it, then tops that table up
    /// through MessageMinimum.
    /// </summary>
    public void
    CheckListItem()
    {
        switch (_tab)
        {
        case TabType.reward:
            RM.GetMessageCount("reward", 0).RequestSuccess((reward) =>
            {
                DB_RewardMail.I.MsgCount = (int)((RM_GetMessage)reward).MsgCount;
                StartCoroutine(MessageMinimum( DB_RewardMail.I, "reward", DB_RewardMail.I.MsgCount ));
            });
            break;
        case TabType.friend:
            RM.GetMessageCount("user", 0).RequestSuccess((user) =>
            {
                DB_UserMail.I.MsgCount = (int)((RM_GetMessage)user).MsgCount;
                StartCoroutine(MessageMinimum( DB_UserMail.I, "user", DB_UserMail.I.MsgCount ));
            });
            break;
        }
    }
    #region Reward Popup
    /// <summary>
    /// 보상수령 버튼 클릭시 보상수령체크.
    /// </summary>
    public void
    MsgRecvAll_Click()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

        // When the card count equals MaxCard, no mail is collected: the item-use popup opens if
        // slot-extend items remain, and the card-slot-extend popup opens otherwise.
        if(DB_Character.O.MaxCard.Value == DB_Character.O.Cards.Count)
        {                
            if (0 < SSLUtil.GetRestSlotExtendItemCount())
            {
                sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
            }
            else
            {
                sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
            }
        }else
        {
            // Either tab's count being positive starts a collect-all, which then acts only on the
            // current tab. With nothing to collect, key input is allowed again.
            if (DB_RewardMail.I.MsgCount > 0 || DB_UserMail.I.MsgCount > 0)
            {
                NetSend_MessageRewardAll();
            }
            else
            {
                sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            }
        }       
    }    
    /// <summary>
    /// 보상수령 패킷 전송,응답 준비
    /// </summary>
    public void
    NetSend_MessageRewardAll()
    {
        // Starts from the character level. At or above playerInfoR.MLL, trophy mode is used and
        // _beforeLv becomes the level of the first training trophy found.
        _beforeLv = (int)DB_Character.O.Level.Value;

        if (_beforeLv < playerInfoR.MLL)
        {
            isTrophyLevelUp = false;
        }
        else
        {
            isTrophyLevelUp = true;

            if (DB_Character.O.TrophyExp.GetCharacterRefTrophyData() != null)
            {
                foreach (CharacterRefTrophyData data in DB_Character.O.TrophyExp.GetCharacterRefTrophyData().Values)
                {
                    // Entries that are not training set _beforeLv to 0, and the loop moves on. For
                    // example, with trophies at levels 3 (not training) and 5 (training), the
                    // result is 5; with no training trophy it ends at 0.
                    if (data.IsTraining)
                    {
                        _beforeLv = data.Lv;
                        break;
                    }
                    _beforeLv = 0;
                }
            }
            else
            {
                _beforeLv = 0;
            }
        }

        // Only the current tab's mail is collected; the friend tab both receives and deletes
        // messages.
        switch (_tab)
        {
            case TabType.reward:
            {
                StartCoroutine(GetMessageReward());
            }
            break;
            case TabType.friend:
            {               
               StartCoroutine(GetMessageFriend());
            }
            break;
        }
    }
    /// <summary>
    /// Reward Type Message를 모두 수령함.
    /// </summary>
    IEnumerator
    GetMessageReward()
    {
        // Pushes every reward message id so RecvMessageReward can pop them in batches of up to 50.
        Stack<long> reward = new Stack<long>();
        
        foreach (KeyValuePair<long, object> v in DB_RewardMail.I)
            reward.Push(v.Key);

        yield return StartCoroutine(RecvMessageReward(reward));

        //build
        //---------------------------------------------------------------
        bool wait = true;
        // The count is refreshed before the notice is built, and NetResponse_MessageRewardAll runs
        // inside this callback, before the table is topped up again below.
        RM.GetMessageCount("reward", 0).RequestSuccess((count) =>
        {
            DB_RewardMail.I.MsgCount = (int)((RM_GetMessage)count).MsgCount;
            NetResponse_MessageRewardAll();
            wait = false;
        });
        while (wait)
            yield return new WaitForFixedUpdate();
        //---------------------------------------------------------------
        yield return StartCoroutine(GetMessage(DB_RewardMail.I, "reward", DB_RewardMail.I.MsgCount));
        
        // The list is rebuilt with first true after the refill, so the panel is sized to the new
        // data.
        StartCoroutine(UpdateList(true));
    }

    private IEnumerator 
    RecvMessageReward(Stack<long> stack)
    {
        // max is the batch size of the first request, at most 50. Each response adds 50 to index,
        // so the loop stops after the first batch. With an empty stack, one request with an empty
        // array is still sent.
        int max = Mathf.Min(stack.Count, 50);
        int index = 0;
        bool wait = true;
        while (true)
        {
            int size = Mathf.Min(stack.Count, 50);
            long[] array = new long[size];
            for (int i = 0; i < size; i++)
            {
                // Popping reverses the push order, so the ids are sent in the reverse of the
                // table's enumeration order.
                array[i] = stack.Pop();
            }

            ///---Packet
            //---------------------------------------------------------------
            RM.ReceiptRewardMailItems(array).RequestSuccess((rm) => 
            {
                index += 50;
                wait = false;
            });
            wait = true;

            while (wait)
                yield return new WaitForFixedUpdate();                        
            //---------------------------------------------------------------

            if (index >= max)
                break;

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Friend Type Message를 모두 수령함.
    /// </summary>
    IEnumerator
    GetMessageFriend()
    {        
        Stack<long> accept = new Stack<long>();
        Stack<long> del = new Stack<long>();

        foreach (KeyValuePair<long, object> v in DB_UserMail.I)
        {
            DB_UserMail.Row userMail = v.Value as DB_UserMail.Row;
            // Only mail whose type is friendhelper or mercenary is received; every other user
            // message is deleted without a receipt.
            if (userMail.MailType.Equals("friendhelper") || userMail.MailType.Equals("mercenary"))
                accept.Push(v.Key);
            else
                del.Push(v.Key);
        }

        // Receipts go out before deletions, and each phase finishes its request before the next
        // begins.
        yield return StartCoroutine(RecvFriendReweard(accept));
        yield return StartCoroutine(DelFriendMessage(del));

        //build
        //---------------------------------------------------------------
        bool wait = true;
        RM.GetMessageCount("user", 0).RequestSuccess((count) =>
        {
            DB_UserMail.I.MsgCount = (int)((RM_GetMessage)count).MsgCount;
            NetResponse_MessageRewardAll();
            wait = false;
        });
        while (wait)
            yield return new WaitForFixedUpdate();
        //---------------------------------------------------------------
        yield return StartCoroutine(GetMessage(DB_UserMail.I, "user", DB_UserMail.I.MsgCount));

        StartCoroutine(UpdateList(true));
    }

    private IEnumerator 
    RecvFriendReweard(Stack<long> stack)
    {
        // Same batching as RecvMessageReward: at most 50 ids per request, sent through the same
        // receipt call as reward mail.
        int max = Mathf.Min(stack.Count, 50);
        int index = 0;
        bool wait = true;
        while (true)
        {
            int size = Mathf.Min(stack.Count, 50);
            long[] array = new long[size];
            for (int i = 0; i < size; i++)
            {
                array[i] = stack.Pop();
            }

            ///---Packet
            //---------------------------------------------------------------
            RM.ReceiptRewardMailItems(array).RequestSuccess((reward) => 
            {
                index += 50;
                wait = false;
            });
            while (wait)
                yield return new WaitForFixedUpdate();                        
            //---------------------------------------------------------------

            if (index >= max)
                break;

            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator 
    DelFriendMessage(Stack<long> stack)
    {
        // Deletes at most 50 popped ids per request, with the same single-pass stop on index as
        // the receipt batches.
        int max = Mathf.Min(stack.Count, 50);
        int index = 0;
        bool wait = true;
        while (true)
        {
            int size = Mathf.Min(stack.Count, 50);
            long[] array = new long[size];
            for (int i = 0; i < size; i++)
            {
                array[i] = stack.Pop();
            }

            ///---Packet
            //---------------------------------------------------------------
            RM.DelMessages(array).RequestSuccess((delete) =>
            {
                index += 50;
                wait = false;
            });            

            while (wait)
                yield return new WaitForFixedUpdate();
            //---------------------------------------------------------------

            if (index >= max)
                break;

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// 보상수령 업적 응답시
    /// </summary>
    public void      
    NetResponse_MessageRewardAll()
    {
        // Reads the level after collection the same way NetSend_MessageRewardAll read it before,
        // so the two values are comparable in LevelUpStart.
        if(!isTrophyLevelUp)
        {
            _afterLv = (int)DB_Character.O.Level.Value;
        }
        else
        {
            Dictionary<int, CharacterRefTrophyData> mDictCharacterRefTrophyData = DB_Character.O.TrophyExp.GetCharacterRefTrophyData();
            if (mDictCharacterRefTrophyData != null)
            {
                foreach (CharacterRefTrophyData data in mDictCharacterRefTrophyData.Values)
                {
                    if (data.IsTraining)
                    {
                        _afterLv = data.Lv;

                        // Flags the max-level notice when the training trophy sits on the last
                        // level index; with 10 level entries, level 9 qualifies.
                        if (_afterLv == CT_TrophyLevelInfos.I.Count - 1)
                        {
                            isTrophyMaxLvNotice = true;
                        }
                        break;
                    }
                    // Entries that are not training reset _afterLv to _beforeLv, so if no training
                    // trophy exists, the two levels match and no trophy dialog appears.
                    _afterLv = _beforeLv;
                }
            }
            else
            {
                _afterLv = _beforeLv;
            }
        }

        sslProcess.I.Sound.Play_Sound(302, null, null);
        // Both notices pass RewardAfterCheck as their callback, so level-up checks and the list
        // refresh run only after the player closes the notice.
        if (IsRewardMessageWarning == 0)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger0"),
                                                                          Localization.Get("common0"),
                                                                          RewardAfterCheck,
                                                                          Localization.Get("PE0451"),
                                                                          SSL.eNpcPopupT.NpcPopup_Madam));
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("layoutMessenger1"), IsRewardMessageWarning),
                                                                          Localization.Get("common0"),
                                                                          RewardAfterCheck,
                                                                          Localization.Get("PE0580"),
                                                                          SSL.eNpcPopupT.NpcPopup_Madam));

            IsRewardMessageWarning = 0;
        }
    }
    #endregion
    #region Message Send Popup
    /// <summary>
    /// 메세지 보내기 버튼 클릭시 메세지 보내기 팝업 오픈.
    /// </summary>
    public void
    MsgSend_Click()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

        MsgSend_Open(string.Empty);        
    }

    public void
    MsgSend_Open(string name)
    {
        // Opens the message window with the given name. SetDialog_MessageWindow runs with the
        // window's id and that name, so a reply action can prefill the recipient.
        StartCoroutine(
            sslProcess.I.Layer.GetDialogAgent().ShowReturn<string>(
                SSL.eDialogInst.MessageWindow, SetDialog_MessageWindow, name, true, false));   
    }

    protected void 
    SetDialog_MessageWindow(System.Guid id, string name)
    {
        // Stored so the send callback can look the window up again and close it once the mail is
        // sent.
        MessageWindowID = id;
        unitDMessageWindow dialog = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDMessageWindow;
        if (dialog != null)
        {
            // The window receives this object and the string MsgSend_DialogResult, the name of the
            // result handler below; renaming one means updating the other.
            dialog.Setting(this.gameObject, "MsgSend_DialogResult", name);
        }        
    }

    public void
    MsgSend_DialogResult(unitDMessageWindow dialogWindow)
    {
        // Checks run in order: recipient name, message text, length, then the text check. The
        // first failure shows its notice and stops. Each notice uses ClickAllow to release input.
        if(dialogWindow != null)
        {
            string sendName = dialogWindow.inputName.value;
            string sendText = dialogWindow.inputDesc.value;

            if (string.IsNullOrEmpty(sendName))
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger2"),
                                                                          Localization.Get("common0"),
                                                                          ClickAllow,
                                                                          Localization.Get("PE0451"),
                                                                          SSL.eNpcPopupT.NpcPopup_Madam));
                return;
            }
            else if (string.IsNullOrEmpty(sendText))
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger3"),
                                                                         Localization.Get("common0"),
                                                                         ClickAllow,
                                                                         Localization.Get("PE0451"),
                                                                         SSL.eNpcPopupT.NpcPopup_Madam));
                return;
            }
            else if (sendText.Length <= 5)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger4"),
                                                                  Localization.Get("common0"),
                                                                  ClickAllow,
                                                                  Localization.Get("PE0451"),
                                                                  SSL.eNpcPopupT.NpcPopup_Madam));
                return;
            }

            // The message text, not the recipient name, is passed to this nickname check.
            if (!NetUtil.IsCheckNickName(sendText))
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0850"),
                                                     Localization.Get("common0"),
                                                     ClickAllow,
                                                     Localization.Get("PE0451"),
                                                     SSL.eNpcPopupT.NpcPopup_Madam));
                return;
            }

            // The user is fetched by name from the server, then read back from the local DB_User
            // table. A null row there means no such player was found.
            RM.GetUser(0, sendName).RequestSuccess((rm1) =>
            {
                DB_User.Row member = DB_User.I.GetUser(sendName);
                if (member == null)
                {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("layoutMessenger8"), sendName),
                                                                          Localization.Get("common0"),
                                                                          ClickAllow,
                                                                          Localization.Get("PE0580"),
                                                                          SSL.eNpcPopupT.NpcPopup_Madam));
                    
                }
                else
                {
                    // A message to one's own nickname is refused before any mail request is sent.
                    if (sendName == DB_User.O.NickName)
                    {
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger9"),
                                                                          Localization.Get("common0"),
                                                                          ClickAllow,
                                                                          Localization.Get("PE0580"),
                                                                          SSL.eNpcPopupT.NpcPopup_Madam));
                        
                    }
                    else
                    {
                        // Only after the server accepts the mail does the window close, a sound
                        // play and the success notice appear.
                        RM.SendUserMail(member.MID, sendText).RequestSuccess((rm2)=>
                        {
                            unitDMessageWindow MsgWindow = sslProcess.I.Layer.GetDialogAgent().Find(MessageWindowID) as unitDMessageWindow;
                            if (MsgWindow != null)
                            {
                                MsgWindow.windowDestroy();
                            }

                            sslProcess.I.Sound.Play_Sound(109, null, null);
                            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutMessenger5"),
                                                                                  Localization.Get("common0"),
                                                                                  ClickAllow,
                                                                                  Localization.Get("PE0580"),
                                                                                  SSL.eNpcPopupT.NpcPopup_Madam));           
                        });                        
                    }
                }
            });
        }        
    }        
    #endregion
    /// <summary>
    /// Reward/Friend Tab Select Method
    /// </summary>
    public void
    MsgSelectedTab(GameObject sender)
    {
        // Clicking the tab that is already selected does nothing. Otherwise the list of active
        // tabs is reset and the expanded panel hidden before SetState runs.
        if (_tab.ToString().Equals(sender.name))
            return;

        ActiveTabList.Clear();        
        panelMessengerEach.SetActive(false);
        sslProcess.I.Sound.Play_Sound(100, null, null);

        // A sender whose name matches neither tab leaves ActiveTabList empty and the state
        // unchanged.
        if (sender.name.Equals(TabType.reward.ToString()))
        {                                    
            SetState(TabType.reward);
        }

        if (sender.name.Equals(TabType.friend.ToString()))
        {
            SetState(TabType.friend);            
        }
    }

    /// <summary>
    /// Guide Popup Start
    /// </summary>
    public void
    MsgClickGuidePopup()
    {
        // The guide popup opens only while this layout accepts input signals.
        if (isInputSignal == false) return;

        sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
    }
    /// <summary>
    /// 보상수령 후 보상 체크.
    /// </summary>
    public void
    RewardAfterCheck()
    {
        // Level checks run first so any level-up dialog starts before the count refresh and list
        // rebuild in CheckListItem.
        CheckLevelUp();
        CheckListItem();
    }

    /// <summary>
    /// 레벨업 체크.
    /// </summary>
    public void
    CheckLevelUp()
    {
        // Key input is allowed again before the level-up coroutine starts.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);

        StartCoroutine(LevelUpStart());
    }
    /// <summary>
    /// Popup Action
    /// </summary>
    public void
    ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllowAll();
    }
    private IEnumerator
    LevelUpStart()
    {
        int MaxTrophyCount = 0;

        // Equal levels mean no dialog. Which dialog is shown depends on isTrophyLevelUp, set when
        // the collect began.
        if (_beforeLv != _afterLv)
        {
            if (!isTrophyLevelUp)//Level UP
            {
                sslProcess.I.Sound.Play_Sound(301, null, null);

                yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.LevelUp, null, true));
            }
            else
            {
                yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TrophyLevelUp, null, true));
                // The trophy dialog is found through the agent's last shown id, so no other dialog
                // may be shown between Show and GetLastID.
                System.Guid TrophyLevelUpId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
                unitDTrophyLevelUp trophyLvUp = sslProcess.I.Layer.GetDialogAgent().Find(TrophyLevelUpId) as unitDTrophyLevelUp;
                if (trophyLvUp != null)
                {
                    sslProcess.I.Sound.Play_Sound(301, null, null);

                    trophyLvUp.SetTrophyLevelUp(gameObject, string.Empty);
                }
            }
        }
        else
        {
            if (DB_Character.O.TrophyExp.GetCharacterRefTrophyData() != null)
            {
                // Counts trophies that sit on the last level index in CT_TrophyLevelInfos.
                foreach (CharacterRefTrophyData data in DB_Character.O.TrophyExp.GetCharacterRefTrophyData().Values)
                {
                    if (data.Lv == CT_TrophyLevelInfos.I.Count - 1)
                    {
                        MaxTrophyCount++;
                    }
                }
            }
        }
        
        // The list is refreshed after any dialog has been shown, collapsing the expanded view
        // first when one is open.
        if (isExtend)
            StartCoroutine(ItemCollapse(true));
        else
            StartCoroutine(UpdateList(true));

        // The achievement notice check runs last, after the list refresh has been started.
        AchievementManager.I.CheckNotice();
    }
}
