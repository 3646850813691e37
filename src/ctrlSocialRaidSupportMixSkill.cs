/*
 * Shows the season mix cards that were obtained and, when all of them were, fires an attack from
 * each card at the raid boss. Show loads each obtained card's image, fades the panel in and out,
 * then starts RunAttackMode, which launches one ball per card through BallAction. Balls finish
 * asynchronously: each landing spawns a damage effect, calls CallbackHit and decrements
 * attackCardCount, and RunAttackMode waits until that counter reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;


public class ctrlSocialRaidSupportMixSkill : sslControlUnit
{
    private TweenAlpha tweenFade;

    public UITexture[] supportCards;
    public UISprite[] cardBacks;
    public GameObject prefabAttack;
    public GameObject prefabDamage;
    private int attackCardCount = 0;

    public System.Action CallbackHit;
    public GameObject raidBossObject;
    public Camera bossLayerCamera;
    public Camera uiLayerCamera;
    public ctrlSocialRaidBattle_EnemyStatus bossStatus;

    protected override void Awake()
    {
        base.Awake();

        // The 0.01 s tween to alpha 0 hides the panel almost at once; FadeIn and FadeOut later
        // reuse this component with new ranges.
        tweenFade = gameObject.AddComponent<TweenAlpha>();
        tweenFade.to = 0f;
        tweenFade.duration = 0.01f;
        tweenFade.enabled = true;
        tweenFade.ResetToBeginning();
    }

    /// <summary>
    /// Card IDs recorded by SetCard, indexed by slot.
    /// </summary>
    int[] supportCardIDs = new int[5];
    private void FadeIn()
    {
        tweenFade.from = 0f;
        tweenFade.to = 1f;
        tweenFade.duration = 0.5f;
        tweenFade.enabled = true;
        tweenFade.ResetToBeginning();
    }

    private void FadeOut()
    {
        tweenFade.from = 1f;
        tweenFade.to = 0f;
        tweenFade.duration = 0.5f;
        tweenFade.enabled = true;
        tweenFade.ResetToBeginning();
    }
    private IEnumerator BallAction(GameObject ball, Vector3 targetPos)
    {
        yield return new WaitForSeconds(1f);

        // The world-space hit point is converted into the ball's parent space because the tween
        // moves localPosition; z is taken from the ball's world position.
        Vector3 newPos = ball.transform.parent.InverseTransformPoint(targetPos);
        newPos = new Vector3(newPos.x,newPos.y,ball.transform.position.z);

        TweenPosition twMove = ball.AddComponent<TweenPosition>();
        twMove.from = ball.transform.localPosition;
        twMove.duration = 0.3f;
        twMove.to = newPos;
        twMove.method = UITweener.Method.EaseIn;
        twMove.AddOnFinished(() =>
        {
            GameObject.DestroyImmediate(ball);
            GameObject damage= NGUITools.AddChild(gameObject, prefabDamage);
            damage.transform.localPosition = newPos;
            GameObject.Destroy(damage, 1f);
            if (CallbackHit != null)
            {
                CallbackHit();
            }
            // Counts down the number set in Show; RunAttackMode returns once it reaches zero.
            attackCardCount--;
        });
        twMove.enabled = true;
        twMove.ResetToBeginning();
    }
    public IEnumerator RunAttackMode()
    {
        for (int i = 0; i < supportCards.Length; ++i)
        {
            // 프리팹 인스턴스 게임오브젝트 생성
           GameObject goRush = NGUITools.AddChild(gameObject, prefabAttack);   // 공격 게임 오브젝트 생성
           goRush.transform.position = supportCards[i].gameObject.transform.position;
            // Balls start 0.1 s apart and each waits 1 s before moving, so they land one after
            // another.
            StartCoroutine(BallAction(goRush,bossStatus.bossHitPos[i]));
            yield return new WaitForSeconds(0.1f);
        }
        while (attackCardCount > 0)
        {
            yield return null;
        }
    }

    public IEnumerator Show(List<bool> mixCards)
    {
        DB_CardMultiple.Row seasonCards = DB_CardMultiple.GetSeasonCards("season");
        if (seasonCards == null || seasonCards.Attribute == null)
        {
            yield break;
        }

        // Slot i pairs the i-th mix card ID with mixCards[i]; obtained cards show their image and
        // the rest show the card back.
        List<int> ssCardIds = RO_Deck.GetMixCardList(seasonCards.Attribute.Cards);
        if (ssCardIds == null || ssCardIds.Count == 0)
        {            
            yield break;
        }

        for (int i = 0; i < ssCardIds.Count; ++i)
        {
            if (mixCards[i])
            {
                cardBacks[i].gameObject.SetActive(false);
                yield return StartCoroutine(SetCard(i, ssCardIds[i]));
            }
            else
            {
                cardBacks[i].gameObject.SetActive(true);
            }
        }

        FadeIn();
        yield return new WaitForSeconds(1.5f);
        FadeOut();
        // If any card was not obtained, the sequence ends after the fade with no attack.
        foreach (var value in mixCards)
        {
            if (!value)
            {
                yield break;
            }
        }
        attackCardCount = mixCards.Count;
        yield return StartCoroutine(RunAttackMode());
    }

    public IEnumerator SetCard(int idx, int CardID)
    {
        // Indices past supportCards are ignored, and the ID is only recorded when the material
        // loads.
        if (idx < supportCards.Length)
        {
            CT_CardInfos.Row cardR = CT_CardInfos.I[CardID];

            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardR.NormalImage));

            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardR.NormalImage);
            if (mat != null)
            {
                supportCards[idx].material = mat;
                supportCards[idx].mainTexture = mat.mainTexture;
                supportCardIDs[idx] = CardID;
            }
        }
        yield break;
    }
}
