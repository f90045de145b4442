/*
 * Snaps a horizontal ScrollRect so one item sits at the center point by easing content's anchored
 * x toward -index times the item spacing. The spacing comes from the x gap between distanceObject1
 * and distanceObject2. Each frame, Update measures every item's offset from center and picks a
 * target: the index requested through CenterOn, or else the nearest item. It fires onCenter when
 * the target changes, then lerps toward it. Dragging suspends snapping, and a fast fling moves one
 * or two items on release. Activate must be called and items filled first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("UI/Scroll Rect Center", 33)]
[RequireComponent(typeof(ScrollRect))]
public class UiScrollRectCenter : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
	public delegate void OnCenterCallback(int index, GameObject centeredObject);

	private const float DEFAULT_SPEED = 5f;

	public Selectable selectable;

	public ScrollRect scrollRect;

	public RectTransform content;

	public Transform center;

	public GameObject distanceObject1;

	public GameObject distanceObject2;

	public OnCenterCallback onCenter;

	[HideInInspector]
	public int currentCenteredIndex;

	public float speed = DEFAULT_SPEED;

	public List<GameObject> items = new List<GameObject>();

	private float[] absDistances;

	private float[] distances;

	private bool dragging;

	/// <summary>
	/// Item spacing truncated to whole units; a value of 0 forces it to be measured again next
	/// frame.
	/// </summary>
	private int bttnDistance;

	/// <summary>
	/// Index the content is currently snapping to.
	/// </summary>
	private int minButtonNum;

	private bool isCentered;

	private bool notifiedOnCenter;

	private float centeringOnObjectSpeed;

	private bool activated;

	private float minDistance;

	private bool autoCenter;

	/// <summary>
	/// -1 means no explicit target. Cleared on arrival within 3 units or when a drag begins.
	/// </summary>
	private int centeringOnIndex = -1;

	/// <summary>
	/// Last target reported through onCenter; -1 before any report, which onCenterIndex maps to 0.
	/// </summary>
	private int currentMinButton = -1;

	public bool isSelectedByPad
	{
		get
		{
			return selectable != null && Controller.selectedGameObject == selectable.gameObject;
		}
	}

	public int onCenterIndex
	{
		get
		{
			if (currentMinButton == -1)
			{
				return 0;
			}
			return currentMinButton;
		}
	}

	public void Activate()
	{
		scrollRect = GetComponent<ScrollRect>();
		activated = true;
	}

	public void Deactivate()
	{
		activated = false;
	}

	public void Clear()
	{
		items.Clear();
		distanceObject1 = null;
		distanceObject2 = null;
		content.anchoredPosition = Vector3.zero;
	}

	private void Update()
	{
		if (items == null || items.Count <= 0 || !activated)
		{
			return;
		}
		// The arrays are rebuilt when the item count changes. If both reference objects share an x
		// position, the frame is skipped.
		if (absDistances == null || bttnDistance == 0 || items.Count != absDistances.Length)
		{
			absDistances = new float[items.Count];
			distances = new float[items.Count];
			float firstX = distanceObject1.GetComponent<RectTransform>().anchoredPosition.x;
			float secondX = distanceObject2.GetComponent<RectTransform>().anchoredPosition.x;
			bttnDistance = (int)Mathf.Abs(secondX - firstX);
			if (bttnDistance == 0)
			{
				return;
			}
		}
		if (items.Count > 0)
		{
			for (int i = 0; i < absDistances.Length; i++)
			{
				float offset = center.position.x - items[i].transform.position.x;
				absDistances[i] = Mathf.Abs(offset);
				distances[i] = offset;
			}
		}
		// autoCenter is set only by OnEndDrag, so this fling step runs once, on the first frame
		// after release. For example, with 6 items, minButtonNum 2 and velocity -3500: 2+2+1 < 6,
		// so step is 2 and the view centers on item 4.
		if (!dragging && centeringOnIndex == -1 && autoCenter)
		{
			int step = 1;
			float velocityX = scrollRect.velocity.x;
			if (velocityX < -200f)
			{
				if (Mathf.Abs(velocityX) > 3000f && minButtonNum + step + 1 < absDistances.Length)
				{
					step = 2;
				}
				if (minButtonNum + step < absDistances.Length)
				{
					CenterOn(minButtonNum + step, DEFAULT_SPEED);
				}
			}
			else if (velocityX > 200f)
			{
				if (Mathf.Abs(velocityX) > 3000f && minButtonNum - step - 1 >= 0)
				{
					step = 2;
				}
				if (minButtonNum - step >= 0)
				{
					CenterOn(minButtonNum - step, DEFAULT_SPEED);
				}
			}
			// Cleared even for slow releases within ±200, which fall through to snapping to the
			// nearest item.
			autoCenter = false;
		}
		if (centeringOnIndex > -1)
		{
			minDistance = absDistances[centeringOnIndex];
			minButtonNum = centeringOnIndex;
		}
		else
		{
			minDistance = Mathf.Min(absDistances);
			for (int i = 0; i < items.Count; i++)
			{
				// On ties the last matching index wins, because the loop keeps overwriting.
				if (minDistance == absDistances[i])
				{
					minButtonNum = i;
				}
			}
		}
		// Searched again regardless of target, so currentCenteredIndex always reflects the actual
		// nearest item.
		minDistance = Mathf.Min(absDistances);
		for (int i = 0; i < items.Count; i++)
		{
			if (minDistance == absDistances[i])
			{
				currentCenteredIndex = i;
			}
		}
		// While dragging, the indexes still update, but nothing moves the content or fires
		// onCenter, so the snap does not fight the finger.
		if (dragging)
		{
			return;
		}
		if (currentMinButton != minButtonNum)
		{
			currentMinButton = minButtonNum;
			if (onCenter != null)
			{
				onCenter(minButtonNum, items[minButtonNum]);
			}
		}
		// For example, a spacing of 300 and index 2 give a target content x of -600.
		LerpToBttn(minButtonNum * -bttnDistance);
	}

	private void LerpToBttn(int position)
	{
		// An explicit CenterOn uses its own speed; nearest-item snapping uses the inspector speed.
		float lerpSpeed = centeringOnIndex > -1 ? centeringOnObjectSpeed : speed;
		float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
		Vector2 newPosition = new Vector2(newX, content.anchoredPosition.y);
		content.anchoredPosition = newPosition;
		// Arriving within 3 units clears the explicit target, so nearest-item tracking resumes.
		// isCentered keeps this from running again until the next CenterOn or drag.
		if (Mathf.Abs(position - newPosition.x) < 3f && !isCentered)
		{
			isCentered = true;
			centeringOnIndex = -1;
		}
	}

	public void CenterOn(int index, float speed = DEFAULT_SPEED)
	{
		centeringOnIndex = index;
		isCentered = false;
		notifiedOnCenter = false;
		centeringOnObjectSpeed = speed;
		// Update fires onCenter on a target change, so a request for the item already nearest the
		// center is reported here at once.
		if (currentCenteredIndex == centeringOnIndex && onCenter != null)
		{
			onCenter(centeringOnIndex, items[centeringOnIndex]);
		}
	}

	/// <summary>
	/// If the object is not in items, centeringOnIndex keeps its previous value.
	/// </summary>
	public void CenterOn(GameObject centerOnObject, float speed = DEFAULT_SPEED)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] == centerOnObject)
			{
				centeringOnIndex = i;
				break;
			}
		}
		isCentered = false;
		notifiedOnCenter = false;
		centeringOnObjectSpeed = speed;
		if (currentCenteredIndex == centeringOnIndex && onCenter != null)
		{
			onCenter(centeringOnIndex, items[centeringOnIndex]);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
		isCentered = false;
		notifiedOnCenter = false;
		centeringOnIndex = -1;
		autoCenter = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
		// The flag is picked up by the fling step in the next Update.
		autoCenter = true;
	}

	public float GetAbsDistanceFromCenter(int itemIndex)
	{
		// Indexes past the end, and calls made before the arrays exist, return 0, the same value
		// as a perfectly centered item.
		if (absDistances != null && itemIndex < absDistances.Length)
		{
			return absDistances[itemIndex];
		}
		return 0f;
	}
}
