/*
 * Moves the CanvasGroup alpha toward a target at a fixed rate in Update, on unscaled time, so the
 * fade also runs while Time.timeScale is zero. Show and Hide set the target and the input flags at
 * once.
 */
using UnityEngine;

/// <summary>
/// Fades a panel in and out through its CanvasGroup. A hidden panel takes no input.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UiCanvasGroupFader : MonoBehaviour
{
    public float fadeTime = 0.3f;

    /// <summary>
    /// Called when an animated Hide has finished.
    /// </summary>
    public System.Action onHidingFinished;

    public bool isAnimating { get; private set; }

    float targetAlpha = 1f;

    public void Show(bool instant = false)
    {
        Fade(1f, instant);
    }

    public void Hide(bool instant = false)
    {
        Fade(0f, instant);
    }

    void Fade(float alpha, bool instant)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        targetAlpha = alpha;
        // Input goes off at the start of a hide and on at the start of a show, not when the fade
        // ends.
        canvasGroup.interactable = alpha > 0f;
        canvasGroup.blocksRaycasts = alpha > 0f;
        if (instant)
        {
            canvasGroup.alpha = alpha;
        }
        // An instant fade stops a running animation. A new call during a fade turns it round from
        // the current alpha.
        isAnimating = !instant;
    }

    void Update()
    {
        if (isAnimating)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            // Steps 1/fadeTime per second: with 0.3 s and a 0.016 s frame, about 0.053 per frame.
            // CanvasGroup keeps alpha within 0 to 1, so the last step lands exactly on the 0 or 1
            // target.
            canvasGroup.alpha += (targetAlpha > canvasGroup.alpha ? 1f : -1f) * Time.unscaledDeltaTime / fadeTime;
            if (canvasGroup.alpha == targetAlpha)
            {
                isAnimating = false;
                if (targetAlpha == 0f && onHidingFinished != null)
                {
                    onHidingFinished();
                }
            }
        }
    }
}
