/*
 * Drives a walking enemy that always advances along its facing and, the first time it is defeated,
 * summons a Mob_211 in its place. FixedUpdate positions and scales the ind indicator from the
 * Knight distance and moves the mob by its conflict state. OnTriggerEnter2D applies damage and
 * calls PlayHitParticle, whose StopHitParticle coroutine clears the push and handles death. A
 * death through StopHitParticle spawns no items or coins, only the summoned mob; the full drop set
 * comes from bossClear_destory.
 */
using UnityEngine;
using System.Collections;

public class MobAct_11 : MonoBehaviour
{
	private Animator animator;

	/// <summary>
	/// Push state: 0 walks, 1 is the Knight-contact push and 2 the sword or skill push. 3, set by
	/// fire, matches no branch and holds the mob still. StopHitParticle resets it.
	/// </summary>
	private int conflict = 0;

	private float speed = 0.018f;

	private MobData t_mob;

	[HideInInspector]
	public int mob_id;

	[HideInInspector]
	public  float ori_hp = 3;

	private float hp = 5;

	/// <summary>
	/// Set the first time this mob dies, so the summon in StopHitParticle happens once per
	/// instance.
	/// </summary>
	private bool second_build_flug = false;

	private int coin_count = 1;
	// Use this for initialization
    void Start ()
	{
		// The Animator is taken from a child; nothing in this class uses it after this.
		animator = transform.GetComponentInChildren<Animator> ();
		var mob_data_list = new MobDataList ("Data/mobs");
		mob_data_list.Load ();
		// mob_id must be set before Start so that the right table row supplies health, speed,
		// coins and items.
		mob_data_list.GetStageData (mob_id, out t_mob);
		hp = t_mob.hp;
		ori_hp = t_mob.body;
		speed = t_mob.speed;

		coin_count = t_mob.coin_cnt;
	}
	
	/// <summary>
	/// Because this runs in FixedUpdate, the steps below happen at the fixed physics rate, and
	/// Time.deltaTime there returns the fixed step.
	/// </summary>
	void FixedUpdate ()
	{
		StageManger stage_manager = GameObject.Find ("SceneManager").GetComponent<StageManger> ();
		StageBossManger boss_manager = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ();
		if (!(stage_manager != null ? stage_manager.pause : boss_manager.pause)) {
			float knight_dis = 0.0f;

			Vector2 rel_offset = transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset;
			Vector3 localsize = transform.Find ("ind").localScale;

			// knight_dis is negated for flipped mobs so that one set of thresholds serves both
			// facings.
			if (transform.localScale.x == 1) {
				knight_dis = GameObject.Find ("Knight").transform.position.x - transform.position.x;
			} else {
				knight_dis = (GameObject.Find ("Knight").transform.position.x - transform.position.x) * -1.0f;
			}

			// Worked case: knight_dis -3 gives a height of -0.17 + 0.3 = 0.13 and a scale of (-65,
			// 65).
			rel_offset.y = 0.33f - (knight_dis / 10) - 0.5f; 

			if (rel_offset.y > 0.267f) {
				rel_offset.y = 0.267f;
			}

			float scale_cal = -45 - (knight_dis * 20) - 80;


			if (scale_cal < -45 && scale_cal > -90) {
				localsize.x = -45 - (knight_dis * 20) - 80;
				localsize.y = (-45 - (knight_dis * 20) - 80) * -1;
			} else if (scale_cal < -90) {
				localsize.x = -90;
				localsize.y = 90;
			} else {
				localsize.x = -45;
				localsize.y = 45;
			}

			transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset = rel_offset;
			transform.Find ("ind").localScale = localsize;

			// The indicator is hidden once knight_dis rises above -1.64. This class has no removal
			// by distance or position.
			if (transform.localScale.x == -1 && (knight_dis) > -1.64f) {
				transform.Find ("ind").gameObject.SetActive (false);
			} else if (transform.localScale.x == +1 && (knight_dis) > -1.64f) {
				transform.Find ("ind").gameObject.SetActive (false);
			} else {
				transform.Find ("ind").gameObject.SetActive (true);
			}

			// There is no move flag here: in state 0 the mob always walks while the stage health
			// is above zero.
			if ((stage_manager != null ? stage_manager.hp : boss_manager.hp) > 0) {
				if (conflict == 0) {
					if (transform.localScale.x == -1.0f) {
						transform.position += transform.right * speed;
					} else {
						transform.position += transform.right * (speed * -1);
					}
				} else if (conflict == 1) {
					// Pushes run opposite to the walk: twice speed per step plus a small Translate
					// for Knight contact, and seven times speed for sword or skill hits.
					if (transform.localScale.x == +1.0f) {
						transform.Translate (Vector3.right * (speed * Time.deltaTime));
						transform.position += transform.right * (speed * 2);
					} else {
						transform.Translate (-Vector3.right * (speed * Time.deltaTime));
						transform.position += transform.right * (speed * 2) * -1;
					}
				} else if (conflict == 2) {
					if (transform.localScale.x == +1.0f) {
						transform.position += transform.right * (speed * 7);
					} else {
						transform.position += transform.right * (speed * 7) * -1;
					}
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Stats come from the stage manager, or from the boss stage manager if that is the one
		// present; with neither, the points stay 0.
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;
		
			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			}else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
				point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;
			}

			// cri_plus raises point_c by its percentage, rounded up. A roll from 1 to 100 at or
			// below point_c / 100 gives a 5 to 10 times multiplier, so at point_c 150 about 0.5
			// rolls in 99 are criticals.
			if(PlayerPrefs.GetInt("cri_plus",0) > 0) {
				point_c = point_c + Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 1.0f/100.0f));
			} 

			float cri_rate = (point_c * 1.0f) / 100.0f; 
			float critical = 1.0f;

			if (Random.Range (1.0f, 100.0f) <= cri_rate) {
				critical = Random.Range (5.0f, 10.0f);
			}


			// Knight contact sets health to 0. With point_a 40, a skill hit removes 3 * 40 / 100 =
			// 1.2 before the multiplier.
			if(col.tag == "Knight") {
				conflict = 1;
				hp = 0;
			}else if (col.tag == "Fire") {
				conflict = 3;
				hp = hp - ((1 * point_m) / 100f) * critical;
			} else if (col.tag == "Sword") {
				conflict = 2;
				hp = hp - ((3 * point_m) / 100f) * critical;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				}else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			}else if (col.tag == "Skill") {
				conflict = 2;
				hp = hp - ((3 * point_a) / 100f) * critical;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				}else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			}

			// PlayHitParticle runs for every hit and starts the coroutine that ends the push and
			// checks health.
			if (critical > 1) {
				PlayCriticalParticle();
			} 

			PlayHitParticle ();
		}
	}

	public void PlayFireParticle() {
		StartCoroutine ("StopFireParticle");
	}

	IEnumerator StopFireParticle ()
	{
		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Shakes the camera by 0.5 and places the Critical prefab 0.5 above the mob. The offset is 0.1
	/// toward -x when unflipped and 0.2 toward +x when flipped, or 0.15 and 0.25 for mob_id 3.
	/// </summary>
	public void PlayCriticalParticle() {
		GameObject.Find ("Camera").GetComponent<CameraShake> ().shake = 0.5f;
		GameObject critical = Resources.Load ("Prefabs/Critical") as GameObject;
		Vector3 pos = transform.position;
		pos.y = pos.y + 0.5f;
		if (transform.localScale.x == 1) {
			if (this.mob_id == 3) {
				pos.x = pos.x - 0.15f;
			} else {
				pos.x = pos.x - 0.1f;
			}
		} else {
			if (this.mob_id == 3) {
				pos.x = pos.x + 0.15f;
			} else {
				pos.x = pos.x + 0.1f;
			}
			pos.x = pos.x + 0.1f;
		}
		GameObject inst = Instantiate (critical, pos, transform.rotation) as GameObject;
		inst.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}



	/// <summary>
	/// Places the Ray effect 0.1 above with the same x offsets, then starts StopHitParticle by
	/// name; every hit starts its own copy.
	/// </summary>
	public void PlayHitParticle() {
		GameObject _ray = Resources.Load ("Prefabs/Ray") as GameObject;
		Vector3 pos = transform.position;
		pos.y = pos.y + 0.1f;
		if (transform.localScale.x == 1) {
			if (this.mob_id == 3) {
				pos.x = pos.x - 0.15f;
			} else {
				pos.x = pos.x - 0.1f;
			}
		} else {
			if (this.mob_id == 3) {
				pos.x = pos.x + 0.15f;
			} else {
				pos.x = pos.x + 0.1f;
			}
			pos.x = pos.x + 0.1f;
		}
		GameObject inst = Instantiate (_ray, pos, transform.rotation) as GameObject;
		inst.transform.parent = GameObject.Find ("CharacterPanel").transform;
		StartCoroutine ("StopHitParticle");
	}

    /// <summary>
    /// Immediate death with the full drop set: a death effect sized by root, items from the
    /// '|'-separated counts in the item field, and coin_cnt coins each carrying coin_plus, all
    /// parented under CharacterPanel. It does not summon.
    /// </summary>
    public void bossClear_destory() {
        GameObject mobDead;
        if (this.transform.FindChild("root").localScale.y > 1.0f)
        {
            mobDead = Resources.Load("Prefabs/MobDead_big") as GameObject;
        }
        else {
            mobDead = Resources.Load("Prefabs/MobDead") as GameObject;
        }

        GameObject inst = Instantiate(mobDead, transform.position, transform.rotation) as GameObject;

        inst.transform.parent = GameObject.Find("CharacterPanel").transform;

        int item_count = 0;

        //敵ドロップテスト
        string[] item_info = t_mob.item.Split ('|');

        if (int.Parse (item_info [0]) > 0) {
            GameObject item = Resources.Load ("Prefabs/items/item1") as GameObject;
            item_count = int.Parse (item_info [0]);
            for (int i = 0; i < item_count; i++) {
                GameObject inst_item = Instantiate (item, transform.position, transform.rotation) as GameObject;
                inst_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
            }
        }

        if (int.Parse (item_info [1]) > 0) {
            GameObject item = Resources.Load ("Prefabs/items/item2") as GameObject;
            item_count = int.Parse (item_info [1]);
            for (int i = 0; i < item_count; i++) {
                GameObject inst_item = Instantiate (item, transform.position, transform.rotation) as GameObject;
                inst_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
            }
        }

        if (int.Parse (item_info [2]) > 0) {
            GameObject item = Resources.Load ("Prefabs/items/item3") as GameObject;
            item_count = int.Parse (item_info [2]);
            for (int i = 0; i < item_count; i++) {
                GameObject inst_item = Instantiate (item, transform.position, transform.rotation) as GameObject;
                inst_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
            }
        }
           
        for (int i = 0; i < this.coin_count; i++) {
            GameObject coin = Resources.Load ("Prefabs/Coin") as GameObject;
            GameObject coin_inst = Instantiate(coin, transform.position, transform.rotation) as GameObject;
            coin_inst.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
            coin_inst.transform.parent = GameObject.Find("CharacterPanel").transform;
        }

        Destroy(gameObject);
    }

		/// <summary>
		/// Waits 0.01 s when health is already gone, 0.15 s after a sword or skill push and 0.3 s
		/// otherwise, then clears conflict and reads health again.
		/// </summary>
		IEnumerator StopHitParticle ()
		{

		float wait_second = 0.3f;
		if (hp <= 0) {
			wait_second = 0.01f;
		}else if (conflict == 2) {
			wait_second = 0.15f;
		}else{
			wait_second = 0.3f;
		}

		yield return new WaitForSeconds (wait_second);
		conflict = 0;
		
		if (hp <= 0) {

			// The summon starts at this mob's position with y moved to the Knight's height. It
			// gets mob_id 211 on its MobAct component before its Start runs, so it loads that row.
			if (this.second_build_flug == false) {

				//第二次召喚
				this.second_build_flug = true;
				string mob_pass = "Prefabs/Mobs/Mob_211";
				GameObject _mob = Resources.Load (mob_pass) as GameObject;
				GameObject inst_mob = Instantiate(_mob, transform.position, transform.rotation) as GameObject;
				inst_mob.GetComponent<MobAct>().mob_id = 211;
				inst_mob.transform.parent = GameObject.Find("CharacterPanel").transform;
				inst_mob.transform.Find ("ind").gameObject.SetActive (true);
				Vector3 resetmob;
				
				// The summoned mob copies this mob's facing through a scale of exactly ±1, and its
				// indicator is anchored at x -0.47 or 0.47 with the capped height 0.267.
				if (this.transform.localScale.x == -1) {
					inst_mob.transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset = new Vector2(-0.47f,0.267f);
					resetmob = new Vector3(-1 ,1, 1);
				} else {
					inst_mob.transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset = new Vector2(0.47f,0.267f);
					resetmob = new Vector3(1 ,1 ,1);
				}

				Vector3 mobpos = inst_mob.transform.position;
				mobpos.y = GameObject.Find("Knight").transform.position.y;
				inst_mob.transform.position = mobpos;
				inst_mob.transform.localScale = resetmob;


			}
			// Removed with no death effect or drops; those come only from bossClear_destory.
			Destroy(gameObject);
		}
	}
}
