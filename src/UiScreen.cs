using UnityEngine;

/// <summary>
/// A menu screen. UiManagerMenu shows one at a time: Activate switches the object on before
/// ScreenActivation, so screens can start coroutines there.
/// </summary>
public abstract class UiScreen : MonoBehaviour
{
    public void Activate()
    {
        gameObject.SetActive(true);
        ScreenActivation();
    }

    public void Deactivate()
    {
        ScreenDeactivation();
        gameObject.SetActive(false);
    }

    protected abstract void ScreenActivation();

    protected abstract void ScreenDeactivation();

    public abstract void SelectFocusOnScreen();
}
