/*
 * Fires the Animator's Up and Down triggers, and freezes or resumes the trap by setting the
 * Animator's speed to 0 or 1.
 */
using UnityEngine;

public class TrapAct : MonoBehaviour {

	public void TrapUP(){
		GetComponent<Animator> ().SetTrigger ("Up");
	}

	public void TrapDown(){
		GetComponent<Animator> ().SetTrigger ("Down");
	}

	//罠の動きを止める
	public void TrapStop(){
		GetComponent<Animator> ().speed = 0;
	}

	public void TrapMove(){
		GetComponent<Animator> ().speed = 1;
	}
}
