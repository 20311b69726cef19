using UnityEngine;

namespace Utils
{
    public static class TextureFormatHelper
    {
        //the format of the textures the app draws into
        public static TextureFormat GetTextureFormat()
        {
            return TextureFormat.RGBA32;
        }
    }
}
