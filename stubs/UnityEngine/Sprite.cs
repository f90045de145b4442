// Stand-in for UnityEngine.Sprite (Unity engine): a 2D image asset.
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite() { }
    }
}
