/*
 * Builds the Overscan scene in one call: a camera tagged MainCamera, a screen canvas, an
 * OverscanController given that camera and canvas, then the frame, the texts and the Apply and
 * Close buttons wired to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

// The "Overscan" scene: the TV safe area is sized with the pad's arrows, then applied (A) or closed (B).
public static class OverscanScene
{
    public static void Build()
    {
        var cameraObject = new GameObject("Camera");
        cameraObject.tag = "MainCamera";
        // The global:: prefix is needed because inside this class the name Build means the Build
        // method, not the Build helper class.
        var camera = global::Build.ScreenCamera(cameraObject);

        var canvasObject = global::Build.Node("Canvas");
        canvasObject.AddComponent<GraphicRaycaster>();
        var canvas = global::Build.ScreenCanvas(canvasObject);

        var controller = new GameObject("OverscanController").AddComponent<OverscanController>();
        controller.overscanCamera = camera;
        controller.overscanCanvas = canvas;

        global::Build.Picture(canvasObject, "Frame");
        global::Build.Label(canvasObject, "Title", "Screen size");
        global::Build.Label(canvasObject, "Help", "Use the arrows until the frame fits your screen");
        global::Build.Button(canvasObject, "Apply", controller.ExecuteButtonApply, "Apply (A)");
        global::Build.Button(canvasObject, "Close", controller.ExecuteButtonClose, "Close (B)");
    }
}
