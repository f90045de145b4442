/// <summary>
/// Each value reads the input axis of its own name. Stick Y is positive downwards, triggers run
/// from 0 to 1.
/// </summary>
public enum ControllerAnalogs
{
    LSX,
    LSY,
    RSX,
    RSY,
    LT,
    RT
}
