/*
 * Passes a move to the base navigation only at the ends of a horizontal centered list; elsewhere,
 * and for non-horizontal scroll rects, this component ignores the move.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiNavigationScrollRect : UiNavigation {

	[Header ("Scroll Rect")]
	[Space]
	public ScrollRect scrollRect						                    = null;
    public UiScrollRectCenter scrollRectCenter                              = null;


    protected override void Start() {
        base.Start();
    }

    public override void OnMove(AxisEventData eventData) {
        
        if (scrollRect.horizontal) {

            // With one item, index 0 meets both end tests, so both Left and Right pass through.
            if (scrollRectCenter.currentCenteredIndex >= scrollRectCenter.items.Count - 1 && eventData.moveDir == MoveDirection.Right) {
                base.OnMove(eventData);
            }

            if (scrollRectCenter.currentCenteredIndex <= 0 && eventData.moveDir == MoveDirection.Left) {
                base.OnMove(eventData);
            }
        }
    }
}
