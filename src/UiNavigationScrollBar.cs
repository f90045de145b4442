/*
 * Lets a move event leave a scrollbar only when it sits at a configured value. Selection goes to a
 * configured target or, if that cannot be selected, to the first selectable fallback in order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UiNavigationScrollBar : MonoBehaviour, IMoveHandler {

    public Scrollbar scrollbar                                                  = null;
    [Space]
    public SelectObjectOnDirection[] selectObjectOnDirection                    = null;

    void Start() {

    }

	public void OnMove(AxisEventData data) {

        if (selectObjectOnDirection != null) {

            // Every entry is checked and none stops the loop, so when several match, the last one
            // to assign a selection wins.
            for (int i = 0; i < selectObjectOnDirection.Length; i++) {

                // Values are compared exactly, so an entry set to 1 applies only when the
                // scrollbar is fully at 1, not at 0.999.
                if (data.moveDir == selectObjectOnDirection[i].moveDirection && scrollbar.value == selectObjectOnDirection[i].scrollLimitValue) {

                    if (isSelectable(selectObjectOnDirection[i].selectObject) == true) {
                        Controller.selectedGameObject                           = selectObjectOnDirection[i].selectObject.gameObject;
                    }

                    else if (selectObjectOnDirection[i].failedSelectOnObject != null) {
                        
                        for (int j = 0; j < selectObjectOnDirection[i].failedSelectOnObject.Length; j++) {

                            if (isSelectable(selectObjectOnDirection[i].failedSelectOnObject[j])) {
                                Controller.selectedGameObject                   = selectObjectOnDirection[i].failedSelectOnObject[j].gameObject;
                                // The break leaves only the fallback loop; the outer loop goes on
                                // to later entries.
                                break;
                            }
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// A null entry is not selectable.
    /// </summary>
    private bool isSelectable(Selectable selectable) {

        // Requires the object active in the hierarchy and the component enabled and interactable.
        if (selectable != null && selectable.gameObject.activeInHierarchy && selectable.enabled && selectable.interactable) {
            return true;
        }

        return false;
    }

    [Serializable]
    public class SelectObjectOnDirection {
        public MoveDirection moveDirection                                      = MoveDirection.Left;
        public float scrollLimitValue                                           = 0;
        public Selectable selectObject                                          = null;
        public Selectable[] failedSelectOnObject                                = null;
    }
}
