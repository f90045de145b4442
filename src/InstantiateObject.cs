/*
 * When a collider tagged Player enters this trigger, spawns one copy of each prefab in
 * gameObjects, one unit above this object's local position.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour {
	public GameObject[] gameObjects;
	public BoxCollider myCollider;

	void OnTriggerEnter(Collider c){
		if(c.CompareTag("Player")) {
			for(int i =0; i< gameObjects.Length; i++){
				GameObject go = GameObject.Instantiate(gameObjects[i]);
				go.transform.localPosition = transform.localPosition+new Vector3(0,1,0);
			}
		}
	}
}
