/*
 * Controls one boss enemy: FixedUpdate runs a timed cycle that roams, picks one of two attacks,
 * shoves the boss back when hit and walks it to a set spot once it dies. Hits arrive through
 * OnTriggerEnter2D, which lowers hp and sets a hit type in conflict; StopHitParticle then clears
 * conflict and checks for death or the low-hp stage. Change_attack_flug repeats the current attack
 * or ends it. TrapAct and TrapAct_Off raise and lower every Trap-tagged object and track that in
 * trap_flug. PlayFlow starts a chain of coroutines that collects coins and then runs either a
 * Fungus flowchart or the stage's success call.
 */
using UnityEngine;
using System.Collections;

public class BossAct16 : MonoBehaviour
{
	/// <summary>
	/// Starting hp after Start scales it, used as the base for the one-third threshold in
	/// StopHitParticle.
	/// </summary>
	private float ori_hp;

	private Animator animator;

	/// <summary>
	/// Hit type from the last trigger: 0 none, 1 Knight, 2 Sword or Skill, 3 Fire. StopHitParticle
	/// resets it to 0 after a short delay.
	/// </summary>
	private int conflict;

	public float speed = 0.018f;

	public float hp = 5;

	public int coin_count = 1;

	public int coin_plus = 1;

	/// <summary>
	/// 0 means roaming between attacks, 1 is the bomb attack, 2 is the drill attack. It starts at
	/// 1, so the boss opens with the bomb attack.
	/// </summary>
	private int attack_flug = 1;

	private int before_attack_flug = 1;

	private float attack_time;

	public GameObject bumb;

	/// <summary>
	/// Number of extra attack repeats per attack turn; StopHitParticle raises both counts from 2 to
	/// 3 once hp falls below a third.
	/// </summary>
	private int boom_cnt = 2;

	private int drill_cnt = 2;

	private bool back_flug;

	private bool damege_flug;

	private int boom_fire_cnt;

	private int drill_fire_cnt;

	private bool dead_flug;

	private bool dead_finish;

	private bool trap_flug;

	public GameObject boom_point;

	void Start()
	{
		// Shows the trap UI, then trapStop puts every trap into its stopped state 0.2 s later.
		GameObject.Find("StageUI").transform.FindChild("TrapObj").gameObject.SetActive(true);
		StartCoroutine("trapStop");

		animator = transform.GetComponentInChildren<Animator>();

		// Adds boss_up percent to hp; for example hp 5 with boss_up 20 gives 5 + 1 = 6.
		hp = hp + (hp * (GameObject.Find("SceneManager").GetComponent<StageBossManger>().boss_up / 100.0f));

		float fCoin = coin_count;
		fCoin = fCoin + (fCoin * (GameObject.Find("SceneManager").GetComponent<StageBossManger> ().boss_pr / 100.0f));
		// coin_count is rounded up after the boss_pr percent bonus: 1 coin with boss_pr 50 gives
		// 1.5, so 2 coins.
		coin_count = Mathf.CeilToInt (fCoin);

		ori_hp = hp;
	}

	private IEnumerator trapStop()
	{
		yield return new WaitForSeconds(0.2f);
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach (GameObject _trap in traps)
		{
			_trap.GetComponent<TrapAct>().TrapStop();
		}
	}

	void FixedUpdate()
	{
		// While the stage manager is paused, nothing moves and no timers advance.
		if (!GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause)
		{

		if (!dead_finish)
		{
			// After death the boss walks into the band between x -110 and -80; the first frame
			// inside it sets dead_finish, so Dead_act runs once.
			if (dead_flug)
			{
				if (this.transform.localPosition.x < -110)
				{
					if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
						if (trap_flug) {
							this.TrapAct_Off ();
						}

						animator.SetTrigger ("Back");
					}

					this.transform.position += this.transform.right * speed;
				}
				else if (this.transform.localPosition.x > -80)
				{
					if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")) {
						if (trap_flug) {
							this.TrapAct_Off ();
						}

						animator.SetTrigger("Front");
					}

					this.transform.position += this.transform.right * speed * -1;
				}
				else if (!dead_finish)
				{	
					dead_finish = true;
					this.Dead_act ();
				}
			}
			else
			{
				// The cycle runs only while both the stage manager's hp and the boss's own hp are
				// above zero.
				if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0 && hp > 0)
				{
					attack_time = attack_time + Time.deltaTime;

					// Past 3 s of roaming a new attack is chosen. Random.Range(1, 3) on ints
					// returns 1 or 2, and the loop rejects a repeat, so attacks strictly
					// alternate: after the opening bomb attack (before_attack_flug 1) the next
					// pick is always 2, then 1, and so on.
					if (attack_time > 3)
					{
						if (attack_flug == 0)
						{
							attack_flug = Random.Range(1, 3);

							while (attack_flug == before_attack_flug)
							{
								attack_flug = Random.Range(1, 3);
							}

							before_attack_flug = attack_flug;
						}
					}
					else if (attack_time > -1.4f)  
					{
						back_flug = true;
					}

					// Fire hits (3) do not interrupt the cycle; Knight (1) and Sword or Skill (2)
					// replace it with a knockback.
					if (conflict == 0 || conflict == 3)
					{
						if (attack_flug == 0)
						{
							// The branches are checked in this order: past 0 s the boss advances
							// at the faster speed 0.03; otherwise, once back_flug is set, it
							// retreats; before -1.5 s it advances. Between -1.5 and -1.4 s it
							// stands still.
							if (attack_time > 0)
							{
								speed = 0.03f;

								if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
									// Facing sets the direction: with Move_Front and localScale.x
									// -1 the boss moves along +right, otherwise along -right, kept
									// inside x -390 to 280.
									if (this.transform.localScale.x == -1) {
										if (this.transform.localPosition.x < 280) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								} else {
									if (trap_flug) {
										this.TrapAct_Off ();
									}

									animator.SetTrigger ("Front");
								}
							}
							else if (back_flug)
							{
								if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
									if (this.transform.localScale.x == 1) {
										if (this.transform.localPosition.x < 280) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								} else {
									animator.SetTrigger ("Back");
								}
							}
							else if (attack_time < -1.5f)
							{
								if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
									if (this.transform.localScale.x == -1) {
										if (this.transform.localPosition.x < 280) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								} else {
									animator.SetTrigger ("Front");
								}
							}
						}
						else if (attack_flug == 1)
						{
							if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
								
							} else {
								// The bomb attack fires only when x is strictly between 270 and
								// 285; from either side the boss first walks into that window,
								// which also raises the traps.
								if (this.transform.localPosition.x < 285 && this.transform.localPosition.x > 270) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
										if (!trap_flug) {
											this.TrapAct ();
										}

										animator.SetTrigger ("Attack");
									}					
								} else if (this.transform.localPosition.x > 280) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
										animator.SetTrigger ("Front");
									}

									if (this.transform.localScale.x == -1) {
										if (this.transform.localPosition.x < 280) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								} else if (this.transform.localPosition.x < 280) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
										animator.SetTrigger ("Back");
									}

									if (this.transform.localScale.x == 1) {
										if (this.transform.localPosition.x < 280) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								}
							}
						}
						else if (attack_flug == 2)
						{
							if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack2")) {
								
							} else {
								// The drill attack needs x strictly between -145 and -115.
								// Triggering it enables the collider on the object named Drill;
								// Change_attack_flug disables it again.
								if (this.transform.localPosition.x < -115 && this.transform.localPosition.x > -145) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Attack2")) {
										animator.SetTrigger ("Attack2");
										GameObject.Find ("Drill").transform.GetComponent<BoxCollider2D> ().enabled = true;
									}
								} else if (this.transform.localPosition.x > -115) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
										animator.SetTrigger ("Front");
									}

									if (this.transform.localScale.x == -1) {
										if (this.transform.localPosition.x < -115) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								} else if (this.transform.localPosition.x < -115) {
									if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
										animator.SetTrigger ("Back");
									}

									if (this.transform.localScale.x == 1) {
										if (this.transform.localPosition.x < -115) {
											this.transform.position += this.transform.right * speed;
										}
									} else if (this.transform.localPosition.x > -390) {
										this.transform.position += this.transform.right * (speed * -1);
									}
								}
							}
						}
					}
					else if (conflict == 1)
					{
						// Knight knockback: facing +1 the boss is pushed along +right until x
						// reaches 377; facing -1 it is pushed the other way with no limit. Each
						// step moves twice the normal speed plus a small Translate scaled by
						// deltaTime.
						if (this.transform.localScale.x == 1)
						{
							if (this.transform.localPosition.x < 377)
							{
								this.transform.Translate(Vector3.right * (speed * Time.deltaTime));
								this.transform.position += this.transform.right * (speed * 2);
							}
						}
						else
						{
							this.transform.Translate(Vector3.left * (speed * Time.deltaTime));
							this.transform.position += this.transform.right * (speed * 2 * -1);
						}
					}
					else if (conflict == 2) 
					{
						// Sword or Skill knockback is stronger: 4 times speed facing +1 (capped at
						// x 377), 7 times speed facing -1.
						if (this.transform.localScale.x == 1)
						{
							if (this.transform.localPosition.x < 377)
						{
								this.transform.position += this.transform.right  * (speed * 4);
							}
						}
						else
						{
							this.transform.position += this.transform.right *  (speed * 7 * -1);
						}
					}
				}
			}
		}

		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Only these four tags do damage; any other collider is ignored.
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag=="Skill")
		{
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;

			// Attack, magic and critical points come from whichever stage manager the SceneManager
			// object carries; if it has neither, all stay 0.
			if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
			{
				point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			}
			else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
			{
				point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;				
			}
				
			if (PlayerPrefs.GetInt ("cri_plus", 0) > 0) {
				// cri_plus is a percent bonus rounded up: point_c 30 with cri_plus 10 becomes 30 +
				// 3 = 33.
				point_c = point_c + Mathf.CeilToInt (point_c * (PlayerPrefs.GetInt ("cri_plus", 0) * 0.01f));
			}

			float critical_percent = point_c / 100.0f;
			float critical = 1;

			// A critical multiplies the damage by a random factor from 5 to 10, shakes the camera
			// and spawns the critical effect.
			if (Random.Range(1.0f, 100.0f) <= critical_percent) {
				critical = Random.Range(5.0f, 10.0f);
			}

			if (col.tag == "Knight")
			{
				back_flug = true;
				conflict = 1;
				hp = hp - (1.0f * critical);
			}
			else if (col.tag == "Fire")
			{			
				conflict = 3;
				// 1 * point_m is an int product, divided as float: point_m 150 deals 1.5, and 3 *
				// 150 / 100 for Sword deals 4.5.
				hp = hp - (1 * point_m / 100.0f * critical);
			}
			else if (col.tag == "Sword")
			{
				conflict = 2;
				hp = hp - (3 * point_m / 100.0f * critical);
			}
			else if (col.tag == "Skill")
			{
				conflict = 2;
				hp = hp - (3 * point_a / 100.0f * critical);
				// A Skill hit also reports to the boss stage manager through Sword_hit.
				GameObject.Find("SceneManager").GetComponent<StageBossManger>().Sword_hit();
			}
			if (critical > 1) {
				this.PlayCriticalParticle();
			}

			// Every hit spawns the hit effect, and that also starts StopHitParticle, which does
			// the death check.
			this.PlayHitParticle();

		}
	}

	public void PlayCriticalParticle()
	{
		// Effect is placed 0.5 up and shifted toward the boss's facing side, parented to
		// CharacterPanel.
		GameObject.Find ("Camera").GetComponent<CameraShake> ().shake = 0.5f;

		GameObject prefab = Resources.Load ("Prefabs/Critical") as GameObject;

		Vector3 vecEffectPos = this.transform.position;
		vecEffectPos.y = vecEffectPos.y + 0.5f;

		if (this.transform.localScale.x == 1)
		{
			vecEffectPos.x = vecEffectPos.x - 0.1f;
		}
		else
		{
			vecEffectPos.x = vecEffectPos.x + 0.2f;
		}

		GameObject instance = Instantiate (prefab, vecEffectPos, this.transform.rotation) as GameObject;
		instance.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}

	public void PlayFireParticle()
	{
		StartCoroutine ("StopFireParticle");
	}

	private IEnumerator StopFireParticle()
	{
		yield return new WaitForSeconds(1.0f);
	}

	public void PlayHitParticle()
	{
		GameObject prefab = Resources.Load ("Prefabs/Ray") as GameObject;

		Vector3 vecEffectPos = this.transform.position;
		vecEffectPos.y = vecEffectPos.y + 0.1f;

		if (this.transform.localScale.x == 1)
		{
			vecEffectPos.x = vecEffectPos.x - 0.4f;
		}
		else
		{
			vecEffectPos.x = vecEffectPos.x + 0.4f;
		}

		// Spawned effect is parented to CharacterPanel.
		GameObject instance = Instantiate (prefab, vecEffectPos, this.transform.rotation) as GameObject;
		instance.transform.parent = GameObject.Find ("CharacterPanel").transform;

		StartCoroutine ("StopHitParticle");
	}

	private IEnumerator StopHitParticle()
	{
		// Sword or Skill knockback lasts 0.15 s, the others 0.3 s; then conflict returns to 0 and
		// normal movement resumes.
		float wait_second = 0.1f;

		if (conflict == 2) {
			wait_second = 0.15f;
		} else {
			wait_second = 0.3f;
		}


		yield return new WaitForSeconds(wait_second);

		conflict = 0;

		if (hp <= 0)
		{
			// Setting dead_flug hands FixedUpdate over to the death walk.
			if (!dead_flug)
			{
				dead_flug = true;
			}
		} 
		else if (hp < ori_hp / 3.0f)
		{
			this.transform.FindChild ("DamageEff").gameObject.SetActive (true);
			boom_cnt = 3;
			drill_cnt = 3;
			animator.speed = 2;
		}
	
	}

	private void Dead_act()
	{
		// Animation speed is reset so the death animation is not played at double speed.
		if (animator.speed != 1) {
			animator.speed = 1;
		}

		// Coins, slow motion, the trigger and the sound happen only if the Dead state is not
		// already playing.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
		{
			for (int i = 0; i < coin_count; i++)
			{
				GameObject coinPrefab = Resources.Load ("Prefabs/Coin") as GameObject;
				GameObject coin = Instantiate (coinPrefab, this.transform.position, this.transform.rotation) as GameObject;
				// Each coin carries this boss's coin_plus value.
				coin.GetComponent<CoinAct> ().coin_plus = this.coin_plus;
				coin.transform.parent = GameObject.Find ("CharacterPanel").transform;

			}

			if (trap_flug) {
				this.TrapAct_Off ();
			}

			// Slows the game to a tenth; wait2sec restores it.
			Time.timeScale = 0.1f;
			this.StartCoroutine ("wait2sec");
			animator.SetTrigger("Dead");
			this.GetComponent<AudioSource> ().enabled = true;
		}
	}

	private IEnumerator wait2sec()
	{
		var start = Time.realtimeSinceStartup;
		// Measured on the real-time clock so the 0.1 timeScale does not stretch the 2 s wait.
		while(Time.realtimeSinceStartup < start + 2) { yield return null; }
		Time.timeScale = 1;
	}

	public void Bumb_act()
	{
		GameObject bumb_obj = Instantiate (bumb, boom_point.transform.position, boom_point.transform.rotation) as GameObject;
        bumb_obj.transform.parent = GameObject.Find("CharacterPanel").transform;

        // Only an instance with this exact clone name sets the spawned bomb's hp to 12900; other
        // instances keep the prefab's value.
        if (this.name == "Boss16(Clone)")
        {
            bumb_obj.GetComponent<Boom_Act>().hp = 12900;
        }
	}

	public void Drill_act()
	{
	}

	/// <summary>
	/// Ends an attack step and decides whether the same attack repeats. The Drill collider is
	/// switched off first in every case.
	/// </summary>
	public void Change_attack_flug()
	{
		GameObject.Find ("Drill").transform.GetComponent<BoxCollider2D> ().enabled = false;

		if (attack_flug == 1) {
			// boom_fire_cnt counts repeats: with boom_cnt 2 it goes 0, 1, 2, giving two repeats
			// after the first attack, then the turn ends.
			if (boom_cnt > boom_fire_cnt) {
				if (!trap_flug) {
					this.TrapAct ();
				}		              

				animator.SetTrigger ("Attack");
				boom_fire_cnt++;
			} else {
				// Ending a turn resets the repeat count, returns to roaming at attack_time -3 with
				// back_flug cleared, and sets the walking speed to 0.021.
				boom_fire_cnt = 0;
				attack_flug = 0;
				attack_time = -3;
				back_flug = false;
				speed = 0.021f;
			}
		} else if (attack_flug == 2) {

			if (drill_cnt > drill_fire_cnt) {
				// The drill attack lowers the traps, the bomb attack raises them.
				if (trap_flug) {
					this.TrapAct_Off ();
				}	

				animator.SetTrigger ("Attack2");
				GameObject.Find ("Drill").transform.GetComponent<BoxCollider2D> ().enabled = true;
				drill_fire_cnt++;
			} else {
				drill_fire_cnt = 0;
				attack_flug = 0;
				attack_time = -3;
				back_flug = false;
				speed = 0.021f;
			}
		}

	}

	private IEnumerator PlayFlow_act2()
	{
		yield return new WaitForSeconds (0.3f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		foreach(GameObject _coin in coins)
		{
			// Coin-tagged objects may carry CoinAct or ItemAct; objects with neither are skipped.
			if (_coin.GetComponent<CoinAct>() != null)
			{
				_coin.GetComponent<CoinAct>().Pick_clear ();
			}
			else if (_coin.GetComponent<ItemAct>() != null)
			{
				_coin.GetComponent<ItemAct>().Pick_clear ();
			}
		}
		StartCoroutine ("GameSuccess");
	}

	public void PlayFlow()
	{
		// Both paths disable the Knight's collider and collect every Coin-tagged object 0.3 s
		// later. With boss16_flug the chain goes before_PlayFlow, PlayFlow2, PlayFlow_act;
		// otherwise PlayFlow_act2 and then GameSuccess.
		if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().boss16_flug) {
			
			if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0) {
				
				StartCoroutine ("before_PlayFlow");
				GameObject.FindGameObjectWithTag ("Knight").GetComponent<BoxCollider2D> ().enabled = false;
			}

		} else {

			if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0) {
				StartCoroutine ("PlayFlow_act2");
				GameObject.FindGameObjectWithTag ("Knight").GetComponent<BoxCollider2D> ().enabled = false;
			}

		}

	}

	private IEnumerator before_PlayFlow()
	{
		yield return new WaitForSeconds (0.3f);

		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		foreach(GameObject _coin in coins)
		{
			if (_coin.GetComponent<CoinAct>() != null)
			{
				_coin.GetComponent<CoinAct>().Pick_clear ();
			}
			else if (_coin.GetComponent<ItemAct>() != null)
			{
				_coin.GetComponent<ItemAct>().Pick_clear ();
			}
		}

		StartCoroutine ("PlayFlow2");
	}

	private IEnumerator PlayFlow2()
	{
		yield return new WaitForSeconds (1f);
        // hp is checked again after the wait; only if still above zero is the game paused and the
        // block panel shown.
        if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0)
        {
            GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause = true;
            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
            StartCoroutine("PlayFlow_act");
        }

	}

	private IEnumerator PlayFlow_act()
	{
		yield return new WaitForSeconds (2f);
		// Silences the UI camera's audio before the Flowchart16_end flowchart runs its Start
		// block.
		GameObject.Find ("UIRoot2/Camera").GetComponent<AudioSource> ().enabled = false;
        GameObject.Find("FlowObj").transform.FindChild("Flowchart16_end").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");

	}

	private IEnumerator GameSuccess()
	{
		yield return new WaitForSeconds (1f);

		GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().GameSuccess ();
	}

	public void TrapAct()
	{
		// trap_flug records the raised state so callers raise or lower the traps only when it
		// changes.
		this.trap_flug = true;
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach(GameObject trap in traps)
		{
			trap.GetComponent<TrapAct> ().TrapUP ();

		}
	}

	public void TrapAct_Off()
	{
		this.trap_flug = false;

		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach(GameObject trap in traps)
		{
			trap.GetComponent<TrapAct> ().TrapDown ();
		}
	}
}
