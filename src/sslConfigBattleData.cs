/*
 * Empty record type deriving from sslConfigFileData with only a default constructor.
 */
using UnityEngine;

public class sslConfigBattleData : sslConfigFileData
{
    public sslConfigBattleData()
    {
    }
}
