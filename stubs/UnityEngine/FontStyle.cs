// Stand-in for UnityEngine.FontStyle (Unity engine): the style of a font.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
    }
}
