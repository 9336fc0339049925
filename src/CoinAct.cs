/*
 * A Knight's touch, or a direct Pick_clear call, adds coin_plus to the coin count of the
 * SceneManager's StageManger, or failing that its StageBossManger, and then destroys the object;
 * pick_flug stops a second call from adding again.
 */
using UnityEngine;

public class CoinAct : MonoBehaviour {

	public int coin_plus = 1;
	bool pick_flug = false;

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Knight") {
			Pick_clear ();
		}
	}

	// 拾った分をステージのコインに足して消える
	public void Pick_clear () {
		if (pick_flug) {
			return;
		}
		pick_flug = true;
		if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
			GameObject.Find ("SceneManager").GetComponent<StageManger> ().coin += coin_plus;
		} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
			GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().coin += coin_plus;
		}
		Destroy (gameObject);
	}
}
