using UnityEngine;

public class sslConfigGuideHelperData : sslConfigFileData
{
    public sslConfigGuideHelperData()
    {
    }
}
