namespace Mosframe.AssetBundle
{
    /// <summary> The bundle variants (name suffixes) the game knows. </summary>
    public class xAssetBundleVariant
    {
        public const string SD = "sd";
        public const string HD = "hd";

        /// <summary> True when Variant is one of the known variants. </summary>
        public static bool Assert(string Variant)
        {
            return Variant == SD || Variant == HD;
        }
    }
}
