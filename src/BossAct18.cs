using UnityEngine;
using System.Collections;

public class BossAct18 : MonoBehaviour {

	/// <summary>
	/// Distance stepped along transform.right on each FixedUpdate, not scaled by deltaTime. It is
	/// raised to 0.03 while approaching in the idle phase and dropped to 0.021 whenever an attack
	/// ends through Change_attack_flug.
	/// </summary>
	public float speed = 0.01f;
	/// <summary>
	/// Starting hp, captured in Start. StopHitParticle compares hp against a third of it to switch
	/// into the faster damaged mode.
	/// </summary>
	private float ori_hp;
	public float hp = 5;
	private Animator animator;

	/// <summary>
	/// Number of Coin prefabs spawned by Dead_act; each spawned coin receives coin_plus.
	/// </summary>
	public int coin_count = 1;
	public int coin_plus = 1;

	//0：Idle
	//1：Attack
	//2：HighMove 3：High    4：DownMove 5：Down
	private int attack_flug = 1;
	/// <summary>
	/// Attack last picked from idle. The reroll loop compares against it, so picks alternate
	/// between 1 and 2; since both start at 1, the first pick made from idle is 2.
	/// </summary>
	private int before_attack_flug = 1;

	//0:無敵イベント		1：敵とのぶつかり 
	//2：剣に当たった(強ダメージ)		3：火に当たった
	private int conflict = 0;

	/// <summary>
	/// Seconds counted while alive. Change_attack_flug sets it negative (-5 after bombing, -3 after
	/// attack 5) so the idle phase plays out before the next pick once it passes 3.
	/// </summary>
	private float attack_time = 0.0f;
	public GameObject bumb;
	public GameObject bumbFog;

	/// <summary>
	/// Set once attack_time passes -1.4 or on contact with the Knight; cleared when an attack ends.
	/// In the idle phase it selects the backing-off movement.
	/// </summary>
	private bool back_flug = false;

	private bool damege_flug = false;
	/// <summary>
	/// Extra Attack repeats per bomb attack; becomes 1 once hp falls below a third of ori_hp.
	/// </summary>
	private int boom_cnt = 0;
	/// <summary>
	/// Repeats already fired in the current bomb attack; reset to 0 when the attack ends.
	/// </summary>
	private int boom_fire_cnt = 0;

	/// <summary>
	/// Set by StopHitParticle once hp reaches zero; dead_finish then makes Dead_act run only once.
	/// </summary>
	private bool dead_flug = false;
	private bool dead_finish = false;

	/// <summary>
	/// Knight's local x, sampled when attack 2 starts; attack 4 homes in on it.
	/// </summary>
	private float knight_pos;

	/// <summary>
	/// Spawn points used by Bumb_act and Bumb_act2 respectively.
	/// </summary>
	public GameObject boom_point;
	public GameObject boom_point2;

	//======================================基本処理ここから=====================================
	// Use this for initialization
	void Start () {
		// The Animator sits on a child object, so it is searched in children rather than on this
		// object.
		animator = transform.GetComponentInChildren<Animator>();
		ori_hp = hp;
	}
	
	// Called once per fixed timestep
	void FixedUpdate () {

		// Nothing moves while StageBossManger.pause is true; PlayFlow2 sets it to freeze the boss.
		if(GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause == false){

			//dead
			if(dead_flug == true){
				// Dead walk: outside local x -110..-80 the boss steps with the Back or Front
				// animation until it enters that window, then Dead_act fires once.
				if(transform.localPosition.x < -110.0f){
					if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move2")){

					}else{
						animator.SetTrigger("Back");
					}
					transform.position = transform.position + transform.right * speed;
				}else if(transform.localPosition.x > -80.0f){
					if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")){

					}else{
						animator.SetTrigger("Front");
					}
					transform.position = transform.position + transform.right * speed * -1;
				}else if(dead_finish == false){
					dead_finish = true;
					Dead_act();
				}
			//living
			}else{
				// Living logic runs only while both the stage manager's hp and this boss's hp are
				// positive.
				if(GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0 && hp > 0.0f){

					attack_time += Time.deltaTime;

					// Random.Range with ints excludes the upper bound, so it yields 1 or 2, and
					// the loop rerolls until the result differs from the previous pick.
					if(attack_time > 3.0f){
						if(attack_flug == 0){
							attack_flug = Random.Range (1,3);
							while( attack_flug == before_attack_flug ) {
								attack_flug = Random.Range (1,3);
							}
							before_attack_flug = attack_flug;
							//近づきスタート
							if(attack_flug == 2){
								knight_pos = GameObject.Find("Knight").transform.localPosition.x;
							}
						}
					}else if(attack_time > -1.4f){
						back_flug = true;
					}

					// Fire (conflict 3) does not interrupt movement; Knight and Sword/Skill hits
					// (1 and 2) switch to the knockback branches until StopHitParticle resets
					// conflict.
					if(conflict == 0 || conflict == 3){

						//通常動作中の処理
						if(attack_flug == 0){
							// Idle phase sub-steps are chosen by attack_time as traced above; in
							// each one, movement waits until the matching animation state is
							// current.
							if(attack_time > 0.0f){
								speed = 0.03f;
								if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")){

									// Facing (localScale.x of 1 or -1) decides the sign of the
									// step, and local x is kept between -390 and 180.
									if(transform.localScale.x == -1.0f){
										if(transform.localPosition.x < 180.0f){
											transform.position = transform.position + transform.right * speed;
										}
									}else{
										if(transform.localPosition.x > -390.0f){
											transform.position = transform.position + transform.right * speed * -1;
										}
									}
								}else{
									animator.SetTrigger("Front");
								}
							}else if(back_flug == true){
								if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move2")){
									if(transform.localScale.x == 1.0f){
										if(transform.localPosition.x < 180.0f){
											transform.position = transform.position + transform.right * speed;
										}
									}else{
										if(transform.localPosition.x > -390.0f){
											transform.position = transform.position + transform.right * speed * -1;
										}
									}
								}else{
									animator.SetTrigger("Back");
								}
							}else if(attack_time < -1.5f){
								if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
								
								}else{
									animator.SetTrigger("Idle");
								}
							}


							//爆弾攻撃（弱点に近づく
						}else if(attack_flug == 1){
							// Bomb attack: nothing happens while Attack plays. Otherwise the boss
							// walks toward the 170..185 band on x and triggers Attack once inside
							// it; the repeat or end is decided by Change_attack_flug.
							if(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")){
							}else{
								
								if(transform.localPosition.x < 185.0f && transform.localPosition.x > 170.0f){
									if(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")){

									}else{
										animator.SetTrigger("Attack");
									}
								}else if(transform.localPosition.x > 180.0f){
									if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")){

									}else{
										animator.SetTrigger("Front");
									}
									if(transform.localScale.x == -1.0f){
										if(transform.localPosition.x < 180.0f){
											transform.position = transform.position + transform.right * speed;
										}
									}else{
										if(transform.localPosition.x > -390.0f){
											transform.position = transform.position + transform.right * speed * -1;
										}
									}
								}else if(transform.localPosition.x < 180.0f){
									if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move2")){

									}else{
										animator.SetTrigger("Back");
									}
									if(transform.localScale.x == 1.0f){
										if(transform.localPosition.x < 180.0f){
											transform.position = transform.position + transform.right * speed;
										}
									}else{
										if(transform.localPosition.x > -390.0f){
											transform.position = transform.position + transform.right * speed * -1;
										}
									}
								}

							}

						}else if(attack_flug == 2){
							// Attack 2: moves toward local x 180 with the Back animation, then
							// enters state 3 and triggers High. State 3 does nothing here until
							// Attack_flug_change_4 is called.
							if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move2")){

							}else{
								animator.SetTrigger("Back");
							}
							if(transform.localPosition.x < 180.0f){
								transform.position = transform.position + transform.right * speed;

							}else{
								attack_flug = 3;
								animator.SetTrigger("High");
							}

						}else if(attack_flug == 3){
						}else if(attack_flug == 4){
							// Homing: within 5 units of knight_pos the Down trigger fires. For
							// example, knight_pos 50 and x 53 means it lands; at x 60 it steps
							// toward 50 instead.
							if(transform.localPosition.x < knight_pos + 5.0f && transform.localPosition.x > knight_pos - 5.0f){
								if(animator.GetCurrentAnimatorStateInfo(0).IsName("Down")){

								}else{
									animator.SetTrigger("Down");
								}
							}else{
								if(transform.localPosition.x > knight_pos){
									if(transform.localScale.x == -1.0f){
										transform.position = transform.position + transform.right * speed;
									}else{
										transform.position = transform.position + transform.right * speed * -1;
									}
								}else if(transform.localPosition.x < knight_pos){
									if(transform.localScale.x == 1.0f){
										if(transform.localPosition.x < knight_pos){
											transform.position = transform.position + transform.right * speed;
										}
									}else{
										if(transform.localPosition.x > -390.0f){
											transform.position = transform.position + transform.right * speed * -1;
										}
									}
								}
							}
						}else if(attack_flug == 5){
							// Attack 5 plays Attack2 while moving back to local x 180, then
							// Change_attack_flug returns it to idle with attack_time -3.
							if(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack2")){

							}else{
								animator.SetTrigger("Attack2");
							}
							if(transform.localPosition.x < 180.0f){
								transform.position = transform.position + transform.right * speed;

							}else{
								Change_attack_flug();
							}
						}
						//吹っ飛び処理
					}else if(conflict == 1){

						// Knight knockback: a deltaTime-scaled Translate plus a 2x speed step,
						// capped at local x 277 only when localScale.x is 1.
						if(transform.localScale.x == 1.0f){
							if(transform.localPosition.x < 277.0f){
								transform.Translate(Vector3.right * speed * Time.deltaTime);
								transform.position = transform.position + transform.right * speed * 2.0f;
							}		
						}else{
							transform.Translate(Vector3.left * speed * Time.deltaTime);
							transform.position = transform.position + transform.right * speed * 2.0f * -1;
						}
					}else if(conflict == 2){
						// Sword/Skill knockback is stronger: 4x speed capped at 277 when
						// localScale.x is 1, 7x uncapped otherwise. It lasts 0.15 s until
						// StopHitParticle clears conflict.
						if(transform.localScale.x == 1.0f){
							if(transform.localPosition.x < 277.0f){
								transform.position = transform.position + transform.right * speed * 4.0f;
							}		
						}else{
							transform.position = transform.position + transform.right * speed * 7.0f * -1;
						}
					}

				}
			}
		}
	}

	//======================================モンスターの当たり＆状態=====================================
	void OnTriggerEnter2D(Collider2D col) {

		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {

			int point_a=0;
			int point_m=0;
			int point_c=0;
			
			// Player stats come from whichever manager component the SceneManager object carries;
			// all three stay 0 if neither is found.
			if(GameObject.Find ("SceneManager").GetComponent<StageManger>()!=null){
				point_a = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_c;
			}else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>()!=null){
				point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_c;
			}
			
			if(PlayerPrefs.GetInt("cri_plus",0) > 0){
				// cri_plus is a percent bonus rounded up. For example, point_c 40 with cri_plus 25
				// gives 40 + ceil(10) = 50.
				point_c += Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 0.01f));
			}
			
			// point_c is divided by 100 and compared to a roll in 1..100. For example, point_c 500
			// gives 5.0, so a roll of at most 5 crits, about a 4% chance.
			float critical_percent = point_c/100.0f;
			float critical = 1.0f;
			if (Random.Range(1.0f, 100.0f) <= critical_percent) {
				// A crit multiplies damage by a random factor from 5 to 10.
				critical = Random.Range(5.0f, 10.0f);
			}
			
			// Damage by tag: Knight takes off the multiplier alone, Fire 1×point_m/100, Sword
			// 3×point_m/100, Skill 3×point_a/100, each times critical. For example, a Sword hit
			// with point_m 200 and no crit removes 6.
			if (col.tag == "Knight") {
				back_flug = true;
				conflict = 1;
				hp = hp - critical;

			} else if (col.tag == "Fire") {
				conflict = 3;
				hp = hp - (1*point_m/100.0f) * critical;

			} else if (col.tag == "Sword") {
				conflict = 2;
				hp = hp - (3*point_m/100.0f) * critical;

			} else if (col.tag == "Skill") {
				conflict = 2;
				hp = hp - (3*point_a/100.0f) * critical;
				// Skill hits additionally notify the stage manager through Sword_hit.
				GameObject.Find ("SceneManager").GetComponent<StageBossManger>().Sword_hit();
			}
			
			// Critical hits add camera shake and a Critical effect; every accepted hit then spawns
			// the Ray effect, which also schedules the end of the conflict state.
			if(critical>1){
				PlayCriticalParticle();
			}
			
			//エフェクトを再生
			PlayHitParticle();
		}
	}

	public void PlayCriticalParticle()
	{
		// A shake value of 0.5 is handed to the scene camera's CameraShake.
		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;
		GameObject particlePre = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 setpos = this.transform.position;
		setpos.y = setpos.y + 0.5f;
		// The effect offset depends on facing so it lands on the same side of the body either way.
		if(this.transform.localScale.x == 1){
			setpos.x = setpos.x - 0.1f;
		}else{
			setpos.x = setpos.x + 0.2f;
		}
		var instance = Instantiate(particlePre, setpos ,this.transform.rotation) as GameObject;
		instance.transform.parent = GameObject.Find("CharacterPanel").transform;
	}

	public void PlayFireParticle()
	{
		StartCoroutine("StopFireParticle");
	}
	private IEnumerator StopFireParticle()
	{
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Besides the effect, this starts StopHitParticle, the only place here where conflict returns
	/// to 0 and where death or the damaged mode is decided.
	/// </summary>
	public void PlayHitParticle()
	{
		GameObject particlePre = Resources.Load("Prefabs/Ray") as GameObject;
		Vector3 setpos = this.transform.position;
		setpos.y = setpos.y + 0.1f;
		if(this.transform.localScale.x == 1){
			setpos.x = setpos.x - 0.4f;
		}else{
			setpos.x = setpos.x + 0.4f;
		}
		var instance = Instantiate(particlePre, setpos ,this.transform.rotation) as GameObject;
		instance.transform.parent = GameObject.Find("CharacterPanel").transform;

		StartCoroutine("StopHitParticle");
	}
	private IEnumerator StopHitParticle()
	{
		float wait_second = 0.1f;
		// Knockback lasts 0.15 s for Sword/Skill and 0.3 s for Knight or Fire; the initial 0.1 is
		// always overwritten.
		if(conflict == 2){
			wait_second = 0.15f;
		}else{
			wait_second = 0.3f;
		}
		yield return new WaitForSeconds(wait_second);
		conflict = 0;
		//死
		if(hp <= 0.0f){
			if(dead_flug == false){
				dead_flug = true;
			}
		}else if(hp < ori_hp/3){
			transform.FindChild ("DamageEff").gameObject.SetActive(true);
			boom_cnt = 1;
			this.animator.speed = 2;
		}
	}

	private void Dead_act(){
		// Animator speed is reset so the Dead animation is not played at the damaged double speed.
		if(this.animator.speed != 1.0f){
			this.animator.speed = 1;
		}
		// If Dead is already playing, coins and slow motion are skipped.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Dead")){
			
		}else{
			//コイン
			for(int i = 0; i < coin_count; i++){
				var coin_pre = Resources.Load ("Prefabs/Coin") as GameObject;
				var coin_instance = Instantiate(coin_pre, this.transform.position ,this.transform.rotation) as GameObject;
				coin_instance.GetComponent<CoinAct>().coin_plus = coin_plus;
				coin_instance.transform.parent = GameObject.Find ("CharacterPanel").transform;
			}
			
			// Time is slowed to 0.1 for the death. wait2sec counts real time because scaled
			// WaitForSeconds would stretch two seconds to twenty.
			Time.timeScale = 0.1f;
			StartCoroutine ("wait2sec");
			
			//死亡
			this.animator.SetTrigger("Dead");
			
			//死亡音
			this.GetComponent<AudioSource>().enabled = true;
		}
	}
	private IEnumerator wait2sec() {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + 2f) {
			yield return null;
		}
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Spawns fog and a bomb at boom_point, parented under CharacterPanel like the other spawned
	/// effects; Bumb_act2 does the same at boom_point2.
	/// </summary>
	public void Bumb_act(){
		var bumb_instance_s = Instantiate(bumbFog, boom_point.transform.position, boom_point.transform.rotation) as GameObject;
		bumb_instance_s.transform.parent = GameObject.Find("CharacterPanel").transform;

		var bumb_instance = Instantiate(bumb, boom_point.transform.position ,boom_point.transform.rotation) as GameObject;
		bumb_instance.transform.parent = GameObject.Find("CharacterPanel").transform;
	}
	public void Bumb_act2(){
		var bumb_instance_s = Instantiate(bumbFog, boom_point2.transform.position, boom_point2.transform.rotation) as GameObject;
		bumb_instance_s.transform.parent = GameObject.Find("CharacterPanel").transform;
		
		var bumb_instance = Instantiate(bumb, boom_point2.transform.position ,boom_point2.transform.rotation) as GameObject;
		bumb_instance.transform.parent = GameObject.Find("CharacterPanel").transform;
	}

	/// <summary>
	/// For example, with boom_cnt 1 the first call re-triggers Attack and sets boom_fire_cnt to 1,
	/// and the second call ends the attack. With boom_cnt 0 it ends at once. The attack-5 check
	/// follows separately and is skipped after a reset, because attack_flug is then 0.
	/// </summary>
	public void Change_attack_flug(){
		if(attack_flug == 1){
			if(boom_cnt > boom_fire_cnt){
				this.animator.SetTrigger("Attack");
				boom_fire_cnt++;
			}else{
				boom_fire_cnt = 0;
				attack_flug = 0;
				attack_time = -5.0f;
				back_flug = false;
				speed = 0.021f;
			}
		}
		if(attack_flug == 5){
			attack_flug = 0;
			attack_time = -3.0f;
			back_flug = false;
			speed = 0.021f;

		}
	}

	//======================================ステージクリア処理=====================================
	public void PlayFlow(){
		// Clear sequence: runs only while stage hp is positive, and disables the Knight's collider
		// so no further hits register.
		if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>().hp > 0.0f){
			StartCoroutine("before_PlayFlow");
			GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
		}
	}
	/// <summary>
	/// After 0.3 s, every Coin-tagged object is collected through CoinAct or ItemAct Pick_clear.
	/// </summary>
	private IEnumerator before_PlayFlow() {
		yield return new WaitForSeconds(0.3f);
		
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		foreach(GameObject _coin in coins){
			if(_coin.GetComponent<CoinAct>() != null){
				_coin.GetComponent<CoinAct>().Pick_clear();
			}else if(_coin.GetComponent<ItemAct>() != null){
				_coin.GetComponent<ItemAct>().Pick_clear();
			}
		}
		
		StartCoroutine("PlayFlow2");
	}
	
	/// <summary>
	/// One second later, hp is re-checked before pausing, which halts FixedUpdate here, and before
	/// raising the block panel.
	/// </summary>
	private IEnumerator PlayFlow2() {
		yield return new WaitForSeconds(1f);
		
		if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>().hp > 0.0f){
			GameObject.Find ("SceneManager").GetComponent<StageBossManger>().pause = true;
			//ブロックパネル起動
			GameObject.Find ("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
			
			StartCoroutine ("PlayFlow_act");
		}
	}
	/// <summary>
	/// After two more seconds the camera audio is muted and the Start block of the Flowchart18_end
	/// Fungus flowchart runs, about 3.3 s after PlayFlow.
	/// </summary>
	private IEnumerator PlayFlow_act() {
		yield return new WaitForSeconds(2f);
		
		GameObject.Find ("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
		
		GameObject.Find("FlowObj").transform.FindChild("Flowchart18_end").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
	}
	/// <summary>
	/// Waits one second, then reports success to StageBossManger.
	/// </summary>
	private IEnumerator GameSuccess() {
		yield return new WaitForSeconds(1.0f);
		
		GameObject.Find("SceneManager").GetComponent<StageBossManger>().GameSuccess();
	}
	
	/// <summary>
	/// Advances from state 3, which FixedUpdate leaves untouched, to the homing state 4.
	/// </summary>
	public void Attack_flug_change_4(){
		attack_flug = 4;
	}
	/// <summary>
	/// Switches to state 5, which retreats to x 180 and then returns to idle.
	/// </summary>
	public void Attack2_end(){
		attack_flug = 5;
	}

}
