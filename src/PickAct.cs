/*
 * Destroys its own game object one second after Start, by running the DestroyPick coroutine
 * started by name.
 */
using UnityEngine;
using System.Collections;

public class PickAct : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine ("DestroyPick");
	}
	
	IEnumerator DestroyPick () {
		/* 1초 후 삭제 됨 */
		yield return new WaitForSeconds (1.0f);
		Destroy (gameObject);
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
