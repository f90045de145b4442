// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a size; holds no pixels.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public void DiscardContents() { }
    }
}
