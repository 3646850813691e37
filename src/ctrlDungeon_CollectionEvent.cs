/*
 * Fills a popup that describes a dice-event reward. SetCollectionEvent shows a collection coin's
 * name and count with its texture, and loads its collection effect under effectWiget.
 * SetAddItemEvent shows an item the same way but without an effect. Enter plays a sound and
 * enables the control, and CollectEffDestroy removes the spawned effect.
 */
using UnityEngine;
using System.Collections;
using Table;
using Dorvaria.Japan;


public class ctrlDungeon_CollectionEvent : sslControlUnit
{
    [SerializeField] private UITexture inputTex_Collection;
    [SerializeField] private UILabel input_CollectionName;
    [SerializeField] private UILabel input_Type;
    [SerializeField] private UISprite effectWiget;

    /// <summary>
    /// Holds the effect from the latest SetCollectionEvent call until CollectEffDestroy destroys
    /// it.
    /// </summary>
    private GameObject _CollectCoinEffect = null;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public IEnumerator SetCollectionEvent(DiceEndData data, Material material, CT_CollectCoinInfos.Row infoR)
    {
        // Name then count, so name Gold with CheckValue 3 reads Gold x3.
        input_CollectionName.text = string.Format("{0} x{1}", infoR.Name, data.CheckValue);
        input_Type.text = Localization.Get("ctrlDungeon_CollectionEvent0");

        // The texture widget is optional; when it is unassigned, only the image is skipped.
        if (null != inputTex_Collection)
        {
            inputTex_Collection.material = material;
            inputTex_Collection.mainTexture = material.mainTexture;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, infoR.CollectionEffect));
        GameObject collectcoineffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, infoR.CollectionEffect);

        // 이펙트 적용.
        if (null != collectcoineffect)
        {
            // The effect is parented to the widget's object, and when it carries a render-queue
            // pack it is sorted against that widget.
            _CollectCoinEffect = NGUITools.AddChild(effectWiget.gameObject, collectcoineffect);
            if (null != _CollectCoinEffect)
            {
                ctrlRenderQueuePack rqpack = _CollectCoinEffect.GetComponent<ctrlRenderQueuePack>();
                if(null != rqpack)
                {
                    rqpack.SetWidget(effectWiget);
                }
            }
        }
    }

    public void SetAddItemEvent(DiceEndData data, Material material, CT_ItemInfos.Row infoR)
    {
        input_CollectionName.text = string.Format("{0} x{1}", infoR.Name, data.CheckValue);
        input_Type.text = Localization.Get("ctrlDungeon_CollectionEvent1");

        if (null != inputTex_Collection)
        {
            inputTex_Collection.material = material;
            inputTex_Collection.mainTexture = material.mainTexture;
        }
    }

    public void Enter()
    {
		sslProcess.I.Sound.Play_Sound(304, null);

        ControlEnable();
    }

    public void CollectEffDestroy()
    {
        // 이펙트 삭제.
        if(null != _CollectCoinEffect)
        {
            Destroy(_CollectCoinEffect);
        }
        // Cleared in every case, so the field never keeps a destroyed object.
        _CollectCoinEffect = null;
    }
}
