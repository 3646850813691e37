/*
 * Fills one dungeon entry of a list and reports clicks on it. SetDungeonItem records the caller
 * object and message name, loads the list image material and a flag effect from bundles, shows the
 * name, and sets the lock and clear markers from the clear archive rows of this dungeon and of its
 * prerequisite PreviousDC. SetLock keeps the lock layer and the public isEnter flag opposite each
 * other. MsgClickedItem plays a sound and sends the stored message to the caller with this item as
 * its argument. Release destroys the instantiated flag effect before the base release runs.
 */
using UnityEngine;
using System.Collections;

public class ctrlAdventure_DungeonItem : sslControlUnit
{
    [SerializeField] private UILabel input_DungeonName;
    [SerializeField] private GameObject lastFlagRoot;
    [SerializeField] private GameObject layerLock;
    [SerializeField] private GameObject clear;
    [SerializeField] private UITexture texDungeon;
    [SerializeField] private GameObject selectedFlag;
    [SerializeField] private string lastFlagEffectName;
    [HideInInspector] public bool isEnter;
    [HideInInspector] public Dorvaria.Japan.CT_DungeonInfos.Row _dungeonInfoR;
    [HideInInspector] public Table.Enumerations.DungeonType dungeonType;
    private GameObject InstFlagEffect;

    private GameObject _caller;
    private string _func = string.Empty;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        if (InstFlagEffect != null)
        {
            // The flag effect is created by SetDungeonItem, so it is removed here before the base
            // release.
            DestroyImmediate(InstFlagEffect, true);
        }

        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        base.Awake();
        // Only checks that the six object references are assigned and logs an error when one is
        // missing; nothing else is set up.
        if (input_DungeonName != null
                && lastFlagRoot != null
                && layerLock != null
                && clear != null
                && texDungeon != null
                && selectedFlag != null )
        {

          

        }
        else
        {
            Debug.LogError("ctrlAdventure_DungeonItem in not Valid");
        }
    }
    
    public IEnumerator SetDungeonItem(GameObject caller, string func, Dorvaria.Japan.CT_DungeonInfos.Row dungeonInfoR, Table.Enumerations.DungeonType _dungeonType)
    {
        _caller = caller;
        _func = func;
        dungeonType = _dungeonType;

        // Caller, message and type are stored before this check, so with a null row a click still
        // sends the message while _dungeonInfoR keeps its earlier value.
        if (dungeonInfoR == null) yield break;

        _dungeonInfoR = dungeonInfoR;
        selectedFlag.SetActive(false);

        // Each asset is fetched only after its bundle load has finished; a missing material leaves
        // the texture as it was.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfoR.DungeonListImage));
        Material mat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonInfoR.DungeonListImage);
        if (mat != null)
        {
            texDungeon.material = mat;
            texDungeon.mainTexture = mat.mainTexture;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, lastFlagEffectName));
        GameObject lastFlagEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, lastFlagEffectName);

        if (lastFlagEffect != null)
        {

            // The effect becomes a child of lastFlagRoot, so SetLastVistFlag shows or hides it by
            // toggling that root.
            InstFlagEffect = NGUITools.AddChild(lastFlagRoot, lastFlagEffect);

            if (InstFlagEffect != null)
            {

                ctrlRenderQueuePack rqPack = InstFlagEffect.GetComponent<ctrlRenderQueuePack>();

                if (rqPack != null)
                {
                    rqPack.SetWidget(selectedFlag.GetComponent<UISprite>());
                }
            }

        }

        input_DungeonName.text = dungeonInfoR.Name;

        // 던전 선행 오픈 체크
        Dorvaria.Japan.DB_ClearDungeonArchive.Row clearedDungeon = Dorvaria.Japan.DB_ClearDungeonArchive.I.Find<Dorvaria.Japan.DB_ClearDungeonArchive.Row>("DungeonID", dungeonInfoR.DungeonID);
        Dorvaria.Japan.DB_ClearDungeonArchive.Row previousClearedDungeon = Dorvaria.Japan.DB_ClearDungeonArchive.I.Find<Dorvaria.Japan.DB_ClearDungeonArchive.Row>("DungeonID", dungeonInfoR.PreviousDC);

        // With a record for this dungeon, the lock follows the prerequisite (open when PreviousDC
        // is 0, locked while its count is 0 or less) and the clear mark shows once its own count
        // reaches 1. Without one, the clear mark is hidden and the entry opens only when
        // PreviousDC is 0 or the prerequisite count is at least 1; for example, no own record and
        // a prerequisite count of 2 gives an open entry without a clear mark.
        if (clearedDungeon != null)
        {
            if (dungeonInfoR.PreviousDC != 0)
            {
                if (previousClearedDungeon.Count.Value <= 0)
                {
                    SetLock(true);
                }
                else
                {
                    SetLock(false);
                }
            }
            else
            {
                SetLock(false);
            }

            if (clearedDungeon.Count.Value >= 1)
            {
                clear.SetActive(true);
            }
            else
            {
                clear.SetActive(false);
            }

        }
        else
        {
            if (dungeonInfoR.PreviousDC == 0)
            {
                clear.SetActive(false);
                SetLock(false);
            }
            else
            {
                if (previousClearedDungeon != null)
                {
                    if (previousClearedDungeon.Count >= 1)
                    {
                        clear.SetActive(false);
                        SetLock(false);
                    }
                    else
                    {
                        clear.SetActive(false);
                        SetLock(true);
                    }
                }
                else
                {
                    clear.SetActive(false);
                    SetLock(true);
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Keeps isEnter as the inverse of the visible lock layer.
    /// </summary>
    private void SetLock(bool isLock)
    {
        layerLock.SetActive(isLock);
        isEnter = !isLock;
    }

    public void SetLastVistFlag(bool enable = true)
    {
        if (null == lastFlagRoot) return;
        lastFlagRoot.SetActive(enable);
    }

    public void SetSelectedFlag(bool isSelect)
    {
        selectedFlag.SetActive(isSelect);
    }

    public void MsgClickedItem()
    {
        sslProcess.I.Sound.Play_Sound(100);

        if (_caller != null && !string.IsNullOrEmpty(_func))
        {
            // SendMessage looks the method up by name on the caller's components; by default Unity
            // logs an error when none of them has it.
            _caller.SendMessage(_func, this);
        }
    }

}
