/*
 * Drives one walking enemy. Start pulls its hit points, body value, speed and coin count from the
 * mob table by mob_id. FixedUpdate moves it and resizes its warning marker on every physics step,
 * and trigger hits from the hero's body, fire, sword or skill lower its hit points. The shared
 * conflict field links these parts: a hit sets it, FixedUpdate chooses walk, push-back or
 * stand-still from it, and the StopHitParticle coroutine started by PlayHitParticle sets it back
 * to walking after a short wait. When hit points reach zero, that coroutine spawns one Mob_326
 * enemy carrying MobAct at the same spot and removes this one, while bossClear_destory is a
 * separate path that plays a death effect and drops items and coins.
 */
using UnityEngine;
using System.Collections;

public class MobAct_226 : MonoBehaviour {

	//------------------------
	// private
	//------------------------
	private Animator animator;
	/// <summary>
	/// Movement state set by hits: 0 walks toward the hero, 1 follows touching the hero, 2 follows
	/// a sword or skill knockback, and 3 follows a fire hit. No FixedUpdate branch handles 3, so
	/// the enemy holds still until StopHitParticle sets conflict back to 0.
	/// </summary>
	private int conflict;
    /// <summary>
    /// Row from the mob table for mob_id; it stays null when the id is missing, and the reads in
    /// Start then throw.
    /// </summary>
    private MobData t_mob;
    /// <summary>
    /// Set the first time StopHitParticle finds hp at zero or below, so overlapping hit coroutines
    /// spawn the follow-up enemy only once.
    /// </summary>
    private bool second_build_flug = false;

	/// <summary>
	/// Distance moved on each physics step while walking; Start replaces this starting value with
	/// the table value.
	/// </summary>
	private float speed = 0.018f;
	
	//------------------------
	// public
	//------------------------
    [HideInInspector]
    public int mob_id;

    /// <summary>
    /// Filled from the table's body column in Start; nothing else in this class reads it.
    /// </summary>
    [HideInInspector]
	public float ori_hp = 3;

	/// <summary>
	/// Current hit points: hits lower them, touching the hero sets them to 0, and StopHitParticle
	/// checks them to decide on defeat.
	/// </summary>
	private float hp = 5;
    /// <summary>
    /// Number of coins that bossClear_destory spawns.
    /// </summary>
    private int coin_count = 1;

	/// <summary>
	/// mob_id must be set before this runs. A spawner that sets it right after Instantiate is in
	/// time, because Unity calls Start later, not inside Instantiate.
	/// </summary>
	void Start () {
		animator = transform.GetComponentInChildren<Animator>();

		/* ------------ CSV 파일에서 Data값 읽어오기 ------------ */
		MobDataList mob_data_list = new MobDataList ("Data/mobs");
		// Every enemy loads and parses the whole table in its own MobDataList when it starts.
		mob_data_list.Load ();

        // The return value is ignored, so a missing id leaves t_mob null.
        mob_data_list.GetStageData(mob_id, out t_mob);

        hp = t_mob.hp;
        ori_hp = t_mob.body;
        speed = t_mob.speed;
        coin_count = t_mob.coin_cnt;
	}

	
	/// <summary>
	/// Runs only while the stage manager, StageManger or else StageBossManger, is not paused.
	/// </summary>
	void FixedUpdate () {
        StageManger stage_manager = GameObject.Find("SceneManager").GetComponent<StageManger>();
        StageBossManger boss_manager = GameObject.Find("SceneManager").GetComponent<StageBossManger>();
        if ((stage_manager != null ? stage_manager.pause : boss_manager.pause) == false)
        {
            /* -----------  내 캐릭터가 가까워지면 impact 띄우기 ----------- */
            float _distance = 0.0f;
            Vector2 pos_impact = transform.Find("ind").GetComponent<UIAnchor>().relativeOffset;
            Vector3 scale_impact = transform.Find("ind").localScale;

            // _distance is the hero's x minus the enemy's x, sign-flipped unless scale x is 1, so
            // it is measured along the enemy's facing. It is negative while the hero is still
            // ahead of the enemy.
            if (transform.localScale.x == 1)
            {
                _distance = GameObject.Find("Knight").transform.position.x - transform.position.x;
            }
            else
            {
                _distance = ((GameObject.Find("Knight").transform.position.x - transform.position.x) * -1);
            }

            // Marker height is -0.17 - distance/10, capped at 0.267. At distance -2 it is 0.03; at
            // -5 it would be 0.33 and is clamped to 0.267.
            pos_impact.y = 0.33f - (_distance / 10) - 0.5f;
            if (pos_impact.y > 0.267f)
            {
                pos_impact.y = 0.267f;
            }

            // Size is -125 - 20 × distance, held between 45 and 90 with x negated. At -3 it is
            // -65, giving scale (-65, 65); at -1 it is -105, clamped to (-90, 90); at -5 it is
            // -25, giving the smallest (-45, 45). The marker therefore grows as the hero closes
            // in.
            float _impact_size = -45 - (_distance * 20) - 80;
            if (_impact_size < -45 && _impact_size > -90)
            {
                scale_impact.x = -45 - (_distance * 20) - 80;
                scale_impact.y = (-45 - (_distance * 20) - 80) * -1;
            }
            else if (_impact_size < -90)
            {
                scale_impact.x = -90;
                scale_impact.y = 90;
            }
            else
            {
                scale_impact.x = -45;
                scale_impact.y = 45;
            }

            transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = pos_impact;
            transform.Find("ind").localScale = scale_impact;

            // Both facings use the same test. The marker is hidden once distance rises above
            // -1.64, meaning the hero is within 1.64 units ahead or anywhere behind, and it is
            // shown otherwise.
            if (transform.localScale.x == -1 && _distance > -1.64f)
            {
                transform.Find("ind").gameObject.SetActive(false);
            }
            else if (transform.localScale.x == 1 && _distance > -1.64f)
            {
                transform.Find("ind").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("ind").gameObject.SetActive(true);
            }

            // Movement happens only while the manager's hp is above 0. Each step is a fixed amount
            // per call and is not scaled by time.
            if ((stage_manager != null ? stage_manager.hp : boss_manager.hp) > 0)
            {
                // Walking: scale x -1 moves along +right and any other scale moves along -right,
                // which is toward the hero in both cases.
                if (conflict == 0)
                {
                    if (transform.localScale.x == -1)
                    {
                        transform.position = transform.position + transform.right * this.speed;
                    }
                    else
                    {
                        transform.position = transform.position + transform.right * (this.speed * -1);
                    }
                }
                else if (conflict == 1)
                {
                    // After touching the hero, the enemy is pushed against its walking direction
                    // by twice speed per step. A small Translate of speed × deltaTime is added on
                    // top.
                    if (transform.localScale.x == 1)
                    {
                        transform.Translate(Vector3.right * (this.speed * Time.deltaTime));
                        transform.position = transform.position + transform.right * this.speed * 2;
                    }
                    else
                    {
                        transform.Translate(Vector3.left * (this.speed * Time.deltaTime));
                        transform.position = transform.position + transform.right * this.speed * 2 * -1;

                    }
                }
                else if (conflict == 2)
                {
                    // Sword or skill knockback moves the enemy away from the hero by seven times
                    // speed per step, e.g. 0.018 × 7 = 0.126 units, until StopHitParticle resets
                    // conflict after 0.15 seconds.
                    if (transform.localScale.x == 1)
                    {
                        transform.position = transform.position + transform.right * this.speed * 7;
                    }
                    else
                    {
                        transform.position = transform.position + transform.right * this.speed * 7 * -1;
                    }
                }
            } //hp 0보다 클 때	

        }
    }

	private void OnTriggerEnter2D(Collider2D col) {
		// Only these four tags count as hero hits; every other collider is ignored.
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") { // 내 캐릭터라면
			int skill_point_a = 0;
			int skill_point_m = 0;
			int skill_point_c = 0;

			// Skill points come from whichever manager SceneManager carries. With neither manager
			// all three stay 0, so fire, sword and skill hits take no hit points and never crit.
			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				skill_point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a;
				skill_point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				skill_point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
				skill_point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a;
				skill_point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				skill_point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;
			}

            // cri_plus is a percentage bonus on the crit points, rounded up: 200 points with
            // cri_plus 10 become 200 + ceil(20) = 220.
            if (PlayerPrefs.GetInt("cri_plus", 0) > 0)
            {
                skill_point_c = (skill_point_c + Mathf.CeilToInt(skill_point_c * (PlayerPrefs.GetInt("cri_plus", 0) * 0.01f)));
            }

			/* ---------- [ 파워 크리티컬 ] ---------- */  // 크리티컬 퍼센트, 크리티컬 hp 수치, 몬스터들 hp 수치
			float _critical_rate = ((float)skill_point_c / 100); // 크리티컬 확률
			float _critical_damage = 1.0f; // 크리티컬 데미지가 적용 안 됨

			// The crit chance in percent is point_c / 100, compared with a roll between 1 and 100.
			// For example, 220 points give a rate of 2.2, so rolls up to 2.2 crit, and a rate of
			// 100 or more always crits.
			if (UnityEngine.Random.Range (1.0f, 100) <= _critical_rate) { // 크리티컬 확률에 들어 왔을 때
				// A crit multiplies this hit's damage by a random factor from 5 to 10.
				_critical_damage = Random.Range (5.0f, 10.0f);  // 크리티컬 데미지가 적용 됨
			}

			// Touching the hero kills this enemy at once and sets the push-back state.
			if (col.tag == "Knight") { // 나에게 부딪혔을 때
				conflict = 1;

				hp = 0;
			} else if (col.tag == "Fire") { // 내 캐릭터(파이어)와 부딪혔을 때
				conflict = 3;
				// Fire takes point_m / 100 times the crit factor; with point_m 100 that is 1 hit
				// point.
				hp = hp - (1 * skill_point_m / 100f) * _critical_damage;
			} else if (col.tag == "Sword") { // 내 캐릭터(검)와 부딪혔을 때
				conflict = 2;
				// Sword takes three times the fire amount: 3 with point_m 100, or 15 to 30 on a
				// crit.
				hp = hp - (3 * skill_point_m / 100f) * _critical_damage;
				// Tells whichever manager is present that a sword hit landed.
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {

					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			} else if (col.tag == "Skill") {
				conflict = 2;
				// Skill damage uses point_a in place of point_m with the same factor of 3, and it
				// also reports a sword hit to the manager.
				hp = hp - (3 * skill_point_a / 100f) * _critical_damage;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {

					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			}

			// The critical effect plays on top of the normal hit effect. The hit effect always
			// plays and also starts the timer that ends the hit state.
			if (_critical_damage > 1) {
				PlayCriticalParticle ();
			}
			PlayHitParticle ();

		} //만약 내 캐릭터라면
	} // 부딪혔을 때



	public void PlayFireParticle () {
		StartCoroutine ("StopFireParticle");
	}

	IEnumerator StopFireParticle () {
		yield return new WaitForSeconds (1.0f);
	}

	/// <summary>
	/// Shakes the camera and spawns the Critical prefab half a unit above the enemy, parented under
	/// CharacterPanel.
	/// </summary>
	public void PlayCriticalParticle () {

		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;

		GameObject _particleCri = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 _pos = transform.position;
		_pos.y = _pos.y + 0.5f;
		// Horizontal offset: at scale x 1 the effect moves left by 0.1 (0.15 for mob_id 3).
		// Otherwise the first offset plus the extra 0.1 below moves it right by 0.2 (0.25 for
		// mob_id 3).
		if (transform.localScale.x == 1) {
			if (mob_id == 3) {
				_pos.x = _pos.x - 0.15f;
			} else {
				_pos.x = _pos.x - 0.1f;
			}
		} else {
			if (mob_id == 3) {
				_pos.x = _pos.x + 0.15f;
			} else {
				_pos.x = _pos.x + 0.1f;
			}
			_pos.x = _pos.x + 0.1f;
		}

		GameObject critical = Instantiate(_particleCri, _pos, transform.rotation) as GameObject; // 프리팹 소환
		critical.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}

	/// <summary>
	/// Spawns the Ray prefab 0.1 above the enemy with the same horizontal offsets as the critical
	/// effect, then starts StopHitParticle. Every hit starts its own coroutine, so several can run
	/// at once, and the earliest to finish resets conflict.
	/// </summary>
	public void PlayHitParticle () {

		GameObject hitParticle = Resources.Load("Prefabs/Ray") as GameObject;

		Vector3 _pos = transform.position;
		_pos.y = _pos.y + 0.1f;
		if (transform.localScale.x == 1) {
			if (mob_id == 3) {
				_pos.x = _pos.x - 0.15f;
			} else {
				_pos.x = _pos.x - 0.1f;
			}
		} else {
			if (mob_id == 3) {
				_pos.x = _pos.x + 0.15f;
			} else {
				_pos.x = _pos.x + 0.1f;
			}
			_pos.x = _pos.x + 0.1f;
		}

		GameObject hit = Instantiate(hitParticle, _pos, transform.rotation) as GameObject; // 프리팹 소환
		hit.transform.parent = GameObject.Find ("CharacterPanel").transform;
		StartCoroutine ("StopHitParticle");
	}

	/// <summary>
	/// Unlike the defeat path in StopHitParticle, which drops nothing, this path leaves rewards
	/// before removing the enemy.
	/// </summary>
	public void bossClear_destory(){
		GameObject _particle_dead;
		// The large death effect is used when the child named root is scaled above 1 on y.
		if (transform.FindChild ("root").localScale.y > 1) {
			_particle_dead = Resources.Load ("Prefabs/MobDead_big") as GameObject;
		} else {
			_particle_dead = Resources.Load ("Prefabs/MobDead") as GameObject;
		}
		
		GameObject dead = Instantiate (_particle_dead, transform.position, transform.rotation) as GameObject; // 프리팹 소환
		dead.transform.parent = GameObject.Find ("CharacterPanel").transform;

		//아이템 관련 처리.
		int item_cnt = 0; //아이템 떨굴량 처리를 위해 사용.

		// item holds '|'-separated counts for item1, item2 and item3; "2|0|1" spawns two item1 and
		// one item3. It needs at least three integer fields, or indexing or int.Parse throws
		// before the enemy is destroyed.
		string[] item_info = t_mob.item.Split('|');
/* ★ super_b_p */
		if (int.Parse(item_info[0]) > 0) {
			GameObject item1 = Resources.Load ("Prefabs/items/item1") as GameObject;
			item_cnt = int.Parse(item_info[0]);
			for(int i=0; i<item_cnt; i++){
				GameObject _item1 = Instantiate (item1, transform.position, transform.rotation) as GameObject;
				_item1.transform.parent = GameObject.Find ("CharacterPanel").transform;
			}
		} /* ★ 스킬 포인트 */
		
/* ★ super_chest_p */
		if (int.Parse(item_info[1]) > 0) {
			GameObject item2 = Resources.Load ("Prefabs/items/item2") as GameObject;
			item_cnt = int.Parse(item_info[1]);
			for(int i=0; i<item_cnt; i++){
				GameObject _item2 = Instantiate (item2, transform.position, transform.rotation) as GameObject;
				_item2.transform.parent = GameObject.Find ("CharacterPanel").transform;
			}
		} /* ★ 상자열쇠 */
		
/* ★ bonus_key_c */
		if (int.Parse(item_info[2]) > 0) {
			GameObject item3 = Resources.Load ("Prefabs/items/item3") as GameObject;
			item_cnt = int.Parse(item_info[2]);
			for(int i=0; i<item_cnt; i++){
				GameObject _item3 = Instantiate (item3, transform.position, transform.rotation) as GameObject;
				_item3.transform.parent = GameObject.Find ("CharacterPanel").transform;
			}
		} /* ★ 보물상자열쇠 */

		//코인 생성
		for(int i=0; i<coin_count; i++){
			// Spawns coin_count coins, each handed the row's coin_plus; a count of 0 spawns none.
			GameObject _coin = Resources.Load ("Prefabs/Coin") as GameObject;
			
			GameObject coin = Instantiate (_coin, transform.position, transform.rotation) as GameObject; // 프리팹 소환
			coin.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
			coin.transform.parent = GameObject.Find ("CharacterPanel").transform;
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Waits 0.01 s if the hit killed the enemy, 0.15 s after a sword or skill knockback, and 0.3 s
	/// otherwise, then returns the enemy to walking.
	/// </summary>
	IEnumerator StopHitParticle () {
		float wait_second = 0.3f;
		if (hp <= 0) {
			wait_second = 0.01f;
		} else if (conflict == 2) {
			wait_second = 0.15f;
		} else {
			wait_second = 0.3f;
		}

		yield return new WaitForSeconds (wait_second);

		conflict = 0;

		// Defeat: spawn the follow-up enemy once, then remove this one.
		if (hp <= 0) {

			if(second_build_flug == false){
				second_build_flug = true;
				
				string mob_pass = "Prefabs/Mobs/Mob_326";

				GameObject _mob = Resources.Load(mob_pass) as GameObject;
				// The new enemy takes this one's position and rotation. Setting its mob_id right
				// after Instantiate is in time for its Start to read the matching table row.
				GameObject mob = Instantiate(_mob, transform.position, transform.rotation) as GameObject;
				mob.GetComponent<MobAct>().mob_id = 326;
				mob.transform.parent = GameObject.Find ("CharacterPanel").transform;
				mob.transform.Find("ind").gameObject.SetActive(true);

				Vector3 resetmob;

				// Copies this enemy's facing to the new one and puts its marker at a fixed offset
				// on that side, already visible.
				if (transform.localScale.x == -1){
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f, 0.267f);
					resetmob = new Vector3(-1,1,1);
				}else{
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);
					resetmob = new Vector3(1,1,1);
				}

				Vector3 mobpos = mob.transform.position;
				// Moves the new enemy to the hero's height.
				mobpos.y = GameObject.Find("Knight").transform.position.y;

				mob.transform.position = mobpos;

				mob.transform.localScale = resetmob;

			}
			


			Destroy (gameObject);
		}
	}
}
