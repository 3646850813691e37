using UnityEngine;

public class sslConfigCollectionFile : sslConfigFile
{
    public sslConfigCollectionFile()
        : base()
    {
    }
}
