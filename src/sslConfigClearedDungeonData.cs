using UnityEngine;

public class sslConfigClearedDungeonData : sslConfigFileData
{
    public sslConfigClearedDungeonData()
    {
    }
}
