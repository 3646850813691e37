/*
 * Base for tutorial steps: Init stores the tutorial manager, and the enter and leave coroutines
 * each wait one frame and do nothing until a derived step overrides them. DeleteTutorialData
 * destroys every object listed in InstObjs at once, clears the list and drops the step's bundle
 * stack.
 */
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

public class sslTutorialUnit : xAssetBundleBehaviour 
{
    protected sslTutorialManager tutMgr;

    protected Stack<sslResourceManager.BundleStack> frameStack = new Stack<sslResourceManager.BundleStack>();

    protected List<GameObject> InstObjs = new List<GameObject>();

    #region 초기화 부분

    public virtual void Init( sslTutorialManager sys )
    {
        tutMgr = sys;
    }

    #endregion

    public virtual IEnumerator EnterTutorialLine( CT_TutorialData.Row data )
    {
        yield return null;
    }

    public virtual IEnumerator LeaveTutorialLine( CT_TutorialData.Row data )
    {
        yield return null;
    }

    public virtual IEnumerator DeleteTutorialData()
    {
        foreach( var obj in InstObjs )
            DestroyImmediate( obj, true );
        InstObjs.Clear();

        sslProcess.I.Resources.DropStack( frameStack );
        yield return null;
    }
}
