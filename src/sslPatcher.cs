/*
 * Defines sslPatcher as an empty subclass of unitSingleton with no members.
 */
using UnityEngine;


using LitJson;

using Mosframe;
using Mosframe.AssetBundle;

using Dorvaria.Japan;

public class sslPatcher : unitSingleton<sslPatcher> {
}
