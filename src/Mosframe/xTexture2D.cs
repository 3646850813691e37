using UnityEngine;

namespace Mosframe
{
    /// <summary> Texture helpers. </summary>
    public static class xTexture2D
    {
        /// <summary> The format to copy a downloaded texture into on this platform. </summary>
        public static TextureFormat GetPlatformTextureFormat(Texture2D Source)
        {
            return TextureFormat.RGBA32;
        }
    }
}
