/// <summary>
/// What a popup is shown for. PopupManager fills it before Show.
/// </summary>
public class PopupData
{
    public PopupType popupType;
    public int mpRank;
    public string mpReward;
}
