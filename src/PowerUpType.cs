/// <summary>
/// In the order of the unlock achievements (AchievementType.unlockCopFreezer onwards) and of their
/// time achievements (copFreezerTime onwards). Count stands for "none".
/// </summary>
public enum PowerUpType
{
	CopFreezer,
	CopTime,
	Micromachine,
	BrushUP,
	SuperSwitch,
	CashOMagnet,
	Turbo,
	Invisible,
	Count
}
