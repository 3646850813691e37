/*
 * Shows one inventory slot: a background, an item thumbnail, a count or remaining-time label, a
 * slot-name badge and a selection frame. A caller stores the item index and a callback target with
 * Set, then runs the UpdateItemInfo coroutine. That coroutine looks the item up through RO_Item
 * and either resets the slot to its empty look or fills it in, loading the thumbnail atlas only
 * when needed. For time-limited items, LateUpdate refreshes the remaining-time text about once a
 * second. Clicks arrive as MsgClickItem, which forwards this GameObject to the stored caller's
 * method through SendMessage, or calls SetClickAllowAll when the slot has nothing usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using UnityEngine;

using Dorvaria.Japan;

    /// <summary>
    /// Class ctrlInventoryItem.
    /// </summary>
    public class ctrlInventoryItem : sslControlUnit
    {
        /// <summary>
        /// Index 0 is the empty-slot background and index 1 the filled one; UpdateItemInfo indexes
        /// both directly, so at least two entries are needed.
        /// </summary>
        [SerializeField]
        private UISprite[] sprBG;
        [SerializeField]
        private UISprite sprItemImage;
        /// <summary>
        /// Index 0 is the normal frame and index 1 the selected frame; SetSelected and
        /// UpdateItemInfo index both directly.
        /// </summary>
        [SerializeField]
        private UISprite[] sprFrame;
        [SerializeField]
        private UILabel lblItemCount;
        /// <summary>
        /// Parent object of the slot-name badge; it is hidden whenever the item's slot number has
        /// no name to show.
        /// </summary>
        [SerializeField]
        private GameObject itemSlot;
        [SerializeField]
        private UILabel lblSlotName;

        /// <summary>
        /// Index of the shown item; 0 or below means an empty slot, and SetSelected and
        /// MsgClickItem then do nothing or only re-allow clicks.
        /// </summary>
        private long _itemIDX;
        /// <summary>
        /// Stays empty until Set receives a non-empty name; while empty, MsgClickItem never sends a
        /// message.
        /// </summary>
        private string _callerFunc = string.Empty;
        private GameObject _caller;
        /// <summary>
        /// Index whose thumbnail was last requested; UpdateItemInfo compares it with _itemIDX so
        /// refreshing the same item does not reload the atlas.
        /// </summary>
        private long _prevItemIDX;

        /// <summary>
        /// Written by UpdateItemInfo and read by LateUpdate, which does nothing while it is false.
        /// </summary>
        private bool isTimeLimitItem = false;
        private float nextUpdateTime = 0f;
        /// <summary>
        /// Indexed by ItemData.SlotNum; UpdateItemInfo only reads entries 1 and 2, because slot
        /// numbers 0 and 3 hide the badge.
        /// </summary>
        private static string[] strSlotNames = new string[] { Localization.Get("ctrlInventoryItem000"), Localization.Get("ctrlInventoryItem001"), Localization.Get("ctrlInventoryItem002"), string.Empty };
        /// <summary>
        /// Get Item index
        /// </summary>
        /// <value>The item index.</value>
        public long ItemIDX
        {
            get
            {
                return _itemIDX;
            }
        }

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Missing references are only logged; Awake still goes on to InitControls.
            if (sprBG == null || sprItemImage == null || sprFrame == null || lblItemCount == null || itemSlot == null || lblSlotName == null)
                Debug.LogError("some of controls in [ ctrlInventoryItem ] are Not Valid");

            InitControls();
        }
        private void LateUpdate()
        {
            // Example: if nextUpdateTime is 12.0 and Time.time is 12.3, the text is refreshed and
            // the next refresh is due at 13.3.
            if (isTimeLimitItem == false)
                return;
            if (nextUpdateTime > Time.time)
                return;
            ItemData itemData = null;
            if (RO_Item.GetItem(_itemIDX) != null) itemData = RO_Item.GetItem(_itemIDX).GetItemData();
            UpdateRestTime(itemData);
            nextUpdateTime = Time.time + 1.0f;
        }
        private void InitControls()
        {
            // Only the first entry of each array stays active, giving the empty background and the
            // normal frame.
            for (int i = 0; i < sprBG.Length; i++)
                sprBG[i].gameObject.SetActive(i == 0);
            for (int i = 0; i < sprFrame.Length; i++)
                sprFrame[i].gameObject.SetActive(i == 0);
            // The count label sits at y = -43 for stack counts; UpdateRestTime moves it to y = 0
            // for remaining-time text.
            lblItemCount.gameObject.transform.localPosition = new Vector3(
                    lblItemCount.gameObject.transform.localPosition.x,
                    -43,
                    lblItemCount.gameObject.transform.localPosition.z
                );
            lblItemCount.text = string.Empty;
            sprItemImage.gameObject.SetActive(false);
            // Resetting the index makes SetSelected and MsgClickItem treat the slot as empty, even
            // if Set stored an index earlier.
            _itemIDX = 0;
            itemSlot.SetActive(false);
        }
        /// <summary>
        /// Coroutine; if either name is empty it logs and leaves the image's atlas and sprite
        /// unchanged.
        /// </summary>
        private IEnumerator SetItemThumbnail(string atlasName, string thumbName)
        {
            if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(thumbName))
            {
                Debug.LogError(string.Format("InventoryItem - SetItemThumbnail - [ Atlas : {0}, Thumb : {1} ]", atlasName, thumbName));
                yield break;
            }

            // The image is switched on before the bundle finishes loading, so until the two
            // assignments below run it shows whatever atlas and sprite it already held.
            sprItemImage.gameObject.SetActive(true);
            //Load Atlas bundle
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, atlasName, true));
            sprItemImage.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, atlasName, true);
            sprItemImage.spriteName = thumbName;
        }
        /// <summary>
        /// Picks the largest whole unit of the remaining time. Example: 2 days 5 hours shows the
        /// days text with 2, 3 hours 10 minutes shows the hours text with 3, and 45 minutes shows
        /// the minutes text with 45. Because TimeSpan components are negative for a negative span,
        /// the last text is used only when minutes are below zero and seconds are not positive.
        /// </summary>
        private void UpdateRestTime(ItemData itemData)
        {
            TimeSpan diff = SSLUtil.GetItemRestTime(itemData);
            lblItemCount.gameObject.transform.localPosition = new Vector3(
                    lblItemCount.gameObject.transform.localPosition.x,
                    0f,
                    lblItemCount.gameObject.transform.localPosition.z
                );
            if (0 < diff.Days) lblItemCount.text = string.Format(Localization.Get("ctrlInventoryItem003"), diff.Days);
            else if (0 < diff.Hours) lblItemCount.text = string.Format(Localization.Get("ctrlInventoryItem004"), diff.Hours);
            else if (0 <= diff.Minutes || 0 < diff.Seconds) lblItemCount.text = string.Format(Localization.Get("ctrlInventoryItem005"), diff.Minutes);
            else lblItemCount.text = Localization.Get("ctrlInventoryItem006");
        }

        /// <summary>
        /// Sets the specified item index.
        /// </summary>
        /// <param name="itemIDX">Index of the item.</param>
        /// <param name="caller">The caller.</param>
        /// <param name="callerFunc">The caller function.</param>
        public void Set(long itemIDX, GameObject caller = null, string callerFunc = "")
        {
            // Null or empty arguments keep the earlier caller and method, so a slot can be pointed
            // at a new item without repeating its callback; nothing is redrawn until
            // UpdateItemInfo runs.
            if (caller != null)
                _caller = caller;
            if (string.IsNullOrEmpty(callerFunc) == false)
                _callerFunc = callerFunc;
            _itemIDX = itemIDX;
        }
        /// <summary>
        /// Update item information
        /// </summary>
        /// <returns>IEnumerator.</returns>
        public IEnumerator UpdateItemInfo()
        {
            ItemData itemData = null;
            CT_ItemInfos.Row itemRecord = null;
            if (RO_Item.GetItem(_itemIDX) != null) itemData = RO_Item.GetItem(_itemIDX).GetItemData();

            // Set before branching, so LateUpdate also stops refreshing when the slot turns empty
            // or holds a normal item.
            isTimeLimitItem = SSLUtil.IsTimeLimitItem(itemData);

            // A missing item or a count of 0 or below reverts the slot to its empty look; this
            // also sets _itemIDX to 0.
            if (itemData == null || 0 >= itemData.ItemCount)
            {
                InitControls();
            }
            else
            {
                // In this branch the count is always positive, so these lines show the filled
                // background and the normal frame and clear the selected frame.
                sprBG[0].gameObject.SetActive(0 >= itemData.ItemCount);
                sprBG[1].gameObject.SetActive(0 < itemData.ItemCount);

                sprFrame[0].gameObject.SetActive(0 < itemData.ItemCount);
                sprFrame[1].gameObject.SetActive(false);

                if (SSLUtil.IsTimeLimitItem(itemData) == false)
                {
                    lblItemCount.gameObject.transform.localPosition = new Vector3(
                            lblItemCount.gameObject.transform.localPosition.x,
                            -43,
                            lblItemCount.gameObject.transform.localPosition.z
                        );
                    // Counts above 999 are capped in the text; for example, 1500 shows as "999+".
                    if (999 < itemData.ItemCount) lblItemCount.text = "999+";
                    else lblItemCount.text = itemData.ItemCount.ToString();
                }
                else
                {
                    lblItemCount.gameObject.transform.localPosition = new Vector3(
                            lblItemCount.gameObject.transform.localPosition.x,
                            0f,
                            lblItemCount.gameObject.transform.localPosition.z
                        );
                    UpdateRestTime(itemData);
                }

                //--------------------------------
                //--slot number name
                if (0 == itemData.SlotNum || 3 == itemData.SlotNum)
                {
                    lblSlotName.text = string.Empty;
                    itemSlot.SetActive(false);
                }
                else
                {
                    lblSlotName.text = strSlotNames[itemData.SlotNum];
                    itemSlot.SetActive(true);
                }

                // The thumbnail is reloaded when the item index changed, when InitControls has
                // hidden the image, or when no sprite name is set.
                if (_prevItemIDX != _itemIDX || !sprItemImage.gameObject.activeSelf || String.IsNullOrEmpty(sprItemImage.spriteName))
                {

                    // If no table row is found, no thumbnail is loaded, but _prevItemIDX is still
                    // updated.
                    itemRecord = CT_ItemInfos.I[itemData.ItemID];
                    if (itemRecord != null)
                        StartCoroutine(SetItemThumbnail(itemRecord.Atlas, itemRecord.Thumbnail));

                    _prevItemIDX = _itemIDX;
                }
            }
            yield return null;
        }
        /// <summary>
        /// Sets the selected.
        /// </summary>
        /// <param name="bSet">if set to <c>true</c> [b set].</param>
        public void SetSelected(bool bSet)
        {
            // Empty slots ignore selection. If the item is gone from RO_Item, only the selected
            // frame is toggled and the normal frame is left as it was.
            if (0 >= _itemIDX)
                return;

            if (RO_Item.GetItem(_itemIDX) != null)
            {
                sprFrame[0].gameObject.SetActive(!bSet);
                sprFrame[1].gameObject.SetActive(bSet);
            }
            else
                sprFrame[1].gameObject.SetActive(bSet);
        }
        /// <summary>
        /// Just for MessageReceiving, nothing else.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1822:MarkMembersAsStatic",
            Justification = "Required for Message Receiving")]
        public void MsgClickItem()
        {
            // Every early exit calls SetClickAllowAll before returning; the message is sent only
            // for a stored item that still exists with a positive count and a complete callback
            // target.
            if (0 >= _itemIDX)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }
            ItemData itemData = null;
            if( RO_Item.GetItem(_itemIDX) != null)
                itemData = RO_Item.GetItem(_itemIDX).GetItemData();
            if (itemData == null || 0 >= itemData.ItemCount || _caller == null || string.IsNullOrEmpty(_callerFunc))
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }
            // Passes this slot's GameObject as the message argument.
            _caller.SendMessage(_callerFunc, gameObject);
        }
    } // end of public class ctrlInventoryItem
