/*
 * Hit effect that destroys its own object one second after starting.
 */
using UnityEngine;
using System.Collections;

public class R_buff_act : MonoBehaviour {
	void Start () {
		StartCoroutine ("RayDestroy");
	}
	IEnumerator RayDestroy(){
		yield return new WaitForSeconds (1.0f);
		Destroy(gameObject);
	}
}
