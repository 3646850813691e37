using UnityEngine;

public class sslConfigClearedDungeons : sslConfigFile
{
    public sslConfigClearedDungeons()
        : base()
    {
    }
}
