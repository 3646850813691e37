using System.Collections;

using UnityEngine;

/// <summary>
/// Base lifecycle: Init and Shutdown handle local setup, while DataReady and DataDrop handle server
/// data. Subclasses set isInitialize and isInitializeData themselves when they override.
/// </summary>
public class sslManager : Mosframe.AssetBundle.xAssetBundleBehaviour {

    [HideInInspector] public bool isInitialize = false;
    [HideInInspector] public bool isInitializeData = false;

    [HideInInspector] public string managerName = "Manager";

    /// <summary>
    /// 매니저 객체 초기화
    /// </summary>
    public virtual void Init()
    {
        isInitialize = true;
    }

    /// <summary>
    /// 매니저 객체 종료.
    /// </summary>
    public virtual void Shutdown()
    {
        isInitialize = false;
    }

    /// <summary>
    /// 서버 데이터 초기화. 만약 로컬만 쓰이는 매니저라면 굳이 오버라이드 할 필요 없다.
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator DataReady()
    {
        isInitializeData = true;
        yield return null;
    }

    /// <summary>
    /// 데이터 이종.
    /// </summary>
    public virtual void DataDrop()
    {
        isInitializeData = false;
    }
}
