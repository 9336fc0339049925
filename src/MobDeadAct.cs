/*
 * Destroys its own game object one second after Start, through a coroutine; Update is empty.
 */
using UnityEngine;
using System.Collections;
 
public class MobDeadAct : MonoBehaviour {

	void Start () {
		StartCoroutine ("MobDeadDestroy");
	}
	
	private IEnumerator MobDeadDestroy () {
		/* 1초 후 삭제 됨 */
		yield return new WaitForSeconds (1.0f);
		Destroy (transform.gameObject);
	}
	
	
	void Update () {
	
	}
}
