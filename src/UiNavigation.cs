/*
 * Adds custom handling to UI move events through OnMove. When the main selectable does not use
 * explicit navigation, it tries a per-direction preferred target that must be interactable, unless
 * a linked UiNavigation already chose one in the same frame. With explicit navigation it follows
 * the explicit links, possibly starting from a neighbour of the linked handler's fallback. Only
 * when that target's Button is unusable does it select this handler's per-direction fallback.
 * Selection is written through Controller.selectedGameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiNavigation : MonoBehaviour, IMoveHandler {

	/// <summary>
	/// Set when the last automatic-mode move found a target or deferred to the linked handler.
	/// Other instances read it, paired with moveFrame, to skip their own choice.
	/// </summary>
	public bool foundLastSelectable											{ get; private set;}
	int moveFrame;

	public Selectable mainSelectable										= null;
	/// <summary>
	/// Linked handler whose flags decide deferral in automatic mode and whose failedSelectOn fields
	/// redirect the starting point in explicit mode.
	/// </summary>
	public UiNavigation navigation											= null;

	/// <summary>
	/// Tried first in non-explicit mode; each is taken only if assigned and interactable.
	/// </summary>
	[Header ("Try Select Before Automatic")]
	[Space]
	public Selectable automaticSelectOnUp									= null;
	public Selectable automaticSelectOnDown									= null;
	public Selectable automaticSelectOnLeft									= null;
	public Selectable automaticSelectOnRight								= null;

	/// <summary>
	/// Used in explicit mode when the explicit target's Button is not interactable or is disabled.
	/// </summary>
	[Space]
	[Header ("On Explicit Select Failed")]
	public Selectable failedSelectOnUp										= null;
	public Selectable failedSelectOnDown									= null;
	public Selectable failedSelectOnLeft									= null;
	public Selectable failedSelectOnRight									= null;

	protected virtual void Start() {


		if (mainSelectable == null) {
			mainSelectable = GetComponent<Selectable>();
		}
	}

	public virtual void OnMove(AxisEventData eventData) {
        

		// Cleared and stamped on every call, so a linked handler only treats the flag as fresh
		// within this same frame.
		foundLastSelectable	= false;
		moveFrame = Time.frameCount;

		// automatic
		if (mainSelectable.navigation.mode != Navigation.Mode.Explicit) {


			Selectable newSelectable						= null;

			// If the linked handler already chose a target for this move (in this frame), this one
			// leaves the selection alone.
			if (navigation != null && navigation.foundLastSelectable && navigation.moveFrame == Time.frameCount) {
				foundLastSelectable 						= true;
			}

			// Deferral works only when the linked handler's OnMove ran earlier in this frame. If
			// no preferred target matches, nothing is selected here and the flag stays false.
			if (!foundLastSelectable) {

				switch (eventData.moveDir) {

				case MoveDirection.Down:
					if (automaticSelectOnDown != null && automaticSelectOnDown.interactable) {
						newSelectable 		= automaticSelectOnDown;
					}
				break;

				case MoveDirection.Up:
					if (automaticSelectOnUp != null && automaticSelectOnUp.interactable) {
						newSelectable 		= automaticSelectOnUp;
					}
				break;

				case MoveDirection.Left:
					if (automaticSelectOnLeft != null && automaticSelectOnLeft.interactable) {
						newSelectable 		= automaticSelectOnLeft;
					}
				break;

				case MoveDirection.Right:
					if (automaticSelectOnRight != null && automaticSelectOnRight.interactable) {
						newSelectable 		= automaticSelectOnRight;
					}
				break;
				}

				// set selectable
				if (newSelectable != null) {
					
					foundLastSelectable 		= true;

					Controller.selectedGameObject = newSelectable.gameObject;
				}
			}
		}

		// explicit
		else {


			GameObject newSelectedGameObject									= null;
			// The switch below may replace this with the explicit neighbour of the linked
			// handler's fallback, which puts the candidate two hops from that fallback. Example:
			// if the linked failedSelectOnDown is A, A's selectOnDown is B and B's selectOnDown is
			// C, moving down makes C the candidate.
			Selectable mainSelectableToUse										= mainSelectable;

			// look if the select failed object unreachable
			// then set the new select object
			// example: construction of a triangle navigation -> button3 unreachable from button 1 -> so set button1.selectOnUp = button2

			// search for another select point if the object unreachable
			if (navigation != null) {
					
				switch (eventData.moveDir) {

				case MoveDirection.Down:
						if (navigation.failedSelectOnDown != null) {
							if (navigation.failedSelectOnDown.navigation.selectOnDown != null) {
								mainSelectableToUse							= navigation.failedSelectOnDown.navigation.selectOnDown;
							}
						}
						break;

				case MoveDirection.Up:
						if (navigation.failedSelectOnUp != null) {
							if (navigation.failedSelectOnUp.navigation.selectOnUp != null) {
								mainSelectableToUse							= navigation.failedSelectOnUp.navigation.selectOnUp;
							}
						}
						break;

				case MoveDirection.Left:
						if (navigation.failedSelectOnLeft != null) {
							if (navigation.failedSelectOnLeft.navigation.selectOnLeft != null) {
								mainSelectableToUse							= navigation.failedSelectOnLeft.navigation.selectOnLeft;
							}
						}
						break;

				case MoveDirection.Right:
						if (navigation.failedSelectOnRight != null) {
							if (navigation.failedSelectOnRight.navigation.selectOnRight != null) {
								mainSelectableToUse							= navigation.failedSelectOnRight.navigation.selectOnRight;
							}
						}
						break;
				}
			}



			// set the selectable object by direction
			switch (eventData.moveDir) {

			case MoveDirection.Down:
				if (mainSelectableToUse.navigation.selectOnDown != null) {
					newSelectedGameObject 	= mainSelectableToUse.navigation.selectOnDown.gameObject;
				}
				break;
	
			case MoveDirection.Up:
				if (mainSelectableToUse.navigation.selectOnUp != null) {
					newSelectedGameObject 	= mainSelectableToUse.navigation.selectOnUp.gameObject;
				}
				break;
	
			case MoveDirection.Left:
				if (mainSelectableToUse.navigation.selectOnLeft != null) {
					newSelectedGameObject 	= mainSelectableToUse.navigation.selectOnLeft.gameObject;
				}
				break;

			case MoveDirection.Right:
				if (mainSelectableToUse.navigation.selectOnRight != null) {

					newSelectedGameObject 	= mainSelectableToUse.navigation.selectOnRight.gameObject;
				}
				break;
			}
	

		
			// try to get the button component
			Button button														= null;

			// A candidate without a Button component, or no candidate at all, leads to no
			// selection change in this branch.
			if (newSelectedGameObject != null) {// set the button
				button															= newSelectedGameObject.GetComponent<Button>();
			}

			// set the new one
			if (button != null) {
					
				// check if button is interactable
				if (!button.interactable || !button.enabled) {

					// Only an unusable Button triggers a selection here; an interactable, enabled
					// candidate is not assigned by this method.
					switch (eventData.moveDir) {

					case MoveDirection.Down:
						if (failedSelectOnDown != null) {
							Controller.selectedGameObject = failedSelectOnDown.gameObject;
						}
						break;

					case MoveDirection.Up:
						if (failedSelectOnUp != null) {
							Controller.selectedGameObject = failedSelectOnUp.gameObject;
						}
						break;

					case MoveDirection.Left:
						if (failedSelectOnLeft != null) {
							Controller.selectedGameObject = failedSelectOnLeft.gameObject;
						}
						break;

					case MoveDirection.Right:
						if (failedSelectOnRight != null) {
							Controller.selectedGameObject = failedSelectOnRight.gameObject;
						}
						break;
					}
				}
			}
		}
	}
}
