/// <summary>
/// Ten pad buttons: BUTA to BUTY, the LB and RB bumpers, and the four d-pad directions.
/// </summary>
public enum ControllerButtons
{
    BUTA,
    BUTB,
    BUTX,
    BUTY,
    LB,
    RB,
    DPAD_UP,
    DPAD_DOWN,
    DPAD_LEFT,
    DPAD_RIGHT
}
