// Stand-in for UnityEngine.Font (Unity engine): a font asset; there is no glyph texture to fill.
namespace UnityEngine
{
    public class Font : Object
    {
        internal Font() { }

        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }
}
