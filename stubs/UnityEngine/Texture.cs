// Stand-in for the game engine (UnityEngine): textures that hold their bytes in memory, for the
// native plug-in's stand-in to copy. Nothing draws into them.
namespace UnityEngine
{
    public class Texture : Object
    {
        /// <summary>
        /// Level 0 only, row by row of units: a pixel, or a 4x4 block on a block-compressed texture.
        /// </summary>
        internal byte[] data;
        internal int columns, rows, bytesPerUnit;

        public int width { get; }
        public int height { get; }
        public FilterMode filterMode { get; set; }

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal void Allocate(int bytesPerUnit, int blockSize)
        {
            this.bytesPerUnit = bytesPerUnit;
            columns = (width + blockSize - 1) / blockSize;
            rows = (height + blockSize - 1) / blockSize;
            data = new byte[columns * rows * bytesPerUnit];
        }

        public override string ToString() => GetType().Name + " " + width + "x" + height;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : base(width, height)
        {
            SetFormat(textureFormat);
        }

        /// <summary>
        /// Turns the texture into DXT5, the block format for pixels with alpha. The stand-in
        /// encodes no pixels: the compressed texture starts blank.
        /// </summary>
        public void Compress(bool highQuality)
        {
            SetFormat(TextureFormat.DXT5);
        }

        void SetFormat(TextureFormat textureFormat)
        {
            format = textureFormat;
            if (textureFormat == TextureFormat.DXT5) Allocate(16, 4);
            else Allocate(4, 1);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format { get; }

        /// <summary>
        /// ARGBFloat, the one format here, takes four floats a texel.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : base(width, height)
        {
            this.format = format;
            Allocate(16, 1);
        }

        /// <summary>
        /// The stand-in allocates in the constructor.
        /// </summary>
        public bool Create() => true;
    }
}
