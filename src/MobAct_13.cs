/*
 * Drives one walking enemy. Start pulls its health, speed, coin count and drop list from the mob
 * data by mob_id. While the scene manager is not paused, FixedUpdate updates a distance marker and
 * moves the enemy according to the conflict state. OnTriggerEnter2D reads attack stats from
 * whichever stage manager is present, subtracts damage, sets conflict and calls PlayHitParticle;
 * that starts StopHitParticle, which waits, resets conflict to 0 and, once health is gone, spawns
 * the death effect, items and coins and destroys the object. Touching the hero calls BoomStart
 * instead, which explodes with no drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Relies on children named "ind" (with a UIAnchor) and "root", and on scene objects named
/// SceneManager, Camera, CharacterPanel, and Knight or k_position; a failed Find returns null and
/// the member access after it throws.
/// </summary>
public class MobAct_13 : MonoBehaviour {

	Animator animator;

	/// <summary>
	/// Movement mode read by FixedUpdate and reset to 0 by StopHitParticle: 0 walks forward, 2 is
	/// pushed back at seven times speed after a sword or skill hit, and 3, set by fire, matches no
	/// branch, so the enemy stands still until the reset.
	/// </summary>
	private int conflict = 0;
	/// <summary>
	/// Row for mob_id loaded in Start; its item and coin_plus fields are read again when drops are
	/// spawned.
	/// </summary>
	private MobData t_mob;

	/// <summary>
	/// Start reads this, so it has to be assigned before Start runs.
	/// </summary>
	[HideInInspector]
	public int mob_id = 0;

	/// <summary>
	/// Distance added per FixedUpdate step while walking; not scaled by time.
	/// </summary>
	private float speed = 0.018f;

	/// <summary>
	/// Start overwrites this with the row's body value.
	/// </summary>
	[HideInInspector]
	public float ori_hp = 3f;
	/// <summary>
	/// Replaced in Start by the row's hp; damage is subtracted as a float, so it can go below zero.
	/// </summary>
	private float hp = 5f;

	/// <summary>
	/// Number of coins spawned on death or boss clear; zero spawns none.
	/// </summary>
	private int coin_count = 1;
	private bool dead_flug = false;

    void Start()
    {
        Vector3 pos = transform.localPosition;
        // Pins the local height regardless of where the enemy was spawned.
        pos.y = -270f;
        transform.localPosition = pos;
        animator = transform.GetComponentInChildren<Animator>();

		// Each enemy loads the mob list itself when it starts.
		MobDataList mobdata_list = new MobDataList("Data/mobs");

		mobdata_list.Load();

		mobdata_list.GetStageData(mob_id, out t_mob);

		hp = t_mob.hp;
		ori_hp = t_mob.body;
		speed = t_mob.speed;

		coin_count = t_mob.coin_cnt;
    }

    void FixedUpdate()
    {
        // The normal-stage branch is taken whenever a StageManger is present; the boss-stage
        // branch below only runs when it is absent.
        if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
        {
            if (GameObject.Find("SceneManager").GetComponent<StageManger>().pause != true)
            {
                float dist = 0f;
                Vector2 anchor = transform.Find("ind").GetComponent<UIAnchor>().relativeOffset;
                Vector3 scale_ind = transform.Find("ind").localScale;

                // The sign is flipped when the enemy faces the other way, so dist is measured
                // relative to facing and is negative while the hero is ahead at range.
                if (this.transform.localScale.x == 1)
                    dist = GameObject.Find("Knight").transform.position.x - transform.position.x;
                else
                    dist = (GameObject.Find("Knight").transform.position.x - transform.position.x) * -1;

                // Works out to -0.17 - dist/10, capped at 0.267: dist -3 gives 0.13, and dist -5
                // would give 0.33, so it is capped.
                anchor.y = 0.33f - dist / 10 - 0.5f;
                if (anchor.y > 0.267f)
                    anchor.y = 0.267f;

                // Works out to -125 - 20*dist, which sets the marker size: dist -3 gives -65, so
                // the scale becomes (-65, 65); dist -1 gives -105, clamped to (-90, 90); dist -5
                // gives -25 and falls back to (-45, 45).
                float scale_cal = -45f - dist * 20 - 80;
                if (scale_cal < -45 && scale_cal > -90)
                {
                    scale_ind.x = -45f - dist * 20 - 80;
                    scale_ind.y = (-45f - dist * 20 - 80) * -1f;
                }
                else if (scale_cal < -90)
                {
                    scale_ind.x = -90;
                    scale_ind.y = 90;
                }
                else
                {
                    scale_ind.x = -45;
                    scale_ind.y = 45;
                }

                transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = anchor;
                transform.Find("ind").localScale = scale_ind;

                // Both facings hide the marker once dist rises above -1.64, so it only shows while
                // the hero is farther away.
                if (this.transform.localScale.x == -1 && dist > -1.64f)
                {
                    transform.Find("ind").gameObject.SetActive(false);
                }
                else if (this.transform.localScale.x == 1 && dist > -1.64f)
                {
                    transform.Find("ind").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("ind").gameObject.SetActive(true);
                }

                // The enemy only moves while the stage reports hero health above zero.
                if (GameObject.Find("SceneManager").GetComponent<StageManger>().hp > 0)
                {
                    // Walking steps along the axis opposite to the facing sign, so facing -1 moves
                    // along +right and facing 1 along -right.
                    if (conflict == 0)
                    {
                        if (this.transform.localScale.x == -1)
                        {
                            this.transform.position += this.transform.right * speed;
                        }
                        else
                        {
                            this.transform.position += this.transform.right * (speed * -1);
                        }
                    }
                    else if (conflict == 1)
                    {
                        // Combines a time-scaled Translate with a fixed step of twice the speed,
                        // both away from the walking direction.
                        if (this.transform.localScale.x == 1)
                        {
                            this.transform.Translate(Vector3.right * (speed * Time.deltaTime));
                            this.transform.position += this.transform.right * (speed * 2);
                        }
                        else
                        {
                            this.transform.Translate(Vector3.left * (speed * Time.deltaTime));
                            this.transform.position += this.transform.right * (speed * 2 * -1);
                        }
                    }
                    else if (conflict == 2)
                    {
                        // Pushback after a sword or skill hit uses seven times the walking step,
                        // in the opposite direction to walking.
                        if (this.transform.localScale.x == 1)
                        {
                            this.transform.position += this.transform.right * (speed * 7);
                        }
                        else
                        {
                            this.transform.position += this.transform.right * (speed * 7 * -1);
                        }
                    }
                }
            }
        }
        else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
        {
            if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause != true)
            {
                float dist = 0f;
                Vector2 anchor = transform.Find("ind").GetComponent<UIAnchor>().relativeOffset;
                Vector3 scale_ind = transform.Find("ind").localScale;

                // Mirrors the normal-stage logic with k_position as the target, so any change to
                // the marker or movement has to be made in both branches.
                if (this.transform.localScale.x == 1)
                    dist = GameObject.Find("k_position").transform.position.x - transform.position.x;
                else
                    dist = (GameObject.Find("k_position").transform.position.x - transform.position.x) * -1;

                anchor.y = 0.33f - dist / 10 - 0.5f;
                if (anchor.y > 0.267f)
                    anchor.y = 0.267f;

                float scale_cal = -45f - dist * 20 - 80;
                if (scale_cal < -45 && scale_cal > -90)
                {
                    scale_ind.x = -45f - dist * 20 - 80;
                    scale_ind.y = (-45f - dist * 20 - 80) * -1f;
                }
                else if (scale_cal < -90)
                {
                    scale_ind.x = -90;
                    scale_ind.y = 90;
                }
                else
                {
                    scale_ind.x = -45;
                    scale_ind.y = 45;
                }

                transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = anchor;
                transform.Find("ind").localScale = scale_ind;

                if (this.transform.localScale.x == -1 && dist > -1.64f)
                {
                    transform.Find("ind").gameObject.SetActive(false);
                }
                else if (this.transform.localScale.x == 1 && dist > -1.64f)
                {
                    transform.Find("ind").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("ind").gameObject.SetActive(true);
                }

                if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0)
                {
                    if (conflict == 0)
                    {
                        if (this.transform.localScale.x == -1)
                        {
                            this.transform.position += this.transform.right * speed;
                        }
                        else
                        {
                            this.transform.position += this.transform.right * (speed * -1);
                        }
                    }
                    else if (conflict == 1)
                    {
                        if (this.transform.localScale.x == 1)
                        {
                            this.transform.Translate(Vector3.right * (speed * Time.deltaTime));
                            this.transform.position += this.transform.right * (speed * 2);
                        }
                        else
                        {
                            this.transform.Translate(Vector3.left * (speed * Time.deltaTime));
                            this.transform.position += this.transform.right * (speed * 2 * -1);
                        }
                    }
                    else if (conflict == 2)
                    {
                        if (this.transform.localScale.x == 1)
                        {
                            this.transform.position += this.transform.right * (speed * 7);
                        }
                        else
                        {
                            this.transform.position += this.transform.right * (speed * 7 * -1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles contact with the hero and the three attack types; other tags are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill")
		{
			// These stay zero when neither manager exists, so any hit then deals no damage and can
			// never be critical.
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;

			if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
            {
                point_a = GameObject.Find("SceneManager").GetComponent<StageManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageManger>().point_c;
            } else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
            {
				point_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_c;
            }

			// cri_plus is a percentage bonus rounded up: point_c 50 with cri_plus 10 becomes 50 +
			// ceil(5) = 55.
			if(PlayerPrefs.GetInt("cri_plus", 0) > 0){
				point_c += Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus", 0) * 0.01f));
			}

			float ratio = point_c / 100f;

			float Critical_Hit = 1;
			// The hit is critical when a roll in [1, 100] is no greater than point_c / 100;
			// point_c 300 gives a ratio of 3, so rolls from 1 to 3 crit, each multiplying damage
			// by a random 5 to 10.
			if (UnityEngine.Random.Range(1f, 100f) <= ratio){
				Critical_Hit = UnityEngine.Random.Range(5f, 10f);
			}

			// BoomStart destroys the object, but Unity applies Destroy at the end of the frame, so
			// the particles below still spawn; the hit coroutine dies with the object, so this
			// path never spawns drops.
			if (col.tag == "Knight")
            {
				BoomStart();
            }
			else if (col.tag == "Fire")
            {
				conflict = 3;

                // Fire damage is point_m percent of 1: point_m 150 without a critical removes 1.5
                // health.
                hp -= 1 * point_m / 100f * Critical_Hit;
            }
            else if (col.tag == "Sword")
            {
				conflict = 2;

				// Sword hits deal three times the fire damage, scaled by point_m.
				hp -= 3 * point_m / 100f * Critical_Hit;

				if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
				{
					GameObject.Find("SceneManager").GetComponent<StageManger>().Sword_hit();
				}
				else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
				{
					GameObject.Find("SceneManager").GetComponent<StageBossManger>().Sword_hit();
				}
            }
			else if (col.tag == "Skill")
			{
				conflict = 2;

				// Skill damage is scaled by point_a rather than point_m, but the hit still reports
				// to the manager through Sword_hit.
				hp -= 3 * point_a / 100f * Critical_Hit;

				if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
				{
					GameObject.Find("SceneManager").GetComponent<StageManger>().Sword_hit();
				}
				else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
				{
					GameObject.Find("SceneManager").GetComponent<StageBossManger>().Sword_hit();
				}
			}

			if (Critical_Hit > 1) {
				PlayCriticalParticle ();
			}

			// Runs on every accepted hit; this is what later resets conflict and checks for death.
			PlayHitParticle ();
		}
    }

	public void PlayFireParticle()
	{
		StartCoroutine ("StopFireParticle");
	}

	IEnumerator StopFireParticle()
	{
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Shakes the camera and places the critical effect half a unit above the enemy, offset
	/// horizontally by facing.
	/// </summary>
	public void PlayCriticalParticle()
	{
		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;

		GameObject critical = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 vec = this.transform.position;
		vec.y += 0.5f;

		// Facing 1 shifts left by 0.1, or 0.15 for mob_id 3; the other facing shifts right by the
		// same amount plus a further 0.1, so mob_id 3 facing -1 ends up 0.25 to the right.
		if (this.transform.localScale.x == 1) {
			if (mob_id == 3) {
				vec.x -= 0.15f;
			} else {
				vec.x -= 0.1f;
			}
		} else {
			if (mob_id == 3) {
				vec.x += 0.15f;
			} else {
				vec.x += 0.1f;
			}
			vec.x += 0.1f;
		}

		var effect = Instantiate (critical, vec, this.transform.rotation) as GameObject;
		effect.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}

	/// <summary>
	/// Places the hit effect 0.1 above the enemy, using the same horizontal offsets as the critical
	/// effect.
	/// </summary>
	public void PlayHitParticle()
	{
		GameObject ray = Resources.Load("Prefabs/Ray") as GameObject;
		Vector3 vec1 = this.transform.position;
		vec1.y += 0.1f;

		if (this.transform.localScale.x == 1) {
			if (mob_id == 3) {
				vec1.x -= 0.15f;
			} else {
				vec1.x -= 0.1f;
			}
		} else {
			if (mob_id == 3) {
				vec1.x += 0.15f;
			} else {
				vec1.x += 0.1f;
			}
			vec1.x += 0.1f;
		}

		var ray_effect = Instantiate (ray, vec1, this.transform.rotation) as GameObject;
		ray_effect.transform.parent = GameObject.Find ("CharacterPanel").transform;

		// Every hit starts its own coroutine, so overlapping hits each reset conflict when their
		// own wait ends.
		StartCoroutine ("StopHitParticle");
	}

	/// <summary>
	/// Spawns the same death effect, items and coins as a death from damage, without any health
	/// check, then destroys the enemy.
	/// </summary>
	public void bossClear_destory(){
        GameObject _mobDead = null;

        // A root scaled above 1 on y selects the larger death effect.
        if (transform.FindChild("root").localScale.y > 1.0f) {
            _mobDead = Resources.Load("Prefabs/MobDead_big") as GameObject;
        } else {
            _mobDead = Resources.Load("Prefabs/MobDead") as GameObject;
        }

        var mobDead = Instantiate(_mobDead, transform.position, transform.rotation) as GameObject;
        mobDead.transform.parent = GameObject.Find("CharacterPanel").transform;

        int item_count = 0;
		// The item field must hold at least three integers separated by '|'; "2|0|1" spawns two
		// item1 and one item3, and fewer parts or non-numeric text throws before anything is
		// destroyed.
		string[] item_info = t_mob.item.Split('|');

		if (int.Parse(item_info [0]) > 0) {
			GameObject item = Resources.Load("Prefabs/items/item1") as GameObject;
			item_count = int.Parse(item_info [0]);

			for(int i = 0; i < item_count; i++){
				var _item = Instantiate(item, transform.position, transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find("CharacterPanel").transform;
			}
		}

		if (int.Parse(item_info [1]) > 0) {
			GameObject item = Resources.Load("Prefabs/items/item2") as GameObject;
			item_count = int.Parse(item_info [1]);

			for(int i = 0; i < item_count; i++){
				var _item = Instantiate(item, transform.position, transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find("CharacterPanel").transform;
			}
		}

		if (int.Parse(item_info [2]) > 0) {
			GameObject item = Resources.Load("Prefabs/items/item3") as GameObject;
			item_count = int.Parse(item_info [2]);

			for(int i = 0; i < item_count; i++){
				var _item = Instantiate(item, transform.position, transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find("CharacterPanel").transform;
			}
		}

		// Each coin carries the row's coin_plus value, read by CoinAct.
		for (int i = 0; i < coin_count; i++) {
            GameObject _coin = Resources.Load("Prefabs/Coin") as GameObject;
			var coin = Instantiate(_coin, transform.position, transform.rotation) as GameObject;
			coin.GetComponent<CoinAct> ().coin_plus = t_mob.coin_plus;
			coin.transform.parent = GameObject.Find("CharacterPanel").transform;
		}

        Destroy(gameObject);
    }

	/// <summary>
	/// Ends the hit reaction after a delay and, when health is gone, turns the enemy into drops.
	/// </summary>
	IEnumerator StopHitParticle()
	{
		float wait_second = 0.3f;

		// A lethal hit waits 0.01 s, a sword or skill pushback 0.15 s, and anything else,
		// including fire, 0.3 s.
		if (hp <= 0) {
			wait_second = 0.01f;
		}
		else if (conflict == 2) {
			wait_second = 0.15f;
		}
		else {
			wait_second = 0.3f;
		}
		
		yield return new WaitForSeconds(wait_second);
        // Returning to 0 lets FixedUpdate resume walking.
        conflict = 0;
		// Health is checked again after the wait, so a later hit that lands during the wait can
		// still cause the death here.
		if (hp <= 0 && !dead_flug)
        {
            dead_flug = true;
            GameObject _mobDead = null;
            if (transform.FindChild("root").localScale.y > 1.0f)
            {
                _mobDead = Resources.Load("Prefabs/MobDead_big") as GameObject;
            }
            else
            {
                _mobDead = Resources.Load("Prefabs/MobDead") as GameObject;
            }

            var mobDead = Instantiate(_mobDead, transform.position, transform.rotation) as GameObject;
			mobDead.transform.parent = GameObject.Find("CharacterPanel").transform;

			int item_count = 0;
			string[] item_info = t_mob.item.Split('|');

			if (int.Parse (item_info [0]) > 0) {
				GameObject item = Resources.Load("Prefabs/items/item1") as GameObject;
				item_count = int.Parse (item_info [0]);

				for (int i = 0; i < item_count; i++) {
					var _item = Instantiate (item, transform.position, transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
				}
			}

			if (int.Parse (item_info [1]) > 0) {
				GameObject item = Resources.Load("Prefabs/items/item2") as GameObject;
				item_count = int.Parse (item_info [1]);

				for (int i = 0; i < item_count; i++) {
					var _item = Instantiate (item, transform.position, transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
				}
			}

			if (int.Parse (item_info [2]) > 0) {
				GameObject item = Resources.Load("Prefabs/items/item3") as GameObject;
				item_count = int.Parse (item_info [2]);

				for (int i = 0; i < item_count; i++) {
					var _item = Instantiate (item, transform.position, transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;
				}
			}

			for (int i = 0; i < coin_count; i++) {
				GameObject _coin = Resources.Load("Prefabs/Coin") as GameObject;
				var coin = Instantiate(_coin, transform.position, transform.rotation) as GameObject;
				coin.GetComponent<CoinAct> ().coin_plus = t_mob.coin_plus;
				coin.transform.parent = GameObject.Find("CharacterPanel").transform;
			}

            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Spawns the explosion effect slightly below the enemy and removes the enemy with no items or
    /// coins.
    /// </summary>
    private void BoomStart()
    {
        GameObject BoomEffect = Resources.Load("Prefabs/Boss/BoomEff") as GameObject;
        Vector3 vec = this.transform.position;
        vec.y -= 0.05f;

        var effect = Instantiate(BoomEffect, vec, this.transform.rotation) as GameObject;
        effect.transform.parent = GameObject.Find("CharacterPanel").transform;

        Destroy(gameObject);
    }
}
