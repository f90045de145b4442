using UnityEngine;

/// <summary>
/// Keeps an object bouncing around the scale it had when StartUpdate was first called.
/// </summary>
public class ScaleBounce : MonoBehaviour
{
    public float amount = 0.1f;
    public float speed = 5f;

    Vector3 baseScale;
    bool isUpdating;
    float time;

    public void StartUpdate()
    {
        if (!isUpdating)
        {
            baseScale = transform.localScale;
            isUpdating = true;
        }
        time = 0f;
    }

    void Update()
    {
        if (isUpdating)
        {
            time += Time.deltaTime;
            transform.localScale = baseScale * (1f + amount * Mathf.PingPong(time * speed, 1f));
        }
    }
}
