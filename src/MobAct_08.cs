/*
 * Drives one enemy. On each unpaused frame it places and scales an NGUI indicator child named ind
 * from its horizontal distance to the Knight, removes itself once it is too far past the Knight or
 * off the stage, and moves according to the conflict state. OnTriggerEnter2D turns a hit into
 * damage, sometimes scaled by a critical, sets conflict and calls PlayHitParticle. The
 * StopHitParticle coroutine that PlayHitParticle starts ends the push and, at zero health, spawns
 * the death effect, item and coin drops and destroys the mob. Stats come from the mob table row
 * for mob_id, so mob_id must be set before Start runs.
 */
using UnityEngine;
using System.Collections;

public class MobAct_08 : MonoBehaviour
{
	/// <summary>
	/// Movement state read by Update. 0 walks, but only while move_plug is set. 1 is the slow push
	/// from touching the Knight and 2 the fast push from a sword or skill hit. 3, set by fire,
	/// matches no movement branch, so the mob stands still. StopHitParticle returns it to 0.
	/// </summary>
	private int conflict = 0;

	private float speed = 0.018f;

	/// <summary>
	/// Set by Move_On and cleared by Move_Off; in state 0 the mob walks only while this is true.
	/// </summary>
	private bool move_plug = false;

	private MobData t_mob;

	[HideInInspector]
	public int mob_id;

	/// <summary>
	/// Filled in Start from the row's body field; nothing in this class reads it.
	/// </summary>
	[HideInInspector]
    public float ori_hp = 3;

	/// <summary>
	/// Current health; Start replaces this default. Any value at or below zero makes
	/// StopHitParticle take the death path.
	/// </summary>
	private float hp = 5;

	private int coin_count = 1;
	private bool dead_flug = false;
	// Use this for initialization
	void Start ()
	{
		// Loads the whole mob table and takes the row for mob_id. Instantiate returns before Start
		// runs, so a spawner can set mob_id in between.
		var mob_data_list = new MobDataList ("Data/mobs");
		mob_data_list.Load ();
		mob_data_list.GetStageData (mob_id, out t_mob);
		hp = t_mob.hp;
		ori_hp = t_mob.body;
		speed = t_mob.speed;

		coin_count = t_mob.coin_cnt;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Everything below, indicator and movement alike, freezes while the stage manager reports
		// pause.
		StageManger stage_manager = GameObject.Find ("SceneManager").GetComponent<StageManger> ();
		StageBossManger boss_manager = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ();
		if (!(stage_manager != null ? stage_manager.pause : boss_manager.pause)) {
            //NGUIのアンカー位置調整
			float knight_dis = 0.0f;

			Vector2 rel_offset = transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset;
			Vector3 localsize = transform.Find ("ind").localScale;

			// Only a scale of exactly 1 counts as unflipped. Negating the distance for flipped
			// mobs gives knight_dis one meaning for both facings, so the thresholds below serve
			// either side.
			if (transform.localScale.x == 1) {
                knight_dis = GameObject.Find ("Knight").transform.position.x - transform.position.x;
			} else {
                knight_dis = (GameObject.Find ("Knight").transform.position.x - transform.position.x) * -1.0f;
			}

			// Indicator height is -0.17 minus a tenth of the distance, capped at 0.267. A
			// knight_dis of -2 gives 0.03, while -5 would give 0.33 and is capped.
			rel_offset.y = 0.33f - (knight_dis / 10) - 0.5f; 
			if (rel_offset.y > 0.267f) {
				rel_offset.y = 0.267f;
			}


			// scale_cal is -125 - 20 * knight_dis. Between -45 and -90 (knight_dis from -4 to
			// -1.75) it becomes the scale directly, so -3 gives (-65, 65). Nearer than that the
			// indicator is held at (-90, 90), and farther away at (-45, 45).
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



			// Both facings use the same test: the indicator shows only while knight_dis is below
			// -1.64. A mob whose scale is neither 1 nor -1 always shows it.
			if (transform.localScale.x == -1 && (knight_dis) > -1.64f) {
				transform.Find ("ind").gameObject.SetActive (false);
			} else if (transform.localScale.x == +1 && (knight_dis) > -1.64f) {
				transform.Find ("ind").gameObject.SetActive (false);
			} else {
				transform.Find ("ind").gameObject.SetActive (true);
			}


			// Once the Knight is more than 1.64 units past the mob in this measure, the mob is
			// removed with no drops.
			if ((knight_dis) > 1.64) {
				Destroy (gameObject);
			}

            // A second bound on local position, with its side chosen by facing, removes a mob
            // beyond 3500 local units; other scale values skip this check.
            if (transform.localScale.x == 1)
            {
                if (transform.localPosition.x < (-3500)) {
                    Destroy(this.gameObject);
                }
            }
            else if (transform.localScale.x == -1)
            {
                if (transform.localPosition.x > (3500)) {
                    Destroy(this.gameObject);
                }
            }

			// Motion runs only while the stage health is above zero. The walk and the pushes are
			// fixed steps per frame, with only the small Translate term scaled by time, so their
			// speed follows the frame rate.
			if ((stage_manager != null ? stage_manager.hp : boss_manager.hp) > 0) {
				if (conflict == 0) {
					if (move_plug) {
						// Walking goes along +right when flipped and -right otherwise. The pushes
						// below use the opposite sign, so they carry the mob backward along its
						// path.
						if (transform.localScale.x == -1.0f) {
							transform.position += transform.right * speed;
						} else {
							transform.position +=  transform.right * (speed * -1);
						}
					}
				} else if (conflict == 1) {
					// Knight contact push: a Translate of speed * deltaTime plus a fixed step of
					// twice speed each frame.
					if (transform.localScale.x == +1.0f) {
						transform.Translate (Vector3.right * (speed * Time.deltaTime));
						transform.position +=  transform.right * (speed * 2);
					} else {
						transform.Translate (-Vector3.right * (speed * Time.deltaTime));
						transform.position +=  transform.right * (speed * 2) * -1;
					}
				} else if (conflict == 2) {
					// Sword or skill push: seven times speed per frame until StopHitParticle
					// clears conflict, usually after 0.15 s.
					if (transform.localScale.x == +1.0f) {
						transform.position += transform.right * (speed * 7);
					} else {
						transform.position +=  transform.right * (speed * 7) * -1;
					}
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Other tags are ignored. The stage manager is checked first and the boss stage manager
		// second. If neither is present, all three points stay 0, so sword, skill and fire hits do
		// no damage.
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


	

			// cri_plus is a percentage added to point_c, rounded up: point_c 20 with cri_plus 10
			// becomes 20 + ceil(2.0) = 22.
			if(PlayerPrefs.GetInt("cri_plus",0) > 0) {
				point_c = point_c + Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 1.0f/100.0f));
			} 

			// The roll runs from 1 to 100 and must not exceed point_c / 100, so a critical needs
			// point_c of at least 100. At 200 the chance is about 1 in 99. A critical multiplies
			// damage by a random factor from 5 to 10.
			float cri_rate = (point_c * 1.0f) / 100.0f; 
			float critical = 1.0f;

			if (Random.Range (1.0f, 100.0f) <= cri_rate) {
				critical = Random.Range (5.0f, 10.0f);
			}


			// Touching the Knight kills outright, whatever the roll. Other damage is
			// percent-based: a sword hit with point_m 50 removes 3 * 50 / 100 = 1.5, or 7.5 with a
			// critical factor of 5. Fire removes a third of that, and skills use point_a instead
			// of point_m.
			if(col.tag == "Knight") {
				conflict = 1;
				hp = 0;
			}else if (col.tag == "Fire") {
				conflict = 3;
				hp = hp - ((1 * point_m) / 100f) * critical;
			} else if (col.tag == "Sword") {
				conflict = 2;
				hp = hp - ((3 * point_m) / 100f) * critical;
				// Sword and skill hits also notify whichever stage manager is present through
				// Sword_hit.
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

			// The critical effect only adds to the normal one. PlayHitParticle always runs and is
			// what starts StopHitParticle, so every hit, Knight contact included, is resolved
			// through it.
			if (critical > 1) {
				PlayCriticalParticle();
			} 
			PlayHitParticle ();
		}
	}

	/// <summary>
	/// Shakes the camera and spawns the Critical prefab half a unit above the mob. When unflipped
	/// it shifts 0.1 toward -x (0.15 for mob_id 3). Flipped mobs get an extra 0.1, so a flipped
	/// mob_id 3 ends up 0.25 toward +x.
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
	/// Starts StopFireParticle, which only waits one second.
	/// </summary>
	public void PlayFireParticle() {
		StartCoroutine ("StopFireParticle");
	}

	IEnumerator StopFireParticle ()
	{
		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Uses the same x placement as the critical effect but sits 0.1 above. It then starts
	/// StopHitParticle by name, so each hit runs its own copy of that coroutine.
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
    /// Runs the same drops as the zero-health path in StopHitParticle, but at once and regardless
    /// of health.
    /// </summary>
    public void bossClear_destory() {
        GameObject mobDead;
        // A root child scaled taller than 1 picks the large death effect; the mob must have a
        // child named root.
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

        // Every coin carries the row's coin_plus; a coin_cnt of zero or less drops none.
        for (int i = 0; i < this.coin_count; i++) {
            GameObject coin = Resources.Load ("Prefabs/Coin") as GameObject;
            GameObject coin_inst = Instantiate(coin, transform.position, transform.rotation) as GameObject;
            coin_inst.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
            coin_inst.transform.parent = GameObject.Find("CharacterPanel").transform;
        }

        Destroy(gameObject);
    }

		/// <summary>
		/// The wait is 0.01 s at zero health, so a kill resolves almost at once, 0.15 s after a
		/// sword or skill push, and 0.3 s otherwise.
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
		
		// Health is read again after the wait, so damage taken during the delay also counts here.
		if (hp <= 0 && !dead_flug) {
			dead_flug = true;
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

			// Uses the same three-count drop format as bossClear_destory, and each count loads its
			// own prefab.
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
				GameObject inst_coin = Instantiate(coin, transform.position, transform.rotation) as GameObject;
				inst_coin.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
				inst_coin.transform.parent = GameObject.Find("CharacterPanel").transform;
			}

			Destroy(gameObject);
		}
	}




	/// <summary>
	/// Makes the mob walk while its BoxCollider2D is disabled, so it raises no trigger hits while
	/// moving. Move_Off restores the collider and stops the walk.
	/// </summary>
	public void Move_On() {
		transform.GetComponent<BoxCollider2D> ().enabled = false;
		move_plug = true;
	}

	public void Move_Off() {
		transform.GetComponent<BoxCollider2D> ().enabled = true;
		move_plug = false;
	}
}
