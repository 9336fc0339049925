/*
 * Runs a boss that alternates between a bomb attack and a drill attack, takes damage from player
 * hits, and walks to a fixed spot to die. FixedUpdate reads attack_time, attack_flug and conflict
 * to choose the movement and animation triggers. Change_attack_flug and Bumb_act set the attack
 * rhythm from outside FixedUpdate. OnTriggerEnter2D lowers hp and sets conflict for knockback.
 * StopHitParticle later clears conflict and decides on death or rage mode.
 */
using UnityEngine;
using System.Collections;

public class BossAct6 : MonoBehaviour {

	public float speed = 0.018f;
	public float hp = 5;
	/// <summary>
	/// Holds hp after the Start scaling, so the one-third rage threshold in StopHitParticle uses
	/// the boosted value.
	/// </summary>
	private float ori_hp;
	public int coin_count = 1;
	public int coin_plus = 1;

	private Animator animator;

	/// <summary>
	/// 0 means the walk cycle between attacks, 1 the bomb attack and 2 the drill attack; the boss
	/// starts in the bomb attack.
	/// </summary>
	private int attack_flug = 1;
	private int before_attack_flug = 1;
	/// <summary>
	/// 0 means no hit, 1 a Knight knockback, 2 a Sword or Skill knockback, and 3 a Fire hit, which
	/// keeps the normal AI running; StopHitParticle resets it to 0.
	/// </summary>
	private int conflict = 0;
	/// <summary>
	/// Set to -3 after each attack sequence, then counts upward; its value picks the walk phase in
	/// FixedUpdate.
	/// </summary>
	private float attack_time = 0;

	public GameObject bumb;
	private bool back_flug = false;
	private bool damege_flug = false;
	/// <summary>
	/// Each count is how many extra attacks Change_attack_flug triggers before returning to the
	/// walk cycle; both rise to 3 in rage mode.
	/// </summary>
	private int boom_cnt = 2;
	private int boom_fire_cnt = 0;
	private int drill_cnt = 2;
	private int drill_fire_cnt = 0;

	/// <summary>
	/// dead_flug starts the walk to the death spot, and dead_finish makes sure Dead_act runs only
	/// once.
	/// </summary>
	private bool dead_flug = false;
	private bool dead_finish = false;

	public GameObject boom_point;

	private bool trap_flug = false;

	// Use this for initialization
	void Start () {

		// Turns the trap UI on at once, while trapStop halts the traps themselves after a short
		// delay.
		GameObject.Find ("StageUI").transform.FindChild ("TrapObj").gameObject.SetActive (true);
		StartCoroutine ("trapStop");

		animator = this.transform.GetComponentInChildren<Animator>();

		// Scales hp by boss_up as a percentage, so hp 5 with boss_up 20 becomes 5 + 1 = 6.
		hp = hp+(hp*(GameObject.Find("SceneManager").GetComponent<StageBossManger>().boss_up / 100f));

		// The coin count is boosted by boss_pr percent and rounded up, so 1 coin with boss_pr 50
		// gives 1.5, which becomes 2.
		float w_coin_count = coin_count;
		w_coin_count = w_coin_count + (w_coin_count * (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().boss_pr / 100f));
		coin_count = Mathf.CeilToInt (w_coin_count);

		ori_hp = hp;
	}

	IEnumerator trapStop(){
		yield return new WaitForSeconds (0.2f);
		GameObject[] traps = GameObject.FindGameObjectsWithTag ("Trap");
		foreach (GameObject _trap in traps) {
			_trap.GetComponent<TrapAct> ().TrapStop ();
		}
	}

	/// <summary>
	/// All movement here is a fixed step per physics tick through transform.position, and none of
	/// it is scaled by deltaTime except the small Translate in conflict 1.
	/// </summary>
	void FixedUpdate () {
		if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().pause == false) {
			if (dead_finish == false) {
				if (dead_flug) {
					// Once dead, the boss walks until its local x lies between -110 and -80, then
					// triggers the death sequence there.
					if (transform.localPosition.x < -110) {
						if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
							if (trap_flug) {
								TrapAct_Off ();
							}
							animator.SetTrigger ("Back");
						}
						this.transform.position += transform.right * speed;
					}
					else if(transform.localPosition.x > -80){
						if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
							if (trap_flug) {
								TrapAct_Off ();
							}
							animator.SetTrigger ("Front");
						}
						this.transform.position += transform.right * speed*-1;
					}
					else{
						if (dead_finish == false) {
							dead_finish = true;
							Dead_act ();
						}
					}
				} else {
					// While either health is at zero, the boss stands still until StopHitParticle
					// sets dead_flug.
					if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp <= 0 || hp <= 0) {
					} else {
						attack_time += Time.deltaTime;
						// Random.Range with ints excludes the upper bound, so only 1 or 2 can come
						// out, and the retry loop makes the attacks strictly alternate.
						if (attack_time > 3) {
							if (attack_flug == 0) {
								attack_flug = Random.Range (1, 3);
								while (attack_flug == before_attack_flug) {
									attack_flug = Random.Range (1, 3);
								}
								before_attack_flug = attack_flug;
							}
						} else if (attack_time > -1.4f) {
							back_flug = true;
						}
						// After an attack, attack_time goes from -3: below -1.5 the boss walks
						// forward, from -1.4 to 0 it backs off, and from 0 to 3 it walks forward
						// at the faster speed 0.03. A Knight hit also sets back_flug and can start
						// the retreat early.
						if (conflict == 0 || conflict == 3) {
							if (attack_flug == 0) {
								if (attack_time > 0) {
									speed = 0.03f;
									if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
										// Facing comes from the sign of localScale.x, and the -390
										// to 280 range keeps each step inside the arena.
										if (transform.localScale.x == -1) {
											if (transform.localPosition.x < 280) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									} else {
										if (trap_flug) {
											TrapAct_Off ();
										}
										animator.SetTrigger ("Front");
									}
								} else if (back_flug) {
									if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
										if (transform.localScale.x == 1) {
											if (transform.localPosition.x < 280) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									} else {
										animator.SetTrigger ("Back");
									}
								} else if (attack_time < -1.5f) {
									if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
										if (transform.localScale.x == -1) {
											if (transform.localPosition.x < 280) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									} else {
										animator.SetTrigger ("Front");
									}
								}
							} else if (attack_flug == 1) {
								if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
								} else {
									// This band overlaps the x > 280 branch, so between 280 and
									// 285 the attack branch wins because it is checked first.
									if (transform.localPosition.x < 285 && transform.localPosition.x > 270) {
										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
											if(!trap_flug){
												TrapAct ();
											}
											animator.SetTrigger ("Attack");
										}
									}else if (transform.localPosition.x > 280) {
										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
											animator.SetTrigger ("Front");
										}
										if (transform.localScale.x == -1) {
											if (transform.localPosition.x < 280) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}

									} else if (transform.localPosition.x < 280) {
										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
											animator.SetTrigger ("Back");
										}
										if (transform.localScale.x == 1) {
											if (transform.localPosition.x < 280) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									}
								}

							} else if (attack_flug == 2) {

								if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack2")) {
								} else {
									// In drill mode the target band is -145 to -115, and the Drill
									// collider is enabled only while Attack2 starts.
									if (transform.localPosition.x < -115 && transform.localPosition.x > -145) {

										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack2")) {
											animator.SetTrigger ("Attack2");
											GameObject.Find ("Drill").transform.GetComponent<BoxCollider2D> ().enabled = true;
										}
									} else if (transform.localPosition.x > -115) {
										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
											animator.SetTrigger ("Front");
										}

										if (transform.localScale.x == -1) {
											if (transform.localPosition.x < -115) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									} else if (transform.localPosition.x < -115) {
										if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
											animator.SetTrigger ("Back");
										}
										if (transform.localScale.x == 1) {
											if (transform.localPosition.x < -115) {
												this.transform.position += transform.right * speed;
											}
										} else {
											if (transform.localPosition.x > -390) {
												this.transform.position += transform.right * speed*-1;
											}
										}
									}
								}
							}
						}else if(conflict == 1){
							if (transform.localScale.x == 1) {
								if (transform.localPosition.x < 377) {
									transform.Translate(Vector3.right * (speed * Time.deltaTime));
									this.transform.position += transform.right * (speed *2);
								}
							}else{
								transform.Translate(Vector3.left * (speed * Time.deltaTime));
								this.transform.position += transform.right * ((speed *2)*-1);
							}
						}else if(conflict == 2){
							if (transform.localScale.x == 1) {
								if (transform.localPosition.x < 377) {
									this.transform.position += transform.right * (speed *4);
								}
							}else{
								this.transform.position += transform.right * ((speed *7)*-1);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Damage depends on the player stats from whichever scene manager is present, and StageManger
	/// is checked first.
	/// </summary>
	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;

			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				point_a = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_c;
			}
			else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null){
				point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_c;
			}


			//特訓の腕を足しこみ**
			if (PlayerPrefs.GetInt ("cri_plus", 0) > 0) {
				// The cri_plus percentage raises point_c, rounded up: point_c 40 with cri_plus 25
				// becomes 40 + 10 = 50.
				point_c = point_c + (Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus", 0)*0.01f)));
			}

			float critical_percent = point_c / 100.0f;


			float critical = 1;
			// The roll from 1 to 100 is compared with point_c / 100, so point_c 5000 crits on any
			// roll up to 50. A crit multiplies the damage by a random 5 to 10.
			if (Random.Range(1f,100f) <= critical_percent) {
				critical = Random.Range (5f, 10f);
			}


			// Damage by source: Knight deals 1, Fire deals point_m / 100, Sword deals 3 × point_m
			// / 100, and Skill deals 3 × point_a / 100, each times critical. For example, point_m
			// 150 with a Sword does 4.5.
			if (col.tag == "Knight") {
				back_flug = true;
				conflict = 1;
				hp = hp - (1 * critical);

			} else if (col.tag == "Fire") {
				conflict = 3;
				hp = hp - (1 * (float)point_m / 100 * critical);

			} else if (col.tag == "Sword") {
				conflict = 2;
				hp = hp - (3 * (float)point_m / 100 * critical);

			} else if (col.tag == "Skill") {
				conflict = 2;
				hp = hp - (3 * (float)point_a / 100 * critical);

				GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit();
			}



			if (critical > 1) {
				PlayCriticalParticle ();
			}

			PlayHitParticle ();
		}
	}

	/// <summary>
	/// Shakes the camera and spawns the crit effect above the boss, nudged to one side by facing,
	/// under CharacterPanel.
	/// </summary>
	public void PlayCriticalParticle(){

		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;

		GameObject prefab = Resources.Load ("Prefabs/Critical")as GameObject;
		Vector3 prefabPos = this.transform.position;
		prefabPos.y+=0.5f;
		if(transform.localScale.x == 1){
			prefabPos.x-=0.1f;
		}else{
			prefabPos.x+=0.2f;
		}

		GameObject critical = Instantiate(prefab, prefabPos,this.transform.rotation) as GameObject;
		critical.transform.parent = GameObject.Find("CharacterPanel").transform;


	}


	public void PlayFireParticle(){
		StartCoroutine("StopFireParticle");
	}
	
	/// <summary>
	/// Only waits one second and changes no state.
	/// </summary>
	private IEnumerator StopFireParticle(){
		yield return new WaitForSeconds (1f);
	}


	/// <summary>
	/// Spawns the hit effect, then starts StopHitParticle, which ends the knockback and checks hp.
	/// </summary>
	public void PlayHitParticle(){

		GameObject prefab = Resources.Load ("Prefabs/Ray")as GameObject;
		Vector3 prefabPos = this.transform.position;
		prefabPos.y+=0.1f;
		if(transform.localScale.x == 1){
			prefabPos.x-=0.4f;
		}else{
			prefabPos.x+=0.4f;
		}

		GameObject ray = Instantiate(prefab, prefabPos,this.transform.rotation) as GameObject;
		ray.transform.parent = GameObject.Find("CharacterPanel").transform;


		StartCoroutine("StopHitParticle");
	}
	
	/// <summary>
	/// The 0.1 default is always overwritten: Sword and Skill knockbacks last 0.15 s and other hits
	/// 0.3 s.
	/// </summary>
	private IEnumerator StopHitParticle(){

		float wait_second = 0.1f;
		if (conflict == 2) {
			wait_second = 0.15f;
		} else {
			wait_second = 0.3f;
		}
		yield return new WaitForSeconds (wait_second);
		conflict = 0;

		// Death is decided here, after the delay, rather than at the moment of the hit, so the
		// boss finishes its knockback first.
		if(hp<=0){
			if(dead_flug==false){
				dead_flug = true;
			}
		}else if(hp<ori_hp/3f){
			transform.FindChild ("DamageEff").gameObject.SetActive (true);
			boom_cnt = 3;
			drill_cnt = 3;
			animator.speed = 2f;
		}
	}

	/// <summary>
	/// Sets the animator back to normal speed so the death animation does not play at rage speed.
	/// </summary>
	private void Dead_act(){

		if (animator.speed != 1) {
			animator.speed = 1f;
		}
		
		if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Dead")) {

			//コイン生成
			for (int i = 0; i <coin_count; i++) {
				// Each coin carries coin_plus, and all coins are parented to CharacterPanel.
				GameObject prefab = Resources.Load ("Prefabs/Coin")as GameObject;
				GameObject coin = Instantiate(prefab, this.transform.position,this.transform.rotation) as GameObject;

				coin.GetComponent<CoinAct>().coin_plus = coin_plus;
				coin.transform.parent = GameObject.Find("CharacterPanel").transform;
			}

			if (trap_flug) {
				TrapAct_Off ();
			}


			// Slows the whole game to a tenth of normal speed for the death; wait2sec restores it.
			Time.timeScale = 0.1f;
			StartCoroutine ("wait2sec");
			animator.SetTrigger ("Dead");
			GetComponent<AudioSource>().enabled = true;

		}
	}


	/// <summary>
	/// Counts real time, so the two seconds pass even while timeScale is 0.1.
	/// </summary>
	private IEnumerator wait2sec(){
		float start = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < start + 2){
			yield return null;
		}//時間停止でもこの間は停止しない
		Time.timeScale = 1f;
	}


	/// <summary>
	/// Spawns a bomb at boom_point, and a boss named "Boss12(Clone)" gives it 1440 hp.
	/// </summary>
	public void Bumb_act(){
		GameObject _bumb = Instantiate (bumb, boom_point.transform.position, boom_point.transform.rotation) as GameObject;
		_bumb.transform.parent = GameObject.Find ("CharacterPanel").transform;

		if (this.name == "Boss12(Clone)") {
			_bumb.GetComponent<Boom_Act> ().hp = 1440;
		}
	}

	public void Drill_act(){

	}

	/// <summary>
	/// Each call first turns off the Drill collider. It then repeats the current attack until the
	/// fire count reaches its limit. With boom_cnt 2, the first two calls retrigger Attack and the
	/// third resets the boss to the walk cycle at attack_time -3.
	/// </summary>
	public void Change_attack_flug(){
		if (GameObject.Find ("Drill") != null) {
			GameObject.Find ("Drill").GetComponent<BoxCollider2D> ().enabled = false;
		}

		if (attack_flug == 1) {
			if (boom_cnt > boom_fire_cnt) {
				if(!trap_flug){//トラップをオンに
					TrapAct ();
				}

				animator.SetTrigger ("Attack");
				boom_fire_cnt ++;
			} else {
				boom_fire_cnt=0;
				attack_flug = 0;
				attack_time = -3;
				back_flug = false;
				speed = 0.021f;
			}
		} else if (attack_flug == 2) {
			if (drill_cnt > drill_fire_cnt) {
				if (trap_flug) {
					TrapAct_Off ();
				}
				animator.SetTrigger ("Attack2");
				GameObject.Find ("Drill").transform.GetComponent<BoxCollider2D> ().enabled = true;
				drill_fire_cnt ++;
			} else {
				drill_fire_cnt=0;
				attack_flug = 0;
				attack_time = -3;
				back_flug = false;
				speed = 0.021f;
			}
		}
	}


	/// <summary>
	/// Runs only while the stage boss manager's hp is above zero. It turns off the Knight's
	/// collider, so no more hits land during the clear sequence.
	/// </summary>
	public void PlayFlow(){
		if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0) {
			StartCoroutine ("PlayFlow_act");
			GameObject.FindGameObjectWithTag ("Knight").GetComponent<BoxCollider2D> ().enabled = false;
		}
	}

	/// <summary>
	/// After 0.3 s it collects every Coin-tagged object through CoinAct or ItemAct, then reports
	/// success one second later.
	/// </summary>
	private IEnumerator PlayFlow_act(){
		yield return new WaitForSeconds (0.3f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag ("Coin");
		foreach (GameObject _coin in coins) {
			if (_coin.GetComponent<CoinAct>() != null) {
				_coin.GetComponent<CoinAct> ().Pick_clear ();
			} else if(_coin.GetComponent<ItemAct>() != null){
				_coin.GetComponent<ItemAct> ().Pick_clear ();
			}
		}
		StartCoroutine("GameSuccess");
	}
	
	private IEnumerator GameSuccess(){
		yield return new WaitForSeconds (1f);

		GameObject.Find ("SceneManager").GetComponent<StageBossManger>().GameSuccess();
	}


	/// <summary>
	/// trap_flug records that the traps are raised, so FixedUpdate and Change_attack_flug do not
	/// call TrapUP again while they are already up.
	/// </summary>
	public void TrapAct(){
		trap_flug = true;

		GameObject[] traps = GameObject.FindGameObjectsWithTag ("Trap");
		foreach (GameObject _trap in traps) {
			_trap.GetComponent<TrapAct> ().TrapUP ();
		}
	}

	/// <summary>
	/// Called before the Front, Back and death triggers, so the traps go down whenever the boss
	/// leaves the bomb attack.
	/// </summary>
	public void TrapAct_Off(){
		trap_flug = false;

		GameObject[] traps = GameObject.FindGameObjectsWithTag ("Trap");
		foreach (GameObject _trap in traps) {
			_trap.GetComponent<TrapAct> ().TrapDown ();
		}
	}
}
