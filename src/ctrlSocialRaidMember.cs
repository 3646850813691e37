/*
 * Shows a three-slot ranking window of raid support members around the local player, with each
 * member's share of the total damage, and slides the panel in or out. ReadyMember fills the slots
 * and records the player's slot and the old and new rank positions; setUser then passes the rank
 * change to that slot's item. ReadyMember clears its list without destroying the thumbnails in it,
 * so DeleteMember has to run between calls for the old thumbnails to be removed.
 */
using System.Collections;
using System.Collections.Generic;
using SSL.Battle;
using UnityEngine;
using Dorvaria.Japan;
using Mosframe.Linq;

public class ctrlSocialRaidMember : sslControlUnit
{
    public GameObject prefBattleThumbnail;

    public GameObject[] members;

    public GameObject countBack;
    public UILabel lblCount;

    /// <summary>
    /// Thumbnails created by ReadyMember, in slot order; userIndex indexes into this list.
    /// </summary>
    private List<ctrlSocialRaidMemberItem> mainThumbnails = new List<ctrlSocialRaidMemberItem>();

    public int rankingIndex;
    public int oldRankingIndex;
    private int userIndex;

    public bool isActive = true;

    public IEnumerator ReadyMember(BattleManager_SocialRaid manager)
    {
        mainThumbnails.Clear();

        BattleActor enemy = manager.Enemy;
        if (enemy == null)
            yield break;

        int monsterMaxHp = enemy.MaxHp;
        int curBossHp = (int)enemy.CurHp;

        var memberList = manager.SupportMembers;
        var myData = memberList.Find(x => x.MID == DB_Account.I.MID);
        int rankIndex = memberList.IndexOf(myData);

        // The previous rank is kept so setUser can pass oldRankingIndex - rankingIndex; e.g.
        // moving from index 4 to index 2 gives 2.
        oldRankingIndex = rankingIndex;
        rankingIndex = rankIndex;
        // The window starts one place above the player. With 10 members, rank index 5 gives rows
        // 4..6; rank index 9 first gives start 8 and end 9, and the check below moves start to 7
        // so rows 7..9 show. A player missing from the list gets IndexOf -1 and start 0.
        int startIndex = (rankIndex - 1) >= 0 ? (rankIndex - 1) : 0;

        int endIndex = (startIndex + 2) < memberList.Count() ? (startIndex + 2) : (memberList.Count() - 1);
        // With fewer than three members the window is not shifted; e.g. two members give start 0
        // and end 1.
        if ((startIndex + 2) >= memberList.Count() && 3 <= memberList.Count() )
        {
            startIndex--;
        }

        int posIndex = 0;

        // Each damage is truncated to int before summing, and the total is floored at 0.
        float totalDamage = Mathf.Max(0, memberList.Sum(a => (int)a.Damage));

        for (int i = startIndex; i <= endIndex; i++ )
        {
            // Slot posIndex runs from 0 to at most 2, so members needs three entries.
            GameObject newThumbnail = NGUITools.AddChild(members[posIndex].gameObject, prefBattleThumbnail);

            if (newThumbnail != null)
            {
                if (memberList[i] != null && memberList[i].Attribute != null)
                {
                    newThumbnail.name = memberList[i].Attribute.Name;
                }
                else
                {
                    newThumbnail.name = "UnKnown";
                }

                newThumbnail.transform.localPosition = Vector3.zero;
                ctrlSocialRaidMemberItem Thumbnail = newThumbnail.GetComponent<ctrlSocialRaidMemberItem>();
                if (Thumbnail != null)
                {
                    var damage = 0.0f;
                    // A zero total leaves the share at 0 instead of dividing by zero.
                    if (totalDamage != 0)
                    {
                        damage = memberList[i].Damage / totalDamage;
                    }

                    // The rank shown is one-based, i + 1.
                    yield return StartCoroutine(Thumbnail.ReadyDeck(memberList[i], i + 1, damage));

                    if(i == rankIndex)
                    {
                        userIndex = posIndex;
                    }
                    mainThumbnails.Add(Thumbnail);
                }
            }

            posIndex++;
        }

        // Shows the full member count, not the size of the window.
        lblCount.text = memberList.Count().ToString();
    }

    public IEnumerator ActionThumbnailFX(bool flag)
    {       
        // Start effects run one slot after another. With flag false nothing plays, and the method
        // only waits about two seconds.
        foreach (GameObject go in members)
        {
            ctrlBattle_CardThumbnail thum = go.GetComponentInChildren<ctrlBattle_CardThumbnail>();

            if (thum != null)
            {
                if (flag)
                    yield return StartCoroutine(thum.Active_RaidDamageStart());
            }
        }

        yield return new WaitForSeconds(2);

        foreach (GameObject go in members)
        {
            ctrlBattle_CardThumbnail thum = go.GetComponentInChildren<ctrlBattle_CardThumbnail>();

            if (thum != null)
            {
                if(flag)
                    yield return StartCoroutine(thum.Active_RaidDamageEnd());
            }
        }

        yield return null;
    }

    public void SetActive(bool type)
    {
        gameObject.SetActive(type);
        countBack.SetActive(type);
    }

    public void DeleteMember()
    {
        foreach (var item in mainThumbnails)
            DestroyImmediate(item.gameObject);

        mainThumbnails.Clear();
    }

    public void setUser(bool first = false)
    {
        // Guards against the player's slot being absent when fewer thumbnails were built.
        if (mainThumbnails.Count > userIndex)
        {
            mainThumbnails[userIndex].SetUser(oldRankingIndex - rankingIndex, first);
        }
    }

    public void setTweenActive(bool active, float dur)
    {
        // A call with the current state is ignored, so a running tween is not restarted.
        if (isActive == active)
            return;

        isActive = active;

        // A zero duration is raised to 0.1 s.
        if (dur == 0)
            dur = 0.1f;

        var tPos = UITweener.Begin<TweenPosition>(this.gameObject, dur);
        var toPos = new Vector3(1f, 1.5f, 0);
        // Hiding sends the panel 300 units right of its shown position (1, 1.5), and the count
        // panel from (-75, 220) to (225, 220).
        if (active == false)
            toPos.x += 300;
        tPos.from = this.gameObject.transform.localPosition;
        tPos.to = toPos;
        tPos.method = UITweener.Method.EaseIn;

        var tPos2 = UITweener.Begin<TweenPosition>(this.countBack.gameObject, dur);
        var toPos2 = new Vector3(-75f, 220f, 0f);

        if (active == false)
            toPos2.x += 300;

        tPos2.from = this.countBack.transform.localPosition;
        tPos2.to = toPos2;
        tPos2.method = UITweener.Method.EaseIn;
    }
}
