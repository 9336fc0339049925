/*
 * Drives one enemy: Start pulls its stats from the mob data list by mob_id, FixedUpdate walks it
 * and resizes a range marker from its distance to the hero, and OnTriggerEnter2D subtracts damage
 * with a random critical multiplier. Every hit spawns a hit effect and starts StopHitParticle,
 * which pauses movement briefly and then, if hp has reached zero, spawns the death effect, drops
 * items and coins and destroys the enemy. bossClear_destory runs the same death and drop sequence
 * on demand, whatever the hp. The field conflict is shared by the hit handler, the movement code
 * and the coroutine.
 */
using UnityEngine;
using System.Collections;

public class MobAct : MonoBehaviour {

	private Animator animator;
	/// <summary>
	/// Movement state set by hits: 0 walks, 1 is knockback from touching the Knight, 2 is a
	/// stronger knockback from Sword or Skill, and 3 is a Fire hit. StopHitParticle puts it back to
	/// 0.
	/// </summary>
	private int conflict = 0;

	[HideInInspector]
	public int mob_id;
	[HideInInspector]
	public float ori_hp = 3;
	/// <summary>
	/// speed, hp and coin_count defaults are likewise replaced by the data record in Start.
	/// </summary>
	private float speed = 0.018f;
	private float hp = 5;
	private int coin_count = 1;
	private bool dead_flug = false;

	/// <summary>
	/// Kept after Start because the death code reads its item string and coin_plus.
	/// </summary>
	private MobData t_mob;


	//---
	void Start () {
		animator = gameObject.transform.GetComponentInChildren<Animator> ();	//pivot의 animator 전달

		// Every enemy builds and loads its own copy of the whole list and keeps only the record
		// for its mob_id.
		MobDataList _mobdataList = new MobDataList ("Data/mobs");	//모든 mob 데이터 불러오기
		_mobdataList.Load ();

		_mobdataList.GetStageData (mob_id, out t_mob);//모든 mob 정보 중 mob_id와 매칭되는 젖어옴


		hp = t_mob.hp;
		ori_hp = t_mob.body;
		speed = t_mob.speed;
		coin_count = t_mob.coin_cnt;

		//아이디 나누어 보았을 때
		//여기서 위치를 조정해 주자
		//id: 10 110 25 125 15 115 30 130 >> -325f 로 이동
		//    211 326 >> -293.21 로 이동
		//    111 126  //보스 그림 자체가 커서 위치 보정 필요
		if ( mob_id == 10 || mob_id == 110 || mob_id == 25 || mob_id == 125 
			|| mob_id == 15 || mob_id == 115 || mob_id == 30 || mob_id == 130){
			// Only y of the local position changes; x and z keep their spawn values.
			Vector3 pos = transform.localPosition;
			pos.y = -325f;
			transform.localPosition = pos;

		}else if(mob_id == 211 || mob_id == 326){
			Vector3 pos = transform.localPosition;
			pos.y = -293.21f;
			transform.localPosition = pos;
		}else if(mob_id == 111 || mob_id == 126){
			Vector3 pos = transform.localPosition;
			pos.y = -296.2f;
			transform.localPosition = pos;
		}


	}
	
	/// <summary>
	/// Both branches run the same code. The normal stage tracks the "Knight" object and the boss
	/// stage tracks "k_position", and each reads pause and hp from its own manager type. Nothing
	/// runs while that manager is paused.
	/// </summary>
	void FixedUpdate () 
	{
		if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
			if (!GameObject.Find ("SceneManager").GetComponent<StageManger> ().pause) {
				float playerToMob = 0;
				Vector2 pos = transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset;
				Vector3 len = transform.Find ("ind").localScale;

				// playerToMob is the x gap to the hero, with its sign flipped when the enemy is
				// mirrored. A hero ahead of the enemy's facing always gives a negative value.
				if (transform.localScale.x == 1)
					playerToMob = GameObject.Find ("Knight").transform.position.x - transform.position.x;
				else
					playerToMob = (GameObject.Find ("Knight").transform.position.x - transform.position.x) * -1f;

				// Example: playerToMob = -2 gives 0.33 + 0.2 - 0.5 = 0.03. Results above 0.267,
				// which come from gaps closer than about -0.63, are capped at 0.267.
				pos.y = 0.33f - playerToMob / 10 - 0.5f;

				if (pos.y > 0.267f)
					pos.y = 0.267f;


				// Example: playerToMob = -3 gives -125 + 60 = -65, which falls in the first
				// branch, so the marker is -65 by 65. At -1 the value is -105, which becomes -90
				// by 90. At -5 it is -25, which becomes -45 by 45.
				float ray_length = -45f - playerToMob * 20 - 80;


				if (ray_length < -45 && ray_length > -90) {
					len.x = -45f - playerToMob * 20 - 80;
					len.y = (-45f - playerToMob * 20 - 80) * -1;
				} else if (ray_length < -90) {
					len.x = -90;
					len.y = 90;
				} else {
					len.x = -45;
					len.y = 45;
				}				
				transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset = pos;
				transform.Find ("ind").localScale = len;
				
				// Both facings use the same test, so the marker shows only when playerToMob is
				// -1.64 or less.
				if (transform.localScale.x == -1 && playerToMob > -1.64f)
					transform.Find ("ind").gameObject.SetActive (false);
				else if (transform.localScale.x == 1 && playerToMob > -1.64f)
					transform.Find ("ind").gameObject.SetActive (false);
				else
					transform.Find ("ind").gameObject.SetActive (true);


				// Enemies freeze once the manager's hp is no longer above zero.
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> ().hp > 0) {
					// Speed is added once per physics step without deltaTime, so the data speed is
					// a distance per fixed step. conflict 3 has no branch, so a Fire hit holds the
					// enemy still until StopHitParticle resets it.
					if (conflict == 0) {
						if (transform.localScale.x == -1)
							transform.position += transform.right * speed;
						else
							transform.position += transform.right * (speed * -1);
					} else if (conflict == 1) {
						// Knockback moves the enemy the opposite way to walking, at twice the
						// speed, plus a small Translate scaled by deltaTime.
						if (transform.localScale.x == 1) {
							transform.Translate (Vector3.right * (speed * Time.deltaTime));						
							transform.position += transform.right * (speed * 2);
						} else {
							transform.Translate (Vector3.left * (speed * Time.deltaTime));						
							transform.position += transform.right * (speed * 2 * -1);
						}
					} else if (conflict == 2) {
						// The Sword and Skill knockback moves at seven times the walking speed in
						// the same direction as the Knight knockback.
						if (transform.localScale.x == 1)
							transform.position += transform.right * (speed * 7);
						else
							transform.position += transform.right * (speed * 7 * -1);
					}
				}
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
			// Same logic as the normal stage branch above, measured against "k_position".
			if(!GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().pause) {
			float playerToMob = 0;
			Vector2 pos = transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset;
			Vector3 len = transform.Find ("ind").localScale;
			
			if (transform.localScale.x == 1)
				playerToMob = GameObject.Find ("k_position").transform.position.x - transform.position.x;
			else
				playerToMob = (GameObject.Find ("k_position").transform.position.x - transform.position.x) * -1f;
			
			pos.y = 0.33f - playerToMob / 10 - 0.5f;
			
			if (pos.y > 0.267f)
				pos.y = 0.267f;


			float ray_length = -45f - playerToMob * 20 - 80;
			
			
			if (ray_length < -45 && ray_length > -90) {
				len.x = -45f - playerToMob * 20 - 80;
				len.y = (-45f - playerToMob * 20 - 80) * -1;
			} else if (ray_length < -90) {
				len.x = -90;
				len.y = 90;
			} else {
				len.x = -45;
				len.y = 45;
			}
			
			transform.Find ("ind").GetComponent<UIAnchor> ().relativeOffset = pos;
			transform.Find ("ind").localScale = len;
			
			
			if (transform.localScale.x == -1 && playerToMob > -1.64f)
				transform.Find ("ind").gameObject.SetActive (false);
			else if (transform.localScale.x == 1 && playerToMob > -1.64f)
				transform.Find ("ind").gameObject.SetActive (false);
			else
				transform.Find ("ind").gameObject.SetActive (true);
			
			
			if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().hp > 0) {
				if (conflict == 0) {
					if (transform.localScale.x == -1)
						transform.position += transform.right * speed;
					else
						transform.position += transform.right * (speed * -1);
				} else if (conflict == 1) {
					if (transform.localScale.x == 1) {
						transform.Translate (Vector3.right * (speed * Time.deltaTime));						
						transform.position += transform.right * (speed * 2);
					} else {
						transform.Translate (Vector3.left * (speed * Time.deltaTime));						
						transform.position += transform.right * (speed * 2 * -1);
					}
				} else if (conflict == 2) {
					if (transform.localScale.x == 1)
						transform.position += transform.right * (speed * 7);
					else
						transform.position += transform.right * (speed * 7 * -1);
				}
			}
		}
	}
	}


	/// <summary>
	/// Only the four hero-side tags react. Each hit changes hp and conflict, may trigger a critical
	/// effect, and always plays the hit effect.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill") {
			
			int return_point_a = 0;
			int return_point_m = 0;
			int return_point_c = 0;
			// If the scene has neither manager, all three points stay 0. Then Fire, Sword and
			// Skill do no damage, while the Knight still kills.
			if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
				return_point_a = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_a; 
				return_point_m = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_m;
				return_point_c = GameObject.Find ("SceneManager").GetComponent<StageManger> ().point_c;
			}else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null){
				return_point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_a; 
				return_point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_m;
				return_point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().point_c;
			}


			// The saved bonus is a percentage of point_c, rounded up. Example: point_c = 500 with
			// a bonus of 10 adds ceil(50) = 50, giving 550.
			if(PlayerPrefs.GetInt ("cri_plus", 0) > 0) {
				return_point_c += Mathf.CeilToInt(return_point_c * (PlayerPrefs.GetInt ("cri_plus", 0) * 0.01f));
			}
			
			// point_c is read in hundredths, so 550 gives per_cri = 5.5. The roll Random.Range(1,
			// 100) ≤ 5.5 then succeeds roughly 4.5 times in 99.
			float per_cri = return_point_c / 100f;
			float critical = 1f;
			
			// A critical multiplies the damage by a random factor from 5 to 10. Otherwise the
			// factor stays at 1.
			if(Random.Range(1f,100f) <= per_cri){
				critical = Random.Range (5f, 10f);
			}


			if (col.tag == "Knight") {
				conflict = 1;
				// Contact with the Knight kills outright, whatever the damage values.
				hp = 0;
			} else if (col.tag == "Fire") {
				conflict = 3;
				// Example: point_m = 150 with no critical subtracts 1 × 150 / 100 = 1.5.
				hp = hp - 1 * return_point_m / 100f * critical;
			} else if (col.tag == "Sword") {
				conflict = 2;
				// A Sword hit does three times the Fire damage (4.5 at point_m = 150) and notifies
				// whichever manager exists.
				hp = hp - 3 * return_point_m / 100f * critical;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			} else if (col.tag == "Skill") {
				conflict = 2;
				// A Skill hit uses the same formula as Sword but scales by point_a instead of
				// point_m.
				hp = hp - 3 * return_point_a / 100f * critical;
				if (GameObject.Find ("SceneManager").GetComponent<StageManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageManger> ().Sword_hit ();
				} else if (GameObject.Find ("SceneManager").GetComponent<StageBossManger> () != null) {
					GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().Sword_hit ();
				}
			}
			
			if(critical > 1){
				PlayCriticalParticle();
			}
			
			// Always runs last, because it starts the coroutine that resets conflict and handles
			// death.
			PlayHitParticle ();
		}
	}

	public void PlayFireParticle ()
	{
		StartCoroutine ("StopFireParticle");
	}

	IEnumerator StopFireParticle ()
	{
		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Sets the camera's CameraShake.shake to 0.5 and spawns the Critical prefab under
	/// CharacterPanel, 0.5 above the enemy.
	/// </summary>
	public void PlayCriticalParticle ()
	{
		GameObject.Find ("Camera").GetComponent<CameraShake>().shake = 0.5f;

		GameObject _hitParticle = Resources.Load ("Prefabs/Critical") as GameObject;
		Vector3	hit_pos = gameObject.transform.position;
		hit_pos.y += 0.5f;
		// Example: facing 1 shifts x by -0.1. Mirrored, it shifts by +0.1 and then by another
		// +0.1, for +0.2 in total. mob_id 3 uses 0.15 in place of the first 0.1.
		if (transform.localScale.x == 1)
		{
			if(mob_id == 3){
				hit_pos.x -= 0.15f;
			}else{
				hit_pos.x -= 0.1f;
			}
		}
		else
		{
			if(mob_id == 3){
				hit_pos.x += 0.15f;
			}else{
				hit_pos.x += 0.1f;
			}
			hit_pos.x += 0.1f;
		}
		GameObject hitParticle = Instantiate (_hitParticle, hit_pos, gameObject.transform.rotation) as GameObject;
		hitParticle.transform.parent = GameObject.Find ("CharacterPanel").transform;
	}


	/// <summary>
	/// Uses the same x offsets as the critical effect, with the Ray prefab 0.1 above the enemy.
	/// </summary>
	public void PlayHitParticle ()
	{

		GameObject _hitParticle = Resources.Load ("Prefabs/Ray") as GameObject;
		Vector3	hit_pos = gameObject.transform.position;
		hit_pos.y += 0.1f;
		if (transform.localScale.x == 1)
		{
			if(mob_id == 3){
				hit_pos.x -= 0.15f;
			}else{
				hit_pos.x -= 0.1f;
			}
		}
		else
		{
			if(mob_id == 3){
				hit_pos.x += 0.15f;
			}else{
				hit_pos.x += 0.1f;
			}
			hit_pos.x += 0.1f;
		}
		GameObject hitParticle = Instantiate (_hitParticle, hit_pos, gameObject.transform.rotation) as GameObject;
		hitParticle.transform.parent = GameObject.Find ("CharacterPanel").transform;
		
		
		// Started by name, so repeated hits each run their own copy of the coroutine.
		StartCoroutine ("StopHitParticle");
	}


	/// <summary>
	/// Forces the death and drop sequence immediately, without checking hp or waiting.
	/// </summary>
	public void bossClear_destory(){
		GameObject _mobDead = null;

		//보스 애니메이션 중 사망 모션 그림이 벗어난 경우 예외 처리
		if (transform.FindChild ("root").localScale.y > 1f) {
			_mobDead = Resources.Load ("Prefabs/MobDead_big") as GameObject;
		} else {
			_mobDead = Resources.Load ("Prefabs/MobDead") as GameObject;
		}

		GameObject mobDead = Instantiate (_mobDead, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			
		mobDead.transform.parent = GameObject.Find ("CharacterPanel").transform;


		//mob 아이템 드랍
		int item_count = 0;
			
		// t_mob.item must hold at least three '|'-separated integers, or indexing or int.Parse
		// throws. Example: "2|0|1" drops two item1 and one item3.
		string[] item_info = t_mob.item.Split ('|');

		if (int.Parse (item_info [0]) > 0) {
			GameObject item = Resources.Load ("Prefabs/items/item1") as GameObject;
			item_count = int.Parse (item_info [0]);
				
			for (int i = 0; i < item_count; i++) {
				GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find ("CharacterPanel").transform;									
			}
		}
			
			
		if (int.Parse (item_info [1]) > 0) {
			GameObject item = Resources.Load ("Prefabs/items/item2") as GameObject;
			item_count = int.Parse (item_info [1]);
				
			for (int i = 0; i < item_count; i++) {
				GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find ("CharacterPanel").transform;		
			}
		}
			
			
		if (int.Parse (item_info [2]) > 0) {
			GameObject item = Resources.Load ("Prefabs/items/item3") as GameObject;
			item_count = int.Parse (item_info [2]);
				
			for (int i = 0; i < item_count; i++) {
				GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				_item.transform.parent = GameObject.Find ("CharacterPanel").transform;	
			}
		}



		// Each coin is told this mob's coin_plus before it is parented, so coin_count coins all
		// carry the same value.
		for (int i = 0; i < coin_count; i++) { //코인 드랍
			GameObject _coin = Resources.Load ("Prefabs/Coin") as GameObject;
			GameObject coin = Instantiate (_coin, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			coin.GetComponent <CoinAct> ().coin_plus = t_mob.coin_plus;
			coin.transform.parent = GameObject.Find ("CharacterPanel").transform;	
		}
			





		// Runs after every drop is spawned, because the drops copy this object's position and
		// rotation.
		Destroy (gameObject);
	}

	/// <summary>
	/// Ends the hit reaction. The wait length depends on the state after the hit.
	/// </summary>
	IEnumerator StopHitParticle ()
	{

		// A dead enemy waits only 0.01 s. A Sword or Skill knockback waits 0.15 s. Knight and Fire
		// hits wait 0.3 s.
		float wait_second = 0.3f;
		if (hp <= 0) {
			wait_second = 0.01f;
		} else if (conflict == 2) {
			wait_second = 0.15f;
		} else {
			wait_second = 0.3f;
		}


		yield return new WaitForSeconds (wait_second);
		// Resetting here is the only thing that ends the knockback or the Fire freeze and returns
		// the enemy to walking.
		conflict = 0;
		
		// Performs the same death effect choice, item drops, coin drops and Destroy as
		// bossClear_destory.
		if (hp <= 0 && !dead_flug) {
			dead_flug = true;
			GameObject _mobDead = null;

				//보스 애니메이션 중 사망 모션 그림이 벗어난 경우 예외 처리
			if (transform.FindChild ("root").localScale.y > 1f) {
				_mobDead = Resources.Load ("Prefabs/MobDead_big") as GameObject;
			} else {
				_mobDead = Resources.Load ("Prefabs/MobDead") as GameObject;
			}


			GameObject mobDead = Instantiate (_mobDead, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			
			mobDead.transform.parent = GameObject.Find ("CharacterPanel").transform;


			//mob 아이템 드랍
			int item_count = 0;
			
			string[] item_info = t_mob.item.Split ('|');

			if (int.Parse (item_info [0]) > 0) {
				GameObject item = Resources.Load ("Prefabs/items/item1") as GameObject;
				item_count = int.Parse (item_info [0]);
				
				for (int i = 0; i < item_count; i++) {
					GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;									
				}
			}
			
			
			if (int.Parse (item_info [1]) > 0) {
				GameObject item = Resources.Load ("Prefabs/items/item2") as GameObject;
				item_count = int.Parse (item_info [1]);
				
				for (int i = 0; i < item_count; i++) {
					GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;		
				}
			}
			
			
			if (int.Parse (item_info [2]) > 0) {
				GameObject item = Resources.Load ("Prefabs/items/item3") as GameObject;
				item_count = int.Parse (item_info [2]);
				
				for (int i = 0; i < item_count; i++) {
					GameObject _item = Instantiate (item, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
					_item.transform.parent = GameObject.Find ("CharacterPanel").transform;	
				}
			}



			for (int i = 0; i < coin_count; i++) { //코인 드랍
				GameObject _coin = Resources.Load ("Prefabs/Coin") as GameObject;
				GameObject coin = Instantiate (_coin, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				coin.GetComponent <CoinAct> ().coin_plus = t_mob.coin_plus;
				coin.transform.parent = GameObject.Find ("CharacterPanel").transform;	
			}
			





			Destroy (gameObject);
		}



	}
}
