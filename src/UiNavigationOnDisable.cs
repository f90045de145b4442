/*
 * Moves the selection to a chosen selectable when its button turns non-interactable while this
 * object is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNavigationOnDisable : MonoBehaviour {

	public Button button												= null;
	public Selectable selectObjectOnDisable								= null;

	private bool mInteractable											= true;

	void Start() {

		if (button == null) {
			button = GetComponent<Button>();
		}

		mInteractable = button.interactable;
	}

	void Update() {

		if (selectObjectOnDisable != null && button != null) {

			// Fires only on the true-to-false edge, measured against the value cached in Start or
			// on the previous frame.
			if (!button.interactable && button.interactable != mInteractable && Controller.selectedGameObject == this.gameObject) {
				Controller.selectedGameObject = selectObjectOnDisable.gameObject;
			}

			if (mInteractable != button.interactable) {
				mInteractable = button.interactable;
			}
		}
	}
}
