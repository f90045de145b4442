/*
 * Keeps rect sized to mirroredRect plus fixed offsets, re-applying only when the mirrored size
 * differs from the one last copied.
 */
using UnityEngine;

public class UiRectSizeChanger : MonoBehaviour {

    public RectTransform rect                                           = null;
    public RectTransform mirroredRect                                   = null;

    public float relativeWidth                                          = 0;
    public float relativeHeight                                         = 0;

    private Vector2 lastSize                                            = new Vector2();

    void Start() {
        Resize();
    }

    void Update() {
        
        if (lastSize != mirroredRect.sizeDelta) {
            Resize();
        }
    }

    [ContextMenu("Resize")]
    public void Resize() {
        // Example: a mirrored size of 200 by 50 with relativeWidth 20 and relativeHeight -10 gives
        // 220 by 40.
        rect.sizeDelta                                                  = new Vector2(mirroredRect.sizeDelta.x + relativeWidth, mirroredRect.sizeDelta.y + relativeHeight);
        lastSize                                                        = mirroredRect.sizeDelta;
    }
}
