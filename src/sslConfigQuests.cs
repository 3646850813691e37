/*
 * Empty sslConfigFile subclass; its constructor sets no file path.
 */
using UnityEngine;

public class sslConfigQuests : sslConfigFile
{
    public sslConfigQuests()
        : base()
    {
    }
}
