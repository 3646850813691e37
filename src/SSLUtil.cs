using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Dorvaria.Japan;
using SSL;
using static Table.Enumerations;

/// <summary>
/// Helpers shared by the screens: time-limited cards and items (read from the player's tables
/// against the server clock), charm slots, trophy training, label text sizes, layer and parent
/// changes of objects, and counts of loaded objects for the debug popup.
/// </summary>
public static class SSLUtil
{
    public enum eLogCat
    {
        None,
        Build,
        Network,
        Data,
    }

    /// <summary>A log line tagged and coloured by its category.</summary>
    public static string LogC(string message, eLogCat category)
    {
        string color;
        switch (category)
        {
            case eLogCat.Build: color = "#00ffffff"; break;
            case eLogCat.Network: color = "#ffff00ff"; break;
            case eLogCat.Data: color = "#00ff00ff"; break;
            default: color = "#ffffffff"; break;
        }
        return string.Format("<color={0}>[{1}] {2}</color>", color, category, message);
    }

    #region Cards

    /// <summary>True for a card whose table row gives it a lifetime (it carries an expiry time).</summary>
    public static bool IsTimeLimitCard(InventoryData data)
    {
        if (data == null)
            return false;
        var info = CT_CardInfos.I[data.CardID];
        if (info == null)
            return false;
        switch (info.DurationType)
        {
            case DurationType.Duration:
            case DurationType.EquipDuration:
            case DurationType.StackDuration:
                return true;
        }
        return false;
    }

    /// <summary>True for a time-limited card whose expiry time has passed on the server clock.</summary>
    public static bool IsExpiredCard(InventoryData data)
    {
        return IsTimeLimitCard(data) && data.ExpireTime <= DB_Result.I.ServerTime;
    }

    /// <summary>The player's expired cards, keyed by card Idx.</summary>
    public static Dictionary<long, InventoryData> GetExpiredCardsInventoryData()
    {
        var expired = new Dictionary<long, InventoryData>();
        if (DB_Character.O == null)
            return expired;
        foreach (RO_Card card in DB_Character.O.Cards.Values)
        {
            InventoryData data = card.GetInventory(DB_Account.I.MID);
            if (data != null && IsExpiredCard(data))
                expired[card.Idx] = data;
        }
        return expired;
    }

    /// <summary>
    /// True when every card of the link list that the card's link skill names is in the deck
    /// (deck values are card Idx). A card without a link skill never links.
    /// </summary>
    public static bool IsCheckLinkSkillVaild(CT_CardInfos.Row cardInfo, Dictionary<DeckSlotNum, long> deckList)
    {
        if (cardInfo == null || deckList == null || cardInfo.LinkSkillID == 0)
            return false;
        var skillList = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.LinkSkillID);
        if (skillList == null)
            return false;
        var skill = CT_SkillInfos.I[skillList.SkillID];
        if (skill == null)
            return false;
        List<CT_LinkListInfos.Row> links = CT_LinkListInfos.I.Finds<CT_LinkListInfos.Row>("LinkListID", skill.LinkListID);
        if (links == null || links.Count == 0)
            return false;

        var deckCardIDs = new HashSet<int>();
        foreach (long idx in deckList.Values)
        {
            InventoryData inv = RO_Card.GetInventory(idx, DB_Account.I.MID);
            if (inv != null)
                deckCardIDs.Add(inv.CardID);
        }
        foreach (CT_LinkListInfos.Row link in links)
        {
            if (!deckCardIDs.Contains((int)link.CardID))
                return false;
        }
        return true;
    }

    #endregion

    #region Items

    /// <summary>True for an item whose table row gives it a lifetime.</summary>
    public static bool IsTimeLimitItem(ItemData item)
    {
        if (item == null)
            return false;
        var info = CT_ItemInfos.I[item.ItemID];
        if (info == null)
            return false;
        return info.DurationType == DurationType.Duration || info.DurationType == DurationType.EquipDuration;
    }

    /// <summary>True for a time-limited item whose end time has passed on the server clock.</summary>
    public static bool IsExpiredItem(ItemData item)
    {
        return IsTimeLimitItem(item) && item.TimeRemaining <= DB_Result.I.ServerTime;
    }

    /// <summary>Time left on a time-limited item (zero once expired or for other items).</summary>
    public static TimeSpan GetItemRestTime(ItemData item)
    {
        if (!IsTimeLimitItem(item))
            return TimeSpan.Zero;
        TimeSpan rest = item.TimeRemaining - DB_Result.I.ServerTime;
        return rest > TimeSpan.Zero ? rest : TimeSpan.Zero;
    }

    /// <summary>How many usable items of this material type the player holds.</summary>
    static int GetUsableItemCount(MaterialType type)
    {
        if (DB_Character.O == null)
            return 0;
        int count = 0;
        foreach (RO_Item item in RO_Item.GetItems(type))
        {
            ItemData data = item.GetItemData();
            if (data != null && !IsExpiredItem(data))
                count += data.ItemCount;
        }
        return count;
    }

    /// <summary>Card slot expansion items the player can still use.</summary>
    public static int GetRestSlotExtendItemCount()
    {
        return GetUsableItemCount(MaterialType.Expansion);
    }

    /// <summary>Ki potions the player can still use.</summary>
    public static int GetRestPosionCount()
    {
        return GetUsableItemCount(MaterialType.Potion);
    }

    /// <summary>The charms equipped in the charm slots and still in time, by slot.</summary>
    public static Dictionary<ItemSlotNum, ItemData> GetSlotItems()
    {
        var items = new Dictionary<ItemSlotNum, ItemData>();
        if (DB_Character.O == null)
            return items;
        foreach (var pair in RO_Charm.GetEquipItems())
        {
            if (!IsExpiredItem(pair.Value))
                items[pair.Key] = pair.Value;
        }
        return items;
    }

    /// <summary>The charm equipped in this slot (expired or not), or null.</summary>
    public static ItemData GetSlotItem(ItemSlotNum slot)
    {
        if (DB_Character.O == null)
            return null;
        ItemData item;
        return RO_Charm.GetEquipItems().TryGetValue(slot, out item) ? item : null;
    }

    /// <summary>The first charm slot with nothing equipped, or ItemSlotNum.Max when all are used.</summary>
    public static ItemSlotNum GetFirstEmptyItemSlotNum()
    {
        var equipped = DB_Character.O != null ? RO_Charm.GetEquipItems() : new Dictionary<ItemSlotNum, ItemData>();
        for (int i = (int)ItemSlotNum.None + 1; i < (int)ItemSlotNum.Max; ++i)
        {
            if (!equipped.ContainsKey((ItemSlotNum)i))
                return (ItemSlotNum)i;
        }
        return ItemSlotNum.Max;
    }

    #endregion

    /// <summary>The trophy the player is training (the equipped one), or 0 when none.</summary>
    public static int GetTrainingTropyID()
    {
        if (DB_Character.O == null)
            return 0;
        int id = 0;
        foreach (CharacterRefTrophyData data in DB_Character.O.TrophyExp.GetCharacterRefTrophyData().Values)
        {
            if (data.IsTraining)
                id = data.TrophyID;
        }
        return id;
    }

    public static bool IsCheckGuideHelperDislpayLayout(eLayOutInst layout)
    {
        return CT_GuideImageInfos.I != null && CT_GuideImageInfos.I.IsCheckGuideHelperDislpayLayout(layout);
    }

    /// <summary>
    /// The text cut to fit a label of the given size, counted in half-width units (a full-width
    /// character counts two), with "..." marking the cut.
    /// </summary>
    public static string GetLimitedSize(string text, int size)
    {
        if (string.IsNullOrEmpty(text) || size <= 0)
            return text ?? string.Empty;
        int width = 0;
        for (int i = 0; i < text.Length; ++i)
        {
            width += CharWidth(text[i]);
            if (width > size)
            {
                var sb = new StringBuilder();
                int cut = 0;
                for (int j = 0; j < text.Length && cut + CharWidth(text[j]) <= size - 3; ++j)
                {
                    cut += CharWidth(text[j]);
                    sb.Append(text[j]);
                }
                return sb.Append("...").ToString();
            }
        }
        return text;
    }

    static int CharWidth(char c)
    {
        return (c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F)) ? 1 : 2;
    }

    #region Objects

    /// <summary>Puts child under parent as a fresh local object on the parent's layer.</summary>
    public static void AttachChild(this GameObject parent, GameObject child)
    {
        if (parent == null || child == null)
            return;
        Transform t = child.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        SetLayerRecursively(child, parent.layer);
    }

    public static void SetLayerRecursively(this GameObject go, int layer)
    {
        if (go != null)
            ChangeLayersRecursively(go.transform, layer);
    }

    public static void ChangeLayersRecursively(this Transform trans, string layerName)
    {
        ChangeLayersRecursively(trans, LayerMask.NameToLayer(layerName));
    }

    public static void ChangeLayersRecursively(this Transform trans, int layer)
    {
        if (trans == null)
            return;
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; ++i)
            ChangeLayersRecursively(trans.GetChild(i), layer);
    }

    /// <summary>Live game objects; with log, each one's name goes to the log.</summary>
    public static int CountLoadedGameObjects(bool log)
    {
        Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>();
        if (log)
            foreach (Transform t in all)
                Debug.Log("GameObject: " + t.gameObject.name);
        return all.Length;
    }

    /// <summary>Distinct textures shown by live UITexture widgets; with log, each one's name.</summary>
    public static int CountLoadedTextures(bool log)
    {
        var textures = new HashSet<Texture>();
        foreach (UITexture widget in UnityEngine.Object.FindObjectsOfType<UITexture>())
        {
            if (widget.mainTexture != null && textures.Add(widget.mainTexture) && log)
                Debug.Log("Texture: " + widget.mainTexture.name);
        }
        return textures.Count;
    }

    /// <summary>Distinct clips held by live AudioSources; with log, each one's name.</summary>
    public static int CountLoadedAudio(bool log)
    {
        var clips = new HashSet<AudioClip>();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.clip != null && clips.Add(source.clip) && log)
                Debug.Log("AudioClip: " + source.clip.name);
        }
        return clips.Count;
    }

    #endregion
}
