/*
 * Empty sslConfigFile subclass; its constructor sets no file path.
 */
using UnityEngine;

public class sslConfigBattleFile : sslConfigFile
{
    public sslConfigBattleFile()
        : base()
    {
    }
}
