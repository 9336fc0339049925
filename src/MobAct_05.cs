/*
 * Drives one enemy. Start loads its stats from the mob table by mob_id. FixedUpdate cycles it
 * between walking and guarding, updates the ind distance indicator and moves it. OnTriggerEnter2D
 * applies hits and records a conflict kind, which FixedUpdate turns into knockback.
 * PlayHitParticle then starts StopHitParticle, which after a short wait clears conflict and, if hp
 * has run out, calls DropAndDestroy. The scene must hold SceneManager, Knight, Camera and
 * CharacterPanel objects, which are found by name on each use.
 */
using UnityEngine;
using System.Collections;

public class MobAct_05 : MonoBehaviour {
	
	private Animator animator;
	int conflict; // 0 : none, 1 : player, 2 : sword hit, 3 : fire
	float speed = 0.018f;
	[HideInInspector]
	public float ori_hp = 3.0f;
	float hp = 5.0f;
	int coin_count = 1;
	
	float move_time = 0.0f;
	
	bool defence_flag = false;
	bool dead_flug = false;
	
	private MobData t_mob;
	
	[HideInInspector]
	public int mob_id;

	void Start () {
		animator = gameObject.transform.GetComponentInChildren<Animator>();
		
		MobDataList t_mobList = new MobDataList ("Data/mobs");
		t_mobList.Load();
		t_mobList.GetStageData(mob_id, out t_mob);
		
		// The field defaults are replaced here, so stats come only from the table entry for
		// mob_id, which must be set before Start runs.
		hp = t_mob.hp;
		ori_hp = t_mob.body;
		speed = t_mob.speed;
		coin_count = t_mob.coin_cnt;
	}
	
	void FixedUpdate() {
		
		StageManger stage_manager = GameObject.Find ("SceneManager").GetComponent<StageManger>();
		StageBossManger boss_manager = GameObject.Find ("SceneManager").GetComponent<StageBossManger>();
		bool pause = stage_manager != null ? stage_manager.pause : boss_manager.pause;
		if (!pause) { 

		// In FixedUpdate, Time.deltaTime is the fixed step, so move_time counts seconds; it is
		// reset only at the two switches below, giving about 4 s of walking and then 2 s of
		// guarding.
		move_time += Time.deltaTime;
		
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")){
			
			if(move_time > 4.0f){
				move_time = 0.0f;
				animator.SetTrigger("Defence");
				
				// Guard lasts from the Defence trigger until Defence2; meanwhile the mob does not
				// move and hits do no damage.
				defence_flag = true;
			}
		}
		else if(animator.GetCurrentAnimatorStateInfo(0).IsName("Defence")){
			if(move_time > 2.0f){
				move_time = 0.0f;
				animator.SetTrigger("Defence2");
				
				defence_flag = false;
			}
		}
		
		// indicator part
		float dis = 0.0f;
		Vector2 t_pos = gameObject.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset;
		Vector3 t_scale = gameObject.transform.Find("ind").localScale;
		
		// check left or right
		if(gameObject.transform.localScale.x == 1.0f){
			// dis is the knight's offset along the walking direction: with scale x at 1 the mob
			// walks left, so a knight 3 units ahead gives -3, and the negation below keeps this
			// true when facing right.
			dis = GameObject.Find ("Knight").transform.position.x - gameObject.transform.position.x;
		}
		else{
			dis = (GameObject.Find ("Knight").transform.position.x - gameObject.transform.position.x) * -1;
		}
		
		// The offset works out to -0.17 - dis/10, so dis -2 gives 0.03, and dis -5 gives 0.33,
		// which is clamped to 0.267.
		t_pos.y = 0.33f - (dis/10.0f) -0.5f;
		
		if(t_pos.y > 0.267f){
			t_pos.y = 0.267f;
		}
		
		// The value is -125 - 20*dis: dis -3 gives -65, used as x and -y; dis -1 gives -105, held
		// at -90; dis -5 gives -25, held at -45.
		float scale_cal = (-45.0f-(dis*20.0f)-80.0f);
		
		// ind angle
		if(scale_cal < -45.0f && scale_cal > -90.0f){
			t_scale.x = -45.0f-(dis*20.0f)-80.0f;
			t_scale.y = (-45.0f-(dis*20.0f)-80.0f) * -1.0f;
		}
		else if(scale_cal < -90.0f){
			t_scale.x = -90.0f;
			t_scale.y = 90;
		}
		else{
			t_scale.x = -45.0f;
			t_scale.y = 45.0f;
		}
		
		gameObject.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = t_pos;
		gameObject.transform.Find("ind").localScale = t_scale;
		
		// hide indicator
		if(gameObject.transform.localScale.x == -1.0f && dis > -1.64f){
			gameObject.transform.Find ("ind").gameObject.SetActive(false);
		}
		else if(gameObject.transform.localScale.x == 1.0f && dis > -1.64f){
			gameObject.transform.Find ("ind").gameObject.SetActive(false);
		}
		else{
			gameObject.transform.Find ("ind").gameObject.SetActive(true);
		}

		
		// work detect
		if(defence_flag == false){
			// All movement stops once the stage hp reaches zero.
			bool play_state = (stage_manager != null ? stage_manager.hp : boss_manager.hp)>0.0f?true:false;
			// Walking moves speed units per fixed step toward the facing side, opposite to the
			// knockback branches below.
			if(conflict == 0 && play_state){
				if(gameObject.transform.localScale.x == -1){
					gameObject.transform.position += (gameObject.transform.right * (speed));
				}
				else{
					gameObject.transform.position += (gameObject.transform.right * (speed * -1.0f ));
				}
			}
			else if(conflict == 1 && play_state){
				if(gameObject.transform.localScale.x == 1){
					gameObject.transform.Translate(Vector3.right * (speed * Time.deltaTime));
					gameObject.transform.position += (gameObject.transform.right * (speed * 2));
				}
				else{
					gameObject.transform.Translate(Vector3.left * (speed * Time.deltaTime));
					gameObject.transform.position += (gameObject.transform.right * (speed * 2 * -1.0f ));
				}
			}
			else if(conflict == 2 && play_state){
				if(gameObject.transform.localScale.x == 1){
					gameObject.transform.position += (gameObject.transform.right * (speed * 7));
				}
				else{
					gameObject.transform.position += (gameObject.transform.right * (speed * 7 * -1.0f ));
				}
			}
		}
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		// While guarded, every trigger, whatever its tag, only plays the grey spark through the
		// else branch.
		if(defence_flag == false){
			if(col.tag == "Knight" || col.tag == "Fire" || col.tag == "Sword" || col.tag == "Skill"){
				int point_a = 0, point_m = 0, point_c = 0;
				if(GameObject.Find ("SceneManager").GetComponent<StageManger>()!=null){
					point_a = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_a;
					point_m = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_m;
					point_c = GameObject.Find ("SceneManager").GetComponent<StageManger>().point_c;
				}
				else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>()!=null){
					point_a = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_a;
					point_m = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_m;
					point_c = GameObject.Find ("SceneManager").GetComponent<StageBossManger>().point_c;
				}

				if(PlayerPrefs.GetInt("cri_plus",0) > 0){
					// cri_plus adds a percentage, rounded up, so point_c 500 with cri_plus 10
					// becomes 550.
					point_c += Mathf.CeilToInt(point_c * (PlayerPrefs.GetInt("cri_plus",0) * 0.01f));
				}

				float critical = point_c / 100f;
				
				float critical_val = 1.0f;
				// critical is point_c/100, compared with a float roll from 1 to 100; point_c 500
				// crits when the roll is at most 5, multiplying damage by 5 to 10.
				if(Random.Range(1.0f, 100.0f) <= critical){
					critical_val = Random.Range(5.0f, 10.0f);
				}
				
				if(col.tag == "Knight"){
					conflict = 1;
					// Contact with the knight kills outright, regardless of points or critical.
					hp=0;
				}
				else if(col.tag == "Fire"){
					conflict = 3;
					
					// With point_m 200, a fire hit takes 2 hp, or 10 to 20 on a critical.
					float fire_point = 1 * (point_m / 100.0f);
					hp -= (fire_point * critical_val);
				}
				else if(col.tag == "Sword"){
					conflict = 2;
					
					// Sword damage is three times the fire rate from point_m; skills below use
					// point_a instead.
					float point = 3 * (point_m / 100.0f);
					
					hp -= (point * critical_val);
					
					if(GameObject.Find ("SceneManager").GetComponent<StageManger>()!=null){
						GameObject.Find ("SceneManager").GetComponent<StageManger>().Sword_hit();	
					}
					else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>()!=null){
						GameObject.Find ("SceneManager").GetComponent<StageBossManger>().Sword_hit();	
					}
				}
				else if(col.tag == "Skill"){
					conflict = 2;
					
					float point = 3 * (point_a / 100.0f);
					
					hp -= (point * critical_val);
					
					if(GameObject.Find ("SceneManager").GetComponent<StageManger>()!=null){
						GameObject.Find ("SceneManager").GetComponent<StageManger>().Sword_hit();	
					}
					else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>()!=null){
						GameObject.Find ("SceneManager").GetComponent<StageBossManger>().Sword_hit();	
					}
				}
				
				if(critical_val > 1.0f){
					PlayCriticalParticle();
				}
				
				// This call also starts StopHitParticle, the only path that clears conflict and
				// removes a dead mob.
				PlayHitParticle();
			}
		}
		else{
			PlayHitParticle();
		}
	}
	
	public void PlayCriticalParticle(){
		
		// Shakes the camera, then spawns the critical effect above the mob toward its front,
		// offset further for mob_id 3.
		GameObject.Find ("Camera").GetComponent<CameraShake>().shake = 0.5f;
		
		GameObject particleCritical = Resources.Load<GameObject>("Prefabs/Critical");
		Vector3 pos = gameObject.transform.position;
		
		pos.y += 0.5f;
		
		if(gameObject.transform.localScale.x == 1){
			if(mob_id == 3){
				pos.x -= 0.15f;	
			}
			else{
				pos.x -= 0.1f;
			}
		}
		else{
			if(mob_id == 3){
				pos.x += 0.15f;				
			}
			else{
				pos.x += 0.1f;
			}
			pos.x += 0.1f;
		}
		
		GameObject hit = Instantiate(particleCritical, pos, gameObject.transform.rotation) as GameObject; 	
		hit.transform.parent = GameObject.Find("CharacterPanel").transform;	
	}
	
	public void PlayFireParticle(){
		StartCoroutine("StopFireParticle");
	}
	
	IEnumerator StopFireParticle(){
		yield return new WaitForSeconds(1.0f);
	}
	
	public void PlayHitParticle(){
		
		GameObject particleHit = Resources.Load<GameObject>("Prefabs/Ray");
		// Guarded hits use the grey variant.
		if(defence_flag){
			particleHit = Resources.Load<GameObject>("Prefabs/Ray_grey");
		}
		
		Vector3 pos = gameObject.transform.position;
		
		pos.y += 0.1f;
		
		if(gameObject.transform.localScale.x == 1){
			pos.x -= 0.1f;
		}
		else{
			pos.x += 0.1f;
		}
		
		GameObject hit = Instantiate(particleHit, pos, gameObject.transform.rotation) as GameObject;
		hit.transform.parent = GameObject.Find("CharacterPanel").transform;
		
		StartCoroutine("StopHitParticle");
	}
	
	public void bossClear_destory(){
		// Drops loot and removes the mob at once, skipping the hit delay.
		DropAndDestroy();
	}
	
	IEnumerator StopHitParticle(){
		// The wait sets how long knockback lasts: 0.01 s when dead, 0.15 s for sword and skill,
		// and 0.3 s otherwise.
		float wait_second = 0.3f;
		
		if(hp <= 0.0f){
			wait_second = 0.01f;
		}
		else if(conflict == 2){
			wait_second = 0.15f;
		}
		else{
			wait_second = 0.3f;
		}
		
		yield return new WaitForSeconds(wait_second);
		
		conflict = 0;
		
		if(hp <= 0.0f && !dead_flug){
			dead_flug = true;
			DropAndDestroy();
		}
	}
	
	// dead effect, items and coins
	void DropAndDestroy(){
		GameObject mobDead_prefab = null;
		// A root scaled above 1 on y marks a large mob, which gets the larger death effect.
		if(gameObject.transform.Find("root").localScale.y > 1.0f){
			mobDead_prefab = Resources.Load<GameObject>("Prefabs/MobDead_big");
		}
		else{
			mobDead_prefab = Resources.Load<GameObject>("Prefabs/MobDead");
		}
		
		GameObject mobDead = Instantiate(mobDead_prefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		mobDead.transform.parent = GameObject.Find("CharacterPanel").transform;
		
		// item must hold at least three '|'-separated counts for item1 to item3; for example,
		// "2|0|1" drops two item1 and one item3, and int.Parse throws on non-numeric entries.
		string[] item_info = t_mob.item.Split('|');
		for(int n = 0; n < 3; n++){
			int item_count = int.Parse(item_info[n]);
			if(item_count > 0){
				GameObject item_prefab = Resources.Load<GameObject>("Prefabs/items/item" + (n + 1));
				for(int i = 0; i < item_count; i++){
					GameObject item = Instantiate(item_prefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
					item.transform.parent = GameObject.Find("CharacterPanel").transform;
				}
			}
		}
		
		for(int i = 0; i < coin_count; i++){
			GameObject coin_prefab = Resources.Load<GameObject>("Prefabs/Coin");
			GameObject coin = Instantiate(coin_prefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			// Every coin carries the table's coin_plus value.
			coin.GetComponent<CoinAct>().coin_plus = t_mob.coin_plus;
			coin.transform.parent = GameObject.Find("CharacterPanel").transform;
		}
		
		// This runs after all spawns, which are parented to CharacterPanel rather than to this
		// object, so destroying the mob leaves them in place.
		Destroy(gameObject);
	}
	
}
