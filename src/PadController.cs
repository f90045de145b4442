using System;
using UnityEngine;

/// <summary>
/// Reads the gamepad: buttons as joystick buttons and arrow keys, analogs as the input axes named
/// after ControllerAnalogs. The pad counts as enabled from the first pad input until the next
/// touch or click.
/// </summary>
public class PadController : MonoBehaviour
{
    const float DEAD_ZONE = 0.2f;
    const float DIRECTION_THRESHOLD = 0.5f;

    // Indexed by ControllerButtons.
    static readonly KeyCode[] buttonKeys =
    {
        KeyCode.JoystickButton0,
        KeyCode.JoystickButton1,
        KeyCode.JoystickButton2,
        KeyCode.JoystickButton3,
        KeyCode.JoystickButton4,
        KeyCode.JoystickButton5,
        KeyCode.UpArrow,
        KeyCode.DownArrow,
        KeyCode.LeftArrow,
        KeyCode.RightArrow
    };

    public bool isInputAllowed = true;

    bool padEnabled;
    readonly int[] heldDirections = new int[Enum.GetValues(typeof(ControllerAnalogs)).Length];
    readonly int[] pushedDirections = new int[Enum.GetValues(typeof(ControllerAnalogs)).Length];

    public bool IsPadEnabled
    {
        get { return padEnabled; }
    }

    void Update()
    {
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            padEnabled = false;
        }

        for (int i = 0; i < buttonKeys.Length; i++)
        {
            if (Input.GetKey(buttonKeys[i]))
            {
                padEnabled = true;
            }
        }

        for (int i = 0; i < heldDirections.Length; i++)
        {
            float value = Input.GetAxis(((ControllerAnalogs)i).ToString());
            if (Mathf.Abs(value) > DEAD_ZONE)
            {
                padEnabled = true;
            }

            int direction = value > DIRECTION_THRESHOLD ? 1 : (value < -DIRECTION_THRESHOLD ? -1 : 0);
            pushedDirections[i] = direction != heldDirections[i] ? direction : 0;
            heldDirections[i] = direction;
        }
    }

    /// <summary>
    /// True on the frame the button went down.
    /// </summary>
    public bool isPressed(ControllerButtons button)
    {
        return isInputAllowed && Input.GetKeyDown(buttonKeys[(int)button]);
    }

    public bool isDown(ControllerButtons button)
    {
        return isInputAllowed && Input.GetKey(buttonKeys[(int)button]);
    }

    /// <summary>
    /// Any button that went down this frame, or with thisFrame false, any button held.
    /// </summary>
    public bool isPressedAnyButton(bool thisFrame)
    {
        foreach (ControllerButtons button in Enum.GetValues(typeof(ControllerButtons)))
        {
            if (thisFrame ? isPressed(button) : isDown(button))
            {
                return true;
            }
        }
        return false;
    }

    public float getAnalog(ControllerAnalogs analog)
    {
        return isInputAllowed ? Mathf.Clamp(Input.GetAxis(analog.ToString()), -1f, 1f) : 0f;
    }

    /// <summary>
    /// 1 or -1 once per push of the analog past half way, else 0.
    /// </summary>
    public int GetDirection(ControllerAnalogs analog)
    {
        return isInputAllowed ? pushedDirections[(int)analog] : 0;
    }
}
