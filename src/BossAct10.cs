/*
 * Runs a boss as a phase machine in FixedUpdate: it walks in until local x reaches 180, then
 * attack_flug cycles through phase 1 (Attack1, advanced only by Shoot1Act), phase 2 (idle, move to
 * a corner, Attack2, advanced by Shoot2Act) and phase 3 (return to a randomly chosen side with its
 * collider off, then Attack1 again). wait_time and attack_wait_time count down each step and hold
 * the phases. Hits work as in the other boss scripts, and dropping below a third of the starting
 * hp adds a shot and doubles animation speed. At zero hp Dead_act runs once, paying coins and
 * starting a timed chain that saves coins, pauses the stage and runs a Fungus flowchart.
 */
using UnityEngine;
using System.Collections;

public class BossAct10 : MonoBehaviour
{
	public float speed 		= 0.01f;
	public float hp 		= 5.0f;

	private bool first_motion = true;

	private Animator animator;

	public GameObject Shoot1;
	public GameObject Shoot2;

	public int coin_count	= 1;
	public int coin_plus	= 1;

	/// <summary>
	/// Only 0 and 3 let the phase logic run, so Fire hits do not interrupt attacks; 1 and 2 apply
	/// knockback until StopHitParticle clears it.
	/// </summary>
	private int conflict = 0;
	/// <summary>
	/// Starting hp, captured in Start for the one-third threshold in StopHitParticle.
	/// </summary>
	private float ori_hp;


	private int attack_flug = 0;
	/// <summary>
	/// Both timers count down in FixedUpdate; wait_time blocks every phase, attack_wait_time keeps
	/// phase 2 idle.
	/// </summary>
	private float attack_wait_time;
	private float wait_time;

	public GameObject boom_point;
	public GameObject boom_point2;
	/// <summary>
	/// Each limit is compared with its _real counter after incrementing, so a limit of n allows n-1
	/// repeats before the finishing branch.
	/// </summary>
	private int shoot1_cnt = 2;
	private int shoot1_cnt_real;
	private int shoot2_cnt = 5;
	private int shoot2_cnt_real;
	private int shoot2_all_cnt = 3;
	private int shoot2_all_cnt_real;

	/// <summary>
	/// Side phase 3 returns to: L ends at x -515 facing scale -1, R at x 180 facing scale 1.
	/// </summary>
	private string lrchk = "R";

	private bool dead_flug = false;

	void Start()
	{
		animator = transform.GetComponentInChildren<Animator>();

		ori_hp = hp;
	}

	void FixedUpdate()
	{
		// Called every step while hp is at or below zero; dead_flug limits it to one run.
		if(hp <= 0)
		{
			Dead_act();
		}else{
			if(attack_wait_time > 0){
				attack_wait_time -= Time.deltaTime;
			}
			if(wait_time > 0){
				wait_time -= Time.deltaTime;
			}
		
			if(first_motion)
			{
				// Entry walk along -right until local x reaches 180, then phase 1 begins.
				if(transform.localPosition.x > 180)
				{
					transform.position += (transform.right * speed) * -1;

				}else{
					first_motion = false;
					attack_flug = 1;
					animator.SetTrigger("Attack1");
				}
			}else{

				if(conflict == 0 || conflict == 3){
					if(wait_time <= 0)
					{
						// Phase 1 does nothing here; only Shoot1Act moves it on.
						if(attack_flug == 1){
						}else if(attack_flug == 2)
						{
							// The Idle trigger is set only when not already in Idle, so it is not
							// re-fired every step.
							if(attack_wait_time > 0)
							{
								if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
									animator.SetTrigger("Idle");
								}
							}else{
								if(transform.localScale.x == 1.0f)
								{
									// Climbs to y -150 and slides to x -177, left for scale 1 and
									// right otherwise; Attack2 is triggered once the corner is
									// reached and the Attack_2 state is not already playing.
									if(transform.localPosition.y < -150 || transform.localPosition.x > -177)
									{
										if(transform.localPosition.y < -150)
										{
											transform.position += (transform.up * 0.01f);
										}
										if(transform.localPosition.x > -177)
										{
											transform.position += (transform.right * - 0.02f);
										}
									}else{
										if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack_2")){
											animator.SetTrigger("Attack2");
										}
									}
								}else{
									if(transform.localPosition.y < -150 || transform.localPosition.x < -177)
									{
										if(transform.localPosition.y < -150)
										{
											transform.position += (transform.up * 0.01f);
										}
										if(transform.localPosition.x < -177)
										{
											transform.position += (transform.right * 0.02f);
										}
									}else{
										if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack_2")){
											animator.SetTrigger("Attack2");
										}
									}
								}
							}
						}else if(attack_flug == 3)
						{
							if(lrchk == "L")
							{
								if(transform.localScale.x == 1.0f){
									Vector3 setpos = transform.localScale;
									setpos.x = -1.0f;
									transform.localScale = setpos;
								}
								// Collider stays off while descending to y -312 and sliding to the
								// chosen side, so the boss cannot be hit on the way; it returns on
								// arrival together with phase 1.
								if(transform.localPosition.y > -312 || transform.localPosition.x > -515)
								{
									if(GetComponent<BoxCollider2D>().enabled)
									{
										GetComponent<BoxCollider2D>().enabled = false;
									}
									if(transform.localPosition.y > -312)
									{
										transform.position += (transform.up * -0.01f);
									}
									if(transform.localPosition.x > -515)
									{
										transform.position += (transform.right * -0.02f);
									}
								}else{
									GetComponent<BoxCollider2D>().enabled = true;
									attack_flug = 1;
									animator.SetTrigger("Attack1");
								}
							}else{
								if(transform.localScale.x == -1.0f){
									Vector3 setpos = transform.localScale;
									setpos.x = 1.0f;
									transform.localScale = setpos;
								}
								if(transform.localPosition.y > -312 || transform.localPosition.x < 180)
								{
									if(GetComponent<BoxCollider2D>().enabled)
									{
										GetComponent<BoxCollider2D>().enabled = false;
									}
									if(transform.localPosition.y > -312)
									{
										transform.position += (transform.up * -0.01f);
									}
									if(transform.localPosition.x < 180)
									{
										transform.position += (transform.right * 0.02f);
									}
								}else{
									GetComponent<BoxCollider2D>().enabled = true;
									attack_flug = 1;
									animator.SetTrigger("Attack1");
								}
							}
						}
					}
				}else if(conflict == 1){
					//騎士にぶつかった時
					if(transform.localScale.x == 1.0f)
					{
						// Scale-1 knockback stops past local x 377; the other facing has no such
						// limit.
						if(transform.localPosition.x < 377)
						{
							transform.Translate(Vector3.right * (speed * Time.deltaTime));
							transform.position += (transform.right * (speed*2));
						}
					}else{
						transform.Translate(Vector3.left * (speed * Time.deltaTime));
						transform.position += (transform.right * ((speed*2)*-1) );
					}
				}else if (conflict == 2){
					//剣にぶつかった時
					if(transform.localScale.x == 1.0f)
					{
						if(transform.localPosition.x < 377)
						{
							// Scale-1 pushes four times speed, the other facing seven times.
							transform.position += (transform.right * (speed*4));
						}
					}else{
						transform.position += (transform.right * ((speed*7)*-1) );
					}
				}

			}
		}
	}
	void Attack_1(){
	}

	public void Shoot1Act()
	{
		// Shots are spawned at boom_point under CharacterPanel; a Boss10 clone gives each 480 hp.
		GameObject bullet = Instantiate(Shoot1,boom_point.transform.position,boom_point.transform.rotation) as GameObject;
		bullet.transform.parent = GameObject.Find("CharacterPanel").transform;
		if(name == "Boss10(Clone)")
		{
			bullet.GetComponent<BossShoot_1_Act>().hp = 480;
		}
		shoot1_cnt_real++;
		// With shoot1_cnt 2 the first shot schedules Attack1 again after 6 s and the second starts
		// phase 2 with both timers at 2 s; after the hp threshold three shots are fired.
		if(shoot1_cnt > shoot1_cnt_real){
			StartCoroutine("Shoot1_again");
		}else{
			wait_time = 2f;
			shoot1_cnt_real = 0;
			attack_flug = 2;
			attack_wait_time = 2f;
		}
	}

	IEnumerator Shoot1_again(){
		yield return new WaitForSeconds(6f);
		animator.SetTrigger("Attack1");
	}

	void OnTriggerEnter2D(Collider2D col){
		//攻撃くらった
		if(col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill"){

			int point_a = 0;
			int point_m = 0;
			int point_c = 0;

			if(GameObject.Find("SceneManager").GetComponent<StageManger>() != null){
				point_a = GameObject.Find("SceneManager").GetComponent<StageManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageManger>().point_c;
			}else if(GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null){
				point_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_c;
			}

			if(PlayerPrefs.GetInt("cri_plus",0) > 0){
				point_c = point_c + (Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 0.01f)));
			}
			float critical_percent = point_c / 100.0f;
			float critical = 1;
			if(Random.Range(1.0f,100.0f) <= critical_percent)
			{
				critical = Random.Range(5.0f,10.0f);
			}

			if(col.tag == "Knight")
			{
				
				conflict = 1;
				hp = hp - (1.0f*critical);
			}else if(col.tag == "Fire")
			{
				conflict = 3;
				hp = hp - (1.0f * point_m / 100.0f * critical);
			}else if(col.tag == "Sword")
			{
				conflict = 2;
				hp = hp - (3.0f * point_m / 100.0f * critical);
			}else if(col.tag == "Skill")
			{
				conflict = 2;
				hp = hp - (3.0f * point_a / 100.0f * critical);
				// Skill hits notify StageBossManger, not StageManger.
				GameObject.Find("SceneManager").GetComponent<StageBossManger>().Sword_hit();
			}

			if(critical > 1.0f){
				PlayCriticalParticle();
			}
			PlayHitParticle();
		}
	}

	public void PlayCriticalParticle()
	{
		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;
		GameObject _Critical = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 setpos = transform.position;

		setpos.y += 0.5f;
		if(transform.localScale.x == 1.0f){
			setpos.x -= 0.1f;
		}else{
			setpos.x += 0.2f;
		}
		GameObject critical = Instantiate(_Critical,setpos,transform.rotation) as GameObject;
		critical.transform.parent = GameObject.Find("CharacterPanel").transform;
	}

	public void PlayFireParticle()
	{
		StartCoroutine("StopFireParticle");
	}

	IEnumerator StopFireParticle()
	{
		yield return new WaitForSeconds(1);
	}


	public void PlayHitParticle()
	{
		GameObject _Ray = Resources.Load("Prefabs/Ray") as GameObject;
		Vector3 setpos = transform.position;
		setpos.y += 0.1f;
		if(transform.localScale.x == 1.0f){
			setpos.x -= 0.1f;
		}else{
			setpos.x += 0.1f;
		}
		GameObject ray = Instantiate(_Ray,setpos,transform.rotation) as GameObject;
		ray.transform.parent = GameObject.Find("CharacterPanel").transform;
		StartCoroutine("StopHitParticle");
	}

	IEnumerator StopHitParticle()
	{
		float wait_second = 0.1f;
		if(conflict == 2){
			wait_second = 0.15f;
		}else{
			wait_second = 0.3f;
		}
		yield return new WaitForSeconds(wait_second);
		conflict = 0;
		// With ori_hp 5 the boost starts once hp drops below 1.67, and applies on every later hit.
		if(hp < ori_hp / 3)
		{
			shoot1_cnt = 3;
			animator.speed = 2;
		}
	}

	void Dead_act(){
		if(!dead_flug)
		{
			dead_flug = true;
			for(int i=0;i<coin_count;i++){
				GameObject _coin = Resources.Load("Prefabs/Coin") as GameObject;
				GameObject coin = Instantiate(_coin,transform.position,transform.rotation) as GameObject;
				coin.GetComponent<CoinAct>().coin_plus = coin_plus;
				coin.transform.parent = GameObject.Find("CharacterPanel").transform;
			}

			// Every Mob-tagged object carrying BossShoot_1_Act is removed.
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			foreach (GameObject mob in mobs)
			{
				if(mob.GetComponent<BossShoot_1_Act>()){
					Destroy(mob);
				}
			}
			GetComponent<BoxCollider2D>().enabled = false;
			animator.SetTrigger("Idle");
			// Counters are set to their limits and Shoot2 coroutines stopped, so a later Shoot2Act
			// call spawns no bullet.
			shoot1_cnt_real = shoot1_cnt;
			shoot2_cnt_real = shoot2_cnt;
			shoot2_all_cnt_real = shoot2_all_cnt;
			StopCoroutine("Shoot2_again");
			StopCoroutine("Shoot2_all_again");
			// Resets the doubled animation speed from the hp threshold.
			if(animator.speed != 1){
				animator.speed = 1;
			}
			attack_flug = 1;
			PlayFlow();
		}
	}
	public void Shoot2Act()
	{
		shoot2_cnt_real++;
		// With shoot2_cnt 5 calls one to four each fire a bullet and chain another 0.2 s later,
		// while the fifth fires none and ends the volley; shoot2_all_cnt 3 gives three volleys one
		// second apart, twelve bullets in all, before phase 3.
		if(shoot2_cnt > shoot2_cnt_real){
			GameObject bullet = Instantiate(Shoot2,boom_point2.transform.position,boom_point2.transform.rotation) as GameObject;
			bullet.transform.parent = GameObject.Find("CharacterPanel").transform;
			StartCoroutine("Shoot2_again");
		}else{
			shoot2_all_cnt_real++;
			if(shoot2_all_cnt > shoot2_all_cnt_real){
				StartCoroutine("Shoot2_all_again");
			}else{
				animator.SetTrigger("Move");
				wait_time = 2f;
				shoot2_cnt_real = 0;
				shoot2_all_cnt_real = 0;
				// Integer Random.Range excludes its maximum, so this picks 0 or 1 with equal
				// chance.
				int rnd = Random.Range(0,2);
				if(rnd == 0){
					lrchk = "L";
				}else{
					lrchk = "R";
				}
				attack_flug = 3;
			}
		}
	}

	IEnumerator Shoot2_again()
	{
		yield return new WaitForSeconds(0.2f);
		Shoot2Act();
	}
	IEnumerator Shoot2_all_again()
	{
		yield return new WaitForSeconds(1f);
		shoot2_cnt_real = 0;
		Shoot2Act();
	}

	public void PlayFlow()
	{
		// The flow only starts while the stage hp is positive; disabling the Knight collider stops
		// further contact.
		if(GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0)
		{
			StartCoroutine("before_PlayFlow");
			GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
		}
	}
	IEnumerator before_PlayFlow()
	{
		yield return new WaitForSeconds(0.3f);

		// Objects tagged Coin may carry either CoinAct or ItemAct; both are collected with
		// Pick_clear.
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		foreach(GameObject _coin in coins)
		{
			if(_coin.GetComponent<CoinAct>() != null){
				_coin.GetComponent<CoinAct>().Pick_clear();
			}else if(_coin.GetComponent<ItemAct>() != null){
				_coin.GetComponent<ItemAct>().Pick_clear();
			}
		}

		// Saved coins are kept as a string and parsed as long: saved "1200" plus a stage coin of
		// 300 stores "1500".
		long all_coin = long.Parse(PlayerPrefs.GetString("coin","0")) + GameObject.Find("SceneManager").GetComponent<StageBossManger>().coin;
		PlayerPrefs.SetString("coin",all_coin.ToString());

		StartCoroutine("PlayFlow2");
	}

	IEnumerator PlayFlow2()
	{
		yield return new WaitForSeconds(1f);
		// The stage hp is checked again after the one-second wait before pausing the stage and
		// showing BlockPanel.
		if(GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0)
		{
			GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause = true;
			GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
			StartCoroutine("PlayFlow_act");
		}
	}
	IEnumerator PlayFlow_act()
	{
		yield return new WaitForSeconds(2f);
		// After two more seconds the UI camera's audio is turned off and block Start of
		// Flowchart10_end runs.
		GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;

		GameObject.Find("FlowObj").transform.FindChild("Flowchart10_end").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
	}
}
