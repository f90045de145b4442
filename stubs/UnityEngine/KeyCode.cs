// Stand-in for UnityEngine.KeyCode (Unity engine): keys, with Unity's values.
namespace UnityEngine
{
    /// <summary>
    /// Only a few of Unity's keys are defined here.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton2 = 332,
        JoystickButton3 = 333,
        JoystickButton4 = 334,
        JoystickButton5 = 335,
    }
}
