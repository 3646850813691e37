using UnityEngine;

public class sslConfigCollectionData : sslConfigFileData
{
    public sslConfigCollectionData()
    {
    }
}
