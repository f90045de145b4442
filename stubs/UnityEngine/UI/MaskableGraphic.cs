// Stand-in for UnityEngine.UI.MaskableGraphic (Unity engine): a graphic that a mask can clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
