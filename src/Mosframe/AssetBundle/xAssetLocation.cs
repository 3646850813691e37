namespace Mosframe.AssetBundle
{
    /// <summary> Where the asset bundle manager takes assets from. </summary>
    public enum xAssetLocation
    {
        Resources       = 0,
        InAssets        = 1,
        StreamingAssets = 2,
        Server          = 3,
    }
}
