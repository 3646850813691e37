/*
 * Plays a holy-skill attack in which each entry of holySkillItems runs its own attack along the
 * holyPaths entry at the same index, so holyPaths needs at least as many entries. RunAttackMode
 * raises waitCompleteEvent once per started item and then waits until OnMovePahtComplete has
 * lowered it back to zero; each of those calls also raises CallbackHit, hides the item and spawns
 * a short-lived damage effect on its path. init records the path positions, and Restore later puts
 * the items and paths back, so init must run before Restore can reset the paths.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL.Battle;
using UnityEngine;

public class ctrlSocialRaidHolySkill : sslControlUnit
{
    public GameObject prefabDamageEffect;

    public ctrlSocialRaidHolySkillItem[] holySkillItems;

    public GameObject[] holyPaths;

    /// <summary>
    /// Filled by init; while it is null, Restore re-enables the items but leaves the path positions
    /// alone.
    /// </summary>
    Vector3[] holyItemPosBackup = null;

    int waitCompleteEvent = 0;

    public System.Action CallbackHit = null;

    public IEnumerator RunAttackMode()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i=0; i<holySkillItems.Length; i++)
        {
            waitCompleteEvent++;

            StartCoroutine(holySkillItems[i].RunAttackMode(holyPaths[i]));
        }

        // Reaches zero only after OnMovePahtComplete has run once for each started item; if one
        // call never comes, this loop keeps waiting.
        while (0 < waitCompleteEvent)
            yield return null;

        yield return new WaitForSeconds(0.2f);
    }

    void OnMovePahtComplete(string index)
    {
        // index is the item position as text, e.g. "2" addresses holySkillItems[2] and
        // holyPaths[2]; int.Parse throws on non-numeric text.
        int nIndex = int.Parse(index);

        if (CallbackHit != null)
            CallbackHit();

        holySkillItems[nIndex].gameObject.SetActive(false);
        GameObject handle = NGUITools.AddChild(holyPaths[nIndex], prefabDamageEffect);
        Destroy(handle, 1);

        waitCompleteEvent--;
    }

    public void Restore()
    {
        foreach (var item in holySkillItems)
        {
            item.gameObject.SetActive(true);
            item.Resotre();
        }

        if (holyItemPosBackup == null)
            return;

        for (int i=0; i<holyItemPosBackup.Length; i++)
            holyPaths[i].transform.position = holyItemPosBackup[i];
    }

    public void init()
    {
        foreach (var item in holyPaths)
        {
            item.transform.localPosition =
                new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
        }

        // The positions are recorded after z is zeroed, so Restore returns the paths to these
        // flattened positions.
        holyItemPosBackup = new Vector3[holyPaths.Length];
        for (int i = 0; i < holyPaths.Length; i++)
            holyItemPosBackup[i] = holyPaths[i].transform.position;
    }

    public void ResetPaths()
    {
        init();
    }

    IEnumerator test()
    {
        while (true)
        {
            yield return StartCoroutine(RunAttackMode());
            yield return new WaitForSeconds(2);
            Restore();
        }
    }
}
