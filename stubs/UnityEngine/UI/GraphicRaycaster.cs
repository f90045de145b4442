// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine): while disabled, clicks do not reach the canvas below it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
