/*
 * Explosion effect that destroys itself once half a second has accumulated.
 */
using UnityEngine;

public class BoomEff_Act : MonoBehaviour {
	float boom_time;
	void FixedUpdate () {
		boom_time += Time.deltaTime;
		if(boom_time > 0.5f){
			Destroy(gameObject);
		}
	}
}
