/*
 * Runs one boss stage. Start reads saved progress, equipment and stats from PlayerPrefs, loads the
 * stage, magic and item tables and dresses the scene, and FixedUpdate walks the knight in before
 * calling MakeWave. Start sets wave_num to 7, so MakeWave goes straight to the boss branch: an
 * optional Fungus cutscene plays, boss_start spawns the boss, and MakeMob_boss adds a minion every
 * 8 seconds. UI button callbacks write posechecker and fire_pressed, which FixedUpdate and Update
 * turn into momentum-based walking and repeated shots. KnightConflict lowers hp and redraws the
 * hearts, leading to a slowed death, the game-over window and an ad-paid Revival. Victory runs
 * GameSuccess, and then GameSuccess_motion or FinalBossClear2 works out the next stage ids and
 * banks the coins.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One MonoBehaviour holds all stage state as fields, so coroutines, UI callbacks and the Unity
/// update loops pass information by reading and writing these fields rather than by arguments. UI
/// objects are looked up by name or tag with GameObject.Find each time they are used.
/// </summary>
public class StageBossManger : MonoBehaviour 
{
	//OnApplicationPause처리
	private bool bPaused;

	[HideInInspector]
	public int Gauge_cnt = 1;

	//장착중인 장비
	private string[] pitems;
	/// <summary>
	/// Equipped item ids from the eitems preference, each still wrapped in '#' characters;
	/// Knight_change and Knight_change_hit strip them before matching item table ids.
	/// </summary>
	private string[] eitems;

	/// <summary>
	/// Cooldown gate for tap-fire: fireAttack clears it and Fire_flag_chage sets it back after 0.3
	/// seconds.
	/// </summary>
	private bool fire_click_flag = true;

	//BOSS
	public AudioClip boss_sound;
	public AudioClip sword_hit_sound;
	public AudioClip sword_sound;
	public AudioClip fire_sound;
	public AudioClip win_sound;
	/// <summary>
	/// Set by GameSuccess. KnightConflict checks it so a lethal hit after victory does not start
	/// the death sequence, and FixedUpdate checks it so GameSuccess runs once.
	/// </summary>
	private bool game_success_flag;
	
	//Knight
	public float speed = 0.006f;
	public GameObject knight;
	/// <summary>
	/// Found among the knight's children in Start; every animation trigger in this class goes
	/// through it.
	/// </summary>
	private Animator animator;
	//공격
	private GameObject fire;
	public  GameObject firepoint;
	//몹생성위치
	public GameObject monsterCreatorL;				//mob 생성좌표
	public GameObject monsterCreatorR;				//mob 생성좌표
	public GameObject bossCreator;					//Boss 생성좌표
	
	private float stickpos;
	private float knightpos;
	private int max_wave_num = 1;
	/// <summary>
	/// Wave being played: 1 to 6 are normal waves and 7 is the boss wave.
	/// </summary>
	private int wave_num = 1;
	private int stage_id;
	private StageData t_stage;
	/// <summary>
	/// True for 0.05 seconds after each hit (see ConflictSet). While it is set, FixedUpdate
	/// replaces normal walking with a knockback push in the lrchecker direction.
	/// </summary>
	private bool conflict;
	private bool fire_pressed;
	private int fire_count;
	private string lrchecker0 = "R";
	[HideInInspector]
	public float hp;
	/// <summary>
	/// Number of heart icons, read from the hp_cnt preference (default 3); it bounds the heart
	/// redraw loops.
	/// </summary>
	private int hp_cnt;
	/// <summary>
	/// Mobs spawned so far in the current normal wave. It is compared with the wave's count field
	/// and reset to 0 when the wave is done, and it also scales each new mob's render sort offset.
	/// </summary>
	private int mob_cnt;
	private int mob_num = 1;
	/// <summary>
	/// Current wave definition split on '|'. Fields 0 and 1 are the inclusive mob number range;
	/// field 2 is the mob count for normal waves or the boss prefab number for the boss wave. In
	/// the boss wave, a range starting at "0" turns off minions.
	/// </summary>
	private string [] wave;
	private string [] trap;
	/// <summary>
	/// Set once MakeMob spawns a mob. FixedUpdate only checks for an empty field, and advances
	/// waves, while it is true.
	/// </summary>
	private bool mobcheck;
	public 	long coin;
	public 	long coin_bonus;
	/// <summary>
	/// Knockback direction read by FixedUpdate while conflict is set: 1 pushes right, 0 pushes
	/// left, and any other value does not push.
	/// </summary>
	public	float lrchecker;
	private float fire_time;
	private float fire_once_time;
	
	
	//추가 스크립트
	private string posechecker = "idle";
	private string posechecker_before = "idle";
	/// <summary>
	/// Walking momentum in the range 0 to 2. FixedUpdate raises it while a direction is held and
	/// lowers it on release or reversal; it multiplies speed, and move_time / 2 goes to the
	/// animator's Speed parameter.
	/// </summary>
	public 	float move_time;
	/// <summary>
	/// Set by swordAttack when an attack or skill starts; while it is true, FixedUpdate zeroes
	/// move_time and skips pose changes. This class never sets it back to false.
	/// </summary>
	public	bool attack_flag;
	/// <summary>
	/// Stops the main loop in FixedUpdate and keeps MakeMob_boss from rescheduling itself. It is
	/// set during the boss intro, the pause panel and the result screen.
	/// </summary>
	public 	bool pause;
	/// <summary>
	/// True while the knight walks in from the left at scene start; FixedUpdate clears it and calls
	/// MakeWave once the knight reaches local x -504.
	/// </summary>
	private bool start_eff_flug = true;
	public Sprite stage2;
	
	//로비로 돌아갈때 이펙트 종료 체크하기 위해 추가함.
	private bool bossClear;
	public bool supermode;							//SuperMode_Click
	/// <summary>
	/// Set by MakeMob after the last normal wave when the stage has no boss entry. FixedUpdate then
	/// calls GameSuccess instead of MakeWave once the field is empty.
	/// </summary>
	private bool final_flag;

	//죽었나 체크
	private bool knight_dead_flug;	

	//스코어
	[HideInInspector]
	public int point_m;
	/// <summary>
	/// point_m, point_a and point_c are stat totals built in Start; this class only writes them.
	/// </summary>
	[HideInInspector]
	public int point_a;
	[HideInInspector]
	public int point_c;

	/// <summary>
	/// Set after a rewarded-ad revival. GameFail_motion then disables the revive button, so a
	/// second revive through it is blocked while the flag stays set.
	/// </summary>
	[HideInInspector]
	public bool resume_flug;
	/// <summary>
	/// Set once the coin-doubling ad has paid out; ShowResultPanel then shows the doubling button
	/// disabled.
	/// </summary>
	[HideInInspector]
	public bool gold_2_flug;
	[HideInInspector]
	public bool boss16_flug;

	//보스버프
	public float boss_up;
	/// <summary>
	/// Stored together with boss_up by Boss_Plus; this class does not read either.
	/// </summary>
	public float boss_pr;

	//==================================================================================
	//Control Button
	public void GoLeft() 
	{
		// A negative x scale mirrors the knight to face left, and posechecker is the
		// held-direction state that FixedUpdate turns into movement. Input is ignored after death
		// so a dead knight cannot move.
		if(!knight_dead_flug) {
			Vector3 pScale = knight.transform.localScale;
			pScale.x = -1.0f;
			knight.transform.localScale = pScale;
			posechecker = "left";
		}
	}
	/// <summary>
	/// Releasing either button returns the pose to idle; FixedUpdate then lets move_time run down
	/// instead of stopping at once.
	/// </summary>
	public void GoLeft_Release() 
	{
		if(!knight_dead_flug) {
			posechecker = "idle";
		}
    }
	public void GoRight() 
	{
		if(!knight_dead_flug) {
			Vector3 pScale = knight.transform.localScale;
			pScale.x = 1.0f;
			knight.transform.localScale = pScale;
			posechecker = "right";
		}
    }
	public void GoRight_Release() 
	{
		if(!knight_dead_flug) {
			posechecker = "idle";
		}
    }

	//==================================================================================

	//게임 시작
	void Start () 
	{
		//Critical Clear
		Critical_Once_Clear();
		// Both one-shot bonuses live in PlayerPrefs, so they are zeroed at stage start to keep a
		// bonus from an earlier scene from carrying into this one.
		Defence_Once_Clear();
		//====
		coin = PlayerPrefs.GetInt("boss_coin", 0);

		// The defaults give a starting equipment set. Items are separated by '|', and the eitems
		// form wraps each id in '#'.
		string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
		string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");
		pitems = p_item_str.Split('|');
		eitems = e_item_str.Split('|');
		
		// The invincibility toggle button is only revealed in development builds.
		if (Debug.isDebugBuild) {
			GameObject.Find("UIRoot2").transform.FindChild("SuperMode_btn").transform.gameObject.SetActive(true);
		}
		Time.timeScale = 1;
		
		//보스 폼으로 시작 슬로우 동작 있음.
		animator = knight.transform.GetComponentInChildren<Animator>();
		
		// Forces the boss wave, so the first MakeWave call takes the wave_num 7 branch.
		wave_num = 7;

		// hp is set to the heart count here, but KnightConflict_zero replaces it with the k_heart
		// preference right after.
		hp_cnt = PlayerPrefs.GetInt("hp_cnt", 3);
		hp = hp_cnt;
		for(int i=0;i<hp_cnt;i++){
			string obj_name = "Heart"+(i+1);
			GameObject.Find("Hearts").transform.FindChild(obj_name).gameObject.SetActive(true);
		}
		KnightConflict_zero();
		
		// A stored stage_id of 0, or none at all, falls back to stage 11.
		if(PlayerPrefs.GetInt("stage_id") == 0 ){
			stage_id = 11;
		}else{
			stage_id = PlayerPrefs.GetInt("stage_id");
		}

		
		//analytics
		if(GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>() != null){
			GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>().googleAnalytics.LogScreen("Stage_boss");
			GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>().googleAnalytics.LogEvent("game","boss_start","stage_id",stage_id);
		}
		
		// Background folder index: the first digit of the stage id, or the first two digits above
		// 100. Stage 45 gives "4" and loads images/BackGround/Bg_04/Back_44; stage 125 gives "12"
		// and loads Bg_12/Back_124. Stage 100 still takes one digit because the test is strictly
		// greater.
		string bkidx = stage_id.ToString().Substring(0,1);
		
		if(stage_id > 100){
			bkidx = stage_id.ToString().Substring(0,2);
		}

		//////////////// stage data Load ////////////
		StageDataList stageDataList = new StageDataList ("Data/stage");
		stageDataList.Load ();
		stageDataList.GetStageData (stage_id, out t_stage);
		
		//////////////// //////////////// ////////////
		// BackGround 설정
		GameObject[] Bg1 = GameObject.FindGameObjectsWithTag("Bg01");
		foreach (GameObject myObj in Bg1) {
			myObj.GetComponent<UISprite>().spriteName = t_stage.background;
		}
		GameObject[] Bg2 = GameObject.FindGameObjectsWithTag("Bg02");
		foreach (GameObject myObj in Bg2) {
			myObj.GetComponent<UISprite>().spriteName = t_stage.background;
		}
		GameObject[] Bg3 = GameObject.FindGameObjectsWithTag("Bg03");
		foreach (GameObject myObj in Bg3) {
			myObj.GetComponent<UISprite>().spriteName = t_stage.background;
		}
		GameObject[] Bg4 = GameObject.FindGameObjectsWithTag("Bg04");
		foreach (GameObject myObj in Bg4) {
			myObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("images/BackGround/Bg_" + bkidx.PadLeft(2,'0') +"/Back_"+bkidx+"4");
		}

		//////////////// Fire data Load //////////////
		MagicsDataList magicsDataList = new MagicsDataList ("Data/magics");
		magicsDataList.Load ();
		MagicsData magics;
		// The selected magic id (default 1) picks the projectile prefab Prefabs/Fire/Fire plus its
		// fire_id.
		magicsDataList.GetMagicsData(PlayerPrefs.GetInt("magic_id",1), out magics);
		
		string pass_f = "Prefabs/Fire/Fire" + magics.fire_id;
		fire = Resources.Load(pass_f) as GameObject;

		// Each total is a base value plus per-slot equipment bonuses; point_a and point_m also add
		// one general bonus key.
		point_a = PlayerPrefs.GetInt("point_a", 100)
			+ PlayerPrefs.GetInt("point_a_plus_head", 0)
				+ PlayerPrefs.GetInt("point_a_plus_body", 0)
				+ PlayerPrefs.GetInt("point_a_plus_sword", 0)
				+ PlayerPrefs.GetInt("point_a_plus_shild", 0)
				+ PlayerPrefs.GetInt("_point_a_plus", 0);
		point_m = PlayerPrefs.GetInt("point_m", 100)
			+ PlayerPrefs.GetInt("point_m_plus_head", 0)
				+ PlayerPrefs.GetInt("point_m_plus_body", 0)
				+ PlayerPrefs.GetInt("point_m_plus_sword", 0)
				+ PlayerPrefs.GetInt("point_m_plus_shild", 0)
				+ PlayerPrefs.GetInt("_point_m_plus", 0);
		
		point_c = PlayerPrefs.GetInt("point_c", 10)
			+ PlayerPrefs.GetInt("point_c_plus_head", 0)
				+ PlayerPrefs.GetInt("point_c_plus_body", 0)
				+ PlayerPrefs.GetInt("point_c_plus_sword", 0)
				+ PlayerPrefs.GetInt("point_c_plus_shild", 0);

		// Only one weather object is turned on, chosen by the stage's eff string; any other value
		// leaves them all off.
		if(t_stage.eff == "rain"){
			GameObject.Find("StageUI").transform.FindChild("Rain").gameObject.SetActive(true);
		}else if(t_stage.eff == "snow"){
			GameObject.Find("StageUI").transform.FindChild("Snow").gameObject.SetActive(true);
		}else if(t_stage.eff == "fog"){
			GameObject.Find("StageUI").transform.FindChild("Fog").gameObject.SetActive(true);
		}else if(t_stage.eff == "snowstorm"){
			GameObject.Find("StageUI").transform.FindChild("SnowStorm").gameObject.SetActive(true);
		}else if(t_stage.eff == "aura"){
			GameObject.Find("StageUI").transform.FindChild("aura").gameObject.SetActive(true);
		}
		
		// Fixed at 2 here, so the loop activates Gball_1 and Gball_2.
		Gauge_cnt = 2;
		for(int i=0;i<Gauge_cnt;i++){
			string obj_name = "Gball_"+(i+1);
			GameObject.Find("SkillGauge").transform.FindChild(obj_name).gameObject.SetActive(true);
		}

		// The main skill gauge fill carries over from the Gauge preference.
		GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount= PlayerPrefs.GetFloat("Gauge", 0f);
		
		// StageLoad hides the loading panel after 2 seconds, and Knight_change paints the equipped
		// materials onto the knight.
		StartCoroutine ("StageLoad");
		Knight_change();
	}
	
	IEnumerator StageLoad()
	{
		yield return new WaitForSeconds(2.0f);
		GameObject.Find("UIRoot2").transform.Find("LoadingPanel").gameObject.SetActive(false);
	}
	
	//---------------------
	//   Wave Init Method 
	//---------------------
	public void Start_motion_end()
	{
		// Called when the start animation ends: hides the start panel, unpauses and begins the
		// current wave.
		GameObject.Find("UIRoot2").transform.Find("StartPanel").gameObject.SetActive(false);
		pause = false;
		MakeWave();
	}
	/// <summary>
	/// Wave banner tweens: Wave_motion fades the banner, and Wave_destroy rewinds both tweens so
	/// MakeWave can play them again for the next wave.
	/// </summary>
	public void Wave_motion ()
	{
		GameObject.Find("Wave").GetComponent<TweenAlpha>().Play();
	}
	public void Wave_destroy ()
	{
		GameObject.Find("Wave").GetComponent<TweenPosition>().ResetToBeginning();
		GameObject.Find("Wave").GetComponent<TweenAlpha>().ResetToBeginning();
	}
	
	//--------------------
	//  Wave Method
	//--------------------
	private void MakeWave()
	{
		//총 웨이브 체크
		max_wave_num = 0;
		// Counts the non-empty wave strings 1 to 6 and activates one progress marker per wave,
		// each reset to sprite Wave1; the count becomes max_wave_num.
		for(int i = 1; i < 7; i++) 
		{
			switch(i) 
			{
			case 1:
				if(t_stage.wave1.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave1").gameObject.SetActive(true);
					GameObject.Find("wave1").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			case 2:
				if(t_stage.wave2.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave2").gameObject.SetActive(true);
					GameObject.Find("wave2").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			case 3:
				if(t_stage.wave3.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave3").gameObject.SetActive(true);
					GameObject.Find("wave3").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			case 4:
				if(t_stage.wave4.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave4").gameObject.SetActive(true);
					GameObject.Find("wave4").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			case 5:
				if(t_stage.wave5.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave5").gameObject.SetActive(true);
					GameObject.Find("wave5").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			case 6:
				if(t_stage.wave6.Length > 0) 
				{
					GameObject.Find("waveControl").transform.FindChild("wave6").gameObject.SetActive(true);
					GameObject.Find("wave6").GetComponent<UISprite>().spriteName = "Wave1";
					max_wave_num++;
				}
				break;
			}
		}
		// The boss marker goes just after the last wave marker, at x = 45 + 35 * (max_wave_num -
		// 1); three waves put it at 115. With no normal waves the switch matches nothing and the
		// marker keeps its scene position.
		if(t_stage.boss.Length > 0) 
		{
			GameObject.Find("waveControl").transform.FindChild("BossWave").gameObject.SetActive(true);
			Vector3 tmp_bosspos = GameObject.Find("BossWave").transform.localPosition;
			
			switch(max_wave_num) {
			case 1:
				tmp_bosspos.x = 45.0f;
				break;
			case 2:
				tmp_bosspos.x = 80.0f;
				break;
			case 3:
				tmp_bosspos.x = 115.0f;
				break;
			case 4:
				tmp_bosspos.x = 150.0f;
				break;
			case 5:
				tmp_bosspos.x = 185.0f;
				break;
			case 6:
				tmp_bosspos.x = 220.0f;
				break;
			}
			GameObject.Find("BossWave").transform.localPosition = tmp_bosspos;
		}
		
		//웨이브 생성
		
		if(wave_num == 1) 
		{
			// The active wave's marker switches to sprite Wave2, and its string becomes the wave
			// definition.
			GameObject.Find("wave1").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave1.Split('|');
		} 
		else if (wave_num == 2) 
		{
			GameObject.Find("wave2").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave2.Split('|');
		} 
		else if (wave_num == 3) 
		{ 
			GameObject.Find("wave3").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave3.Split('|');
		} 
		else if (wave_num == 4) 
		{
			GameObject.Find("wave4").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave4.Split('|');
		} 
		else if (wave_num == 5) 
		{
			GameObject.Find("wave5").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave5.Split('|');
		} 
		else if (wave_num == 6) 
		{
			GameObject.Find("wave6").GetComponent<UISprite>().spriteName = "Wave2";
			wave = t_stage.wave6.Split('|');
		} 
		else if (wave_num == 7) 
		{
			// The boss wave silences the stage music; Warning_destroy later puts in boss_sound and
			// enables the source again.
			GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
			GameObject.Find("BossWave").GetComponent<UISprite>().spriteName = "Wave3";
			wave = t_stage.boss.Split('|');
		}
		
		// The boss wave goes through the intro flow instead of the mob spawner. Normal waves show
		// the wave-number banner and start the one-per-second spawn chain.
		if(wave_num == 7) 
		{
			StartCoroutine("Flow_slow_start");
		}else {
			GameObject.Find("Wave").transform.FindChild("Wave_num").GetComponent<UILabel>().text = wave_num.ToString();
			GameObject.Find("Wave").GetComponent<TweenPosition>().Play();	
			
			//재생
			StartCoroutine("MakeMob");
		}
	}

	//FLOW START
	IEnumerator Flow_slow_start()
	{
		// Pauses the main loop 0.6 seconds into the boss wave so the knight stands still during
		// the intro.
		yield return new WaitForSeconds(0.6f);
		
		pause = true;

		StartCoroutine ("StageFlowStart");
	}

	IEnumerator StageFlowStart()
	{
		yield return new WaitForSeconds(1.0f);

		bool flow_chk = true;
		// Stages 25, 45, and so on up to 205 run the Start block of Flowchart number (stage - 5) /
		// 10; stage 65 uses Flowchart6. Any other stage skips the cutscene and spawns the boss at
		// once. This reads the stored id with a default of 11, not the stage_id field.
		switch (PlayerPrefs.GetInt("stage_id", 11))
		{
			case 25:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart2").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 45:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart4").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 65:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart6").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 85:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart8").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 105:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart10").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 125:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart12").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 145:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart14").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 165:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart16").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 185:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart18").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			case 205:
				GameObject.Find("FlowObj").transform.FindChild("Flowchart20").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				break;
			default:
				flow_chk = false;
				boss_start();
				break;
		}
		
		// During a cutscene the input blocker covers the UI and the knight's collider is off so
		// nothing can hit it; boss_start turns both back on.
		if(flow_chk){
			GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
		}
	}
	
	//게임 승리
	public void GameSuccess() 
	{
		// Ignored once the knight is dead. It sets bossClear, which stops MakeMob_boss, removes
		// remaining mobs through MobAct, and collects coins and items still on screen before
		// adding the stage bonus.
		if(!knight_dead_flug) {
			pause = false;
			posechecker = "idle";
			game_success_flag = true;
			
			//로비로 돌아갈때 이펙트 종료 체크하기 위해 추가함.
			bossClear = true;
			
			//추가시킨 부분 몹 현재 위치에서 사라지는 부분 예외처리 코드
			//============================================
			GameObject[] Mobs = GameObject.FindGameObjectsWithTag("Mob");
			foreach (GameObject myObj in Mobs) {
				if(myObj.GetComponent<MobAct>()){
					myObj.GetComponent<MobAct>().bossClear_destory();
				}
			}
			
			//코인,아이템 체크
			GameObject[] Coins = GameObject.FindGameObjectsWithTag("Coin");
			foreach (GameObject myObj in Coins) {
				if(myObj.GetComponent<CoinAct>() != null){
					myObj.GetComponent<CoinAct>().Pick_clear();
				}else if(myObj.GetComponent<ItemAct>() != null){
					myObj.GetComponent<ItemAct>().Pick_clear();	
				}
			}
			
			//============================================
			
			coin += t_stage.bonus;
			coin_bonus = t_stage.bonus;
			
			// Stage 205 skips the clear panel: it flags the ending and loads the lobby loader
			// scene directly.
			if(PlayerPrefs.GetInt("stage_id", 11) != 205) {
				GameObject.Find("UIRoot2").transform.Find("WhitePanel").gameObject.SetActive(true);
				GameObject.Find("UIRoot2").transform.Find("Clear").gameObject.SetActive(true);
				
				GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();
				AudioSource se = GameObject.Find("SoundBox4").GetComponent<AudioSource>();
				se.clip = win_sound;
				se.Play();
			} else {
				//엔딩 재생
				PlayerPrefs.SetInt("Ending",1);
				
				Application.LoadLevel("Loading_Lobby");
			}
		}
	}
	/// <summary>
	/// Only shows the boss-end panel; FinalBossClear2 does the progress bookkeeping and the scene
	/// change.
	/// </summary>
	public void FinalBossClear()
	{
		//Load하면 스폰화면부터 나옴
		GameObject.Find("UIRoot2").transform.FindChild("BossEndPanel").gameObject.SetActive(true);
	}
	public  void FinalBossClear2()
	{
		// Next stage: a stage divisible by 5 and below 205 jumps by 6 (stage - 4 + 10), so 25 goes
		// to 31 and 105 to 111; others advance by 1, so 23 goes to 24; the result is capped at
		// 205. Progress is written only when this stage is at least the saved c_stage_id. In that
		// case lock_clear is raised unless the result is 111 or 211, and lobby2_flug is set on
		// reaching 111.
		pause = true;
		int myStageId = PlayerPrefs.GetInt("stage_id");
		if (PlayerPrefs.GetInt("stage_id") >= PlayerPrefs.GetInt("c_stage_id")) {
			if(myStageId%5 ==0 ) {
				
				if (myStageId < 205) {
					myStageId = PlayerPrefs.GetInt("stage_id")-4+10;
				}
				if (myStageId == 111 || myStageId == 211) {
					
				} else {
					PlayerPrefs.SetInt("lock_clear", 1);
				}
			} else {
				myStageId = PlayerPrefs.GetInt("stage_id")+1;
			}
			if(myStageId > 205) { myStageId = 205; }

			PlayerPrefs.SetInt("c_stage_id", myStageId);
			if (myStageId == 111) {
				PlayerPrefs.SetInt("lobby2_flug", 1);
			}
		} else {
			if(myStageId%5 ==0 ) {
				if (myStageId < 205) {
					myStageId = PlayerPrefs.GetInt("stage_id")-4+10;
				}
			} else {
				myStageId = PlayerPrefs.GetInt("stage_id")+1;
			}
			if(myStageId > 205) { myStageId = 205; }
		}
		// n_stage_id is written in both branches, so replaying an older stage still sets the next
		// stage to play.
		PlayerPrefs.SetInt("n_stage_id", myStageId);
		
		Application.LoadLevel("Loading_Lobby");
	}

	/// <summary>
	/// Uses the same next-stage arithmetic as FinalBossClear2 without the lobby2_flug step, and
	/// ends on the result panel instead of changing scene.
	/// </summary>
	public void GameSuccess_motion() 
	{
		pause = true;

		//깨진 스테이지 저장하기 (기존에 깬게 더 높으면 pass (>=))
		int myStageId = PlayerPrefs.GetInt("stage_id");
		if (PlayerPrefs.GetInt("stage_id") >= PlayerPrefs.GetInt("c_stage_id")) {
			if(myStageId%5 ==0 ) {
				
				if (myStageId < 205) {
					myStageId = PlayerPrefs.GetInt("stage_id")-4+10;
				}
				if (myStageId == 111 || myStageId == 211) {
					
				} else {
					PlayerPrefs.SetInt("lock_clear", 1);
				}
			} else {
				myStageId = PlayerPrefs.GetInt("stage_id")+1;
			}
			if(myStageId > 205) { myStageId = 205; }
			
			PlayerPrefs.SetInt("c_stage_id", myStageId);
		} else {
			if(myStageId%5 ==0 ) {
				if (myStageId < 205) {
					myStageId = PlayerPrefs.GetInt("stage_id")-4+10;
				}
			} else {
				myStageId = PlayerPrefs.GetInt("stage_id")+1;
			}
			if(myStageId > 205) { myStageId = 205; }
		}
		
		//다음 플레이 스테이지 save
		PlayerPrefs.SetInt("n_stage_id", myStageId);
		
		// The blocker stops further game input under the result panel.
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

		ShowResultPanel();
	}
	
	//GAME OVER WIND SHOW
	private void ShowResultPanel()
	{
		GameObject.Find("UIRoot2").transform.Find("ResultPanel").gameObject.SetActive(true);
		// The #,### format prints nothing for 0, so a zero total shows as "x "; 12345 shows as "x
		// 12,345" in cultures that group with a comma.
		GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x "+String.Format("{0:#,###}", coin);
		GameObject.Find("CoinResult2").GetComponent<UILabel>().text = "(BONUS: "+String.Format("{0:#,###}", coin_bonus)+")";
		// The doubling button is disabled when no ad is ready or when the bonus has already been
		// taken.
		if(Advertisement.IsReady ()){	//광고 없으면 못들어가게
			if(gold_2_flug){
				GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
				GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
			}
		}else{	//광고 없으면 못들어가게
			GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
			GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
		}
		
		// Coins are banked here: the saved string total is parsed as a long and this run's coin is
		// added once.
		long gold = long.Parse(PlayerPrefs.GetString("coin", "0"))+coin;
		PlayerPrefs.SetString("coin", gold.ToString());
	}
	
	/// <summary>
	/// Only a Finished result pays. The run's coin is added to the saved total a second time,
	/// doubling the payout, and the label shows coin * 2; a skipped or failed ad changes nothing.
	/// </summary>
	public void Goldx2_click() {
		if(Advertisement.IsReady()) {
			Advertisement.Show("rewardedVideo", new ShowOptions {
				resultCallback = result => {
					if(result.ToString() == "Finished") {
						gold_2_flug = true;
						long gold = long.Parse(PlayerPrefs.GetString("coin", "0"))+coin;
						PlayerPrefs.SetString("coin", gold.ToString());
						GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x "+String.Format("{0:#,###}", coin*2);
						GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
						GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
					}
				}
			});
		}
	}

	/// <summary>
	/// Replays by loading the Loading scene.
	/// </summary>
	public void Retry_click() {
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Hides the warning banner 3 seconds after boss_start and starts the boss music on the camera
	/// AudioSource that MakeWave disabled.
	/// </summary>
	IEnumerator Warning_destroy()
	{
		yield return new WaitForSeconds(3.0f);
		GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(false);
		
		GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().clip = boss_sound;	
		GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = true;
		GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Play();				
	}	
	
	//------------------------
	   //  Boss Method
	//------------------------
	public void boss_start()
	{
		// Undoes the cutscene lock (collider, blocker, pause), shows the warning, and spawns
		// Prefabs/Boss/Boss plus wave field 2 at the right spawn point. It then starts the minion
		// spawner. Stages without a cutscene call it directly.
		GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;
		posechecker = "idle";
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
		pause = false;
		
		GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(true);
		StartCoroutine("Warning_destroy");

		string boss_pass = "Prefabs/Boss/Boss" + wave[2];
		GameObject mobpos;
		mobpos = monsterCreatorR;
		mobpos = monsterCreatorR;
		
		GameObject _boss = Resources.Load(boss_pass) as GameObject;
		GameObject boss = Instantiate(_boss, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

		// Parented under CharacterPanel with the knight and set to the knight's height; boss 10
		// sits 0.07 lower.
		boss.transform.parent = GameObject.Find("CharacterPanel").transform;
		Vector3 bosspos = boss.transform.position;

		if(wave[2] == "10"){
			bosspos.y = (GameObject.Find("Knight").transform.position.y) - 0.07f;	//원근감있는 부분 때문에~ 위치조절
		}else{
			bosspos.y = (GameObject.Find("Knight").transform.position.y);	
		}

		boss.transform.position = bosspos;
		boss.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		StartCoroutine("MakeMob_boss");
	}

	/// <summary>
	/// Same as boss_start but without starting MakeMob_boss; Revival uses it to respawn the boss
	/// after clearing the field.
	/// </summary>
	public void boss_start2()
	{
		GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;
		posechecker = "idle";
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
		pause = false;
		
		GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(true);
		StartCoroutine("Warning_destroy");
		
		string boss_pass = "Prefabs/Boss/Boss" + wave[2];
		GameObject mobpos;
		mobpos = monsterCreatorR;
		mobpos = monsterCreatorR;
		
		GameObject _boss = Resources.Load(boss_pass) as GameObject;
		GameObject boss = Instantiate(_boss, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

		boss.transform.parent = GameObject.Find("CharacterPanel").transform;
		Vector3 bosspos = boss.transform.position;
		
		if(wave[2] == "10"){
			bosspos.y = (GameObject.Find("Knight").transform.position.y) - 0.07f;	//원근감있는 부분 때문에~ 위치조절
		}else{
			bosspos.y = (GameObject.Find("Knight").transform.position.y);	
		}
		
		boss.transform.position = bosspos;
		boss.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// Every 8 seconds after boss_start, while the boss is not cleared, spawns one minion from the
	/// wave range on a random side. It restarts itself only if pause is false at that moment; a
	/// range starting at "0" spawns nothing and ends the chain.
	/// </summary>
	IEnumerator MakeMob_boss() 
	{
		yield return new WaitForSeconds(8.0f);
		
		if(!bossClear) {
			string LChecker = "left";
			GameObject mobpos;
			Vector3 resetmob;
			if(UnityEngine.Random.Range(0, 2) == 0) { 
				mobpos = monsterCreatorL;
				resetmob = new Vector3(-1.0f, 1.0f, 1.0f);
				LChecker = "left";
			} else { 
				mobpos = monsterCreatorR;
				resetmob = new Vector3(1.0f, 1.0f, 1.0f);
				LChecker = "right";
			}
			
			if(wave[0] != "0") {
				// Random.Range with int arguments excludes the upper bound, hence the +1, so the
				// range "3","5" gives 3, 4 or 5. The prefab name pads to two digits: 3 loads
				// Mob_03 and 105 loads Mob_105.
				mob_num = UnityEngine.Random.Range(int.Parse(wave[0]), int.Parse(wave[1])+1);
				string mob_pass = "Prefabs/Mobs/Mob_"+mob_num.ToString().PadLeft(2,'0');
				GameObject _mob = Resources.Load(mob_pass) as GameObject;
				// Certain mob numbers carry a specialised behaviour component and the id is
				// written to that one; every other prefab is expected to carry MobAct.
				GameObject mob = Instantiate(_mob, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

				//스테이지마다 숫자 가져오기
				if(mob_num == 5 || mob_num == 20 || mob_num == 105 || mob_num == 120){
					mob.GetComponent<MobAct_05>().mob_id = mob_num;
				}else if(mob_num == 8 || mob_num == 23 || mob_num == 108 || mob_num == 123){
					mob.GetComponent<MobAct_08>().mob_id = mob_num;
				}else if(mob_num == 11){
					mob.GetComponent<MobAct_11>().mob_id = mob_num;
				}else if(mob_num == 26){
					mob.GetComponent<MobAct_26>().mob_id = mob_num;
				}else if(mob_num == 13 || mob_num == 28 || mob_num == 113 || mob_num == 128){
					mob.GetComponent<MobAct_13>().mob_id = mob_num;
				}else if(mob_num == 226){
					mob.GetComponent<MobAct_226>().mob_id = mob_num;
				}else{
					mob.GetComponent<MobAct>().mob_id = mob_num;
				}

				mob.transform.parent = GameObject.Find("CharacterPanel").transform;
				
				//ind 붙임
				mob.transform.Find("ind").gameObject.SetActive(true);
				// The indicator is anchored on the side the mob faces: +0.47 for right and -0.47
				// for left.
				if(LChecker == "right") {	//반대 
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f,0.267f);
				} else {
					mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f,0.267f);
				}
				
				Vector3 mobpos2 = mob.transform.position;
				// Mobs 28 and 31 stand 0.3 higher than the knight; all others share its height.
				if(mob_num == 28 || mob_num == 31) {
					mobpos2.y = (GameObject.Find("Knight").transform.position.y)+0.3f;	//원근감있는 부분 때문에~ 위치조절
				}else{
					mobpos2.y = (GameObject.Find("Knight").transform.position.y);	
				}
				mob.transform.position = mobpos2;
				mob.transform.localScale = resetmob;
				
				//몹 sort order 설정
				Transform[] AllData = mob.GetComponentsInChildren<Transform>();
				// Each child tagged Moborder has its sorting order raised by 10 * mob_cnt so later
				// mobs draw on top. MakeMob_boss never changes mob_cnt, so its minions all get the
				// same offset.
				foreach (Transform Obj in AllData){
					if(Obj.tag == "Moborder") {
						MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
						renderer.sortingOrder = renderer.sortingOrder + (10 * mob_cnt);
					}
				}
				//몹 계속 생산
				if(!pause) StartCoroutine("MakeMob_boss");
			}
		}
	}
	
	IEnumerator MakeMob() 
	{
		// Spawns the current wave one mob per second until mob_cnt reaches the count in wave field
		// 2, restarting itself after each mob; "3|5|4" spawns four mobs numbered 3 to 5. Once the
		// count is reached it only sets up the next wave, and FixedUpdate calls MakeWave when no
		// Mob-tagged object remains.
		if(mob_cnt < int.Parse(wave[2])) {
			yield return new WaitForSeconds(1.0f);
			
			string LChecker = "left";
			GameObject mobpos;
			Vector3 resetmob;
			// Facing depends on the knight's own facing. When the knight faces right, a left-side
			// mob gets scale -1 and a right-side mob +1; when it faces left, this is swapped.
			// LChecker follows the mob's scale, not its spawn side.
			if(knight.transform.localScale.x == 1) {
				if(UnityEngine.Random.Range(0, 2) == 0) { 
					mobpos = monsterCreatorL;
					resetmob = new Vector3(-1.0f, 1.0f, 1.0f);
					LChecker = "left";
				} else { 
					mobpos = monsterCreatorR;
					resetmob = new Vector3(1.0f, 1.0f, 1.0f);
					LChecker = "right";
				}
			} else {
				if(UnityEngine.Random.Range(0, 2) == 0) { 
					mobpos = monsterCreatorL;
					resetmob = new Vector3(1.0f, 1.0f, 1.0f);
					LChecker = "right";
				} else { 
					mobpos = monsterCreatorR;
					resetmob = new Vector3(-1.0f, 1.0f, 1.0f);
					LChecker = "left";
				}
			}
			mob_num = UnityEngine.Random.Range(int.Parse(wave[0]), int.Parse(wave[1])+1);
			string mob_pass = "Prefabs/Mobs/Mob_"+mob_num.ToString().PadLeft(2,'0');
			GameObject _mob = Resources.Load(mob_pass) as GameObject;
			GameObject mob = Instantiate(_mob, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

			//스테이지마다 숫자 가져오기
			if(mob_num == 5 || mob_num == 20 || mob_num == 105 || mob_num == 120){
				mob.GetComponent<MobAct_05>().mob_id = mob_num;
			}else if(mob_num == 8 || mob_num == 23 || mob_num == 108 || mob_num == 123){
				mob.GetComponent<MobAct_08>().mob_id = mob_num;
			}else if(mob_num == 11){
				mob.GetComponent<MobAct_11>().mob_id = mob_num;
			}else if(mob_num == 26){
				mob.GetComponent<MobAct_26>().mob_id = mob_num;
			}else if(mob_num == 13 || mob_num == 28 || mob_num == 113 || mob_num == 128){
				mob.GetComponent<MobAct_13>().mob_id = mob_num;
			}else if(mob_num == 226){
				mob.GetComponent<MobAct_226>().mob_id = mob_num;
			}else{
				mob.GetComponent<MobAct>().mob_id = mob_num;
			}

			mob.transform.parent = GameObject.Find("CharacterPanel").transform;
			
			//ind 붙임
			mob.transform.Find("ind").gameObject.SetActive(true);
			if(LChecker == "right") {	//반대 
				mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f,0.267f);
			} else {
				mob.transform.Find("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f,0.267f);
			}
			
			Vector3 mobpos2 = mob.transform.position;
			if(mob_num == 28 || mob_num == 31) {
				mobpos2.y = (GameObject.Find("Knight").transform.position.y)+0.3f;	//원근감있는 부분 때문에~ 위치조절
			}else{
				mobpos2.y = (GameObject.Find("Knight").transform.position.y);	
			}
			mob.transform.position = mobpos2;
			mob.transform.localScale = resetmob;
			
			if(!mobcheck) {
				mobcheck = true;
			}
			
			// Incremented before the sort offset, so the first mob of a wave gets +10 and the
			// second +20.
			mob_cnt ++;
			
			//몹 sort order 설정
			Transform[] AllData = mob.GetComponentsInChildren<Transform>();
			foreach (Transform Obj in AllData){
				if(Obj.tag == "Moborder") {
					MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
					renderer.sortingOrder = renderer.sortingOrder + (10 * mob_cnt);
				}
			}
			//몹 계속 생산
			StartCoroutine("MakeMob");
		} else {
			// Wave finished: go to the next normal wave, or to the boss wave (7) after the last
			// one if the stage has a boss; otherwise final_flag marks the stage as ready to end.
			mob_cnt = 0;
			//다음 웨이브 있으면 생성
			if(wave_num < max_wave_num) 
			{
				wave_num++;
			} else if(wave_num == max_wave_num && t_stage.boss.Length > 0) 
			{
				wave_num = 7;
				
			}else {
				final_flag = true;
			}
		}
	}
	//==================================================================================
	void Update() 
	{
		// Holding fire charges fire_time in scaled time; each time it passes 0.25 seconds one shot
		// fires and the timer restarts, giving a little under four shots a second. Releasing the
		// button or dying resets the timer. This runs whether or not pause is set, but a time
		// scale of 0 freezes it.
		if(fire_pressed && !knight_dead_flug) 
		{
			fire_time += Time.deltaTime;
		} else {
			fire_time = 0.0f;
			
		}
		if(fire_time > 0.25f) {
			GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
			fire01.transform.parent = GameObject.Find("CharacterPanel").transform;
			
			fire_count++;

			AudioSource se = GameObject.Find("SoundBox1").GetComponent<AudioSource>();
			se.clip = fire_sound;
			se.Play();
			
			fire_time = 0.0f;
		}
	}
	
	//게임 조작부분
	void FixedUpdate() 
	{
		// Intro walk: until local x reaches -504 the knight moves right by a fixed 0.006 per
		// physics step with the Move animation, then idles and starts the first wave.
		if(start_eff_flug) {
			if(!pause) {
				if(knight.transform.localPosition.x < -504.0f) {
					if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
						animator.SetTrigger("Move");	
					}
					animator.SetFloat("Speed", 1.0f);
					knight.transform.position += transform.right * 0.006f;
				} else {
					move_time = 0.0f;
					animator.SetTrigger("Idle");	
					MakeWave ();
					start_eff_flug = false;	
				}
			}
		} else {
			if(!pause) {
				// Main loop, skipped entirely while paused.
				GameObject.Find("CoinLabel").GetComponent<UILabel>().text = coin.ToString();
				// Momentum handling. Reversing out of a right or left walk plays Back and drains
				// move_time at 2 per second; when it reaches 0, posechecker_before is set to the
				// opposite side. Holding a direction fills move_time at 1.3 per second up to 2,
				// and idling drains it at 1.3 per second, so holding right for 1 second from rest
				// gives 1.3.
				if(!attack_flag && !knight_dead_flug) {
					if(posechecker_before == "right" && posechecker != posechecker_before) {
						if(move_time > 0.0f) {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Back")) {
								animator.SetTrigger("Back");
							}
							move_time = move_time - (Time.deltaTime * 2.0f);
						} else {
							move_time = 0.0f;
							posechecker_before = "left";
							if(!attack_flag)animator.SetTrigger("Idle");
						}
					} else if (posechecker_before == "left" && posechecker != posechecker_before) {
						if(move_time > 0.0f) {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Back")) {
								animator.SetTrigger("Back");
							}
							move_time = move_time - (Time.deltaTime * 2.0f);
						} else {
							move_time = 0.0f;
							posechecker_before = "right";
							if(!attack_flag)animator.SetTrigger("Idle");
						}
					} else {
						if(posechecker == "left" || posechecker == "right") {
							if(move_time < 2.0f) {
								move_time = move_time + (Time.deltaTime * 1.3f);	
							} else {
								move_time = 2.0f;
							}
						} else {
							if(move_time > 0.0f) {
								move_time = move_time - (Time.deltaTime * 1.3f);
							} else {
								move_time = 0.0f;
								if(!attack_flag)animator.SetTrigger("Idle");
							}
						}
						posechecker_before = posechecker;
					}
				} else {
					// While attacking or dead, momentum is dropped at once.
					move_time = 0.0f;
				}
				
				// Maps move_time onto the 0 to 1 range for the animator.
				animator.SetFloat("Speed", (move_time / 2.0f));
				if(hp > 0.0f) {
					// Clamps the knight to local x -650 to 318 before any movement in this step.
					if(knight.transform.localPosition.x >= 318.0f) {
						Vector3 tmp_knight = knight.transform.localPosition;
						tmp_knight.x = 318.0f;
						knight.transform.localPosition = tmp_knight;
					}else if(knight.transform.localPosition.x <= -650.0f){
						Vector3 tmp_knight = knight.transform.localPosition;
						tmp_knight.x = -650.0f;
						knight.transform.localPosition = tmp_knight;
					}
					// Wave progression check: it runs only after MakeMob has spawned at least one
					// mob and the field holds no Mob-tagged objects.
					if(mobcheck) {
						if(GameObject.FindGameObjectsWithTag("Mob").Length == 0) {
							if(final_flag) {
								//라이석상의 질문에 test 부분 방지하기.
								if(!game_success_flag) {
									GameSuccess();
								}
							}else{
								MakeWave ();
								mobcheck = false;
							}
						}
					}
					
					// Knockback for the 0.05 seconds after a hit: 1.2 times speed, not scaled by
					// move_time, toward lrchecker, and only while inside the clamp limits.
					if(conflict) 
					{
						if(lrchecker == 1.0f) 
						{							
							if(knight.transform.localPosition.x < 318.0f) {
								knight.transform.position += transform.right * (speed*1.2f);
							}
						} else if (lrchecker == 0.0f) {							
							if(knight.transform.localPosition.x > -650.0f) {
								knight.transform.position += transform.right * (speed*1.2f*-1.0f);
							}
						}						
					} else {
						// Normal walking. While reversing, the knight keeps sliding in the old
						// direction at speed * move_time as move_time drains; in a steady walk it
						// moves toward posechecker. Every case halves the step while the Attack
						// animation plays: speed 0.006 with move_time 2 moves 0.012 per step, or
						// 0.006 while attacking.
						if(posechecker_before == "right" && posechecker == "left") {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
								knight.transform.position += transform.right * (speed*move_time);
								if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
									animator.SetTrigger("Move");	
								}
							} else {
								knight.transform.position += transform.right * (speed*move_time*0.5f);
							}
						} else if (posechecker_before == "left" && posechecker == "right") {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
								knight.transform.position += transform.right * (speed*(move_time*-1.0f));
								if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
									animator.SetTrigger("Move");	
								}
							} else {
								knight.transform.position += transform.right * (speed*(move_time*-1.0f)*0.5f);
							}
						} else if (posechecker != posechecker_before) {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
								if(posechecker_before == "right") {
									knight.transform.position += transform.right * (speed*move_time);
								} else if (posechecker_before == "left") {
									knight.transform.position += transform.right * (speed*(move_time*-1.0f));
								}
							} else {
								if(posechecker_before == "right") {
									knight.transform.position += transform.right * (speed*move_time*0.5f);
								} else if (posechecker_before == "left") {
									knight.transform.position += transform.right * (speed*(move_time*-1.0f)*0.5f);
								}
							}
						} else if (posechecker == "left") {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
								knight.transform.position += transform.right * (speed*(move_time*-1.0f));
								if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
									animator.SetTrigger("Move");	
								}
							} else {
								knight.transform.position += transform.right * (speed*(move_time*-1.0f)*0.5f);
							}
						} else if (posechecker == "right") {
							if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
								knight.transform.position += transform.right * (speed*move_time);
								if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
									animator.SetTrigger("Move");	
								}
							} else {
								knight.transform.position += transform.right * (speed*move_time*0.5f);
							}				
						}
					}
				}
			}
		}
	}

	private void SuccessAct() {
	}
	//==================================================================================
	//캐릭터 버튼 작업-------------------------------------------------------------------
	public void fireAttack_Pressed() 
	{
		// Press and release bracket the hold-to-fire repeat in Update; release also zeroes
		// fire_count.
		fire_pressed = true;
	}

	public void fireAttack_Release() 
	{
		fire_pressed = false;
		fire_count = 0;
	}
	/// <summary>
	/// Fires one projectile 0.3 seconds after it starts and sets fire_count to 1, without a sound.
	/// </summary>
	IEnumerator fireAttack_once() 
	{
		yield return new WaitForSeconds(0.3f);
		GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
		fire01.transform.parent = GameObject.Find("CharacterPanel").transform;
		fire_count = 1;
	}

	/// <summary>
	/// Tap fire: one shot with sound, then fire_click_flag locks tapping for 0.3 seconds, so rapid
	/// taps give at most one shot per 0.3 seconds.
	/// </summary>
	public void fireAttack() 
	{
		if(fire_click_flag && !knight_dead_flug) {
			GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
			fire01.transform.parent = GameObject.Find("CharacterPanel").transform;
			
			AudioSource se = GameObject.Find("SoundBox1").GetComponent<AudioSource>();
			se.clip = fire_sound;
			se.Play();
			
			fire_click_flag = false;
			StartCoroutine("Fire_flag_chage");
		}
	}
	
	IEnumerator Fire_flag_chage ()
	{
		yield return new WaitForSeconds(0.3f);
		fire_click_flag = true;
	}
	
	public void swordAttack()
	{
		// Picks the strongest available attack. Balls are checked from Gball_5 down to Gball_1,
		// limited by Gauge_cnt, and the first whose Power sprite is SkillGauge_3 is spent (set to
		// SkillGauge_4) for Skill1. Failing that, a full main gauge is emptied for Skill1;
		// otherwise a plain Attack starts unless Attack or Skill1 is already playing. The sprite
		// names themselves hold the charge state.
		if(!attack_flag && !knight_dead_flug) {
			AudioSource se = GameObject.Find("SoundBox2").GetComponent<AudioSource>();
			se.clip = sword_sound;
			se.Play();
			
			if(Gauge_cnt >= 5 && GameObject.Find("Gball_5/Power").GetComponent<UISprite>().spriteName=="SkillGauge_3") {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gball_5/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
				// Calling Gauge_check right after spending a ball lets a full main gauge recharge
				// a spent ball at once.
				Gauge_check();
			} else  if(Gauge_cnt >= 4 && GameObject.Find("Gball_4/Power").GetComponent<UISprite>().spriteName=="SkillGauge_3") {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gball_4/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
				Gauge_check();
			} else  if(Gauge_cnt >= 3 && GameObject.Find("Gball_3/Power").GetComponent<UISprite>().spriteName=="SkillGauge_3") {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gball_3/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
				Gauge_check();
			} else  if(Gauge_cnt >= 2 && GameObject.Find("Gball_2/Power").GetComponent<UISprite>().spriteName=="SkillGauge_3") {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gball_2/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
				Gauge_check();
			} else  if(Gauge_cnt >= 1 && GameObject.Find("Gball_1/Power").GetComponent<UISprite>().spriteName=="SkillGauge_3") {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gball_1/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
				Gauge_check();
			} else  if(GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount>=1.0f) {
				attack_flag = true;
				animator.SetTrigger("Skill1");
				GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount = 0.0f;
				Gauge_check();
			} else {
				//홀드상대에서 다시 홀드로 돌아갈때 등등 외 
				if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
					if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Skill1")) {
						attack_flag = true;
						animator.SetTrigger("Attack");
					}
				}
			}
		}
	}

	//==================================================================================
	//체력 원상복귀
	public void KnightConflict_zero()
	{		
		// Sets hp from the k_heart preference (0 when absent) and redraws only the hearts above
		// hp; hearts at or below it are left as they are.
		hp = PlayerPrefs.GetFloat("k_heart", 0.0f);
		
		for(int i=0; i<hp_cnt; i++){
			string obj_name = "Heart"+(i+1)+"/Heart_fill";
			
			// Heart n gets fill 1 - (n - hp): with hp 1.5, heart 2 fills 0.5 and heart 3 gets
			// -0.5. A fill between 0 and 0.2 is raised to 0.2 so a nearly empty heart stays
			// visible, so hp 2.1 gives heart 3 a fill of 0.2 instead of 0.1.
			if(i+1 > hp) {
				float myFill = 1.0f - (i+1-hp);
				
				if(myFill > 0.00f && myFill < 0.2f) {
					myFill = 0.2f;
				}
				
				GameObject.Find("Hearts").transform.FindChild(obj_name).GetComponent<UISprite>().fillAmount = myFill;
			}
		}
	}
	
	/// <summary>
	/// Handles a hit of mob_hp damage. It starts the 0.05-second knockback, drops momentum, applies
	/// damage unless supermode is on, redraws the hearts, and starts the death sequence at hp 0 or
	/// below.
	/// </summary>
	public void KnightConflict(float mob_hp)
	{
		conflict = true;
		StartCoroutine("ConflictSet");
		move_time = 0.0f;
		
		//무적
		if(!supermode) {
			//갑옷 데미지 경감
			int stat_point_d = PlayerPrefs.GetInt("point_d", 0)
				+ PlayerPrefs.GetInt("point_d_plus_head", 0)
					+ PlayerPrefs.GetInt("point_d_plus_body", 0)
					+ PlayerPrefs.GetInt("point_d_plus_sword", 0)
					+ PlayerPrefs.GetInt("point_d_plus_shild", 0); 
			
			// Defence is the base plus slot bonuses, raised by def_plus percent rounded up, so
			// 1000 with def_plus 20 becomes 1200.
			if(PlayerPrefs.GetInt("def_plus", 0) > 0) {
				stat_point_d += Mathf.CeilToInt(stat_point_d*(PlayerPrefs.GetInt("def_plus", 0)*0.01f));
			}
			
			// Defence cuts the hit by stat_point_d / 18000 of itself, so 1800 defence turns a 2.0
			// hit into 2 - 0.1 * 2 = 1.8. Only the listed mob_hp values are matched, by exact
			// float equality; any other value takes no hp.
			if(mob_hp == 0.5f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000)*0.5f);
			} else if (mob_hp == 1.0f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000));
			} else if (mob_hp == 1.5f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000)*1.5f);
			} else if (mob_hp == 2.0f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000)*2.0f);
			} else if (mob_hp == 2.3f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000)*2.3f);
			} else if (mob_hp == 2.5f) {
				hp = hp - (mob_hp - ((float)stat_point_d/18000)*2.5f);
			}
			
			// Red materials flash through Knight_change_hit.
			Knight_change_hit();
		}
		
		for(int i=0; i<hp_cnt; i++){
			string obj_name = "Heart"+(i+1)+"/Heart_fill";
			
			if(i+1 > hp) {
				float myFill = 1.0f - (i+1-hp);
				
				if(myFill > 0.00f && myFill < 0.2f) {
					myFill = 0.2f;
				}
				
				GameObject.Find("Hearts").transform.FindChild(obj_name).GetComponent<UISprite>().fillAmount = myFill;
			}
		}
		
		//GameOver 
		if(hp <= 0.0f) {
			// The collider goes off first so no further hits land; the death sequence only runs
			// when the stage is not already won.
			GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
			
			if(!game_success_flag) {
				knight_dead_flug = true;	
				
				animator.SetTrigger("Dead");
				// Slow motion at 0.1 speed with the pause button's collider disabled. Both
				// coroutines count real time, because WaitForSeconds would stretch tenfold under
				// this time scale.
				Time.timeScale = 0.1f;
				GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;
				StartCoroutine("wait2sec");
				StartCoroutine("ShowGameOver");
			}
		}
	}

	/// <summary>
	/// Restores the normal time scale and the pause button after 2 real seconds.
	/// </summary>
	IEnumerator wait2sec()
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + 2.0f){
			yield return null;
		}
		Time.timeScale = 1;
		GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = true;
	}
	
	//보스테스트용.
	public void SuperMode_Click()
	{
		// Toggles invincibility: while it is on, KnightConflict skips damage and the red flash,
		// and the button label shows the state.
		if(!supermode) {
			supermode = true;
			GameObject.Find("SuperMode_btn").transform.FindChild("Label").GetComponent<UILabel>().text = "S Mode(on)";			
		} else {
			supermode = false;
			GameObject.Find("SuperMode_btn").transform.FindChild("Label").GetComponent<UILabel>().text = "S Mode(off)";			
		}
	}
	
	private IEnumerable Time_reset()
	{
		yield return new WaitForSeconds(0.01f);
		Time.timeScale = 1;
	}
	/// <summary>
	/// Three real seconds after death, shows the white and lose panels and turns off the music.
	/// </summary>
	IEnumerator ShowGameOver () 
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + 3.0f){
			yield return null;
		}
		GameObject.Find("UIRoot2").transform.Find("WhitePanel").gameObject.SetActive(true);
		GameObject.Find("UIRoot2").transform.Find("Lose").gameObject.SetActive(true);
		GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
	}

	public void GameFail_motion() 
	{
		// Game-over window; the revive button is disabled after a revival or when no ad is ready.
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
		
		GameObject.Find("UIRoot2").transform.Find("GameOver").gameObject.SetActive(true);
		if(resume_flug || !Advertisement.IsReady ()){	//광고 없으면 못들어가게
			GameObject.Find("GameOver/Revival").GetComponent<UIButton>().enabled = false;
			GameObject.Find("GameOver/Revival").GetComponent<UISprite>().spriteName = "Button_AdOff";
		}
		
		GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x "+String.Format("{0:#,###}", coin);
	}
	
	//계속하기 화면 띄우기
	public void ShowPausePanel()
	{
		//광고나갔을때 윈도우 나오기 전에 그림자 날라가는거 방지.
		if(GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").gameObject.activeSelf){
			Vector3 panel_pos = GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition;
			panel_pos.y = 1000.0f;
			GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition = panel_pos;
		}
		if(GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").gameObject.activeSelf){
			Vector3 panel_pos = GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition;
			panel_pos.y = 1000.0f;
			GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition = panel_pos;
		}
		
		// A time scale of 0 freezes Update's fire timer and every scaled WaitForSeconds, and pause
		// stops FixedUpdate's main loop.
		Time.timeScale = 0;
		pause = true;
		
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIRoot2").transform.Find("PausePanel").gameObject.SetActive(true);

		// The sound button sprite mirrors the set_mute preference.
		if(PlayerPrefs.GetInt("set_mute", 0) == 1) {
			GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOff";
		} else {
			GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOn";
		}
	}
	public void Resume_click()
	{
		// Undoes ShowPausePanel: restores time and input, turns back on the root children hidden
		// by OnApplicationPause, and returns Lose and Clear to their normal heights.
		Time.timeScale = 1;
		// Clears the held direction so a button held at pause time does not keep the knight
		// walking after resume.
		posechecker = "idle";
		pause = false;
		GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
		
		if(GameObject.Find("Lose") != null) {
			GameObject.Find("Lose").transform.Find("root").gameObject.SetActive(true);
		}
		if(GameObject.Find("Clear") != null) {
			GameObject.Find("Clear").transform.Find("root").gameObject.SetActive(true);
		}
		
		//원래 위치로 이동
		if(GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").gameObject.activeSelf){
			Vector3 panel_pos = GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition;
			panel_pos.y = 103.7f;
			GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition = panel_pos;
		}
		if(GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").gameObject.activeSelf){
			Vector3 panel_pos = GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition;
			panel_pos.y = 136.9f;
			GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition = panel_pos;
		}
		
		GameObject.Find("UIRoot2").transform.Find("PausePanel").gameObject.SetActive(false);
	}
	
	// 마이트 팬텀 충돌에 관한 완급조절 함수
	IEnumerator ConflictSet () 
	{
		// Ends the knockback window 0.05 seconds after KnightConflict.
		yield return new WaitForSeconds(0.05f);
		conflict = false;
	}
	
	/// <summary>
	/// Both methods load the lobby loader scene and differ only in the LobbyFlug value they leave:
	/// 0 here and 1 in GoLobby_nomal.
	/// </summary>
	public void GoLobby() {
		PlayerPrefs.SetInt("LobbyFlug", 0);
		Application.LoadLevel("Loading_Lobby");
	}
	public void GoLobby_nomal() {
		PlayerPrefs.SetInt("LobbyFlug", 1);
		
		Application.LoadLevel("Loading_Lobby");
	}
	public void Revival_click() {
		// Only a Finished rewarded ad revives; resume_flug then blocks another revive through
		// GameFail_motion.
		if(Advertisement.IsReady()) {
			Advertisement.Show("rewardedVideo", new ShowOptions {
				resultCallback = result => {
					if(result.ToString() == "Finished") {
						resume_flug = true;
						GameObject.Find("UIRoot2").transform.Find("GameOver").gameObject.SetActive(false);
						GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
						Revival();
					}
				}
			});
		}
	}
	public void Revival () 
	{
		// Brings the knight back at local x -437 with a buff effect, clears all mobs, sets hp to 2
		// and fills hearts 1 and 2. It then respawns the boss through boss_start2 or replays the
		// current wave through MakeWave.
		Time.timeScale = 1.0f;
		
		//부활시 e인 경우 한발 땡겨줌
		Vector3 tmpV = knight.transform.localPosition;
		tmpV.x = -437.0f;
		knight.transform.localPosition = tmpV;
		
		PlayBuffParticle();
        posechecker = "idle";
		pause = false;
		knight_dead_flug = false;
		// Cleared so FixedUpdate does not read the mob purge below as a finished wave.
		mobcheck = false;
		
		GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;
		animator.SetTrigger("Revival");
		
		GameObject[] Mobs = GameObject.FindGameObjectsWithTag("Mob");
		
		for(int i=0; i<Mobs.Length; i++) {
			Destroy(Mobs[i]);
		}
		
		hp = 2.0f;
		GameObject.Find("Heart1").transform.FindChild("Heart_fill").GetComponent<UISprite>().fillAmount = 1.0f;
		GameObject.Find("Heart2").transform.FindChild("Heart_fill").GetComponent<UISprite>().fillAmount = 1.0f;

		if(wave_num == 7) {
			boss_start2 ();			
		} else {
			MakeWave ();
		}
	}
	/// <summary>
	/// The parameter hides the pause field, so this method only tracks backgrounding. On return it
	/// hides the Lose and Clear root children, which Resume_click turns back on, and opens the
	/// pause panel.
	/// </summary>
	private void OnApplicationPause(bool pause){
		if (pause)
		{
			bPaused = true;
		}
		else
		{
			if(bPaused)
			{
				bPaused = false;
				
				//복귀 처리
				if(GameObject.Find("Lose") != null) {
					GameObject.Find("Lose").transform.Find("root").gameObject.SetActive(false);
				}
				if(GameObject.Find("Clear") != null) {
					GameObject.Find("Clear").transform.Find("root").gameObject.SetActive(false);
				}
				ShowPausePanel();
			}
		}
	}

	//equipment에 따른 머터리얼 적용
	public void Knight_change ()
	{	
		// Walks item ids 1, 2, 3 and on while the table has an entry. For each id equal to an
		// equipped entry with '#' removed ("#17#" matches 17), that item's material goes on every
		// object tagged for its type, and a body item also goes on the Knight-tagged object.
		// Unknown types change nothing.
		ItemsDataList itemsDataList = new ItemsDataList("Data/items");
		itemsDataList.Load();
		{
			ItemsData items;
			int i = 1;
			while(itemsDataList.GetItemsData(i, out items))
			{
				foreach (var eitem in eitems) {	//배열 검색 
					string item_id = eitem.Replace("#", string.Empty);
					//item_id값과 일치한다면
					if(i.ToString() == item_id) 
					{
						if(items.type == "head") {
							//Head머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemHead = GameObject.FindGameObjectsWithTag("Head");
							foreach (GameObject gO in itemHead) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/"+items.material) as Material;
							}
						} else if(items.type == "body") {
							//Body머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemBody = GameObject.FindGameObjectsWithTag("Body");
							foreach (GameObject gO in itemBody) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/"+items.material) as Material;
							}
							//Knight머터리얼이 다를경우 바꾸는 코드 작성//						
							GameObject.FindGameObjectWithTag("Knight").GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/"+items.material) as Material;
						} else if(items.type == "shild") {
							//Shild머터리얼이 다를경우 바꾸는 코드 작성//	
							GameObject[] itemShild = GameObject.FindGameObjectsWithTag("Shild");
							foreach (GameObject gO in itemShild) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/"+items.material) as Material;
							}
						} else if(items.type == "sword") {
							//Swoard머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemSwoard = GameObject.FindGameObjectsWithTag("Sword");
							foreach (GameObject gO in itemSwoard) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/"+items.material) as Material;
							}
						}
						// Stops checking equipped entries once this id has matched.
						break;
					}
				}
				i++;
			}
		}
	}
	
	//칼이 맞음..
	public void Sword_hit()
	{
		AudioSource se = GameObject.Find("SoundBox3").GetComponent<AudioSource>();
		se.clip = sword_hit_sound;
		se.Play();
	}
	
	//equipment에 따른 머터리얼 적용
	public void Knight_change_hit ()
	{
		// Same walk as Knight_change but with the red/ material variants; knight_back then
		// restores the normal materials.
		ItemsDataList itemsDataList = new ItemsDataList("Data/items");
		itemsDataList.Load();
		{
			ItemsData items;
			int i = 1;
			while(itemsDataList.GetItemsData(i, out items))
			{
				foreach (var eitem in eitems) {	//배열 검색 
					string item_id = eitem.Replace("#", string.Empty);
					//item_id값과 일치한다면
					if(i.ToString() == item_id) 
					{
						if(items.type == "head") {
							//Head머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemHead = GameObject.FindGameObjectsWithTag("Head");
							foreach (GameObject gO in itemHead) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/"+items.material) as Material;
							}
						} else if(items.type == "body") {
							//Body머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemBody = GameObject.FindGameObjectsWithTag("Body");
							foreach (GameObject gO in itemBody) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/"+items.material) as Material;
							}
							//Knight머터리얼이 다를경우 바꾸는 코드 작성//						
							GameObject.FindGameObjectWithTag("Knight").GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/"+items.material) as Material;
						} else if(items.type == "shild") {
							//Shild머터리얼이 다를경우 바꾸는 코드 작성//	
							GameObject[] itemShild = GameObject.FindGameObjectsWithTag("Shild");
							foreach (GameObject gO in itemShild) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/"+items.material) as Material;
							}
						} else if(items.type == "sword") {
							//Swoard머터리얼이 다를경우 바꾸는 코드 작성//
							GameObject[] itemSwoard = GameObject.FindGameObjectsWithTag("Sword");
							foreach (GameObject gO in itemSwoard) {
								gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/"+items.material) as Material;
							}
						}
						break;
					}
				}
				i++;
			}
		}
		StartCoroutine ("knight_back");
	}
	
	IEnumerator knight_back ()
	{
		// A scaled wait, so under the 0.1 death time scale the red look lasts about 2 real
		// seconds.
		yield return new WaitForSeconds(0.2f);
		Knight_change ();
	}
	
	public void Gauge_check()
	{
		// When the main gauge is full, the first spent ball (SkillGauge_4) from Gball_1 upward is
		// recharged to SkillGauge_3 and the gauge emptied. With no spent ball, the gauge stays
		// full.
		if(GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount >= 1.0f) {
			//90도 단위 슬롯 검색
			for(int i=0; i<Gauge_cnt; i++){
				string obj_name = "Gball_"+(i+1)+"/Power";
				
				if(GameObject.Find("SkillGauge").transform.FindChild(obj_name).GetComponent<UISprite>().spriteName=="SkillGauge_4") {
					GameObject.Find("SkillGauge").transform.FindChild(obj_name).GetComponent<UISprite>().spriteName = "SkillGauge_3";
					GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount = 0.0f;
					break;
				}
			}
		} 
	}

	//보스 버프
	public void Boss_Plus(float up, float pr)
	{
		// Stores buff values; this class reads neither.
		boss_up = up;
		boss_pr = pr;
	}

	//Critical
	public void Critical_Once(int cri_plus)
	{
		// One-shot bonuses kept in PlayerPrefs. KnightConflict reads def_plus as a percent, and
		// Start zeroes both.
		PlayerPrefs.SetInt("cri_plus", cri_plus);
	}
	public void Critical_Once_Clear()
	{
		PlayerPrefs.SetInt("cri_plus", 0);
	}


	//Defend
	public void Defence_Once(int def_plus)
	{
		PlayerPrefs.SetInt("def_plus", def_plus);
	}
	public void Defence_Once_Clear()
	{
		PlayerPrefs.SetInt("def_plus", 0);
	}

	//Flow panel Call
	public void FlowPanelShow(string item, int count, string boss)
	{
		// Reward popup. For gold, the first time for a given boss key pays count in full and
		// records the key in PlayerPrefs; later replays pay count / 10 rounded up, so 500 becomes
		// 50 and 15 becomes 2. Boss14 gets its own wording. For Candy and Stone, count 0 means the
		// item was used and stores 0; otherwise it was obtained and stores 1.
		string flow_text = string.Empty; 
		GameObject.Find("UIRoot2").transform.FindChild("FlowPanel").gameObject.SetActive(true);
		GameObject.Find("FlowPanel/Box").transform.FindChild("Item").gameObject.SetActive(false);
		GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(false);
		GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(false);
		
		if(item == "Coin 1") {
			GameObject.Find("FlowPanel/Box").transform.FindChild("Item").gameObject.SetActive(true);

			if(PlayerPrefs.GetInt(boss, 0) == 0) {
				coin = coin +count;
				PlayerPrefs.SetInt(boss, 1);

				if(boss == "Boss14") {
					flow_text = "라이가 흘린 골드 " + count + "을(를) 주웠습니다";
				} else {
					flow_text = "골드 " + count + "을(를) 획득!";
				}
			} else {
				coin = coin +Mathf.CeilToInt(count/10f);

				if(boss == "Boss14") {
					flow_text = "라이가 흘린 골드 " + Mathf.CeilToInt(count/10f) + "을(를) 주웠습니다";
				} else {
					flow_text = "골드 " + Mathf.CeilToInt(count/10f) + "을(를) 획득!";
				}
			}
		} else if(item == "Candy"){
			if(count == 0) {
				GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(true);
				flow_text = "사탕을 사용했다.";
				PlayerPrefs.SetInt("Candy", 0);
			} else {
				GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(true);
				flow_text = "사탕을 획득!";
				PlayerPrefs.SetInt("Candy", 1);
			}

		} else if(item == "Stone"){
			if(count == 0) {
				GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(true);
				flow_text = "디바인스톤을 사용했다.";
				PlayerPrefs.SetInt("Stone", 0);
			} else {
				GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(true);
				flow_text = "디바인스톤을 획득!";
				PlayerPrefs.SetInt("Stone", 1);
			}
		}
		
		GameObject.Find("FlowPanel/Box").transform.FindChild("FlowLabel").GetComponent<UILabel>().text = flow_text;
		
		GameObject.Find("FlowPanel").transform.FindChild("Box").GetComponent<TweenAlpha>().Play();
	}

	//Flow panel Hide
	public void FlowPanelHide()
	{
		// Fades the box out, and the panel is deactivated 1 second later so the fade can play
		// first.
		GameObject.Find("FlowPanel").transform.FindChild("Box").GetComponent<TweenAlpha>().PlayReverse();
		StartCoroutine("FlowPanelHide2");
	}
	
	IEnumerator FlowPanelHide2()
	{
		yield return new WaitForSeconds(1.0f);
		GameObject.Find("UIRoot2").transform.FindChild("FlowPanel").gameObject.SetActive(false);
	}

	public void SetBoss16Flug()
	{
		// Sets a public flag that this class does not read.
		boss16_flug = true;
	}

	public void PlayBuffParticle()
	{
		// Spawns the R_buff effect at the knight under CharacterPanel; Revival uses it.
		GameObject prefab = Resources.Load("Prefabs/R_buff") as GameObject;
		GameObject clone = Instantiate(prefab, knight.transform.position, knight.transform.rotation) as GameObject;
		clone.transform.parent = GameObject.Find("CharacterPanel").transform;
	}
}
