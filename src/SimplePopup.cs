using UnityEngine.UI;

/// <summary>
/// A titled message. OK closes it and runs the action it was shown with, if any.
/// </summary>
public class SimplePopup : PopupTemplate
{
    public Text titleText;
    public Text text;

    System.Action onOk;

    public void Show(string title, string text, System.Action onOk)
    {
        titleText.text = title;
        this.text.text = text;
        this.onOk = onOk;
        Show();
    }

    public void ExecuteOk()
    {
        Hide();
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

        if (onOk != null)
        {
            onOk();
        }
    }
}
