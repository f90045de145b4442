/*
 * Lets a player adjust the overscan fractions with the pad's d-pad or either analog stick, then
 * save them or restore the saved values before moving to the next scene. Start registers a main
 * and a popup camera and canvas with the manager. Update changes the manager's fractions and
 * pushes them to every registered object through RefreshRegisteredObjects, and OnDestroy empties
 * the registry again. The viewport's aspect ratio decides whether a press changes one axis or
 * both.
 */
using UnityEngine;

public class OverscanController : MonoBehaviour {
    public OverscanCamera overscanCamera;
    public OverscanCamera popupCamera;
    public OverscanCanvas overscanCanvas;
    public OverscanCanvas popupCanvas;

    /// <summary>
    /// Set in Start; Update ignores all input while it is still null.
    /// </summary>
    private OverscanManager manager;

    /// <summary>
    /// Fraction added or removed on each frame a direction is held, since Update polls isDown every
    /// frame.
    /// </summary>
    public float STEP = 0.05f;

    // Use this for initialization
    void Start() {
        this.manager = Singleton<OverscanManager>.Instance;
        // register camera and canvas
        Singleton<OverscanManager>.Instance.RegisterOverscanCamera(overscanCamera);
        Singleton<OverscanManager>.Instance.RegisterOverscanCanvas(overscanCanvas);

        // Found by name, replacing whatever was assigned to the popup fields in the inspector.
        this.popupCanvas = GameObject.Find("PopupCanvas").GetComponent<OverscanCanvas>();
        this.popupCamera = popupCanvas.transform.FindChild("CanvasCamera").GetComponent<OverscanCamera>();
        // register popup canvas and camera
        Singleton<OverscanManager>.Instance.RegisterOverscanCamera(popupCamera);
        Singleton<OverscanManager>.Instance.RegisterOverscanCanvas(popupCanvas);
    }

    // Update is called once per frame
    void Update() {
        if (Singleton<Controller>.Instance.IsEnabled && manager != null) {
            // Stick values past 0.3 in either direction count as presses; on the Y axis a negative
            // value means up.
            var lsx = Singleton<Controller>.Instance.pad.getAnalog(ControllerAnalogs.LSX);
            var rsx = Singleton<Controller>.Instance.pad.getAnalog(ControllerAnalogs.RSX);
            var lsy = Singleton<Controller>.Instance.pad.getAnalog(ControllerAnalogs.LSY);
            var rsy = Singleton<Controller>.Instance.pad.getAnalog(ControllerAnalogs.RSY);

            // right
            if (Singleton<Controller>.Instance.pad.isDown(ControllerButtons.DPAD_RIGHT) || lsx > 0.3f || rsx > 0.3f) {
                if (manager.percentWidth + STEP <= 1f) {
                    var ratio = manager.currentCameraWidth/manager.currentCameraHeight;
                    // On wide viewports (ratio at least 1.8) widening also grows the height, but
                    // only if both stay within 1; otherwise only the width grows. At 1920 by 1080,
                    // ratio about 1.78, only the width changes.
                    if (ratio >= 1.8f && manager.percentHeight + STEP <= 1f) {
                        manager.percentWidth += STEP;
                        manager.percentHeight += STEP;
                        manager.RefreshRegisteredObjects();
                    }else if (ratio <= 1.8f) {
                        manager.percentWidth += STEP;
                        manager.RefreshRegisteredObjects();
                    }
                }
            }
            // left
            if (Singleton<Controller>.Instance.pad.isDown(ControllerButtons.DPAD_LEFT) || lsx < -0.3f || rsx < -0.3f) {
                // Fractions are kept between 0.4 and 1; a step that would cross a bound is
                // skipped.
                if (manager.percentWidth - STEP >= 0.4f) {
                    var ratio = manager.currentCameraWidth/manager.currentCameraHeight;
                    // Narrow viewports (ratio up to 1.33) shrink both axes together; wider ones
                    // shrink only the width.
                    if (ratio <= 1.33f && manager.percentHeight - STEP >= 0.4f) {
                        manager.percentWidth -= STEP;
                        manager.percentHeight -= STEP;
                        manager.RefreshRegisteredObjects();
                    }else if (ratio >= 1.33f) {
                        manager.percentWidth -= STEP;
                        manager.RefreshRegisteredObjects();
                    }
                }
            }
            // up
            if (Singleton<Controller>.Instance.pad.isDown(ControllerButtons.DPAD_UP) || lsy < -0.3f || rsy < -0.3f) {
                if (manager.percentHeight + STEP <= 1f) {
                     var ratio = manager.currentCameraWidth/manager.currentCameraHeight;
                    // As with left, ratios up to 1.33 change both axes and wider ones only the
                    // height; down below uses the 1.8 threshold like right.
                    if (ratio <= 1.33f && manager.percentWidth + STEP <= 1f) {
                        manager.percentWidth += STEP;
                        manager.percentHeight += STEP;
                        manager.RefreshRegisteredObjects();
                    }else if (ratio >= 1.33f){
                        manager.percentHeight += STEP;
                        manager.RefreshRegisteredObjects();
                    }
                }
            }
            // down
            if (Singleton<Controller>.Instance.pad.isDown(ControllerButtons.DPAD_DOWN) || lsy > 0.3f || rsy > 0.3f) {
                if (manager.percentHeight - STEP >= 0.4f) {
                    var ratio = manager.currentCameraWidth/manager.currentCameraHeight;
                    if (ratio >= 1.8f && manager.percentWidth - STEP >= 0.4f) {
                        manager.percentWidth -= STEP;
                        manager.percentHeight -= STEP;
                        manager.RefreshRegisteredObjects();
                    }else if (ratio <= 1.8f){
                        manager.percentHeight -= STEP;
                        manager.RefreshRegisteredObjects();
                    } 
                }
            }

            // apply
            if (Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.BUTA)) {
                ExecuteButtonApply();
            }

            // close
            if (Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.BUTB)) {
                ExecuteButtonClose();
            }
        } 
    }

    public void ExecuteButtonClose() {
        Singleton<GameSettings>.Instance.data.overscanShowed = true;
        // Reloads the saved fractions, discarding this session's adjustments before leaving.
        manager.Load();
        Singleton<UiLoader>.Instance.LoadNextScene();
    }

    public void ExecuteButtonApply() {
        Singleton<GameSettings>.Instance.data.overscanShowed = true;
        manager.Save();
        Singleton<UiLoader>.Instance.LoadNextScene();
    }

    void OnDestroy() {
        // Empties the manager's lists so later refreshes no longer reach this scene's cameras and
        // canvases.
        Singleton<OverscanManager>.Instance.ClearRegister();
    }
}
