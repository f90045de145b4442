/*
 * Resizes an assigned CanvasScaler's reference resolution to follow the overscan fractions, at
 * Start and on each Refresh while overscan is enabled, so the UI layout follows the shrunken
 * camera area.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverscanCanvas : MonoBehaviour {
    [SerializeField]
    private CanvasScaler canvasScaler;

    private void Awake() {
    }

    private void Start() {
        Refresh();
    }

    public void Refresh() {
        if (Singleton<OverscanManager>.Instance.isEnabled) {
            SetPercentReferenceResolution();
        }
    }

    public void SetReferenceResolution(float width, float height) {
        if (canvasScaler != null) {
            canvasScaler.referenceResolution = new Vector2(width, height);
        }
    }

    public void SetPercentReferenceResolution() {
        // Divides by the fractions, so 1440 by 960 at 0.9 and 0.8 becomes 1600 by 1200.
        SetReferenceResolution(Singleton<OverscanManager>.Instance.referenceResolutionX/Singleton<OverscanManager>.Instance.percentWidth, Singleton<OverscanManager>.Instance.referenceResolutionY/Singleton<OverscanManager>.Instance.percentHeight);
    }

    public void SetCanvasScaler(CanvasScaler canvasScaler) {
        this.canvasScaler = canvasScaler;
    }
}
