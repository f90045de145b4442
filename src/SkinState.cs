[System.Serializable]
public enum SkinState
{
    locked,
    unlocked,
    bought
}
