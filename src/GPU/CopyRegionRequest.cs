using UnityEngine;

namespace GPU
{
    /// <summary>
    /// Has the native plug-in copy a region of src into dst, counted in 4x4 blocks on a
    /// block-compressed texture and in texels otherwise.
    /// </summary>
    public class CopyRegionRequest : Request
    {
        public CopyRegionRequest(Texture dst, int dstMip, int dstX, int dstY, Texture src, int srcMip, int srcX, int srcY, int width, int height)
            : base(RustNative.Graphics.CopyRegion(dst, dstMip, dstX, dstY, src, srcMip, srcX, srcY, width, height))
        {
        }
    }
}
