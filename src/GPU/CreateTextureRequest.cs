using UnityEngine;

namespace GPU
{
    /// <summary>
    /// Has the native plug-in make a texture. Texture stays null until the request has succeeded.
    /// </summary>
    public class CreateTextureRequest : Request
    {
        public CreateTextureRequest(int width, int height, int mipCount, TextureFormat format, bool linear)
            : base(RustNative.Graphics.CreateTexture(width, height, mipCount, format, linear))
        {
        }

        public Texture2D Texture => Succeeded ? native.Texture : null;
    }
}
