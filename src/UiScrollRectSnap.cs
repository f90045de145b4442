using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a vertical list smoothly until a row sits in the middle of the view.
/// </summary>
public class UiScrollRectSnap : MonoBehaviour
{
    public ScrollRect scrollRect;
    public float speed = 8f;

    private Transform target;

    void Update()
    {
        if (target == null)
        {
            return;
        }
        RectTransform content = scrollRect.content;
        Transform view = content.parent != null ? content.parent : scrollRect.transform;
        // The row's height over the view's centre, which the content moves down by.
        float offset = view.InverseTransformPoint(target.position).y;
        Vector3 position = content.localPosition;
        position.y = Mathf.Lerp(position.y, position.y - offset, Time.deltaTime * speed);
        content.localPosition = position;
        if (Mathf.Abs(offset) < 1f)
        {
            target = null;
        }
    }

    public void LerpTo(Transform row)
    {
        scrollRect.StopMovement();
        target = row;
    }

    public void Stop()
    {
        target = null;
        scrollRect.StopMovement();
    }
}
