/*
 * Builds the state of one card collection from table rows and the player's card archive. The
 * constructor gathers the archived card IDs that belong to the collection, then derives Status
 * once; nothing in this class recomputes it afterward.
 */
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;

public class CollectionData {
    public int CollectionID;
    public CollectionStatus Status;
    
    public List<int> cardID = new List<int>();

    public CollectionData(int collectionID) {
        CollectionID = collectionID;

        var r = CT_CollectionListInfos.I.Finds<CT_CollectionListInfos.Row>("CollectionID", collectionID);
        if (r != null) {
            for (int i = 0; i < r.Count; i++) {
                if (DB_GetCardArchive.I.ContainsKey(r[i].CardID))
                    cardID.Add((int)r[i].CardID);
            }
        }
        
        Status = GetStatus();
    }

    /// <summary>
    /// The order of checks matters: a logged clear is tested before completeness, so a collection
    /// that is both complete and already cleared reports Complete, not HasReward.
    /// </summary>
    private CollectionStatus GetStatus() {
        // 이미 클리어 처리를 했는지 확인
        if (DB_ClearCollectionLog.I.ContainsKey(CollectionID))
            return CollectionStatus.Complete;
        
        if (IsCompleteCollection())
            return CollectionStatus.HasReward;

        return CollectionStatus.Ing;
    }

    /// <summary>
    /// Returns true only when every listed card ID is in DB_GetCardArchive. A collection with no
    /// rows also returns true, because the loop never runs.
    /// </summary>
    public bool IsCompleteCollection() {
        var r = CT_CollectionListInfos.I.Finds<CT_CollectionListInfos.Row>("CollectionID", CollectionID);
        for (int i = 0; i < r.Count; i++) {
            if (!DB_GetCardArchive.I.ContainsKey(r[i].CardID))
                return false;
        }

        return true;
    }
}
