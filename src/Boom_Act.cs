/*
 * A bomb moves along its negative local x axis until it touches Ground. It then stays still and
 * explodes after two seconds, or sooner once its hp reaches zero. Player attacks lower hp by
 * amounts scaled with the scene manager's points, and each hit spawns an effect.
 */
using UnityEngine;

public class Boom_Act : MonoBehaviour {
	bool stop_flug = false;
	float speed = 0.01f;
	public float hp = 10;
	float boom_time;
	bool boom_start_flug;
	// Use this for initialization
	void Start () {
		Vector3 scale_v = transform.localScale;
		scale_v.x = 100;
		scale_v.y = 100;
		transform.localScale = scale_v;
		// Distance moved per physics step, so each bomb falls at its own pace.
		speed = Random.Range (0.005f,0.04f); 
	}
	void FixedUpdate () {
		if (hp > 0) {
			if (! stop_flug) {
				
				transform.position += transform.right * speed * -1; 
			} else {
				boom_time += Time.deltaTime;
				// The flag keeps a second explosion from spawning before destruction takes effect.
				if(boom_time > 2.0f && !boom_start_flug){
					BoomStart ();
					boom_time = 0;
				}


			}
		} else {
		
				if(!boom_start_flug){
					BoomStart ();
				}	
		}
	}


	//当たり判定//
	void OnTriggerEnter2D (Collider2D col) {
		// damage
		int p_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
		int p_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
		if(col.tag == "Ground"){
			stop_flug = true;
			transform.GetComponent<Rigidbody2D>().isKinematic = true;
		}
		// Only bombs that have landed take damage.
		if(stop_flug){
			if(col.tag == "Knight"){
				// A Knight touch sets hp to 0, so the next FixedUpdate explodes the bomb.
				hp = 0;
			}
			else if(col.tag == "Fire" ||  col.tag == "Sword"  || col.tag == "Skill"){
					if(col.tag == "Fire"){
						// Damage is a base value times the point divided by 100. With p_m at 100,
						// Fire removes 1 and Sword removes 3, so four sword hits empty the
						// starting 10 hp.
						hp -= 1 * p_m/100f;
					}

					if (col.tag == "Sword") {
						hp -= 3 * p_m/100f;
						GameObject.Find ("SceneManager").GetComponent <StageBossManger>().Sword_hit ();
					} else if (col.tag == "Skill") {
						hp -= 3 * p_a/100f;
						GameObject.Find ("SceneManager").GetComponent <StageBossManger>().Sword_hit ();
					}
					PlayHitParticle ();
			} 
		}
	}
	public void PlayHitParticle()
	{
		//エフェクトが当たった時の処理
		//剣、炎
		GameObject preHitParticle = Resources.Load("Prefabs/Ray") as GameObject;
		Vector3 pos = transform.position;
		// Start sets scale x to 100, so the effect normally sits slightly left of the bomb.
		if (transform.localScale.x == 100) {
			pos.x -= 0.1f;
		}else{
			pos.x += 0.1f;
		}

		GameObject particle = Instantiate(preHitParticle, pos, transform.rotation)as GameObject;
		particle.transform.parent = GameObject.Find("CharacterPanel").transform;
	}
	void BoomStart(){
		boom_start_flug = true;
		GameObject Boom =Resources.Load("Prefabs/Boss/BoomEff") as GameObject;
		Vector3 boom_pos = transform.position;
		boom_pos.y -= 0.05f;
		GameObject BoomEffect = Instantiate(Boom,boom_pos,transform.rotation)as GameObject;
		BoomEffect.transform.parent = GameObject.Find("CharacterPanel").transform;
		// The explosion is spawned and the flag set before the bomb removes itself.
		Destroy(this.gameObject);	

	}

	
}
