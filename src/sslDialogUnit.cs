/*
 * A dialog component that owns a set of NGUI panels and maps them onto a depth slot given by a
 * dialog manager. Registry records the manager and id, then stores each panelPriority panel with
 * its current depth as a base. SetDepth adds one offset to every base, so the slot can be moved
 * any number of times without drift. AddChild and AttachPanel place extra panels above the
 * dialog's own highest base and ask the manager to update depths, while RemoveChild and
 * DetachPanel drop entries by owner object. Showing and hiding move the dialog along z instead of
 * deactivating it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

public class sslDialogUnit : xAssetBundleBehaviour 
{
    /// <summary>
    /// One managed panel: _baseDepth is its depth relative to the dialog's slot, and _owner is the
    /// object whose removal takes the entry with it.
    /// </summary>
    public class PanelInfo
    {
        public UIPanel _panel;
        public GameObject _owner;
        public int _baseDepth = int.MinValue;
    }

    public eDialogInst instType = eDialogInst.Max;  // 다이얼로그 종류 (이건 다이얼로그 Instance에서 셋팅)
    [HideInInspector]
    public sslDialogAgent manager;         // 매니져 보유
    public float dialogDistance;

    public UnityEngine.GameObject[] dialogRoot;
    public UIPanel[] panelPriority;
    [HideInInspector]
    public string originName;

    [SerializeField]
    protected bool isTop = false;
    [SerializeField]
    protected bool isStatic = false;

    protected Stack< sslResourceManager.BundleStack > frameStack = new Stack< sslResourceManager.BundleStack >();

    /// <summary>
    /// 탑(top) 여부
    /// </summary>
    public bool IsTop
    {
        get
        {
            return isTop;
        }

        set
        {
            isTop = value;
        }
    }

    public bool IsStatic
    {
        get
        {
            return isStatic;
        }
    }

    /// <summary>
    /// 넘버
    /// </summary>
    protected System.Guid id = System.Guid.Empty;
    public System.Guid ID
    {
        get
        {
            return id;
        }
    }

    /// <summary>
    /// 내부의 멤버 패널들
    /// </summary>
    protected List<sslDialogUnit.PanelInfo> panelSet = new List<sslDialogUnit.PanelInfo>();

    protected bool _isVisible = true;
    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
    }

    /// <summary>
    /// Z position that DialogDisable uses to push the dialog out of view while it stays active.
    /// </summary>
    private float disableOffset     = 1800f;
    
    //======================================================================================
    //  상속 함수

    // 초기화
    public virtual IEnumerator Initialize()
    {
        // The search includes cameras on this object itself; the viewport component is added only
        // if absent, so running Initialize again adds no second one.
        UnityEngine.Camera[] Cameras = GetComponentsInChildren<UnityEngine.Camera>();
        if( Cameras != null && Cameras.Length > 0 && GetComponent< Dorvaria.Japan.NGUIViewportSetting >() == null )
        {
            this.gameObject.AddComponent< Dorvaria.Japan.NGUIViewportSetting >();
        }

        yield return null;
    }

    // 정리
    public virtual IEnumerator Shutdown()
    {
        sslProcess.I.Resources.DropStack( frameStack );
        yield return null;
    }

    public void dialogDepthInfomation()
    {
        string buf  = string.Empty;
        buf         = string.Format( "Dialog > Depth panel[{0}~{1}], z[{2}] > [{3}:{4}]  \n", GetPanelDepthMin(), GetPanelDepthMax(), dialogRoot[0].gameObject.transform.localPosition.z, originName, id.ToString() );
        foreach ( sslDialogUnit.PanelInfo panelInfo in panelSet )
            buf     += string.Format( "     Panel Info > name[{0}], depth[{1}] \n", panelInfo._panel.name.ToString(), panelInfo._panel.depth );
    }

    /// <summary>
    /// 간단 등록 (내장 패널을 자동으로 등록한다)
    /// </summary>
    public void Registry( sslDialogAgent mgr, System.Guid guid, int depth, float distance )
    {
        // The object is renamed to the guid text, and its earlier name is kept in originName.
        manager             = mgr;
        id                  = guid;
        originName          = gameObject.name;
        gameObject.name     = guid.ToString();

        
        // Each base is the panel's depth at registration time, so panelPriority must still hold
        // its authored depths when this runs.
        foreach( var panel in panelPriority )
            panelSet.Add( new sslDialogUnit.PanelInfo() { _baseDepth = panel.depth, _panel = panel, _owner = this.gameObject } );

        SetDepth( depth, distance );
    }

    /// <summary>
    /// 깊이 등록
    /// </summary>
    /// <param name="paneldepth"></param>
    /// <param name="distance"></param>
    public void SetDepth( int paneldepth, float distance = 0 )
    {
        // Every dialog root gets z = distance and keeps its x and y.
        Vector3 vec3Temp = Vector3.zero;
        foreach( GameObject objRoot in dialogRoot )
        {
            vec3Temp = objRoot.transform.localPosition;
            objRoot.transform.localPosition = new Vector3( vec3Temp.x, vec3Temp.y, distance );
        }

        // Depth is always base plus offset, never added to the current depth: base 2 with
        // paneldepth 100 gives 102 on every call.
        for( int index = 0; index < panelSet.Count; index++ )
        {
            panelSet[ index ]._panel.depth  = panelSet[ index ]._baseDepth + paneldepth;
            panelSet[ index ]._panel.Refresh();
        }
    }


    //======================================================================================
    //  조정 함수

    /// <summary>
    /// 다이얼로그 활성화
    /// </summary>
    public virtual void DialogEnable()
    {
        // Resets x and y as well as z, which undoes DialogDisable's z of 1800.
        transform.localPosition = Vector3.zero;
        _isVisible              = true;
    }

    /// <summary>
    /// 다이얼로그 비활성화
    /// </summary>
    public virtual void DialogDisable()
    {
        Vector3 vec3Temp    = Vector3.zero;
        vec3Temp            = transform.localPosition;
        vec3Temp.z          = disableOffset;
        transform.localPosition     = vec3Temp;
        _isVisible               = false;
    }

    /// <summary>
    /// 종료하기
    /// </summary>
    public virtual void Hide()
    {
        // The id is cleared after the manager call, so any later Hide or GotoTop on this unit
        // passes Guid.Empty.
        manager.Hide( id, true );
        id = System.Guid.Empty;
    }

    /// <summary>
    /// top으로 다이얼로그 표시순서 옮기기
    /// </summary>
    public virtual void GotoTop()
    {
        manager.GotoTop( id );
    }

    public static void SetDialogChangeLayerRecursively( Transform trans, string layerName )
    {
        trans.gameObject.layer  = LayerMask.NameToLayer( layerName );
        foreach( Transform child in trans )
            SetDialogChangeLayerRecursively( child, layerName );
    }

    //======================================================================================
    //  Child/Panel 관련 함수

    // Parent gameObejct에 Child gameObject 추가
    public GameObject AddChild( GameObject parent, GameObject prefab, bool atDialog = true )
    {
        var obj     = NGUITools.AddChild( parent, prefab );
        var panels  = obj.GetComponentsInChildren<UIPanel>( true ); // 비활성화된 GameObject라도 가져온다

        // With atDialog true the reference is the highest base among panels owned by this dialog's
        // own object, and each new panel adds its own depth: own max 3 and a child panel at depth
        // 1 gives base 4.
        int baseDepthMax = GetBasePanelDepthMax( atDialog );
        foreach(var panel in panels )
            panelSet.Add( new sslDialogUnit.PanelInfo() { _baseDepth = baseDepthMax + panel.depth, _panel = panel, _owner = obj } );

        // Nothing here calls SetDepth; only the manager's UpdateDepth follows the new entries.
        manager.UpdateDepth();
        
        return obj;
    }

    // Parent gameObejct의 Child gameObejct 삭제
    public void RemoveChild( GameObject child )
    {
        //제거리스트
        for( int index = 0; index < panelSet.Count; index++ )
        {
            // Removing shifts later entries down, so index steps back to test the same slot again;
            // every entry owned by child goes, including all panels AddChild found under it.
            if(panelSet[index]._owner == child )
            {
                panelSet.Remove( panelSet[ index ] );
                index--;
            }
        }
        
        // Depths are updated while the child still exists; Unity's Destroy takes effect only at
        // the end of the frame.
        manager.UpdateDepth();
        Destroy( child );
    }

    public void AttachPanel( GameObject Inst, UIPanel panel, bool atDialog = true )
    {
        // Unlike AddChild, one extra step is added: own max 3 and a panel at depth 0 gives base 4.
        panelSet.Add( new sslDialogUnit.PanelInfo() { _baseDepth = GetBasePanelDepthMax( atDialog ) + panel.depth + 1, _panel = panel, _owner = Inst } );
        manager.UpdateDepth();
    }

    /// <summary>
    /// Uses the same owner-based removal as RemoveChild, but neither destroys the object nor asks
    /// the manager to update depths.
    /// </summary>
    public void DetachPanel( GameObject Inst )
    {
        for( int index = 0; index < panelSet.Count; index++ )
        {
            if( panelSet[ index ]._owner == Inst )
            {
                panelSet.Remove( panelSet[ index ] );
                index--;
            }
        }
    }

    /// <summary>
    /// 본 다이얼로그의 갖고 있는 panelSet중 최하 베이스 길이를 가지고 있는 패널 탐색 
    /// </summary>
    /// <returns>베이스 길이 값</returns>
    public int GetBasePanelDepthMin( bool self = true )
    {
        // With self true only panels owned by this dialog's object count, which are those added by
        // Registry; if no entry matches, the result stays int.MaxValue.
        int minValue = int.MaxValue;
        foreach( var pInfo in panelSet )
        {
            if( self )
            {
                if( pInfo._owner == this.gameObject )
                {
                    minValue = Math.Min( pInfo._baseDepth, minValue );
                }
            }
            else
            {
                minValue = Math.Min( pInfo._baseDepth, minValue );
            }
        }
        return minValue;
    }

    /// <summary>
    /// 본 다이얼로그의 갖고 있는 panelSet중 최고 베이스 길이를 가지고 있는 패널 탐색
    /// </summary>
    /// <returns>베이스 길이 값</returns>
    public int GetBasePanelDepthMax( bool self = true )
    {
        // If no entry matches, the result is int.MinValue, and AddChild and AttachPanel add panel
        // depths to that value.
        int maxValue = int.MinValue;
        foreach( var pInfo in panelSet )
        {
            if( self )
            {
                if( pInfo._owner == this.gameObject )
                {
                    maxValue = Math.Max( pInfo._baseDepth, maxValue );
                }
            }
            else
            {
                maxValue = Math.Max( pInfo._baseDepth, maxValue );
            }
        }
        return maxValue;
    }

    /// <summary>
    /// Reads live panel depths rather than bases, and self defaults to false here, so by default
    /// every panel is scanned, added children included.
    /// </summary>
    public int GetPanelDepthMin( bool self = false )
    {
        int minValue = int.MaxValue;
        foreach( var pInfo in panelSet )
        {
            if( self )
            {
                if( pInfo._owner == this.gameObject )
                    minValue = Math.Min( pInfo._panel.depth, minValue );
            }
            else
                minValue = Math.Min( pInfo._panel.depth, minValue );
        }
        return minValue;
    }

    /// <summary>
    /// Mirror of GetPanelDepthMin; returns int.MinValue when no entry matches.
    /// </summary>
    public int GetPanelDepthMax( bool self = false )
    {
        int maxValue = int.MinValue;
        foreach( var pInfo in panelSet )
        {
            if( self )
            {
                if( pInfo._owner == this.gameObject )
                    maxValue = Math.Max( pInfo._panel.depth, maxValue );
            }
            else
                maxValue = Math.Max( pInfo._panel.depth, maxValue );
        }
        return maxValue;
    }
}
