/*
 * A UI control node that hides its layer roots once it drifts out of its parent NGUI panel, and
 * that walks a tree of child controls to restore and release them. When IsCheckVisible is set,
 * Update tests visibility every frame and switches every layerRoot object on or off. Restore and
 * Release go depth-first through ControlChild and finish each child's coroutine before starting
 * the next. Release then passes this unit's frameStack to the resource manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;
using Dorvaria.Japan;
using SSL;

public class sslControlUnit : xAssetBundleBehaviour
{
    //하위 control
    public sslControlUnit[] ControlChild;

    //각 layer root 요소
    public UnityEngine.GameObject[] layerRoot;

    protected Stack< sslResourceManager.BundleStack > frameStack = new Stack< sslResourceManager.BundleStack >();

    /// <summary>
    /// Scratch array for the four padded corners, reused on every IsVisible call so no new array is
    /// made per frame.
    /// </summary>
    private                 UnityEngine.Vector3[] CtrlBounds = new UnityEngine.Vector3[ 4 ];
    private UIPanel ParentPanel;
    private UnityEngine.Collider RootCollider;
    public bool IsCheckVisible
    {
        get;
        set;
    }
    

    private void Update()
    {
        if(IsCheckVisible)
        {
            if( IsVisible() )
                ControlEnable();
            else
                ControlDisable();
        }
    }
    
    /// <summary>
    /// Both lookups are cached once found and retried while still missing; if either is missing the
    /// control counts as visible, so Update keeps it enabled. The collider box is padded by twice
    /// its size on each side: a box from x 0 to 1 gives Xoffset 2 and corners at x -2 and 3. The
    /// control therefore stays active until this padded box is reported not visible by the panel.
    /// </summary>
    public bool IsVisible()
    {
        if( ParentPanel == null )
            ParentPanel = GetComponentInParent< UIPanel >();

        if( RootCollider == null )
            RootCollider = GetComponentInChildren< UnityEngine.Collider >();
        
        if( ParentPanel != null && RootCollider != null )
        {
            float Xoffset, Yoffset;
                        
            Xoffset = RootCollider.bounds.size.x * 2;
            Yoffset = RootCollider.bounds.size.y * 2;

            CtrlBounds[ 0 ] = new UnityEngine.Vector3( RootCollider.bounds.min.x - Xoffset, RootCollider.bounds.min.y - Yoffset, RootCollider.bounds.center.z );
            CtrlBounds[ 1 ] = new UnityEngine.Vector3( RootCollider.bounds.max.x + Xoffset, RootCollider.bounds.min.y - Yoffset, RootCollider.bounds.center.z );
            CtrlBounds[ 2 ] = new UnityEngine.Vector3( RootCollider.bounds.min.x - Xoffset, RootCollider.bounds.max.y + Yoffset, RootCollider.bounds.center.z );
            CtrlBounds[ 3 ] = new UnityEngine.Vector3( RootCollider.bounds.max.x + Xoffset, RootCollider.bounds.max.y + Yoffset, RootCollider.bounds.center.z );
            
            if( ParentPanel.IsVisible( CtrlBounds[ 0 ], CtrlBounds[ 1 ], CtrlBounds[ 2 ], CtrlBounds[ 3 ] ) == false )
                    return false;
        }

        return true;
    }

    public void ControlEnable()
    {
        foreach( UnityEngine.GameObject obj in layerRoot )
            obj.SetActive( true );
    }

    public void ControlDisable()
    {
        foreach( UnityEngine.GameObject obj in layerRoot )
            obj.SetActive( false );
    }

    /// <summary>
    /// Children are restored one after another, with no callback passed down; SetFunction runs only
    /// after all of them finish, and the last yield adds one frame.
    /// </summary>
    public virtual IEnumerator Restore( Action SetFunction = null )
    {
        foreach( sslControlUnit child in ControlChild )
            yield return StartCoroutine( child.Restore() );

        if( SetFunction != null )
            SetFunction();

        yield return null;
    }

    public virtual void ButtonEnable()
    {
        UIButtonManaged[] buttonMandaged = this.gameObject.GetComponentsInChildren< UIButtonManaged >();

        foreach( UIButtonManaged btn in buttonMandaged )
            btn.enabled = true;
    }

    public virtual void ButtonDisable()
    {
        UIButtonManaged[] buttonMandaged = this.gameObject.GetComponentsInChildren< UIButtonManaged >();

        foreach( UIButtonManaged btn in buttonMandaged )
            btn.enabled = false;
    }

    /// <summary>
    /// Children release first, so their stacks are dropped before this unit's own.
    /// </summary>
    public virtual IEnumerator Release()
    {
        foreach( sslControlUnit child in ControlChild )
            yield return StartCoroutine( child.Release() );
        
        sslProcess.I.Resources.DropStack( frameStack );
        yield return null;
    }
}
