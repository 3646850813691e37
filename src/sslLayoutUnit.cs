using System.Collections;
using Mosframe;
using Mosframe.AssetBundle;
using Dorvaria.Japan;
using SSL;
using UnityEngine;
using System.Collections.Generic;

public class sslLayoutUnit : xAssetBundleBehaviour
{
    // 레이아웃 종류
    public eLayOutInst instType;

    // 해당 레이아웃에서 layout 카메라들은 먼저 계산되어야 한다.
    public UnityEngine.Camera[] priorityCam;

    // Root 게임 오브젝트 - 각 게임오브젝트의 Scene레이어 또한 동일하게  바꿔준다.
    // 추가해야 할 것은 Event카메라를 해당 uiCamera로 바꿔주어야 한다.
	public GameObject[]     layoutRoot;

    protected Stack< sslResourceManager.BundleStack > frameStack = new Stack< sslResourceManager.BundleStack >();

    // 레이아웃 전환시 disable되는 경우 사라지지만 gameobject는 유지시키기 위해서 z-index를 멀리 보낸다
    private float disableOffset = 10f;

    /// <summary>
    /// 입력 신호 허용 여부
    /// </summary>
    protected bool isInputSignal = true;

    /// <summary>
    /// 입력신호 허용 여부
    /// </summary>
    public bool GetInputSignal()
    {
        return isInputSignal;
    }

    #region 실행 및 종료 부분

    /// <summary>
    /// 레이아웃 활성화
    /// </summary>
    public virtual void LayoutEnable()
    {
        foreach( var camera in priorityCam )
        {
            camera.enabled = true;
        }

        transform.localPosition = Vector3.zero;
    }

    public virtual void InputSignalToggle( bool bflag )
    {
        isInputSignal = bflag;
        // Only the first priority camera has its mouse and touch input switched; the other cameras
        // keep theirs.
        if ( priorityCam.Length > 0 )
        {
            UICamera uicam  = priorityCam[0].GetComponent< UICamera >();
            if( uicam != null )
            {
                uicam.useMouse      = isInputSignal;
                uicam.useTouch      = isInputSignal;
            }
        }

    }

    /// <summary>
    /// 레이아웃 비활성화
    /// </summary>
    public virtual void LayoutDisable()
    {
        // Cameras are turned off before the move so the layout stops drawing at once.
        foreach( var camera in priorityCam )
        {
            camera.enabled = false;
        }

        Vector3 vec3Temp = Vector3.zero;
        vec3Temp = transform.localPosition;
        vec3Temp.z = disableOffset;
        transform.localPosition = vec3Temp;
    }

    public virtual IEnumerator Initialize()
    {
		// The Android back button stays blocked from Initialize until Shutdown turns it back on,
		// so every Initialize needs a matching Shutdown.
		AndroidManager.I.IsBackClickAllow = false;
		
        yield return null;
    }

    public virtual IEnumerator Shutdown()
    {
        sslProcess.I.Resources.DropStack( frameStack );
		AndroidManager.I.IsBackClickAllow = true;
        yield return null;
    }

	#endregion

    /// <summary>
    /// 버튼 활성화
    /// </summary>
    public virtual void ButtonEnable()
    {
        UIButtonManaged[] buttonMandaged = this.gameObject.GetComponentsInChildren< UIButtonManaged >();

        foreach ( UIButtonManaged btn in buttonMandaged )
            btn.enabled = true;
    }

    /// <summary>
    /// 버튼 비활성화
    /// </summary>
    public virtual void ButtonDisable()
    {
        UIButtonManaged[] buttonMandaged = this.gameObject.GetComponentsInChildren< UIButtonManaged >();

        foreach ( UIButtonManaged btn in buttonMandaged )
            btn.enabled = false;
    }

    /// <summary>
    /// 결과창에서 데이터 갱신요청을 보낼지 결정하기 위함
    /// </summary>
    public virtual void UpdateData() { }
}
