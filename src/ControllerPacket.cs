/*
 * A plain data holder for one snapshot of controller input: stick axes, trigger values and button
 * flags. Copy makes a field-by-field duplicate.
 */
using UnityEngine;

/// <summary>
/// Controller packet.
/// </summary>
public class ControllerPacket
{
	public float	leftStickX;
	public float 	leftStickY;
	public float	rightStickX;
	public float	rightStickY;
	public bool	leftStickButton;
	public bool	rightStickButton;
	public bool	butX;
	public bool	butY;
	public bool 	butA;
	public bool 	butB;
	public bool 	dPadUp;
	public bool 	dPadDown;
	public bool 	dPadLeft;
	public bool 	dPadRight;
	public bool	leftBumper;
	public float	leftTrigger;
	public bool	leftTriggerButton;
	public bool	rightBumper;
	public float	rightTrigger;
	public bool	rightTriggerButton;
	public bool	pause;

	/// <summary>
	/// Every field is a float or bool, so the memberwise clone shares no state with the original.
	/// </summary>
	public ControllerPacket Copy()
	{
		return (ControllerPacket) this.MemberwiseClone();
	}
}
