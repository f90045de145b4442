/*
 * Runs a repeating fade-and-grow pulse on an image while its button counts as focused. Update
 * compares the focus state with the previous frame's and calls Reset on every change. Reset hides
 * the image, restores its scale and restarts a four-second wait. After the wait, each pulse fades
 * the image from full to zero opacity over one second while scaling it up, then snaps back and
 * starts again. Start must cache the image transform before the pulse runs.
 */
using UnityEngine;

public class UiFocusBlink : MonoBehaviour {

    private const float DELAY_TO_BLINK                                                              = 4f;

    /// <summary>
    /// Focus needs the controller enabled and either the tracked button selected or isExternalFocus
    /// raised. It is evaluated anew at each read, so one Update may read it three times.
    /// </summary>
    private bool isFocused {
        get {
            return (Controller.Instance.IsEnabled && (Controller.selectedGameObject == buttonObject || isExternalFocus));
        }
    }

    public GameObject buttonObject;
    public UnityEngine.UI.Image image;
    public float scale                                                                              = 1f;
    [HideInInspector]
    public bool isExternalFocus                                                                     = false;

    private bool show                                                                               = false;
    private float timeToBlink                                                                       = 0;
    /// <summary>
    /// Focus state seen on the previous frame; a mismatch with isFocused marks an edge in either
    /// direction.
    /// </summary>
    private bool mIsFocused                                                                         = false;

    private Transform imageTransform                                                                = null;

    void Start() {
        imageTransform                                                                              = image.transform;
        Reset();
    }

    private void Reset() {

        if (image == null) {
            image                                                                                   = GetComponent<UnityEngine.UI.Image>();
        }

        // Without an assigned button, the grandparent of this object is used; with no grandparent
        // it stays null.
        if (buttonObject == null) {

            Transform parentTransform                                                               = transform.parent;
            
            if (parentTransform != null) {

                Transform parentTransformOfParent                                                   = parentTransform.parent;
                
                if (parentTransformOfParent != null) {
                    buttonObject                                                                    = parentTransformOfParent.gameObject;
                }
            }
        }
    
        // Alpha zero keeps the image hidden during the wait and after focus is lost, since Update
        // stops animating when unfocused.
        image.color                                                                                 = new Color(255, 255, 255, 0);
        timeToBlink                                                                                 = DELAY_TO_BLINK;
        show                                                                                        = true;

        if (imageTransform != null) {
            imageTransform.localScale                                                               = new Vector2(1, 1);
        }
    }

    void Update() {

        if (isFocused != mIsFocused) {
            mIsFocused                                                                              = isFocused;
            Reset();
        }

        if (isFocused) {

            if (timeToBlink > 0) {
                timeToBlink                                                                         -= Time.deltaTime;
            }
            else {
                // The first frame after the wait starts from alpha zero and goes below zero, so it
                // is snapped to full opacity below. Each pulse therefore begins fully visible and
                // loses one unit of alpha per second.
                image.color                                                                         = new Color(255, 255, 255, image.color.a - Time.deltaTime * 1);
                // Growth is 0.2 times scale per second. With scale 1 at 60 frames per second that
                // is about 0.0033 per frame, ending near 1.2 when the fade finishes.
                imageTransform.localScale                                                           = new Vector2(imageTransform.localScale.x + Time.deltaTime * 0.2f * scale, imageTransform.localScale.y + Time.deltaTime * 0.2f * scale);

                if (image.color.a <= 0) {
                    image.color                                                                     = new Color(255, 255, 255, 1);
                    imageTransform.localScale                                                       = new Vector2(1, 1);
                }
            }
        }
    }
}
