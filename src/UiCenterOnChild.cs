using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A click on an item that is not centred centres the scroll on it. The item turns this off while
/// it is centred, so its own buttons take the click.
/// </summary>
public class UiCenterOnChild : MonoBehaviour, IPointerClickHandler
{
    public UiScrollRectCenter scrollRectCenter;
    public GameObject child;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enabled)
        {
            scrollRectCenter.CenterOn(child);
        }
    }
}
