/*
 * Builds and animates the ranking scroll shown when the player's raid rank changes. ReadyMember
 * clears old rows and moves the three current rows out of scriptMember.members into slots 0-2. It
 * fills slots 3-6 with filler rows and slots 7-9 with the ranks around the player's new position,
 * with rows 142 units apart. StartMove enlarges the player's old row, TweenScaleInComplete parks
 * it under scrollTemp and scrolls the list up by 994 (seven rows), and TweenScaleOutComplete puts
 * it back and slides it to its new row. mainThumbnails holds every built row in build order, so
 * indices 0-2 are the starting rows the animation picks from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe.Linq;
using Dorvaria.Japan;
using SSL;

public class ctrlSocialRaidScrollMember : sslControlUnit
{
    public GameObject prefBattleThumbnail;
    public GameObject scrollTemp;
    public ctrlSocialRaidMember scriptMember;

    /// <summary>
    /// Rows owned by this list, in build order; ReadyMember destroys and clears them before
    /// rebuilding.
    /// </summary>
    List<ctrlSocialRaidMemberItem> mainThumbnails = new List<ctrlSocialRaidMemberItem>();

    public IEnumerator ReadyMember(sysBattlePlayer user, sysBattlePlayer enemy)
    {
        yield break;
    }

    public IEnumerator ReadyMember(BattleManager_SocialRaid manager)
    {
        // Resetting y to 0 undoes the 994-unit scroll left by a previous animation.
        Vector3 pos = gameObject.transform.localPosition;
        pos.y = 0;
        gameObject.transform.localPosition = pos;

        // 기존 아이템들을 모두 제거한다.
        foreach (var item in mainThumbnails)
        {
            if (item)
            {
                // DestroyImmediate removes old rows at once, so they are not mixed with the new
                // rows in the same frame.
                GameObject.DestroyImmediate(item.gameObject);
            }
        }
        mainThumbnails.Clear();
        // Start rows must be added first so they occupy mainThumbnails[0..2], which StartMove and
        // the tween callbacks index.
        yield return StartCoroutine(ReadyStartMember());
        yield return StartCoroutine(ReadyChangeMember(manager));

        // Turning the object off and on again runs OnDisable and OnEnable on it and its children
        // after the rebuild.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public IEnumerator ReadyStartMember()
    {
        for (int i = 0; i < 3; i++)
        {
            // Slots without a row are skipped, but the next row still takes its own y, so a gap is
            // left.
            if (scriptMember.members[i].transform.childCount == 0)
            {
                continue;
            }

            Transform child = scriptMember.members[i].transform.GetChild(0);
            // Setting parent keeps world position, so localPosition is set right after; slot i
            // lands at y = 149 - i*142, which gives 149, 7 and -135.
            child.parent = transform;
            child.position = Vector3.zero;
            child.localPosition = new Vector3(0, 149 - i * 142, 0);
            child.localScale = new Vector3(1, 1, 1);

            ctrlSocialRaidMemberItem Thumbnail = child.GetComponent<ctrlSocialRaidMemberItem>();
            mainThumbnails.Add(Thumbnail);
        }

        yield return null;
    }

    public IEnumerator ReadyStartMember(sysBattlePlayer user, sysBattlePlayer enemy)
    {

        for (int i = 0; i < 3; i++)
        {
            if (scriptMember.members[i].transform.childCount == 0)
            {
                continue;
            }

            Transform child = scriptMember.members[i].transform.GetChild(0);
            child.parent = transform;
            child.position = Vector3.zero;
            child.localPosition = new Vector3(0, 149 - i * 142, 0);
            child.localScale = new Vector3(1, 1, 1);

            ctrlSocialRaidMemberItem Thumbnail = child.GetComponent<ctrlSocialRaidMemberItem>();
            mainThumbnails.Add(Thumbnail);
        }

        yield return null;
    }

    public IEnumerator ReadyChangeMember(sysBattlePlayer user, sysBattlePlayer enemy)
    {
        yield break;
    }

    public IEnumerator ReadyChangeMember(BattleManager_SocialRaid manager)
    {
        // Ranks follow list order, so myData's index is the player's zero-based rank.
        List<RO_RaidMember> memberList = manager.SupportMembers;
        RO_RaidMember myData = memberList.Find(x => x.MID == DB_Account.I.MID);
        int rankIndex = memberList.IndexOf(myData);

        // A three-row window around the player: rank 2 of 5 gives start 1 and end 3. Rank 0, or an
        // index of -1, clamps start to 0.
        int startIndex = (rankIndex - 1 >= 0) ? rankIndex - 1 : 0;
        int endIndex = (startIndex + 2 < memberList.Count()) ? startIndex + 2 : memberList.Count() - 1;

        // At the last rank the window shifts up so the player sits on its bottom row: rank 4 of 5
        // gives start 3 and end 4, then start 2, so ranks 2-4 are shown.
        if (startIndex + 2 >= memberList.Count() && memberList.Count() >= 3)
        {
            startIndex--;
        }

        int posIndex = 0;
        // Only positive damage counts toward the total used for each row's share.
        int totalDamage = 0;
        for (int i = 0; i < memberList.Count; ++i) {
            if (memberList[i] != null && memberList[i].Damage > 0) {
                totalDamage += memberList[i].Damage;
            }
        }

        for (int i = startIndex; i <= endIndex; ++i)
        {
            if (memberList[i] == null)
            {
                continue;
            }

            // The player's own rank gets no row but still advances posIndex, leaving its slot
            // empty for the row that TweenScaleOutComplete slides in.
            if (memberList[i].MID == DB_Account.I.MID)
            {
                posIndex++;
            }
            else
            {
                GameObject newThumbnail = NGUITools.AddChild(gameObject, prefBattleThumbnail);
                if (newThumbnail != null)
                {
                    newThumbnail.name = memberList[i].Attribute.Name;
                    // New rows start at slot 7: y = 149 - (7+posIndex)*142, so posIndex 0, 1 and 2
                    // give -845, -987 and -1129. After the 994-unit scroll these line up with the
                    // start rows at 149, 7 and -135.
                    newThumbnail.transform.localPosition = new Vector3(0, 149 - ((7 + posIndex) * 142), 0);

                    ctrlSocialRaidMemberItem Thumbnail = newThumbnail.GetComponent<ctrlSocialRaidMemberItem>();
                    if (Thumbnail != null)
                    {
                        float damage = 0;
                        if (totalDamage > 0 && memberList[i].Damage > 0) {
                            // Share of the total: damages of 300 and 100 give 0.75 and 0.25, and a
                            // zero-damage member keeps 0.
                            damage = (float)(memberList[i].Damage + (float)0) / (float)totalDamage;
                        }
                        // The rank label passed is i + 1, the member's one-based rank.
                        yield return StartCoroutine(Thumbnail.ReadyDeck(memberList[i], i + 1, damage));
                        mainThumbnails.Add(Thumbnail);
                    }
                }
                posIndex++;
            }
        }

        // Slots 6 down to 3 get filler rows between the start rows and the new window, so the
        // scroll passes through them. They reuse members by i modulo the count (4 members give 2,
        // 1, 0, 3) and are labelled 7 to 4 from the slot, not the member.
        for (int i = 6; i >= 3; --i)
        {
            GameObject newThumbnail = NGUITools.AddChild(gameObject, prefBattleThumbnail);
            if (newThumbnail != null)
            {
                int idx = (i % memberList.Count());
                newThumbnail.name = memberList[idx].Attribute.Name;
                newThumbnail.transform.localPosition = new Vector3(0, 149 - (i * 142), 0);

                ctrlSocialRaidMemberItem Thumbnail = newThumbnail.GetComponent<ctrlSocialRaidMemberItem>();
                if (Thumbnail != null)
                {
                    float damage = 0;
                    if (totalDamage > 0 && memberList[idx].Damage > 0) {
                        damage = (float)(memberList[idx].Damage + (float)0) / (float)totalDamage;
                    }
                    yield return StartCoroutine(Thumbnail.ReadyDeck(memberList[idx], i + 1, damage));
                    mainThumbnails.Add(Thumbnail);
                }
            }
        }
    }

    public void StartMove()
    {
        // At least two rows are needed because the target may be mainThumbnails[1].
        if (mainThumbnails.Count < 2)
        {
            return;
        }

		if (DB_Raid.GetCurrRaidMemberData() != null)
        {
			var data = DB_Raid.GetCurrRaidMemberData();
			int rankingCount = data.Count;
            // Picks the player's old row in the start window: index 0 for rank 0, index 2 for the
            // last rank when there are at least three, otherwise the middle row. Both tween
            // callbacks repeat this choice, so all three steps act on the same row.
            ctrlSocialRaidMemberItem target = mainThumbnails[1];
            if (scriptMember.oldRankingIndex == 0 ) {
                target = mainThumbnails[0];
            }
            else if (rankingCount >= 3 && rankingCount - 1 == scriptMember.oldRankingIndex) {
                target = mainThumbnails[2];
            }
            // A 0.2 s ease-in to 1.3x scale; when it finishes, eventReceiver calls
            // TweenScaleInComplete.
            TweenScale tweenScale = UITweener.Begin<TweenScale>(target.gameObject, 0.2f);
            tweenScale.from = target.gameObject.transform.localScale;
            Vector3 scale = target.gameObject.transform.localScale;
            scale.x = scale.y = 1.3f;
            tweenScale.to = scale;
            tweenScale.method = UITweener.Method.EaseIn;
            tweenScale.eventReceiver = gameObject;
            tweenScale.callWhenFinished = "TweenScaleInComplete";
            tweenScale.delay = 0;

            sslProcess.I.Sound.Play_Sound(5010);

            UIWidget[] widget = target.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget item in widget)
            {
                // Raising the depth of every widget in the row by 100 draws the enlarged row above
                // its neighbours.
                item.depth += 100;
            }
		}
    }

    public void TweenScaleInComplete(TweenScale sender)
    {
        if (!sender)
        {
            return;
        }

		if (DB_Raid.GetCurrRaidMemberData() != null)
		{
			var data = DB_Raid.GetCurrRaidMemberData();
			int rankingCount = data.Count;
            ctrlSocialRaidMemberItem target = mainThumbnails[1];
            if (scriptMember.oldRankingIndex == 0 ) {
                target = mainThumbnails[0];
            }
            else if (rankingCount >= 3 && rankingCount - 1 == scriptMember.oldRankingIndex) {
                target = mainThumbnails[2];
            }
            // Under scrollTemp the row keeps its world position and no longer moves with this
            // object, so it stays in place while the list scrolls.
            target.gameObject.transform.parent = scrollTemp.transform;

            TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(gameObject, 1f);
            Vector3 endPos = gameObject.transform.localPosition;
            // 994 is seven rows of 142, which brings slots 7-9 up to where slots 0-2 were.
            endPos.y += 994;
            tweenPosition.from = gameObject.transform.localPosition;
            tweenPosition.to = endPos;
            tweenPosition.method = UITweener.Method.EaseInOut;
            tweenPosition.eventReceiver = gameObject;
            tweenPosition.callWhenFinished = "TweenScaleOutComplete";
        }
    }

    public void TweenScaleOutComplete(TweenPosition sender)
    {
        if (!sender)
        {
            return;
        }
        if (DB_Raid.GetCurrRaidMemberData() != null)
        {
			var data = DB_Raid.GetCurrRaidMemberData();
			int rankingCount = data.Count;
            // The repositioning below needs at least two ranks.
            if (rankingCount < 2) {
                return;
            }

            ctrlSocialRaidMemberItem target = mainThumbnails[1];
            if (scriptMember.oldRankingIndex == 0) {
                target = mainThumbnails[0];
            }
            else if (rankingCount >= 3 && rankingCount - 1 == scriptMember.oldRankingIndex) {
                target = mainThumbnails[2];
            }

            // Back under this object, which has now scrolled; the parent setter keeps world
            // position, so localPosition now reflects the scrolled list.
            target.gameObject.transform.parent = gameObject.transform;

            TweenScale tweenScale = UITweener.Begin<TweenScale>(target.gameObject, 0.2f);
            tweenScale.from = target.gameObject.transform.localScale;
            Vector3 scale = target.gameObject.transform.localScale;
            scale.x = scale.y = 1;
            tweenScale.to = scale;
            tweenScale.method = UITweener.Method.EaseIn;
            tweenScale.delay = 0;

            TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(target.gameObject, 0.2f);
            tweenPosition.from = target.gameObject.transform.localPosition;
            Vector3 pos = target.gameObject.transform.localPosition;

            // The row moves by (old row - new row) * 142, where rank 0 is the top row, the last
            // rank is the bottom row and any other rank is the middle row. With fewer than three
            // ranks there are only two rows, so the move is one row up or down.
            if (rankingCount < 3)
            {
                if (scriptMember.oldRankingIndex != 0 && scriptMember.rankingIndex == 0)
                {
                    pos.y += 142;
                }
                else if (scriptMember.oldRankingIndex == 0 && scriptMember.rankingIndex != 0)
                {
                    pos.y -= 142;
                }
            }
            else
            {
                // A move from the middle row to the top row goes one row up.
                if (scriptMember.oldRankingIndex != 0 &&
                    scriptMember.oldRankingIndex != rankingCount - 1 &&
                    scriptMember.rankingIndex == 0)
                {
                    pos.y += 142;
                }

                if (scriptMember.oldRankingIndex != 0 &&
                    scriptMember.oldRankingIndex != rankingCount - 1 &&
                    scriptMember.rankingIndex != 0 &&
                    scriptMember.rankingIndex == rankingCount - 1)
                {
                    pos.y -= 142;
                }
                else if (scriptMember.oldRankingIndex != 0 &&
                    scriptMember.oldRankingIndex == rankingCount - 1 &&
                    scriptMember.rankingIndex == 0)
                {
                    // A move from the last rank to rank 0 crosses two rows, +284; for example,
                    // rank 4 of 5 rising to first.
                    pos.y += 284;
                }
                else if (scriptMember.oldRankingIndex != 0 &&
                    scriptMember.oldRankingIndex == rankingCount - 1 &&
                    scriptMember.rankingIndex != 0 &&
                    scriptMember.rankingIndex != rankingCount - 1)
                {
                    pos.y += 142;
                }
                else if (scriptMember.oldRankingIndex == 0 &&
                    scriptMember.rankingIndex != 0 &&
                    scriptMember.rankingIndex != rankingCount - 1)
                {
                    pos.y -= 142;
                }
                else if (scriptMember.oldRankingIndex == 0 &&
                    scriptMember.rankingIndex != 0 &&
                    scriptMember.rankingIndex == rankingCount -1)
                {
                    // Rank 0 falling to the last rank moves two rows down.
                    pos.y -= 284;
                }
            }

            // This 0.2 s move runs alongside the scale back to 1; when the row keeps its place,
            // pos is left unchanged.
            tweenPosition.to = pos;
            tweenPosition.method = UITweener.Method.EaseIn;
            tweenPosition.delay = 0;
        }
    }
}
