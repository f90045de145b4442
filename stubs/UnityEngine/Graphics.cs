// Stand-in for UnityEngine.Graphics (Unity engine): Blit, which copies nothing here but makes the target active as Unity does.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { RenderTexture.active = dest; }
    }
}
