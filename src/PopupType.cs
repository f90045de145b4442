/// <summary>
/// Selects which multiplayer reward popup, common or special, PopupData describes.
/// </summary>
public enum PopupType
{
    MpRewardCommon,
    MpRewardSpecial
}
