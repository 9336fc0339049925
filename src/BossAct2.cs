/*
 * Runs a side-scrolling boss: Start scales its hp and coin drop by the StageBossManger
 * percentages, then FixedUpdate moves it along local x on a timer cycle of advance, retreat,
 * approach and attack, reading the Animator state to choose direction. OnTriggerEnter2D takes
 * damage and sets conflict, which FixedUpdate turns into knockback until StopHitParticle clears it
 * and checks for low hp or death. Change_attack_flug decides whether to attack again or restart
 * the cycle. Once dead, the boss walks into a band of x, slows time and drops coins. PlayFlow runs
 * a timed chain of coroutines ending in a Fungus flowchart.
 */
using UnityEngine;
using System.Collections;

public class BossAct2 : MonoBehaviour {

    public float speed = 0.018f;
    public float hp = 5f;
    /// <summary>
    /// hp after the boss_up scaling in Start; the one-third threshold in StopHitParticle is
    /// measured against it.
    /// </summary>
    private float ori_hp;
    private Animator animator;

    public int coin_count = 1;
    public int coin_plus = 1;

    /// <summary>
    /// Knockback mode set by the last hit: 0 none, 1 Knight, 2 Sword or Skill, 3 Fire, which
    /// FixedUpdate moves like 0. StopHitParticle resets it to 0.
    /// </summary>
    private int conflict = 0;
    /// <summary>
    /// Cycle clock. Change_attack_flug sets it to -3, and FixedUpdate reads the ranges: below -1.5
    /// advance, from -1.4 retreat, above 0 advance faster, above 3 attack.
    /// </summary>
    private float attack_time = 0f;
    private bool attack_flug = true;

    public GameObject bumb;
    private bool back_flug = false;

    private bool damege_flug = false;
    /// <summary>
    /// Number of extra Attack triggers in one attack phase, counted by boom_fire_cnt. Raised from 2
    /// to 3 once hp falls below a third.
    /// </summary>
    private int boom_cnt = 2;
    private int boom_fire_cnt = 0;

    private bool dead_flug = false;
    private bool dead_finish = false;
    public GameObject boom_point;

    // Use this for initialization
    void Start() {
        animator = transform.GetComponentInChildren<Animator>();

        // Percentage boost, e.g. hp 5 with boss_up 40 gives 5 + 2 = 7.
        hp += hp * (GameObject.Find("SceneManager").GetComponent<StageBossManger>().boss_up / 100f);
        //Coin
        float w_coin_count = coin_count;
        w_coin_count += w_coin_count * (GameObject.Find("SceneManager").GetComponent<StageBossManger>().boss_pr / 100f);
        // Rounded up, so coin_count 1 with boss_pr 50 gives 1.5 and drops 2 coins.
        coin_count = Mathf.CeilToInt(w_coin_count);

        ori_hp = hp;
    }

    void FixedUpdate() {
        // While the stage manager is paused, no movement, timing or death walk happens, since
        // attack_time only advances here.
        if (!GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause) {
            if (!dead_finish) {
                // Dead bosses walk until localPosition.x lies between -110 and -80, then call
                // Dead_act once; dead_finish stops both this branch and any repeat.
                if (dead_flug) {
                    if (gameObject.transform.localPosition.x < -110) {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Back")) animator.SetTrigger("Back");
                        this.transform.position += this.transform.right * (speed);
                    } else if (gameObject.transform.localPosition.x > -80) {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")) animator.SetTrigger("Front");
                        this.transform.position += this.transform.right * (speed * -1);
                    } else {
                        if (!dead_finish) {
                            dead_finish = true;
                            Dead_act();
                        }
                    }
                } else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0 && hp > 0) {
                    attack_time += Time.deltaTime;
                    // attack_flug only turns true here, after the clock passes 3. The else branch
                    // sets back_flug once the clock is above -1.4, which starts the retreat.
                    if (attack_time > 3f) {
                        if (!attack_flug) attack_flug = true;
                    } else if (attack_time > -1.4f) {
                        back_flug = true;
                    }
                    if (conflict == 0 || conflict == 3) {
                        if (!attack_flug) {
                            // Checked before back_flug, so from 0 to 3 the boss advances at 0.03
                            // even though back_flug is still set.
                            if (attack_time > 0) {
                                speed = 0.03f;
                                // Movement only happens once the named animation is playing;
                                // otherwise the trigger is set and the move waits for a later
                                // step. The sign of localScale.x picks which way along
                                // transform.right counts as forward.
                                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")) {
                                    if (gameObject.transform.localScale.x == -1) {
                                        // Keeps the boss between -390 and 280 in local x.
                                        if (gameObject.transform.localPosition.x < 280) {
                                            this.transform.position += this.transform.right * (speed);
                                        }
                                    } else {
                                        if (gameObject.transform.localPosition.x > -390) {
                                            this.transform.position += this.transform.right * (speed * -1);
                                        }
                                    }
                                } else {
                                    animator.SetTrigger("Front");
                                }
                            } else if (back_flug) {
                                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Back")) {
                                    if (gameObject.transform.localScale.x == 1) {
                                        if (gameObject.transform.localPosition.x < 280) {
                                            this.transform.position += this.transform.right * (speed);
                                        }
                                    } else {
                                        if (gameObject.transform.localPosition.x > -390) {
                                            this.transform.position += this.transform.right * (speed * -1);
                                        }
                                    }
                                } else {
                                    animator.SetTrigger("Back");
                                }
                            } else if (attack_time < -1.5) {
                                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")) {
                                    if (gameObject.transform.localScale.x == -1) {
                                        if (gameObject.transform.localPosition.x < 280) {
                                            this.transform.position += this.transform.right * (speed);
                                        }
                                    } else {
                                        if (gameObject.transform.localPosition.x > -390) {
                                            this.transform.position += this.transform.right * (speed * -1);
                                        }
                                    }
                                } else {
                                    animator.SetTrigger("Front");
                                }
                            }
                        } else {
                            // Attack phase: the boss is steered into the 270 to 285 band on x and
                            // triggers Attack there. No new trigger is sent while Attack is still
                            // playing.
                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
                                if (gameObject.transform.localPosition.x < 285 && gameObject.transform.localPosition.x > 270) {
                                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) animator.SetTrigger("Attack");
                                } else {
                                    if (gameObject.transform.localPosition.x > 280) {
                                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")) animator.SetTrigger("Front");
                                        if (gameObject.transform.localScale.x == -1) {
                                            if (gameObject.transform.localPosition.x < 280) {
                                                this.transform.position += this.transform.right * (speed);
                                            }
                                        } else {
                                            if (gameObject.transform.localPosition.x > -390) {
                                                this.transform.position += this.transform.right * (speed * -1);
                                            }
                                        }
                                    } else if (gameObject.transform.localPosition.x < 280) {
                                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Back")) animator.SetTrigger("Back");
                                        if (gameObject.transform.localScale.x == 1) {
                                            if (gameObject.transform.localPosition.x < 280) {
                                                this.transform.position += this.transform.right * (speed);
                                            }
                                        } else {
                                            if (gameObject.transform.localPosition.x > -390) {
                                                this.transform.position += this.transform.right * (speed * -1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else if (conflict == 1) {
                        // Knight knockback moves by speed*2 per step plus a small deltaTime-scaled
                        // Translate. Only the localScale.x == 1 side is capped, at x 377.
                        if (gameObject.transform.localScale.x == 1) {
                            if (gameObject.transform.localPosition.x < 377) {
                                this.transform.Translate(Vector3.right * (speed * Time.deltaTime));
                                this.transform.position += this.transform.right * (speed * 2f);
                            }
                        } else {
                            this.transform.Translate(Vector3.left * (speed * Time.deltaTime));
                            this.transform.position += this.transform.right * (speed * 2f * -1);
                        }
                    } else if (conflict == 2) {
                        // Sword and Skill knockback is stronger: 4x speed when the scale is 1
                        // (capped at 377) and 7x the other way.
                        if (gameObject.transform.localScale.x == 1) {
                            if (gameObject.transform.localPosition.x < 377) {
                                this.transform.position += this.transform.right * (speed * 4f);
                            }
                        } else {
                            this.transform.position += this.transform.right * (speed * 7f * -1);
                        }
                    }
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {
            int point_a = 0, point_m = 0, point_c = 0;
            // Hit stats come from whichever stage manager is on SceneManager. If neither is there,
            // all three stay 0.
            if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null) {
                point_a = GameObject.Find("SceneManager").GetComponent<StageManger>().point_a;
                point_m = GameObject.Find("SceneManager").GetComponent<StageManger>().point_m;
                point_c = GameObject.Find("SceneManager").GetComponent<StageManger>().point_c;
            } else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null) {
                point_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
                point_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
                point_c = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_c;
            }

            // cri_plus is a percentage raise, rounded up: point_c 200 with cri_plus 10 becomes
            // 220, a critical_percent of 2.2.
            if (PlayerPrefs.GetInt("cri_plus", 0) > 0) point_c += Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus", 0) * 0.01f));
            float critical_percent = point_c/100f;
            float critical = 1;
            // The roll is uniform over 1 to 100, so critical_percent 2.2 crits when the roll is
            // 2.2 or less. A crit multiplies damage by a random 5 to 10.
            if (Random.Range(1f, 100f) <= critical_percent) {
                critical = Random.Range(5f, 10f);
            }

            if (col.tag == "Knight") {
                // A Knight hit also sets back_flug, so once the knockback ends and the boss is
                // back in a move phase it retreats.
                back_flug = true;
                conflict = 1;
                hp = hp - (1 * critical);
            } else if (col.tag == "Fire") {
                conflict = 3;
                hp = hp - (1 * point_m / 100f) * critical;
            } else if (col.tag == "Sword") {
                conflict = 2;
                hp = hp - (3 * point_m / 100f) * critical;
            } else if (col.tag == "Skill") {
                conflict = 2;
                // Damage scales with point_a, e.g. point_a 200 gives 3*200/100 = 6, times any
                // critical.
                hp = hp - (3 * point_a / 100f) * critical;
                GameObject.Find("SceneManager").GetComponent<StageBossManger>().Sword_hit();
            }

            if (critical > 1) {
                PlayCriticalParticle();
            }

            PlayHitParticle();
        }
    }
    public void PlayCriticalParticle() {
        // The crit effect shakes the camera and spawns the Critical prefab above the boss, nudged
        // by facing.
        GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;

        GameObject critical = Resources.Load("Prefabs/Critical") as GameObject;
        Vector3 posi = this.transform.position;
        posi.y += 0.5f;
        if (gameObject.transform.localScale.x == 1) posi.x -= 0.1f;
        else posi.x += 0.2f;
        GameObject criticalobj = Instantiate(critical, posi, transform.rotation) as GameObject;
        criticalobj.transform.parent = GameObject.Find("CharacterPanel").transform;
    }
    public void PlayFireParticle() {
        StartCoroutine("StopFireParticle");
    }
    /// <summary>
    /// Waits one second and then ends with no further action.
    /// </summary>
    IEnumerator StopFireParticle() {
        yield return new WaitForSeconds(1f);
    }

    public void PlayHitParticle() {

        GameObject ray = Resources.Load("Prefabs/Ray") as GameObject;
        Vector3 posi = this.transform.position;
        posi.y += 0.1f;
        // The Ray effect is placed 0.4 behind the boss's facing and parented to CharacterPanel,
        // like the other spawned objects.
        if (gameObject.transform.localScale.x == 1) posi.x -= 0.4f;
        else posi.x += 0.4f;
        GameObject rayobj = Instantiate(ray, posi, transform.rotation) as GameObject;
        rayobj.transform.parent = GameObject.Find("CharacterPanel").transform;

        StartCoroutine("StopHitParticle");
    }
    IEnumerator StopHitParticle() {
        float wait_second = 0.1f;
        // The initial 0.1 is always replaced: knockback lasts 0.15 s for Sword and Skill and 0.3 s
        // for everything else.
        if (conflict == 2) {
            wait_second = 0.15f;
        } else {
            wait_second = 0.3f;
        }
        yield return new WaitForSeconds(wait_second);
        conflict = 0;

        // Death and the low-hp stage are checked only here, after the delay, so hp can sit at or
        // below 0 for that long before FixedUpdate starts the death walk.
        if (hp <= 0f) {
            if (!dead_flug) dead_flug = true;
        } else if (hp < ori_hp / 3f) {
            // Below a third of ori_hp the boss shows DamageEff, allows 3 extra attacks and plays
            // its animations at double speed. This runs again on every later non-fatal hit.
            transform.FindChild("DamageEff").gameObject.SetActive(true);
            boom_cnt = 3;
            animator.speed = 2f;
        }
    }
    private void Dead_act() {
        // Resets the double speed from the low-hp stage so the Dead animation plays at normal
        // speed.
        if (animator.speed != 1f) animator.speed = 1f;
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Dead")) {
            // Slows the game to a tenth for the death moment. wait2sec restores it.
            Time.timeScale = 0.1f;
            StartCoroutine("wait2sec");
            animator.SetTrigger("Dead");
            GetComponent<AudioSource>().enabled = true;

            // Spawns coin_count coins at the boss, each given this boss's coin_plus.
            for (int i = 0; i < coin_count; i++) {
                GameObject coin = Resources.Load("Prefabs/Coin") as GameObject;
                GameObject coinobj = Instantiate(coin, transform.position, transform.rotation) as GameObject;
                coinobj.GetComponent<CoinAct>().coin_plus = coin_plus;
                coinobj.transform.parent = GameObject.Find("CharacterPanel").transform;
            }
        }
    }
    IEnumerator wait2sec() {
        float start = Time.realtimeSinceStartup;
        // Counts real time, because WaitForSeconds would run ten times slower while timeScale is
        // 0.1, making the slowdown last about 20 seconds.
        while (Time.realtimeSinceStartup < start + 2f) {
            yield return null;
        }
        Time.timeScale = 1f;
    }


    public void Bumb_act() {

        // Spawns the bumb prefab at boom_point's position and rotation under CharacterPanel.
        GameObject boomobj = Instantiate(bumb, boom_point.transform.position, boom_point.transform.rotation) as GameObject;
        boomobj.transform.parent = GameObject.Find("CharacterPanel").transform;

        // Only the spawned instance named Boss2(Clone) gives its bomb 15 hp. Other instances keep
        // the prefab's value.
        if (this.name == "Boss2(Clone)") {
            boomobj.GetComponent<Boom_Act>().hp = 15;
        }

    }

    public void Change_attack_flug() {
        // With boom_cnt 2, the first two calls retrigger Attack and the third starts a new cycle.
        // With boom_cnt 3 there is one more attack before the reset.
        if(boom_cnt > boom_fire_cnt) {
            animator.SetTrigger("Attack");
            boom_fire_cnt++;
        } else {
            boom_fire_cnt = 0;
            attack_flug = false;
            // Restarts the cycle at -3 with back_flug cleared, so FixedUpdate first advances at
            // the slower 0.021.
            attack_time = -3f;
            back_flug = false;
            speed = 0.021f;
        }
    }

    public void PlayFlow() {
        // Only runs while the stage still has hp, and turns off the Knight's BoxCollider2D so it
        // can no longer trigger hits on this boss.
        if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0) {
            StartCoroutine("before_PlayFlow");
            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    /// <summary>
    /// First of three chained coroutines: after 0.3 s, all Coin-tagged objects are collected
    /// through CoinAct or ItemAct, then PlayFlow2 starts.
    /// </summary>
    IEnumerator before_PlayFlow() {
        yield return new WaitForSeconds(0.3f);

        //コインをとる
        var coins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (var _coin in coins) {
            if (_coin.GetComponent<CoinAct>() != null) {
                _coin.GetComponent<CoinAct>().Pick_clear();
            } else if (_coin.GetComponent<ItemAct>() != null) {
                _coin.GetComponent<ItemAct>().Pick_clear();
            }
        }

        StartCoroutine("PlayFlow2");
    }
    IEnumerator PlayFlow2() {
        yield return new WaitForSeconds(1f);
        // Stage hp is checked again after the one-second wait. If it has reached 0 meanwhile, the
        // pause, the block panel and the flowchart never run.
        if (GameObject.Find("SceneManager").GetComponent<StageBossManger>().hp > 0) {
            GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause = true;
            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
            StartCoroutine("PlayFlow_act");
        }
    }
    /// <summary>
    /// After 2 more seconds it silences the UI camera's AudioSource and runs the Start block of the
    /// Fungus Flowchart on FlowObj's Flowchart2_end child.
    /// </summary>
    IEnumerator PlayFlow_act() {
        yield return new WaitForSeconds(2f);
        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
        GameObject.Find ("FlowObj").transform.FindChild ("Flowchart2_end").GetComponent<Fungus.Flowchart> ().ExecuteBlock ("Start");
    }
}
