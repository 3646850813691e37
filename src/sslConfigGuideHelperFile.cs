using UnityEngine;

public class sslConfigGuideHelperFile : sslConfigFile
{
    public sslConfigGuideHelperFile()
        : base()
    {
    }	
}
