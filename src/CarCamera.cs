using UnityEngine;

/// <summary>
/// The main camera's follow rig. It looks down at viewAngles from distance behind its target and
/// eases the orthographic size toward the zoom the game asks for.
/// </summary>
public class CarCamera : MonoBehaviour
{
    public Transform carTarget;
    public Vector3 viewAngles = new Vector3(90f, 0f, 0f);
    public float distance = 50f;
    public float zoomSpeed = 2f;

    [Header("Orthographic sizes")]
    public float normalSize = 20f;
    public float bigSize = 26f;
    public float closeUpSize = 12f;
    public float startSize = 32f;
    public float endSize = 60f;
    public float snapshotSize = 30f;

    /// <summary>
    /// The camera starts zoomed out and zooms in to the ride once this is set.
    /// </summary>
    [HideInInspector] public bool zoomBackIn;

    private Camera myCamera;
    private float zoom = 1f;
    private bool optionsZoom;
    private bool zoomOut;

    private Vector3 savedPosition;
    private Quaternion savedRotation;
    private float savedSize;

    void Awake()
    {
        myCamera = GetComponent<Camera>();
    }

    public void InitCameraPosition()
    {
        SetOptionsZoom(Singleton<GameSettings>.Instance.data.options.zoomSize);
        transform.rotation = Quaternion.Euler(viewAngles);
        Follow();
        if (myCamera != null)
        {
            myCamera.orthographicSize = TargetSize();
        }
    }

    void LateUpdate()
    {
        Follow();
        if (myCamera != null)
        {
            myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, TargetSize(), zoomSpeed * Time.deltaTime);
        }
    }

    void Follow()
    {
        if (carTarget != null)
        {
            transform.position = carTarget.position - transform.forward * distance;
        }
    }

    float TargetSize()
    {
        if (zoomOut)
        {
            return endSize;
        }
        if (!zoomBackIn)
        {
            return startSize;
        }
        return Mathf.Lerp(closeUpSize, optionsZoom ? bigSize : normalSize, zoom);
    }

    /// <summary>
    /// Frames the snapshot: straight down over the car.
    /// </summary>
    public void SetAbsolutePos()
    {
        savedPosition = transform.position;
        savedRotation = transform.rotation;
        transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        if (carTarget != null)
        {
            transform.position = carTarget.position + Vector3.up * distance;
        }
        if (myCamera != null)
        {
            savedSize = myCamera.orthographicSize;
            myCamera.orthographicSize = snapshotSize;
        }
    }

    public void ResetAbsolutePos()
    {
        transform.position = savedPosition;
        transform.rotation = savedRotation;
        if (myCamera != null)
        {
            myCamera.orthographicSize = savedSize;
        }
    }

    public void SetOptionsZoom(bool big)
    {
        optionsZoom = big;
    }

    /// <summary>
    /// 0 is the last-save close-up, 1 the ride's zoom.
    /// </summary>
    public void SetZoom(float z)
    {
        zoom = Mathf.Clamp01(z);
    }

    public void ZoomOutOnMultiplayerEnd()
    {
        zoomOut = true;
    }
}
