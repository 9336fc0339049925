/*
 * While hp is above zero the shot moves along its local left by speed on each physics step.
 * Trigger hits lower hp by tag, scaled as a percent by the SceneManager's point_m or point_a, and
 * a Knight sets hp to zero. The next step then spawns the explosion effect once and destroys the
 * shot.
 */
using UnityEngine;

public class BossShoot_1_Act : MonoBehaviour {
	public float hp = 10;
	public float speed = 0.02f;
	bool boom_start_flug;

	void FixedUpdate () {
		if (hp > 0) {
			transform.position += transform.right * speed * -1;
		} else if (!boom_start_flug) {
			BoomStart ();
		}
	}

	//当たり判定//
	void OnTriggerEnter2D (Collider2D col) {
		int point_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
		int point_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
		if (col.tag == "Knight") {
			hp = 0;
		} else if (col.tag == "Fire") {
			// With point_m at 150, a Fire hit takes 1.5 hp and a Sword hit takes 4.5.
			hp -= 1 * point_m/100f;
		} else if (col.tag == "Sword") {
			hp -= 3 * point_m/100f;
			GameObject.Find ("SceneManager").GetComponent <StageBossManger>().Sword_hit ();
		} else if (col.tag == "Skill") {
			hp -= 3 * point_a/100f;
			GameObject.Find ("SceneManager").GetComponent <StageBossManger>().Sword_hit ();
		}
	}

	void BoomStart(){
		boom_start_flug = true;
		GameObject Boom = Resources.Load("Prefabs/Boss/BoomEff2") as GameObject;
		GameObject BoomEffect = Instantiate(Boom, transform.position, transform.rotation) as GameObject;
		BoomEffect.transform.parent = GameObject.Find("CharacterPanel").transform;
		Destroy(gameObject);
	}
}
