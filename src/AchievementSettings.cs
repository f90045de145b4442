using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// A distance milestone: at unlockMeters driven it unlocks, and claiming it adds value to its type.
/// </summary>
[System.Serializable]
public class AchievementSettings
{
    public AchievementType type;
    public float value;
    public int unlockMeters;

    [HideInInspector]
    public int achiID;
    [HideInInspector]
    public AchievementState state;

    public AchievementSettings()
    {
    }

    public AchievementSettings(AchievementType type)
    {
        this.type = type;
    }

    /// <summary>
    /// e.g. "Unlock magnet" for unlockMagnet, "Magnet time +5" for magnetTime.
    /// </summary>
    public string GetRewardString()
    {
        string name = type.ToString();
        if (name.StartsWith("unlock"))
        {
            return "Unlock " + Words(name.Substring(6)).ToLower();
        }
        return Words(name) + " +" + value;
    }

    static string Words(string name)
    {
        string words = Regex.Replace(name, "([a-z])([A-Z])", "$1 $2").ToLower();
        return char.ToUpper(words[0]) + words.Substring(1);
    }
}
