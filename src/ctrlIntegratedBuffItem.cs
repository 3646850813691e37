/*
 * Holds a buff name and description for a list entry. Restore runs the base restore, waits for
 * InitializeSync, then starts InitializeAsync without waiting. Both of those only yield one frame.
 * Init copies the BuffInfo name and description into the two labels, then yields once.
 */
using System.Collections;
using UnityEngine;

public class ctrlIntegratedBuffItem : sslControlUnit
{
    public UILabel _lblName;

    public UILabel _lblDesc;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));

        yield return StartCoroutine(InitializeSync());

        StartCoroutine(InitializeAsync());
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    private IEnumerator InitializeSync()
    {
        yield return null;
    }

    private IEnumerator InitializeAsync()
    {
        yield return null;

    }

    public IEnumerator Init(unitDIntegratedBuff.BuffInfo data)
    {
        _lblName.text = data.Name;
        _lblDesc.text = data.Desc;

        yield return null;
    }

}
