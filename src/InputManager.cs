/*
 * Turns editor axes, gamepad sticks, triggers and bumpers, or screen touches into a steer value
 * for Car.Steer. The pad and touch paths send only -1, 0 or 1, while the editor path passes the
 * raw axis. Each entry point returns at once for a null car, and the pad path acts only while
 * Controller.Instance.IsEnabled. The touch path keeps latch flags, finger IDs and touchOrder in
 * static fields between calls, so a latch clears only when a call sees that finger end or cancel.
 */
using UnityEngine;

/// <summary>
/// Controlls car input controller based on enabled setting
/// </summary>
public static class InputManager {
	/// <summary>
	/// Set when a finger first lands in a side zone, and cleared only when that same finger ends or
	/// is canceled.
	/// </summary>
	static bool rightTouchLatched=false;
	static bool leftTouchLatched=false;
	static float controllerLS=0;
	static float controllerRS=0;
	static int controllerLT=0;
	static int controllerRT=0;
	static int controllerLB=0;
	static int controllerRB=0;
	/// <summary>
	/// 0 means left was pressed last, 1 means right, and -1 means neither; it decides which side
	/// wins while both are latched.
	/// </summary>
	static int touchOrder=-1;
	/// <summary>
	/// fingerId of the touch holding the right latch, or -1 when the latch is free.
	/// </summary>
	static int rightTouchID=-1;
	static int leftTouchID=-1;

	/// <summary>
	/// Editors the controller.
	/// </summary>
	/// <param name="car">Car.</param>
	public static void EditorController(Car car){
		if(car == null){
			return;
		}

		car.Steer(Input.GetAxis("Horizontal"));
		if(!Controller.Instance.IsEnabled) {
			// Throttle comes from the Vertical axis only while the gamepad is not enabled.
			car.Accelerate(Input.GetAxis("Vertical"));
		}
	}
	/// <summary>
	/// Pads the controller.
	/// </summary>
	/// <param name="car">Car.</param>
	public static void PadController(Car car){
		if(car == null){
			return;
		}
		if(Controller.Instance.IsEnabled) {
			controllerLS = Controller.Instance.pad.getAnalog(ControllerAnalogs.LSX);
			// Dead zone: a magnitude up to 0.2 becomes 0 and anything past it becomes ±1, so 0.35
			// gives 1 and -0.1 gives 0.
			if(controllerLS > 0.2f){
				controllerLS = 1;
			} else
			if(controllerLS < -0.2f){
				controllerLS = -1;
			} else {
				controllerLS = 0;
			}
			controllerRS = Controller.Instance.pad.getAnalog(ControllerAnalogs.RSX);
			if(controllerRS > 0.2f){
				controllerRS = 1;
			} else
			if(controllerRS < -0.2f){
				controllerRS = -1;
			} else {
				controllerRS = 0;
			}
			controllerLT =  Controller.Instance.pad.getAnalog(ControllerAnalogs.LT) > 0.2f?1:0;
			controllerRT =  Controller.Instance.pad.getAnalog(ControllerAnalogs.RT) > 0.2f?1:0;
			controllerLB =0;
			controllerRB =0;
			// A bumper gives 1 when held and -1 otherwise; only the >0 tests below read it.
			controllerLB = Controller.Instance.pad.isDown(ControllerButtons.LB)?1:-1;
			controllerRB = Controller.Instance.pad.isDown(ControllerButtons.RB)?1:-1;
			// Right-side inputs are tested first, so holding a left and a right input together
			// steers right.
			if (controllerLS > 0 || controllerRS > 0 || controllerRT > 0 || controllerRB > 0) {
				car.Steer (1);
			} else if (controllerLS < 0 || controllerRS <0 || controllerLT >0 || controllerLB >0) {
				car.Steer (-1);
			} else {
				car.Steer (0);
			}

		}
	}

	/// <summary>
	/// Touches the controller.
	/// </summary>
	/// <param name="car">Car.</param>
	public static void TouchController(Car car){
		if(car == null){
			return;
		}
		// With no touches steering resets to 0; with touches but no latch, Steer is not called
		// this frame and the last value stays.
		if (Input.touchCount > 0) {
			for(int i =0; i<Input.touchCount; i++){
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved){
					// The left 40% of the width, below the top 20% strip, latches leftTouch and
					// steers -1. The middle 20% of the width is ignored.
					if(touch.position.x<Screen.width*0.4f && touch.position.y < Screen.height*0.8f){
						// A second finger in an already latched zone is ignored. touchOrder
						// changes only on Began, so a finger that slides in from the middle
						// latches without taking priority.
						if(!leftTouchLatched){
							leftTouchLatched=true;
							leftTouchID=touch.fingerId;
							if(touch.phase == TouchPhase.Began){
								touchOrder = 0;
							}
						}
					} else if(touch.position.x>Screen.width*0.6f && touch.position.y < Screen.height*0.8f){
						if(!rightTouchLatched){
							rightTouchLatched=true;
							rightTouchID=touch.fingerId;
							if(touch.phase == TouchPhase.Began){
								touchOrder = 1;
							}
						}
					} 
				} else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					// Only the finger that holds a latch can release it; priority then falls to
					// the other side if it is still held.
					if(touch.fingerId == leftTouchID){
						leftTouchLatched = false;
						leftTouchID = -1;
						if(rightTouchLatched == true){
							touchOrder =1;
						} else {
							touchOrder =-1;
						}
					} else if(touch.fingerId == rightTouchID){
						rightTouchLatched = false;
						rightTouchID = -1;
						if(leftTouchLatched == true){
							touchOrder = 0;
						} else {
							touchOrder =-1;
						}
					}
				}
			}
			// The side pressed last wins, e.g. hold left (order 0) then press right (order 1) to
			// steer 1; release right and order returns to 0, steering -1.
			switch(touchOrder){
			case 0:
				if (leftTouchLatched) {
					car.Steer(-1);
				} else if(rightTouchLatched){
					car.Steer(1);
				}
				break;
			case 1:
				if (rightTouchLatched) {
					car.Steer(1);
				} else if(leftTouchLatched){
					car.Steer(-1);
				}
				break;
			default:
				if (leftTouchLatched) {
					car.Steer(-1);
				} else if(rightTouchLatched){
					car.Steer(1);
				}
				break;
		}
		} else {
			car.Steer(0);
		}
	}
}
