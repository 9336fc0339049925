/*
 * Removes its game object six seconds after Start via the DestroyPick coroutine.
 */
using UnityEngine;
using System.Collections;

public class PickItemAct : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine ("DestroyPick");
	}
	
	IEnumerator DestroyPick () {
		/* 6초 후 삭제 됨 */
		yield return new WaitForSeconds (6.0f);
		Destroy (gameObject);
	}
}
