/*
 * Runs an enemy that walks toward the hero, shows a distance-scaled warning marker, takes hits and
 * then turns into a second enemy. Start reads hit points, body, speed and coin count for mob_id
 * from the mob table, and FixedUpdate moves the enemy according to the conflict state.
 * OnTriggerEnter2D changes that state and lowers hp, and PlayHitParticle starts StopHitParticle,
 * which returns the enemy to walking after a short wait. Once hp is at or below zero, that
 * coroutine spawns a Mob_226 prefab whose MobAct_226 gets mob_id 26, then destroys this enemy,
 * while bossClear_destory instead drops items and coins.
 */
using UnityEngine;
using System.Collections;

public class MobAct_26 : MonoBehaviour {

	//------------------------
	// private
	//------------------------
	private Animator animator;
	/// <summary>
	/// Hit state read by FixedUpdate: 0 walk, 1 touched the hero, 2 sword or skill knockback, 3
	/// fire hit. State 3 has no movement branch, so the enemy stands still until the coroutine
	/// clears it.
	/// </summary>
	private int conflict;
    /// <summary>
    /// Table row for mob_id; it is null if the table has no such id, which makes the reads in Start
    /// throw.
    /// </summary>
    private MobData t_mob;
    /// <summary>
    /// Guards the follow-up spawn so that several hit coroutines finishing after death create only
    /// one new enemy.
    /// </summary>
    private bool second_build_flug = false;

	/// <summary>
	/// Units moved per physics step when walking; overwritten from the table in Start.
	/// </summary>
	private float speed = 0.018f;
	
	//------------------------
	// public
	//------------------------
    [HideInInspector]
    public int mob_id;

    /// <summary>
    /// Set from the table's body column; not read elsewhere in this class.
    /// </summary>
    [HideInInspector]
	public float ori_hp = 3;

	/// <summary>
	/// Remaining hit points, which StopHitParticle tests to decide on defeat.
	/// </summary>
	private float hp = 5;
    /// <summary>
    /// How many coins bossClear_destory creates.
    /// </summary>
    private int coin_count = 1;

	/// <summary>
	/// Reads mob_id, so whoever spawns the enemy must set it right after Instantiate, before Unity
	/// calls Start.
	/// </summary>
	void Start () {
		animator = transform.GetComponentInChildren<Animator>();

		/* ------------ CSV 파일에서 Data값 읽어오기 ------------ */
		MobDataList mob_data_list = new MobDataList ("Data/mobs");
		// Each enemy builds and fills its own copy of the whole table.
		mob_data_list.Load ();

        // Whether the lookup succeeded is not checked; a missing id leaves t_mob null.
        mob_data_list.GetStageData(mob_id, out t_mob);

        hp = t_mob.hp;
        ori_hp = t_mob.body;
        speed = t_mob.speed;
        coin_count = t_mob.coin_cnt;
	}

	
	/// <summary>
	/// Reads StageManger or else StageBossManger on SceneManager and skips the whole step while it
	/// is paused.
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

            // Signed distance to the hero along the enemy's facing; it stays negative while the
            // hero is in front.
            if (transform.localScale.x == 1)
            {
                _distance = GameObject.Find("Knight").transform.position.x - transform.position.x;
            }
            else
            {
                _distance = ((GameObject.Find("Knight").transform.position.x - transform.position.x) * -1);
            }

            // Gives -0.17 - distance/10, capped at 0.267: -1 gives -0.07, -6 gives 0.43 and is cut
            // to 0.267.
            pos_impact.y = 0.33f - (_distance / 10) - 0.5f;
            if (pos_impact.y > 0.267f)
            {
                pos_impact.y = 0.267f;
            }

            // Gives -125 - 20 × distance. From -45 to -90 exclusive it is used directly, e.g.
            // distance -2.5 gives (-75, 75); below -90 it is clamped to (-90, 90), and otherwise
            // it falls back to (-45, 45).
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

            // For either facing the marker is hidden whenever distance is above -1.64, that is
            // once the hero is closer than 1.64 units in front or is behind.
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

            // No movement once the manager's hp reaches 0; all steps are per call, not per second.
            if ((stage_manager != null ? stage_manager.hp : boss_manager.hp) > 0)
            {
                if (conflict == 0)
                {
                    // Walks toward the hero: along +right at scale x -1, along -right otherwise.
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
                    // Bounces back from the hero at twice speed per step, plus a Translate scaled
                    // by deltaTime.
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
                    // Knocked back at seven times speed per step; with speed 0.018 that is 0.126
                    // units.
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
		// Reacts only to the hero's body, fire, sword and skill tags.
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") { // 내 캐릭터라면
			int skill_point_a = 0;
			int skill_point_m = 0;
			int skill_point_c = 0;

			// Reads skill points from StageManger or else StageBossManger. With neither present
			// they stay 0, and only touching the hero changes hp.
			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				skill_point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a;
				skill_point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				skill_point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
				skill_point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a;
				skill_point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				skill_point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;
			}

            // Raises crit points by cri_plus percent, rounded up: 50 with cri_plus 30 gives 50 +
            // ceil(15) = 65.
            if (PlayerPrefs.GetInt("cri_plus", 0) > 0)
            {
                skill_point_c = (skill_point_c + Mathf.CeilToInt(skill_point_c * (PlayerPrefs.GetInt("cri_plus", 0) * 0.01f)));
            }

			/* ---------- [ 파워 크리티컬 ] ---------- */  // 크리티컬 퍼센트, 크리티컬 hp 수치, 몬스터들 hp 수치
			float _critical_rate = ((float)skill_point_c / 100); // 크리티컬 확률
			float _critical_damage = 1.0f; // 크리티컬 데미지가 적용 안 됨

			// Crit when a roll from 1 to 100 is at most point_c / 100. With 5000 points the rate
			// is 50, so roughly half of all hits crit.
			if (UnityEngine.Random.Range (1.0f, 100) <= _critical_rate) { // 크리티컬 확률에 들어 왔을 때
				// Crit factor is random between 5 and 10 and multiplies the damage below.
				_critical_damage = Random.Range (5.0f, 10.0f);  // 크리티컬 데미지가 적용 됨
			}

			// Contact with the hero drops hp straight to 0.
			if (col.tag == "Knight") { // 나에게 부딪혔을 때
				conflict = 1;

				hp = 0;
			} else if (col.tag == "Fire") { // 내 캐릭터(파이어)와 부딪혔을 때
				conflict = 3;
				// Fire: point_m / 100 × crit factor, e.g. 0.5 with point_m 50.
				hp = hp - (1 * skill_point_m / 100f) * _critical_damage;
			} else if (col.tag == "Sword") { // 내 캐릭터(검)와 부딪혔을 때
				conflict = 2;
				// Sword: 3 × point_m / 100 × crit factor, e.g. 1.5 with point_m 50.
				hp = hp - (3 * skill_point_m / 100f) * _critical_damage;
				// Reports the sword hit to whichever stage manager is present.
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {

					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			} else if (col.tag == "Skill") {
				conflict = 2;
				// Skill hits scale with point_a, not point_m, and are reported as sword hits.
				hp = hp - (3 * skill_point_a / 100f) * _critical_damage;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {

					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			}

			// A crit adds camera shake and the critical effect; the hit effect and its timer
			// always follow.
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
	/// Spawns the Critical effect 0.5 above the enemy under CharacterPanel after shaking the
	/// camera.
	/// </summary>
	public void PlayCriticalParticle () {

		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;

		GameObject _particleCri = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 _pos = transform.position;
		_pos.y = _pos.y + 0.5f;
		// At scale x 1 the effect is moved 0.1 left (0.15 for mob_id 3). Otherwise it is moved 0.1
		// or 0.15 right, plus 0.1 more, for 0.2 or 0.25.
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
	/// Places the Ray effect 0.1 above the enemy with the critical effect's x offsets and starts
	/// StopHitParticle by name. Overlapping hits each run their own copy.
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
	/// Rewarding removal: death effect, items, coins, then Destroy. The defeat in StopHitParticle
	/// gives none of these.
	/// </summary>
	public void bossClear_destory(){
		GameObject _particle_dead;
		// Chooses the big death effect when the child root is taller than scale 1.
		if (transform.FindChild ("root").localScale.y > 1) {
			_particle_dead = Resources.Load ("Prefabs/MobDead_big") as GameObject;
		} else {
			_particle_dead = Resources.Load ("Prefabs/MobDead") as GameObject;
		}
		
		GameObject dead = Instantiate (_particle_dead, transform.position, transform.rotation) as GameObject; // 프리팹 소환
		dead.transform.parent = GameObject.Find ("CharacterPanel").transform;

		//아이템 관련 처리.
		int item_cnt = 0; //아이템 떨굴량 처리를 위해 사용.

		// Splits the row's item text on '|' into three counts for item1, item2 and item3, e.g.
		// "0|3|0" drops three item2. Fewer than three fields or a non-number throws before
		// Destroy.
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
			// Runs coin_count times, giving each coin the row's coin_plus.
			GameObject _coin = Resources.Load ("Prefabs/Coin") as GameObject;
			
			GameObject coin = Instantiate (_coin, transform.position, transform.rotation) as GameObject; // 프리팹 소환
			coin.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
			coin.transform.parent = GameObject.Find ("CharacterPanel").transform;
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Wait length: 0.01 s when dead, 0.15 s in knockback state, 0.3 s otherwise. After it,
	/// conflict returns to walking.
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

		// On death, spawns the follow-up only the first time, then destroys this enemy.
		if (hp <= 0) {

			if(second_build_flug == false){
				second_build_flug = true;
				
				string mob_pass = "Prefabs/Mobs/Mob_226";

				GameObject _mob = Resources.Load(mob_pass) as GameObject;
				// Spawned at this enemy's position. Its MobAct_226 receives mob_id 26 before its
				// own Start loads the table row.
				GameObject mob = Instantiate(_mob, transform.position, transform.rotation) as GameObject;
				mob.GetComponent<MobAct_226>().mob_id = 26;
				mob.transform.parent = GameObject.Find ("CharacterPanel").transform;
				mob.transform.Find("ind").gameObject.SetActive(true);

				Vector3 resetmob;

				// The new enemy faces the same way as this one, with its marker pinned at a fixed
				// offset on that side.
				if (transform.localScale.x == -1){
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f, 0.267f);
					resetmob = new Vector3(-1,1,1);
				}else{
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);
					resetmob = new Vector3(1,1,1);
				}

				Vector3 mobpos = mob.transform.position;
				// Puts the new enemy at the hero's height.
				mobpos.y = GameObject.Find("Knight").transform.position.y;

				mob.transform.position = mobpos;

				mob.transform.localScale = resetmob;

			}
			


			Destroy (gameObject);
		}
	}
}
