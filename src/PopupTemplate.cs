using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the menu popups. Show fades the popup in and focuses startFocus. Hide fades it out and
/// ends with SetActive(false), so OnDisable runs on every close path.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PopupTemplate : MonoBehaviour
{
    public GameObject startFocus;
    public float fadeTime = 0.2f;

    public PopupData popupData = new PopupData();

    Coroutine fading;

    public virtual void Show()
    {
        if (!gameObject.activeSelf)
        {
            GetComponent<CanvasGroup>().alpha = 0f;
            gameObject.SetActive(true);
        }
        Fade(1f);
        Controller.selectedGameObject = startFocus;
    }

    public virtual void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            Fade(0f);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Fade(float alpha)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(IE_Fade(alpha));
    }

    IEnumerator IE_Fade(float alpha)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = alpha > 0f;
        while (canvasGroup.alpha != alpha)
        {
            canvasGroup.alpha += (alpha > canvasGroup.alpha ? 1f : -1f) * Time.unscaledDeltaTime / fadeTime;
            yield return null;
        }

        if (alpha == 1f && Controller.selectedGameObject != null && !Controller.selectedGameObject.transform.IsChildOf(transform))
        {
            Controller.selectedGameObject = startFocus;
        }

        if (alpha == 0f)
        {
            fading = null;
            gameObject.SetActive(false);

            // Focus left inside the closed popup goes back to the screen below.
            GameObject focus = Controller.selectedGameObject;
            if (!Singleton<Controller>.IsNull && (focus == null || focus.transform.IsChildOf(transform)))
            {
                Controller.Instance.SelectFocusOnScreen();
            }
        }
    }
}
