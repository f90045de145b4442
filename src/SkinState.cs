[System.Serializable]
public enum SkinState
{
    locked,
    unlocked,
    bought,
    // A skin not yet unlocked: the same state as locked.
    earlyAccess = locked
}
