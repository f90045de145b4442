/*
 * When the player enters this trigger, shows the collectable's value as a floating label. It does
 * this by reusing the first pooled object in the scene's CoinsContainer whose animation is idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ui3DCoinLabel : MonoBehaviour {
    public Collectable collectable;
    public BoxCollider myCollider;
    public Color textColor;
	Ui3DCoinContainer coinsContainer;
	// Update is called once per frame
	void Update () {
		// Looks the container up by name every frame until it is found, so a container that
		// appears later is still picked up.
		if (coinsContainer == null) {
			GameObject cc = GameObject.Find ("CoinsContainer");
			if (cc != null) {
				coinsContainer = cc.GetComponent<Ui3DCoinContainer> ();
			}
		}
	}

	void OnTriggerEnter(Collider c){
		if (c.CompareTag ("Player")) {
			for (int i = 0; i < coinsContainer.objects.Length; i++) {
				Animation anim = coinsContainer.objects [i].GetComponent<Animation>();
				// A playing animation marks a pooled label as in use; the break ensures one pickup
				// fills only one label.
				if(!anim.isPlaying){
				coinsContainer.objects[i].transform.position = transform.position + new Vector3(0, 1, 0);
				coinsContainer.objects[i].transform.FindChild("Text1").GetComponent<UnityEngine.UI.Text>().text = "+" + collectable.value;
				UnityEngine.UI.Text text = coinsContainer.objects[i].transform.FindChild("Text2").GetComponent<UnityEngine.UI.Text>();
                text.color = textColor;
				text.text = "+" + collectable.value;
				coinsContainer.objects[i].SetActive(true);
				anim.Play();
				break;
				}
			}
		}
	}
}
