/*
 * Drifts the object along its right axis by 0.001 each frame and, on touching a trigger tagged
 * BreakPoint, moves it back to local x 1900 so it loops.
 */
using UnityEngine;

public class SkyAct : MonoBehaviour {

	float speed = 0.001f;

	void Update () {
		transform.position += transform.right * speed;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "BreakPoint") {
			Vector3 screenPos = transform.localPosition;
			screenPos.x = 1900;
			transform.localPosition = screenPos;
		}
	}
}
