/*
 * Moves a boss toward the Knight each physics step while the stage is unpaused and its hp is
 * positive, and points and shows or hides a child indicator named ind based on their horizontal
 * distance. Trigger hits subtract hp and set conflict, which switches FixedUpdate from walking to
 * knockback and spawns hit effects. StopHitParticle then clears conflict after a short delay and,
 * once hp is at or below zero, spawns the death effect and coins, reports Boss_Dead and destroys
 * the boss, so death is only checked after a hit.
 */
using UnityEngine;
using System.Collections;

public class BossAct : MonoBehaviour
{
	public float speed 		= 0.018f;
	public float hp 		= 5.0f;

	public int coin_count	= 1;
	public int coin_plus	= 1;

	private Animator animator;

	/// <summary>
	/// Hit state shared by OnTriggerEnter2D, FixedUpdate and StopHitParticle: 0 walks, 1 is a
	/// Knight bump, 2 a Sword or Skill hit, 3 a Fire hit; FixedUpdate has no branch for 3, so the
	/// boss stands still until the reset to 0.
	/// </summary>
	private int conflict = 0;

	void Start()
	{
		animator = transform.GetComponentInChildren<Animator>();

		if(name == "Boss9(Clone)"
		|| name == "Boss19(Clone)"
		){
			Vector3 setPos = transform.localPosition;
			setPos.y = -340f;
			transform.localPosition = setPos;
		}
	}

	void FixedUpdate()
	{
		if(GameObject.Find("SceneManager").GetComponent<StageManger>().pause == false){
			float toX;
			// toX is the Knight's x minus the boss's x, negated whenever localScale.x is not
			// exactly 1.
			if(transform.localScale.x == 1.0f){
				toX = GameObject.Find("Knight").transform.position.x - transform.position.x;
			}else{
				toX =  (GameObject.Find("Knight").transform.position.x - transform.position.x) * -1f;
			}

			Vector2 iconOffset = transform.Find("ind").GetComponent<UIAnchor>().relativeOffset;
			Vector3 iconScale = transform.Find("ind").localScale;

			// Worked values: toX = -2 gives 0.33 + 0.2 - 0.5 = 0.03; toX = -10 gives 0.83, clamped
			// to 0.267.
			iconOffset.y = 0.33f - toX/10 - 0.5f;
			if(iconOffset.y > 0.267f){
				iconOffset.y = 0.267f;
			}
			// tips_rot is -125 - 20*toX: toX = -3 gives -65, so scale becomes (-65, 65); toX = 0
			// gives -125, clamped to (-90, 90); toX = -5 gives -25, falling back to (-45, 45);
			// exactly -90 also falls to the last branch.
			float tips_rot = -45f - toX*20f - 80f;
			if(tips_rot < -45f && tips_rot > -90f){
				iconScale.x = -45f - toX*20f - 80f;
				iconScale.y = (-45f - toX*20f - 80f) *-1;
			}else if(tips_rot < -90f){
				iconScale.x = -90f;
				iconScale.y = 90;
			}else{
				iconScale.x = -45f;
				iconScale.y = 45;
			}

			transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = iconOffset;
			transform.Find("ind").localScale = iconScale;

			// For either facing the indicator hides once toX exceeds -1.64; it shows otherwise,
			// including for any scale other than 1 or -1.
			if(transform.localScale.x == -1f && toX > -1.64f){
				transform.Find("ind").gameObject.SetActive(false);
			}else if(transform.localScale.x == 1f && toX > -1.64f){
				transform.Find("ind").gameObject.SetActive(false);
			}else{
				transform.Find("ind").gameObject.SetActive(true);
			}

			if(GameObject.Find("SceneManager").GetComponent<StageManger>().hp > 0)
			{
				//たおれくらってない時は移動
				if(conflict == 0){
						// Speed is added per physics step without deltaTime; scale -1 walks along
						// +right, scale 1 along -right.
						if(transform.localScale.x == -1.0f){
							transform.position += (transform.right * speed)	;
						}else{
							transform.position += (transform.right * (speed * -1) );
						}

				//騎士にぶつかった時
				}else if(conflict == 1){
					// Knockback runs opposite to walking at twice the walking step, plus a small
					// deltaTime-scaled Translate.
					if(transform.localScale.x == 1.0f)
					{
						transform.Translate(Vector3.right * (speed * Time.deltaTime));
						transform.position += (transform.right * (speed*2));
					}else{
						transform.Translate(Vector3.left * (speed * Time.deltaTime));
						transform.position += (transform.right * ((speed*2)*-1) );
					}
				//剣にぶつかった時
				}else if (conflict == 2){
					// Sword and Skill hits push back seven times the walking step.
					if(transform.localScale.x == 1.0f)
					{
						transform.position += (transform.right * (speed*7));
					}else{
						transform.position += (transform.right * ((speed*7)*-1) );
					}
				}

			}
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		//攻撃くらった
		if(col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill"){
			int point_a = 0;
			int point_m = 0;
			int point_c = 0;

			// Stats stay 0 when SceneManager has neither manager, making every stat-based hit deal
			// no damage.
			if(GameObject.Find("SceneManager").GetComponent<StageManger>() != null){
				point_a = GameObject.Find("SceneManager").GetComponent<StageManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageManger>().point_c;
			}else if(GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null){
				point_a = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_a;
				point_m = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_m;
				point_c = GameObject.Find("SceneManager").GetComponent<StageBossManger>().point_c;
			}

			// cri_plus is a percent bonus rounded up: point_c 30 with cri_plus 10 becomes 30 +
			// ceil(3.0) = 33.
			if(PlayerPrefs.GetInt("cri_plus",0) > 0){
				point_c = point_c + (Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 0.01f)));
			}
			// point_c is in hundredths of a percent against a roll in 1..100: point_c 500 gives 5,
			// hit by about (5-1)/99, roughly 4% of rolls; a critical multiplies damage by 5 to 10.
			float critical_percent = point_c / 100.0f;
			float critical = 1;
			if(Random.Range(1.0f,100.0f) <= critical_percent)
			{
				critical = Random.Range(5.0f,10.0f);
			}

			// Knight bumps ignore stats; Fire deals point_m/100, Sword 3*point_m/100, Skill
			// 3*point_a/100, so point_m 200 makes a Sword hit 6, or 42 with a 7x critical.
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
				GameObject.Find("SceneManager").GetComponent<StageManger>().Sword_hit();
			}

			
			if(critical > 1){
				PlayCriticalParticle();
			}
			// Also starts StopHitParticle, which ends the knockback and performs the death check.
			PlayHitParticle();
		}
	}

	public void PlayCriticalParticle()
	{
		GameObject.Find("Camera").GetComponent<CameraShake>().shake = 0.5f;
		GameObject _Critical = Resources.Load("Prefabs/Critical") as GameObject;
		Vector3 setpos = transform.position;

		setpos.y += 0.5f;
		// Critical effect sits 0.5 above the boss, offset sideways by facing.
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
		// The coroutine only waits one second and changes nothing.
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
			setpos.x -= 0.4f;
		}else{
			setpos.x += 0.4f;
		}
		GameObject ray = Instantiate(_Ray,setpos,transform.rotation) as GameObject;
		ray.transform.parent = GameObject.Find("CharacterPanel").transform;
		StartCoroutine("StopHitParticle");
	}

	/// <summary>
	/// Sword and Skill knockback lasts 0.15 s, all other hits 0.3 s; overlapping hits each start
	/// their own timer.
	/// </summary>
	IEnumerator StopHitParticle()
	{
		float wait_second = 0.3f;
		if(conflict == 2){
			wait_second = 0.15f;
		}else{
			wait_second = 0.3f;
		}
		yield return new WaitForSeconds(wait_second);
		conflict = 0;
		if(hp <= 0)
		{
			GameObject _mobDead = Resources.Load("Prefabs/MobDead_big") as GameObject;
			GameObject mobDead = Instantiate(_mobDead,transform.position,transform.rotation) as GameObject;
			mobDead.transform.parent = GameObject.Find("CharacterPanel").transform;

			// Each of the coin_count coins carries coin_plus.
			for(int i=0;i<coin_count;i++){
				GameObject _coin = Resources.Load("Prefabs/Coin") as GameObject;
				GameObject coin = Instantiate(_coin,transform.position,transform.rotation) as GameObject;
				coin.GetComponent<CoinAct>().coin_plus = coin_plus;
				coin.transform.parent = GameObject.Find("CharacterPanel").transform;
			}
			// The stage manager is told of the death before the boss object is destroyed.
			GameObject.Find("SceneManager").GetComponent<StageManger>().Boss_Dead();
			Destroy (this.gameObject);
		}
	}
}
