/*
 * Drives a boss that cycles between walking and firing bombs on a timer, takes damage from player
 * attacks, and on death slows time and drops coins. FixedUpdate reads attack_time, attack_flug and
 * back_flug each step to choose a movement or an animation trigger. OnTriggerEnter2D sets conflict
 * and lowers hp, and the StopHitParticle coroutine later clears conflict and turns a non-positive
 * hp into dead_flug, which FixedUpdate then acts on. Change_attack_flug and Bumb_act are public
 * and carry the firing round forward. TrapAct and TrapAct_Off switch every Trap-tagged object, and
 * trap_flug keeps those calls from repeating.
 */
using UnityEngine;
using System.Collections;

public class BossAct2_2 : MonoBehaviour {
	//キャラクターステータス関連処理

	public float speed = 0.018f;
	/// <summary>
	/// Base health, raised in Start by the manager's boss_up percentage; the boss only acts while
	/// this stays above zero.
	/// </summary>
	public float hp = 5;
	/// <summary>
	/// Coins dropped on death, scaled in Start by the manager's boss_pr percentage and rounded up.
	/// </summary>
	public int coin_count = 1;
	/// <summary>
	/// Copied onto the CoinAct of every coin dropped in Dead_act.
	/// </summary>
	public int coin_plus = 1;

	/// <summary>
	/// Health after the Start scaling, kept so StopHitParticle can test whether hp has fallen below
	/// one third of it.
	/// </summary>
	private float ori_hp;
	private Animator animator;
	private int conflict = 0;				//衝突判定(0：なし、1：剣士、2：勇者、3：炎)
	/// <summary>
	/// Change_attack_flug resets this to -3. From there it climbs past -1.5, -1.4, 0 and 3, which
	/// in turn end the forward walk, start the walk back, start the next forward walk and finally
	/// re-enter firing mode about six seconds later.
	/// </summary>
	private float attack_time = 0;			//攻撃間隔
	private bool attack_flug = true; 		//爆弾フラグ(true：発射モード、false：歩行モード)
	public GameObject bumb;					//爆弾プレファブ
	private bool back_flug = false;			//バックフラグ
	private bool damege_flug =false;		//ダメージフラグ
	/// <summary>
	/// Starts at 2 and becomes 3 once hp falls below a third of ori_hp.
	/// </summary>
	private int boom_cnt = 2;				//爆弾発射回数
	private int boom_fire_cnt = 0;			//発射カウンター
	private bool dead_flug = false;			//死亡フラグ
	private bool dead_finish = false;		//死亡処理完了フラグ
	/// <summary>
	/// Set only by TrapAct and cleared only by TrapAct_Off.
	/// </summary>
	private bool trap_flug = false;			//罠許可フラグ

	//爆弾発射位置
	public GameObject boom_point;

	// Use this for initialization
	void Start () {
		// The trap UI object is enabled at once, and trapStop then calls TrapStop on every
		// Trap-tagged object 0.2 seconds later.
		GameObject.Find ("StageUI").transform.FindChild ("TrapObj").gameObject.SetActive (true);
		StartCoroutine ("trapStop");
        //アニメーター
        animator = transform.GetComponentInChildren<Animator>();

        //ステータス計算
        hp += hp * (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().boss_up / 100f);
		// Example: with boss_up 20, hp 5 becomes 6 above. The coin count is scaled as a float, so
		// a coin_count of 1 with boss_pr 50 gives 1.5, which CeilToInt rounds up to 2.
		float w_coin_count = coin_count;
		w_coin_count += w_coin_count * (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().boss_pr / 100f);
		coin_count = Mathf.CeilToInt(w_coin_count);

		ori_hp = hp;
	}

	//トラップ無効解除
	IEnumerator trapStop(){
		yield return new WaitForSeconds (0.2f);
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach (GameObject _trap in traps) {
			// Every Trap-tagged object must carry a TrapAct component.
			_trap.GetComponent<TrapAct> ().TrapStop ();
		}
	}
	
	//定期処理
	void FixedUpdate () {
		//ポーズ時は行動しない
		if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().pause) {
		}
		//死亡後はその場で停止
		else if(dead_finish){
		}
        //死亡処理
        else if(dead_flug){
			//画面外にいる場合は定位置まで移動する
			if (transform.localPosition.x < -110) {
				// While dead, the boss walks back into the band between local x -110 and -80. Each
				// Front or Back trigger is set only when that animation isn't already current, so
				// it isn't restarted every step, and any raised traps are lowered first.
				if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Back")) {
					if (trap_flug) {
						TrapAct_Off ();
					}
					animator.SetTrigger ("Back");
				}
				transform.position += transform.right * speed;
			} else if (transform.localPosition.x > -80) {
				if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Move_Front")) {
					if (trap_flug) {
						TrapAct_Off ();
					}
					animator.SetTrigger ("Front");
				}
				transform.position -= transform.right * speed;
			} else if(!dead_finish) {
				//Dead処理
				dead_finish = true;
				// dead_finish is set before Dead_act, so from the next step on the earlier branch
				// skips all further movement.
				Dead_act();
			}
		}
        //生存時
		else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0 && hp > 0){
			
			//行動カウンター
			attack_time += Time.deltaTime;

			//間隔が3秒超：攻撃開始
			if (attack_time > 3f) {
				// Firing mode begins once attack_time passes 3; only Change_attack_flug turns it
				// off again.
				if (!attack_flug) {
					attack_flug = true;
				}
			}
			//間隔が-1.4秒超：バックする
			else if(attack_time > -1.4f){
				// back_flug stays true until Change_attack_flug clears it, so the backward walk
				// below keeps priority from -1.4 until attack_time turns positive.
				back_flug = true;
			}
			
			//衝突なし or 被弾した
			if(conflict == 0 || conflict == 3){
				//歩行モード
				if(!attack_flug){
					//攻撃開始前は前方へ移動する
					if(attack_time > 0){
						// The forward walk before the next round uses the faster speed. Direction
						// depends on facing: a localScale.x of -1 moves along +right up to local x
						// 280, otherwise the boss moves along -right down to -390.
						speed = 0.03f;
						if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")){
							if(transform.localScale.x == -1){
								if(transform.localPosition.x < 280){
									transform.position += transform.right * speed;
								}
							} else {
								if(transform.localPosition.x > -390){
									transform.position -= transform.right * speed;
								}
							}
						} else {
							// Traps left raised from the firing round are lowered as the forward
							// walk begins.
							if (trap_flug) {
								TrapAct_Off ();
							}
							animator.SetTrigger("Front");
						}
					}
					//通常攻撃位置へ
					else if(back_flug){
						//画面右３cm超いる場合は押し戻す間隔が-3秒依下であれば徐々に元の位置に戻す
						if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Back")){
							// The backward walk uses the opposite sign for each facing from the
							// forward walk, within the same 280 and -390 limits.
							if(transform.localScale.x == 1){
								if(transform.localPosition.x < 280){
									transform.position += transform.right * speed;
								}
							} else {
								if(transform.localPosition.x > -390){
									transform.position -= transform.right * speed;
								}
							}
						} else {
							animator.SetTrigger("Back");
						}
					}
					//前方へ移動
					else if(attack_time < -1.5f){
						// Reached only while back_flug is false, that is from -3 up to -1.5 right
						// after a round. Between -1.5 and -1.4 none of these branches move the
						// boss.
						if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")){
							if(transform.localScale.x == -1){
								if(transform.localPosition.x < 280){
									transform.position += transform.right * speed;
								}
							} else {
								if(transform.localPosition.x > -390){
									transform.position -= transform.right * speed;
								}
							}
						} else {
							animator.SetTrigger("Front");
						}
					}
				}
				//発射モード
				else{
					//アタックアニメ中は動かない
					if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")){
						//攻撃位置からずれていなければ攻撃アニメを再生させる
						if(transform.localPosition.x < 285 && transform.localPosition.x > 270){
							//アタックアニメでない場合戻るアニメを再生させる
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")){
								// The attack window is local x strictly between 270 and 285; traps
								// are raised here as the round's first Attack starts.
								if (!trap_flug) {
									TrapAct ();
								}
								animator.SetTrigger("Attack");
							}
						}
						//画面右17cm超いる場合は押し戻す
						else if(transform.localPosition.x > 280) {
							// At x 285 and above, the Front animation is set and the forward
							// movement rules apply.
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Front")){
								animator.SetTrigger("Front");
							}
							if(transform.localScale.x == -1){
								if(transform.localPosition.x < 280){
									transform.position += transform.right * speed;
								}
							} else {
								if(transform.localPosition.x > -390){
									transform.position -= transform.right * speed;
								}
							}
						}
						//徐々に元の位置に戻す
						else if(transform.localPosition.x < 280) {
							// At x 270 and below, the boss plays Move_Back and walks back toward
							// the window.
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move_Back")){
								animator.SetTrigger("Back");
							}
							if(transform.localScale.x == 1){
								if(transform.localPosition.x < 280){
									transform.position += transform.right * speed;
								}
							} else {
								if(transform.localPosition.x > -390){
									transform.position -= transform.right * speed;
								}
							}
						}
					}
				}
			}
			//剣士の攻撃
			else if(conflict == 1){
				// Knight knockback (conflict 1) pushes the boss each step by speed*2 plus a
				// Translate scaled by Time.deltaTime. The 377 cap applies only when localScale.x
				// is 1. The push lasts until StopHitParticle clears conflict 0.3 seconds after the
				// hit.
				if(transform.localScale.x == 1){
					if(transform.localPosition.x < 377){
						transform.Translate(Vector3.right * speed * Time.deltaTime);
						transform.position += transform.right * (speed*2);
					}
				} else {
					transform.Translate(Vector3.left * speed * Time.deltaTime);
					transform.position -= transform.right * (speed*2);
				}
			}
			//勇者の攻撃
			else if(conflict == 2){
				// Sword and Skill knockback pushes harder: by speed*4 toward the 377 cap, or by
				// speed*7 the other way. It ends 0.15 seconds after the hit.
				if(transform.localScale.x == 1){
					if(transform.localPosition.x < 377){
						transform.position += transform.right * (speed*4);
					}
				} else {
					transform.position -= transform.right * (speed*7);
				}
			}
		}
	}
	
	//ダメージ受けたとき
	void OnTriggerEnter2D(Collider2D col)
	{
		// Only these four tags deal damage; any other collider is ignored.
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {
			//衝突判定
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;
			// The stat points come from whichever manager the SceneManager object carries, with
			// StageManger checked first. If it has neither, all three stay 0.
			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
				point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a;
				point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;
			}

			//クリティカル
			if (PlayerPrefs.GetInt ("cri_plus") > 0) {
				// Example: a point_c of 200 with cri_plus 10 adds CeilToInt(20), giving 220.
				point_c += Mathf.CeilToInt (point_c * (PlayerPrefs.GetInt ("cri_plus") * 0.01f));
			}
			// point_c is divided by 100 and compared with a roll from 1 to 100. So 220 gives 2.2,
			// and the hit is critical only when the roll is at most 2.2; a critical multiplies
			// damage by a random 5 to 10.
			float critical_percent = (float)point_c / 100;
			float critical = 1;
			if(Random.Range(1f,100f) <= critical_percent){
				critical = Random.Range(5f,10f);
			}

			//ダメージ処理
			if (col.tag == "Knight") {
				back_flug = true;
				conflict = 1;
				this.hp = hp - (1 * critical);
			} else if (col.tag == "Fire") {
				conflict = 3;
				this.hp = hp - (1 * point_m / 100f) * critical;
			} else if (col.tag == "Sword") {
				conflict = 2;
				this.hp = hp - (3 * point_m / 100f) * critical;
			} else if (col.tag == "Skill") {
				conflict = 2;
				this.hp = hp - (3 * point_a / 100f) * critical;
                // Skill hits also notify the boss manager through Sword_hit.
                GameObject.Find ("SceneManager").GetComponent<StageBossManger>().Sword_hit ();
			}
			if (critical > 1) {
				PlayCriticalParticle ();
			}
			// Every damaging hit starts its own StopHitParticle, which decides death. Until it
			// finishes, hp can sit at or below 0 while FixedUpdate's living branch does nothing.
			PlayHitParticle ();
		}
	}
	
	public void PlayCriticalParticle(){
		// Critical hits shake the camera and spawn the Critical effect under CharacterPanel,
		// offset by facing.
		GameObject.Find ("Camera").GetComponent<CameraShake> ().shake = 0.5f;
		GameObject par_prefab = Resources.Load ("Prefabs/Critical") as GameObject;
		Vector3 par_pos = transform.position;
		par_pos.y += 0.5f;
		if (transform.localScale.x == 1) {
			par_pos.x -= 0.1f;
		} else {
			par_pos.x += 0.2f;
		}
		GameObject par = Instantiate (par_prefab, par_pos, transform.rotation) as GameObject;
		par.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}
	
	public void PlayFireParticle(){
		StartCoroutine("StopFireParticle");
	}
	
	IEnumerator StopFireParticle(){
		yield return new WaitForSeconds(1);
	}
	
	public void PlayHitParticle(){
		//被弾エフェクト表示
		GameObject par_prefab = Resources.Load ("Prefabs/Ray") as GameObject;
		Vector3 par_pos = transform.position;
		par_pos.y += 0.1f;
		// The hit effect is placed 0.4 to one side of the boss, depending on facing.
		if (transform.localScale.x == 1) {
			par_pos.x -= 0.4f;
		} else {
			par_pos.x += 0.4f;
		}
		GameObject par = Instantiate (par_prefab, par_pos, transform.rotation) as GameObject;
		par.transform.parent = GameObject.Find ("CharacterPanel").transform;

		//攻撃処理
		StartCoroutine("StopHitParticle");
	}
	
	IEnumerator StopHitParticle(){
		//攻撃スピードは武器により変化
		float wait_second  = 0.1f;
		// Sword and Skill hits (conflict 2) release after 0.15 seconds, Knight and Fire hits after
		// 0.3. When hits overlap, the first coroutine to finish clears conflict and ends the
		// knockback.
		if (conflict == 2) {
			wait_second = 0.15f;
		} else {
			wait_second = 0.3f;
		}
		yield return new WaitForSeconds(wait_second);  
		conflict = 0;
		
		//死亡判定
		if (hp <= 0) {
			//死亡フラグを立てる
			if(!dead_flug){
				dead_flug = true;
			}
		} else {
			//HPが1/3以下になったらアニメ速度上昇と同時に裂ける
			if(hp < (ori_hp/3)){
				// Example: with an ori_hp of 6, this phase starts below 2. boom_cnt becomes 3, one
				// more Attack per round, and the animator runs at double speed.
				transform.FindChild("DamageEff").gameObject.SetActive(true);
				boom_cnt = 3;
				animator.speed = 2;
			}
		}
	}
	
	//死亡時
	private void Dead_act(){
		//スロー時間を解除
		if (animator.speed != 1) {
			// The doubled speed from the low-health phase is reset so the death animation plays at
			// normal rate.
			animator.speed = 1;
		}
		if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Dead")) {
			if (trap_flug) {
				TrapAct_Off ();
			}

			//スローを掛けつつ死亡アニメ再生
			Time.timeScale = 0.1f;
			// wait2sec restores the time scale after two real seconds; coins spawn after the
			// slowdown starts.
			StartCoroutine("wait2sec");
			animator.SetTrigger("Dead");
			GetComponent<AudioSource>().enabled = true;
			
			//コインドロップ
			for(int j=0;j<coin_count;j++){
				// Each coin is spawned at the boss position and given coin_plus; a coin_count of 0
				// drops nothing.
				GameObject coin_prefab = Resources.Load ("Prefabs/Coin") as GameObject;
				GameObject coin = Instantiate (coin_prefab, transform.position, transform.rotation) as GameObject;
				coin.GetComponent<CoinAct>().coin_plus = coin_plus;
				coin.transform.parent = GameObject.Find ("CharacterPanel").transform;
			}
		}
	}
	
	IEnumerator wait2sec() {
		// Real time is used because WaitForSeconds follows Time.timeScale and at 0.1 would take
		// twenty real seconds.
		float start = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < start + 2) {
			yield return null;
		}
		Time.timeScale = 1f;
	}
	
	//爆弾発射処理
	public void Bumb_act(){
		// The bomb spawns at boom_point under CharacterPanel. A boss instantiated from a prefab
		// named Boss6 also sets its bomb's Boom_Act hp to 84.
		GameObject bumb_instance = Instantiate(bumb, boom_point.transform.position, boom_point.transform.rotation) as GameObject;
		bumb_instance.transform.parent = GameObject.Find("CharacterPanel").transform;
		if (name == "Boss6(Clone)") {
			bumb_instance.GetComponent<Boom_Act> ().hp = 84f;
		}
	}

	//爆弾発射判定
	public void Change_attack_flug(){
		//爆弾発射数まで発射処理
		if (boom_cnt > boom_fire_cnt) {
			// Each call made while boom_fire_cnt is below boom_cnt raises traps if needed, sets
			// another Attack and counts it. With boom_cnt 2, the first two calls attack and the
			// third ends the round.
			if (!trap_flug) {
				TrapAct ();
			}
			animator.SetTrigger("Attack");
			boom_fire_cnt++;
		} 
		//発射処理終了後は画面左に移動
		else {
			//発射モード終了
			boom_fire_cnt = 0;
			// Ending the round with attack_time -3 starts the walk cycle in FixedUpdate. speed
			// 0.021 holds until the forward walk above 0 raises it to 0.03.
			attack_flug = false;
			attack_time = -3;
			back_flug = false;
			speed = 0.021f;
		}
	}

	//フロー
	public void PlayFlow(){
		//HPが残っている間制限時間になっても再生しない
		if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0) {
			// Runs only while the manager's hp is above 0, and disables the BoxCollider2D of the
			// first Knight-tagged object found.
			StartCoroutine ("PlayFlow_act");
			GameObject.FindGameObjectWithTag ("Knight").GetComponent<BoxCollider2D> ().enabled = false;
		}
	}

	IEnumerator PlayFlow_act(){
		//フリーズさせた後ゲームを終了する
		yield return new WaitForSeconds(0.3f);
		// After 0.3 seconds, every Coin-tagged object is collected through whichever of CoinAct or
		// ItemAct it has. GameSuccess then reports to the manager one second later.
		GameObject[] coins = GameObject.FindGameObjectsWithTag ("Coin");
		foreach (GameObject _coin in coins) {
			if (_coin.GetComponent<CoinAct> () != null) {
				_coin.GetComponent<CoinAct> ().Pick_clear ();
			} else if(_coin.GetComponent<ItemAct> () != null){
				_coin.GetComponent<ItemAct> ().Pick_clear ();
			}
		}
		StartCoroutine ("GameSuccess");
	}

	IEnumerator GameSuccess(){
		yield return new WaitForSeconds(1f);
		GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().GameSuccess();
	}

	//罠発動
	public void TrapAct(){
		// Calls TrapUP on every Trap-tagged object; each must carry TrapAct.
		trap_flug = true;
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach (GameObject _trap in traps) {
			_trap.GetComponent<TrapAct> ().TrapUP ();
		}
	}

	//罠発動解除
	public void TrapAct_Off(){
		// Mirrors TrapAct, calling TrapDown on every Trap-tagged object.
		trap_flug = false;
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
		foreach (GameObject _trap in traps) {
			_trap.GetComponent<TrapAct> ().TrapDown ();
		}
	}
}
