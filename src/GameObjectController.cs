/*
 * Public methods that destroy or deactivate the GameObject this component is on.
 */
using UnityEngine;

public class GameObjectController : MonoBehaviour {
	public void Destroy() {
		Object.Destroy (gameObject);
	}

	public void Deactivate() {
		gameObject.SetActive (false);
	}
}
