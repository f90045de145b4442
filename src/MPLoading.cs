/*
 * Shows or hides a loading screen made of a background image and a text, either instantly or by
 * fading their alpha together. FadeIn and FadeOut each stop the opposing fade before starting
 * their own, and the onFadeIn or onFadeOut callback is raised only after a fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MPLoading : Singleton<MPLoading>
{
    public delegate void FadeInDeleagate();
    public delegate void FadeOutDelegate();

    [SerializeField]
    private Image bgImage = null;
    [SerializeField]
    private Text loadingText = null;

    public FadeInDeleagate onFadeIn;
    public FadeOutDelegate onFadeOut;

    private UnityEngine.Coroutine fadeIn;
    private UnityEngine.Coroutine fadeOut;

    public void FadeIn()
    {
        // Stops a running fade-out, which would hide the screen again at its end.
        if (fadeOut != null) StopCoroutine(fadeOut);
        fadeIn = StartCoroutine(IE_FadeIn());
    }

    public void FadeOut()
    {
        // Stops a running fade-in so it cannot finish after the fade-out and leave the screen
        // shown.
        if (fadeIn != null) StopCoroutine(fadeIn);
        fadeOut = StartCoroutine(IE_FadeOut());
    }

    public void FadeInInstantly()
    {
        bgImage.enabled = true;
        loadingText.enabled = true;
    }

    public void FadeOutInstantly()
    {
        bgImage.enabled = false;
        loadingText.enabled = false;
    }

    private IEnumerator IE_FadeIn()
    {
        UnityEngine.Color c1 = bgImage.color;
        UnityEngine.Color c2 = loadingText.color;

        c1.a = 0.0f;
        c2.a = 0.0f;

        bgImage.color = c1;
        loadingText.color = c2;

        bgImage.enabled = true;
        loadingText.enabled = true;

        // Alpha rises by frame time starting from zero, so the fade takes about one second; it
        // ends at 0.98 and is then set to exactly 1.
        while (bgImage.color.a < 0.98f)
        {
            c1.a += UnityEngine.Time.deltaTime;
            c2.a += UnityEngine.Time.deltaTime;

            bgImage.color = c1;
            loadingText.color = c2;

            yield return new UnityEngine.WaitForEndOfFrame();
        }

        c1.a = 1.0f;
        c2.a = 1.0f;

        bgImage.color = c1;
        loadingText.color = c2;

        if (onFadeIn != null) onFadeIn();
    }

    private IEnumerator IE_FadeOut()
    {
        // Starts from the current alpha, so a fade-out that interrupts a fade-in continues from
        // the partly faded state.
        UnityEngine.Color c1 = bgImage.color;
        UnityEngine.Color c2 = loadingText.color;

        // Keeps the screen fully shown for half a second before it starts to fade.
        yield return new UnityEngine.WaitForSeconds(0.5f);

        while (bgImage.color.a > 0.02f)
        {
            c1.a -= UnityEngine.Time.deltaTime;
            c2.a -= UnityEngine.Time.deltaTime;

            bgImage.color = c1;
            loadingText.color = c2;

            yield return new UnityEngine.WaitForEndOfFrame();
        }

        c1.a = 0.0f;
        c2.a = 0.0f;

        bgImage.color = c1;
        loadingText.color = c2;

        // Disabling both elements after the fade leaves nothing on screen.
        bgImage.enabled = false;
        loadingText.enabled = false;

        if (onFadeOut != null) onFadeOut();
    }


}
