/*
 * Shrinks an assigned camera's viewport to a centered rectangle sized by the overscan manager's
 * fractions, at Start and on each Refresh while overscan is enabled.
 */
using UnityEngine;

public class OverscanCamera : MonoBehaviour { 
    [SerializeField]
    private Camera camera;

    private void Awake() {
    }

    private void Start() {
        Refresh();
    }

    public void Refresh() {
        if (Singleton<OverscanManager>.Instance.isEnabled) {
            SetPercentRect(Singleton<OverscanManager>.Instance.percentWidth, Singleton<OverscanManager>.Instance.percentHeight);

        }
    }

    public void SetPercentRect(float width, float height) {
        if (this.camera != null) {
            // Centers the rect: fractions of 0.9 by 0.8 give x 0.05, y 0.1.
            camera.rect = new Rect((1 - width) / 2, (1 - height) / 2, width, height);
        }
    }

    public void SetCamera(Camera camera) {
        this.camera = camera;
    }

    public Camera GetCamera() {
        return camera;
    }
}
