/// <summary>
/// closed: not on sale yet; unlocked: can be bought in the store; bought: playable.
/// </summary>
[System.Serializable]
public enum LevelState
{
    closed,
    unlocked,
    bought
}
