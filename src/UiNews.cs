using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The news on the multiplayer hub: one localized item at a time, turning to the next every
/// interval seconds while active. Show starts again from the first (newest) item.
/// </summary>
public class UiNews : MonoBehaviour
{
    public Text text;
    public List<string> localizedNews = new List<string>();
    public float interval = 6f;

    int index;
    float timer;
    bool isActive;

    public void Activate()
    {
        isActive = true;
        timer = interval;
        SetText();
    }

    public void Deactivate()
    {
        isActive = false;
    }

    public void Show()
    {
        index = 0;
        timer = interval;
        SetText();
    }

    void Update()
    {
        if (isActive && localizedNews.Count > 1)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                timer = interval;
                index = (index + 1) % localizedNews.Count;
                SetText();
            }
        }
    }

    void SetText()
    {
        if (index < localizedNews.Count)
        {
            text.text = I2.Loc.ScriptLocalization.Get(localizedNews[index]);
        }
    }
}
