/*
 * Holds the overscan width and height fractions and the reference resolution, and pushes changes
 * to registered cameras and canvases. Registration order matters: the first camera supplies the
 * pixel size used for aspect decisions. Load and Save copy the fractions from and to the game
 * settings data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OverscanManager : Singleton<OverscanManager> {
    public int referenceResolutionX = 1440;
    public int referenceResolutionY = 960;
    [Range(0f, 1f)]
    public float percentWidth = 1f;
    [Range(0f, 1f)]
    public float percentHeight = 1f;

    /// <summary>
    /// Filled by the scene's controller and emptied by ClearRegister; duplicates are not checked,
    /// so a twice-registered object refreshes twice.
    /// </summary>
    private List<OverscanCamera> registeredCameras = new List<OverscanCamera>();
    private List<OverscanCanvas> registeredCanvases = new List<OverscanCanvas>();

    public void RefreshRegisteredObjects() {
        for (int i = 0; i < registeredCameras.Count; i++) {
            registeredCameras[i].Refresh();
        }
        for (int i = 0; i < registeredCanvases.Count; i++) {
            registeredCanvases[i].Refresh();
        }
    }

    /// <summary>
    /// When this build preference is off, cameras and canvases ignore Refresh, though the fractions
    /// still change.
    /// </summary>
    public bool isEnabled {
        get {
            return Singleton<BuildPreferences>.Instance.overScan;
        }
    }

    public void RegisterOverscanCamera(OverscanCamera camera) {
         registeredCameras.Add(camera);
    }

    public void RegisterOverscanCanvas(OverscanCanvas canvas) {
         registeredCanvases.Add(canvas);
    }

    public void ClearRegister() {
        registeredCameras.Clear();
        registeredCanvases.Clear();
    }

    public float currentCanvasWidth {
        get {
            // Same division the canvases use: 1440 at 0.9 gives 1600.
            return referenceResolutionX/percentWidth;
        }
    }

     public float currentCanvasHeight {
        get {
            return referenceResolutionY/percentHeight; 
        }
    }

     public float currentCameraWidth {
        get {
            // Reads the first registered camera's viewport in pixels and returns 0 when none is
            // registered.
            if (registeredCameras.Count > 0) {
                return registeredCameras[0].GetCamera().pixelWidth;
            }
            return 0;
         }
    }

     public float currentCameraHeight {
        get {
            if (registeredCameras.Count > 0) {
                return registeredCameras[0].GetCamera().pixelHeight;
            }
            return 0;
         }
    }

    public void Load() {
        percentWidth = Singleton<GameSettings>.Instance.data.overscanPercentWidth;
        percentHeight = Singleton<GameSettings>.Instance.data.overscanPercentHeight;
    }

    public void Save() {
        Singleton<GameSettings>.Instance.data.overscanPercentWidth = percentWidth;
        Singleton<GameSettings>.Instance.data.overscanPercentHeight = percentHeight;
    }
}
