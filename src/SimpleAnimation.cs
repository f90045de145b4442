using UnityEngine;

/// <summary>
/// A scale tween from fromScale to toScale. With loop it swings back and forth until stopped or
/// reversed; ReverseAnimation plays it back to fromScale and stops there.
/// </summary>
public class SimpleAnimation : MonoBehaviour
{
    public Vector3 fromScale = Vector3.one;
    public Vector3 toScale = Vector3.one;
    public float duration = 0.5f;
    public bool loop;

    float progress;
    float direction;
    bool isPlaying;
    bool isReversing;

    public void StartAnimation()
    {
        progress = 0f;
        direction = 1f;
        isPlaying = true;
        isReversing = false;
        transform.localScale = fromScale;
    }

    public void StopAnimation()
    {
        isPlaying = false;
    }

    public void ReverseAnimation()
    {
        direction = -1f;
        isPlaying = true;
        isReversing = true;
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        progress = Mathf.Clamp01(progress + direction * Time.deltaTime / duration);
        transform.localScale = Vector3.Lerp(fromScale, toScale, progress);

        if (progress == 1f && direction > 0f)
        {
            direction = -1f;
            isPlaying = loop;
        }
        else if (progress == 0f && direction < 0f)
        {
            direction = 1f;
            isPlaying = loop && !isReversing;
        }
    }
}
