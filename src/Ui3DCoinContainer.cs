/*
 * Holds the pool of floating coin-label objects that Ui3DCoinLabel reuses.
 */
using UnityEngine;

public class Ui3DCoinContainer : MonoBehaviour {
	public GameObject[] objects;
}
