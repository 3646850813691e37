/*
 * Runs the support-member attack. BuildAttackList slides in thumbnails of the first three support
 * members, and RunAttackMode then launches up to five projectile items along the paths in
 * memberItemPaths, slides the list back out and waits until the launched projectiles have arrived.
 * Each arrival reaches OnMovePahtComplete, which lowers deleteObjectCount, spawns a one-second
 * damage effect at the projectile and raises CallbackHit. AttackReady hides the extra-member
 * counter and resets the list position for the next run.
 */
using System.Collections;
using System.Collections.Generic;
using SSL.Battle;
using UnityEngine;
using Dorvaria.Japan;
using Mosframe.Linq;

public class ctrlSocialRaidMemberAttack : sslControlUnit {
    public GameObject prefBattleThumbnail;

    public GameObject prefMemberAttackItem;

    public GameObject prefDamege;

    public GameObject[] memberItemPaths;

    public GameObject memberAttackerList;
    private List<ctrlSocialRaidMemberItem> mainThumbnails = new List<ctrlSocialRaidMemberItem>();

    public GameObject[] memberAttackerPos;

    public GameObject[] memberAttackerEffect;

    /// <summary>
    /// Projectiles still in flight; assigned in RunAttackMode and lowered by OnMovePahtComplete.
    /// </summary>
    private int deleteObjectCount = 0;

    public System.Action CallbackHit = null;

    public GameObject AttackCountBg;
    public UILabel lblAttackCount;

    public void AttackReady()
    {
        AttackCountBg.SetActive(false);

        memberAttackerList.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Caps the projectile count at five; e.g. 8 members give 5 and 2 members give 2.
    /// </summary>
    public int ClacAttackEffectCount(int attackMemberCount)
    {
        return Mathf.Min(attackMemberCount, 5);
    }

    public IEnumerator RunAttackMode(BattleManager_SocialRaid manager)
    {
        var memberList = manager.SupportMembers;
        yield return StartCoroutine(BuildAttackList(manager));

        yield return new WaitForSeconds(0.5f);

        // Only three thumbnails fit, so the remaining members appear as a count; e.g. 7 members
        // show "+4".
        if(memberList.Count > 3)
        {
            AttackCountBg.SetActive(true);
            lblAttackCount.text = "+" + (memberList.Count - 3).ToString();
        }

        var count = ClacAttackEffectCount(memberList.Count);
        count = Mathf.Min(5, count);

        for (int i=0; i<count; i++)
        {
            // Projectiles are spread over at most three start paths, and over fewer when there are
            // fewer members; e.g. with 5 projectiles and 3 paths, projectiles 3 and 4 reuse paths
            // 0 and 1.
            int EffectPosNum = memberList.Count >= 3 ? 3 : memberList.Count;
            GameObject objMemberAttackItem = NGUITools.AddChild(memberItemPaths[i % EffectPosNum], prefMemberAttackItem);
            ctrlSocialRaidMemberAttackItem rewardMemberItem = objMemberAttackItem.GetComponent<ctrlSocialRaidMemberAttackItem>();

            // The route always comes from path i % 3, so memberItemPaths needs at least three
            // entries.
            iTweenPath tPath = (memberItemPaths[i % 3]).GetComponent<iTweenPath>();

            var newPath = new Vector3[tPath.nodeCount];
            tPath.nodes.CopyTo(newPath);

            if (EffectPosNum < 3)
            {
                iTweenPath sPath = (memberItemPaths[i % EffectPosNum]).GetComponent<iTweenPath>();
                tPath.nodes[0] = sPath.nodes[0];
            }

            // Start delays step by 0.2 s; e.g. projectile 4 starts 1.3 s after the item's own
            // one-second wait.
            StartCoroutine(rewardMemberItem.RunAttackMode(newPath, i * 0.2f + 0.5f));            
        }

        yield return new WaitForSeconds(1);

        TweenPosition tween = UITweener.Begin<TweenPosition>(memberAttackerList, 0.5f);
        tween.from = new Vector3(0, 0, 0);
        tween.to = new Vector3(300, 0, 0);
        tween.method = UITweener.Method.EaseIn;

        yield return new WaitForSeconds(0.5f);

        memberAttackerList.SetActive(false);

        // Assigned after the launches and the slide-out; the loop below ends once
        // OnMovePahtComplete has been called this many times.
        deleteObjectCount = count;

        while (0 < deleteObjectCount)
            yield return null;

        yield return null;
    }

    public IEnumerator BuildAttackList(BattleManager_SocialRaid manager)
    {
        var memberList = manager.SupportMembers;
        // The list starts 300 units to the right, and the tween below slides it to the origin.
        memberAttackerList.transform.localPosition = new Vector3(300f, 0f, 0f);
        memberAttackerList.SetActive(true);

        // Thumbnails from the previous run are destroyed before the new ones are built.
        foreach (var item in mainThumbnails)
            DestroyImmediate(item.gameObject);

        mainThumbnails.Clear();

        int monsterMaxHp = manager.Enemy.MaxHp;
        int curBossHp = (int)manager.Enemy.CurHp;
        int index = 0;

        float totalDamage = Mathf.Max(0, memberList.Sum(a => (int)a.Damage));

        foreach (var attack in memberList)
        {
            GameObject newThumbnail = NGUITools.AddChild(memberAttackerPos[index].gameObject, prefBattleThumbnail);

            if (newThumbnail != null)
            {
                newThumbnail.name = attack.Attribute.Name;

                newThumbnail.transform.localPosition = Vector3.zero;
                ctrlSocialRaidMemberItem Thumbnail = newThumbnail.GetComponent<ctrlSocialRaidMemberItem>();
                if (Thumbnail != null)
                {
                    var damage = 0.0f;
                    // A share is computed only when the boss has lost health and this member dealt
                    // damage; e.g. 300 out of a total of 1200 gives 0.25.
                    if(monsterMaxHp - curBossHp != 0 && attack.Damage != 0)
                    {
                        damage = (float)attack.Damage / totalDamage;
                    }
                    
                    yield return StartCoroutine(Thumbnail.ReadyDeck(attack, index + 1, damage ));
                    mainThumbnails.Add(Thumbnail);
                }
            }

            index++;

            // Only the first three members get thumbnails, matching the three positions used.
            if (index >= 3)
                break;
        }

        TweenPosition tween = UITweener.Begin<TweenPosition>(memberAttackerList, 0.5f);
        tween.from = memberAttackerList.transform.localPosition;
        tween.to = new Vector3(0, 0, 0);
        tween.method = UITweener.Method.EaseIn;

        yield return new WaitForSeconds(0.5f);

        foreach (var item in mainThumbnails)
            StartCoroutine(item.Active_ThumbnailEffect());
    }

    /// <summary>
    /// item is the arriving projectile, which ctrlSocialRaidMemberAttackItem passes as
    /// oncompleteparams.
    /// </summary>
    void OnMovePahtComplete(GameObject item)
    {
        deleteObjectCount--;

        GameObject handle = NGUITools.AddChild(gameObject, prefDamege);
        handle.transform.localPosition = item.transform.localPosition;
        // Setting the world position after the local one puts the effect exactly on the
        // projectile, whatever its parent.
        handle.transform.position = item.transform.position;

        Destroy(handle, 1);
        // The effect is removed after one second, the projectile without delay.
        Destroy(item);

        if (CallbackHit != null)
            CallbackHit();
    }

    protected override void Awake()
    {
        base.Awake();

        // Attacker effects start hidden.
        foreach (var item in memberAttackerEffect)
            item.SetActive(false);
    }

    public void init()
    {
        // Only the z of each path's local position is zeroed; x and y are kept.
        foreach (var item in memberItemPaths)
        {
            item.transform.localPosition =
                new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
        }
    }

    public void ResetPaths()
    {
        init();
    }
}
