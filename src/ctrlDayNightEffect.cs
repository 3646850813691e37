/*
 * Keeps at most one day/night particle effect under effectRoot. SetEffect skips repeat requests
 * and type 0, clears the old effect, and loads the prefab named in dayEffectNames for the type
 * from the effect bundle. If a base widget and a render-queue pack exist, it ties the effect's
 * render order to that widget. Release clears the effect and resets the stored type, so the next
 * SetEffect call rebuilds it.
 */
using UnityEngine;
using System.Collections;
using Table;


public class ctrlDayNightEffect : sslControlUnit
{
    [SerializeField] private GameObject effectRoot;
    [SerializeField] private UIWidget baseWidget;
    [SerializeField] private string[] dayEffectNames;

    private GameObject dayNightEffect;
    /// <summary>
    /// Value 0 is treated as no effect.
    /// </summary>
    private layoutMain.eDayNightType currEffectType = 0;

    public UIWidget BaseWidget { get { return baseWidget; } set { baseWidget = value; } }

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }


    public override IEnumerator Release()
    {
        yield return StartCoroutine(ClearDayNightEffect());
        currEffectType = 0;
        yield return StartCoroutine(base.Release());
    }


    private IEnumerator ClearDayNightEffect()
    {
        if (null == dayNightEffect)
            yield break;

        // Particles are stopped and cleared before the object is destroyed.
        ParticleSystem[] particles = dayNightEffect.GetComponentsInChildren<ParticleSystem>();
        if (null != particles)
        {
            foreach (ParticleSystem ps in particles)
            {
                ps.Stop();
                ps.Clear();
            }
        }

        Destroy(dayNightEffect);
        dayNightEffect = null;
    }


    public IEnumerator SetEffect(layoutMain.eDayNightType targetEffectType)
    {
        if (targetEffectType == currEffectType || targetEffectType == 0)
            yield break;

        // Stored before loading, so a failed load still counts as set and the same type is not
        // tried again until Release resets it.
        currEffectType = targetEffectType;

        if(null != dayNightEffect)
        {
            yield return StartCoroutine(ClearDayNightEffect());
        }

        // Types map to names from 1: type 1 uses dayEffectNames[0], type 2 uses dayEffectNames[1].
        int targetEffectIndex = (int)targetEffectType - 1;
        if (null == dayEffectNames || targetEffectIndex >= dayEffectNames.Length || string.IsNullOrEmpty(dayEffectNames[targetEffectIndex]))
            yield break;

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, dayEffectNames[targetEffectIndex]));

        GameObject prefEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, dayEffectNames[targetEffectIndex]);
        if (null == prefEffect)
            yield break;

        dayNightEffect = NGUITools.AddChild(effectRoot, prefEffect);

        // The spawned effect is kept even without a widget or pack; only the render-queue link is
        // skipped.
        if (null == baseWidget)
            yield break;

        ctrlRenderQueuePack rq = dayNightEffect.GetComponent<ctrlRenderQueuePack>();
        if (null == rq)
            yield break;

        rq.SetWidget(baseWidget);
    }
}
