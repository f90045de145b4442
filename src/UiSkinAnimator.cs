using UnityEngine;

/// <summary>
/// Marks the skin preview of a car card; the card only holds a reference to it.
/// </summary>
public class UiSkinAnimator : MonoBehaviour
{
}
