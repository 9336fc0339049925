/*
 * Plays the boss stages from start to finish in a scene built by BossScene. Each test loads a
 * stage, moves time forward with Host.Run or Host.Frame, and calls manager and boss-act methods
 * directly where the game would use collisions or animation events. It then checks the UI,
 * PlayerPrefs, spawned clones and flowcharts. The shared helpers Kill and Die are meant to be
 * called in that order: Kill lands the hits and Die waits out the death. Every test sets its
 * PlayerPrefs before it loads the stage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	/// <summary>
	/// Resolves a path under the boss stage's UI root, UIRoot2, so the tests can name UI objects by
	/// their short path.
	/// </summary>
	static GameObject Ui(string path) => SceneBuilder.Get("UIRoot2/" + path);

	/// <summary>
	/// Asks BootTests which scene the boot flow would open next; the lobby and ending checks
	/// compare this with the expected name.
	/// </summary>
	static string Route() => BootTests.Route();

	/// <summary>
	/// Stage 25 loads with 120 boss coins, 2.5 hp and a gauge at 0.5. With 2.5 hp, Heart3 is active
	/// and half filled, two of the skill balls show, and the boss_start analytics hit carries the
	/// stage id.
	/// </summary>
	[Fact]
	public void BossStageTakesOverTheStageAndCallsTheBossThroughItsFlowchart()
	{
		PlayerPrefs.SetInt("boss_coin", 120);
		PlayerPrefs.SetFloat("Gauge", 0.5f);
		StageBossManger m = BossScene.Load(25, 2.5f);
		Host.Frame();
		Assert.Equal(120, m.coin);
		Assert.Equal(2.5f, m.hp);
		Assert.True(Ui("Hearts/Heart3").activeSelf);
		Assert.Equal(0.5f, Ui("Hearts/Heart3/Heart_fill").GetComponent<UISprite>().fillAmount);
		Assert.Equal(0.5f, Ui("Gauge").GetComponent<UISprite>().fillAmount);
		Assert.True(Ui("SkillGauge/Gball_2").activeSelf);
		Assert.False(Ui("SkillGauge/Gball_3").activeSelf);
		Assert.Contains("event game/boss_start/stage_id/25", GoogleAnalyticsV3.hits);
		Assert.Equal("2", SceneBuilder.Get<UISprite>("BackGround/Bg1").spriteName);

		// The knight walks in from the left. After 0.5 s it is still left of x -504 with its Move
		// trigger set. By 1 s it has reached that mark, and the wave bar shows Wave3 at x 115 with
		// wave3 on and wave4 off.
		Host.Run(0.5f);
		Assert.True(BossScene.Knight.transform.localPosition.x < -504);
		Assert.Contains("Move", Host.Triggers(SceneBuilder.Get<Animator>("CharacterPanel/Knight/body")));
		Host.Run(0.5f);
		Assert.True(BossScene.Knight.transform.localPosition.x >= -504);
		Assert.Equal("Wave3", Ui("waveControl/BossWave").GetComponent<UISprite>().spriteName);
		Assert.True(Ui("waveControl/wave3").activeSelf);
		Assert.False(Ui("waveControl/wave4").activeSelf);
		Assert.Equal(115, Ui("waveControl/BossWave").transform.localPosition.x);

		// By 2.5 s the loading panel is gone and Flowchart2 has run its Start block. The stage
		// stays paused, with the block panel up and the knight's collider off, until boss_start is
		// called.
		Host.Run(1.5f);
		Assert.False(Ui("LoadingPanel").activeSelf);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart2").executed);
		Assert.True(m.pause);
		Assert.True(Ui("BlockPanel").activeSelf);
		Assert.False(BossScene.Knight.GetComponent<BoxCollider2D>().enabled);

		// boss_start spawns one Boss2 clone carrying BossAct2 at the knight's height, unpauses the
		// stage and re-enables the knight's collider. The warning panel goes away within 3 s, and
		// then the boss clip plays on the camera's AudioSource.
		m.boss_start();
		Host.Frame();
		GameObject boss = BossScene.Clones("Boss2").Single();
		Assert.NotNull(boss.GetComponent<BossAct2>());
		Assert.Equal(BossScene.Knight.transform.position.y, boss.transform.position.y);
		Assert.False(m.pause);
		Assert.True(BossScene.Knight.GetComponent<BoxCollider2D>().enabled);
		Assert.True(Ui("WarningPanel").activeSelf);
		Host.Run(3);
		Assert.False(Ui("WarningPanel").activeSelf);
		Assert.Equal("boss", Ui("Camera").GetComponent<AudioSource>().clip.name);
		Assert.True(Ui("Camera").GetComponent<AudioSource>().isPlaying);
		// No escort has spawned at 3 s after boss_start. Five seconds later exactly one Mob_01 is
		// present, with mob_id 1.
		Assert.Empty(BossScene.Clones("Mob_01"));
		Host.Run(5);
		GameObject escort = BossScene.Clones("Mob_01").Single();
		Assert.Equal(1, escort.GetComponent<MobAct>().mob_id);
	}

	// Every mob kind that an escort row can name walks in the boss stage, whose SceneManager carries
	// only StageBossManger; Mob_08 walks between its Move_On and Move_Off animation events.
	[Fact]
	public void EveryMobKindWalksInTheBossStage()
	{
		BossScene.Boss(25);
		foreach (int id in new[] { 5, 8, 11, 26, 226 })
		{
			// Pads the id to two digits for the prefab name: 5 gives Mob_05 and 8 gives Mob_08,
			// while 11, 26 and 226 stay as written.
			GameObject mob = Object.Instantiate(Resources.Load("Prefabs/Mobs/Mob_" + id.ToString().PadLeft(2, '0'))) as GameObject;
			// The act is taken as the first MonoBehaviour and mob_id is set by reflection, so the
			// same code serves any act class. The field must be public and named mob_id, or
			// GetField returns null and SetValue throws.
			MonoBehaviour act = mob.GetComponent<MonoBehaviour>();
			act.GetType().GetField("mob_id").SetValue(act, id);
			mob.transform.parent = SceneBuilder.Get("CharacterPanel").transform;
			// Each mob starts at the right-hand spawn point and receives Move_On. Half a second
			// later it must be left of that point.
			mob.transform.position = BossScene.Manager.monsterCreatorR.transform.position;
			Host.Send(mob, "Move_On");
			Host.Run(0.5f);
			Assert.True(mob.transform.position.x < BossScene.Manager.monsterCreatorR.transform.position.x);
		}
	}

	// Fire, sword and skill hits, as every boss takes them: its 5 hp less 1, 3 and 3.
	static void Kill(GameObject boss)
	{
		BossScene.Hit(boss, "Fire");
		BossScene.Hit(boss, "Sword");
		BossScene.Hit(boss, "Skill");
	}

	// After Kill: the boss walks to its death spot, drops its coin, then its Dead animation ends
	// in PlayFlow (an animation event); returns once the slow motion is over.
	static void Die(GameObject boss)
	{
		// Three seconds cover the walk to the death spot and the coin drop. At that point the Dead
		// trigger, the boss's enabled AudioSource and exactly one Coin clone are expected.
		Host.Run(3);
		Assert.Contains("Dead", Host.Triggers(boss.GetComponent<Animator>()));
		Assert.True(boss.GetComponent<AudioSource>().enabled);
		Assert.Single(BossScene.Clones("Coin"));
		// Two more seconds let the slow motion run out, which shows as timeScale back at 1.
		Host.Run(2);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Boss2ThrowsBombsThatSwordsBreakAndEndsInItsFlowchart()
	{
		GameObject boss = BossScene.Boss(25);
		BossAct2 act = boss.GetComponent<BossAct2>();
		Animator anim = boss.GetComponent<Animator>();
		// After 1 s the boss stands between local x 270 and 285 and has triggered Attack. The
		// Attack state is then set by hand before Bumb_act throws the single bomb.
		Host.Run(1);
		Assert.InRange(boss.transform.localPosition.x, 270, 285);
		Assert.Contains("Attack", Host.Triggers(anim));
		Host.SetState(anim, "Attack");
		act.Bumb_act();
		GameObject bomb = BossScene.Clones("Boom").Single();
		Boom_Act boom = bomb.GetComponent<Boom_Act>();
		// The bomb starts at 15 hp. A sword hit while it is in the air leaves the hp at 15 but
		// knocks the bomb back, so its x is smaller on the next frame.
		Assert.Equal(15, boom.hp);
		Host.Frame();
		float x = bomb.transform.position.x;
		BossScene.Hit(bomb, "Sword");
		Assert.Equal(15, boom.hp);
		Host.Frame();
		Assert.True(bomb.transform.position.x < x);
		// After a Ground hit the bomb turns kinematic and sword hits start to count. Four hits
		// take it from 15 to 3, so each costs 3. SoundBox3 plays, and the fifth hit destroys the
		// bomb, leaving one BoomEff.
		BossScene.Hit(bomb, "Ground");
		Assert.True(bomb.GetComponent<Rigidbody2D>().isKinematic);
		for (int i = 0; i < 4; i++) BossScene.Hit(bomb, "Sword");
		Assert.Equal(3, boom.hp);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox3").isPlaying);
		Host.Frame();
		// These checks use UnityEngine.Object's bool conversion, which becomes false once the
		// object is destroyed. That is why a Host.Frame comes before each check.
		Assert.True(bomb);
		BossScene.Hit(bomb, "Sword");
		Host.Frame();
		Assert.False(bomb);
		Assert.Single(BossScene.Clones("BoomEff"));

		// Back in Idle, fire and sword hits take 4 of the boss's 5 hp. After 0.2 s its DamageEff
		// shows and its animator runs at speed 2; the skill hit then finishes it.
		Host.SetState(anim, "Idle");
		BossScene.Hit(boss, "Fire");
		BossScene.Hit(boss, "Sword");
		Host.Run(0.2f);
		Assert.True(boss.transform.Find("DamageEff").gameObject.activeSelf);
		Assert.Equal(2, anim.speed);
		BossScene.Hit(boss, "Skill");
		Die(boss);
		// Once PlayFlow is called, the coin is collected within 1.4 s, the manager holds 1 coin
		// and pauses, and 2 s later Flowchart2_end runs Start.
		act.PlayFlow();
		Host.Run(1.4f);
		Assert.Empty(BossScene.Clones("Coin"));
		Assert.Equal(1, BossScene.Manager.coin);
		Assert.True(BossScene.Manager.pause);
		Host.Run(2);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart2_end").executed);
	}

	[Fact]
	public void Boss6RaisesTheTrapsAsItBombsAndClearsTheStage()
	{
		// Stage 65 shows the trap object at once. Trap_2 is frozen at speed 0 by 0.2 s and
		// receives Up by 1 s.
		GameObject boss = BossScene.Boss(65);
		BossAct2_2 act = boss.GetComponent<BossAct2_2>();
		Animator trap = SceneBuilder.Get<Animator>("StageUI/TrapObj/Trap_2");
		Assert.True(SceneBuilder.Get("StageUI/TrapObj").activeSelf);
		Host.Run(0.2f);
		Assert.Equal(0, trap.speed);
		Host.Run(0.8f);
		Assert.Contains("Up", Host.Triggers(trap));
		act.Bumb_act();
		// This boss's bomb starts at 84 hp, against 15 for stage 25.
		Assert.Equal(84, BossScene.Clones("Boom").Single().GetComponent<Boom_Act>().hp);
		Kill(boss);
		Die(boss);
		// Die's wait also sends the trap Down again.
		Assert.Contains("Down", Host.Triggers(trap));
		act.PlayFlow();
		Host.Run(1.4f);
		Assert.Empty(BossScene.Clones("Coin"));
		// Coin goes from the dropped coin's 1 to 1 + 350 = 351, and the Clear panel shows.
		Assert.Equal(1 + 350, BossScene.Manager.coin);
		Assert.True(Ui("Clear").activeSelf);
	}

	[Fact]
	public void Boss4FiresRocketsAtTheTargetsAndClearsTheStage()
	{
		// The boss stops between local x 170 and 185 by 1.5 s, and Bumb_act fires exactly one
		// Rocket with one RocketFog.
		GameObject boss = BossScene.Boss(45);
		BossAct4 act = boss.GetComponent<BossAct4>();
		Host.Run(1.5f);
		Assert.InRange(boss.transform.localPosition.x, 170, 185);
		Assert.Contains("Attack", Host.Triggers(boss.GetComponent<Animator>()));
		act.Bumb_act();
		GameObject rocket = BossScene.Clones("Rocket").Single(), fog = BossScene.Clones("RocketFog").Single();
		// The rocket climbs first and is gone within 2 s. Then exactly one of Target_1 to Target_5
		// is active, the one whose number target_num holds.
		float y = rocket.transform.position.y;
		Host.Frame();
		Assert.True(rocket.transform.position.y > y);
		Host.Run(2);
		Assert.False(rocket);
		GameObject target = SceneBuilder.Get("CharacterPanel/Target_" + PlayerPrefs.GetInt("target_num", 0));
		Assert.True(target.activeSelf);
		Assert.Single(Enumerable.Range(1, 5), i => SceneBuilder.Get("CharacterPanel/Target_" + i).activeSelf);
		// Deletefog plus a Ground hit on the target's rocket remove both the fog and the rocket
		// and leave one BoomEff2. Bumb_act2 then fires a new rocket.
		fog.GetComponent<RocketFogAct>().Deletefog();
		BossScene.Hit(target.transform.Find("Rocket").gameObject, "Ground");
		Host.Frame();
		Assert.False(fog);
		Assert.Null(target.transform.Find("Rocket"));
		Assert.Single(BossScene.Clones("BoomEff2"));
		act.Bumb_act2();
		Assert.Single(BossScene.Clones("Rocket"));
		Kill(boss);
		Die(boss);
		act.PlayFlow();
		Host.Run(1.4f);
		Assert.True(Ui("Clear").activeSelf);
	}

	[Fact]
	public void Boss12BombsAndDrillsAndClearsTheStage()
	{
		// Stage 125 uses BossAct6, Trap_1 and a drill collider on the boss's Drill child.
		GameObject boss = BossScene.Boss(125);
		BossAct6 act = boss.GetComponent<BossAct6>();
		Animator trap = SceneBuilder.Get<Animator>("StageUI/TrapObj/Trap_1");
		BoxCollider2D drill = boss.transform.Find("Drill").GetComponent<BoxCollider2D>();
		Host.Run(1);
		Assert.Equal(0, trap.speed);
		Assert.Contains("Up", Host.Triggers(trap));
		act.Bumb_act();
		// The bomb here starts at 1440 hp.
		Assert.Equal(1440, BossScene.Clones("Boom").Single().GetComponent<Boom_Act>().hp);
		// Three calls of Change_attack_flug leave the drill off. After 8 s the trap goes Down, the
		// boss stands between -145 and -115 and drills with Attack2 with the collider on. Three
		// more calls switch it off.
		for (int i = 0; i < 3; i++) act.Change_attack_flug();
		Assert.False(drill.enabled);
		Host.Run(8);
		Assert.Contains("Down", Host.Triggers(trap));
		Assert.InRange(boss.transform.localPosition.x, -145, -115);
		Assert.Contains("Attack2", Host.Triggers(boss.GetComponent<Animator>()));
		Assert.True(drill.enabled);
		for (int i = 0; i < 3; i++) act.Change_attack_flug();
		Assert.False(drill.enabled);
		Kill(boss);
		Die(boss);
		act.PlayFlow();
		Host.Run(1.4f);
		Assert.True(Ui("Clear").activeSelf);
	}

	[Fact]
	public void Boss10ShootsAndItsDeathEndsAreaOne()
	{
		// Tutorial 4, current stage 105 and a saved coin string of 1000 are in place before the
		// last boss of area one loads.
		PlayerPrefs.SetInt("tutorial", 4);
		PlayerPrefs.SetInt("c_stage_id", 105);
		PlayerPrefs.SetString("coin", "1000");
		GameObject boss = BossScene.Boss(105);
		BossAct10 act = boss.GetComponent<BossAct10>();
		// The boss sits 0.07 below the knight's height, compared to 4 decimal places.
		Assert.Equal(BossScene.Knight.transform.position.y - 0.07f, boss.transform.position.y, 4);
		Host.Run(2);
		Assert.True(boss.transform.localPosition.x <= 180);
		Assert.Contains("Attack1", Host.Triggers(boss.GetComponent<Animator>()));
		act.Shoot1Act();
		GameObject shot = BossScene.Clones("Shoot1").Single();
		// The shot starts at 480 hp, a sword hit costs 3 (480 to 477), and touching the knight
		// destroys it with one BoomEff2.
		Assert.Equal(480, shot.GetComponent<BossShoot_1_Act>().hp);
		float x = shot.transform.position.x;
		Host.Frame();
		Assert.True(shot.transform.position.x < x);
		BossScene.Hit(shot, "Sword");
		Assert.Equal(477, shot.GetComponent<BossShoot_1_Act>().hp);
		BossScene.Hit(shot, "Knight");
		Host.Frame();
		Assert.False(shot);
		Assert.Single(BossScene.Clones("BoomEff2"));
		act.Shoot1Act();
		act.Shoot2Act();
		Assert.Single(BossScene.Clones("Shoot2"));
		// Killing the boss removes every Shoot1 and Shoot2 by the next frame, drops one coin and
		// disables its collider. After 0.4 s the saved coin string goes from 1000 to 1001.
		Kill(boss);
		Host.Frame();
		Assert.Empty(BossScene.Clones("Shoot1").Concat(BossScene.Clones("Shoot2")));
		Assert.Single(BossScene.Clones("Coin"));
		Assert.False(boss.GetComponent<BoxCollider2D>().enabled);
		Host.Run(0.4f);
		Assert.Equal("1001", PlayerPrefs.GetString("coin", ""));
		Host.Run(3);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart10_end").executed);

		// FinalBossClear shows BossEndPanel. FinalBossClear2 loads Loading_Lobby with c_stage_id
		// and n_stage_id at 111, the first stage of Dungeon11, lobby2_flug 1 and lock_clear 0, so
		// the route is Lobby2_first.
		StageBossManger m = BossScene.Manager;
		m.FinalBossClear();
		Assert.True(Ui("BossEndPanel").activeSelf);
		m.FinalBossClear2();
		Host.Frame();
		Assert.Equal("Loading_Lobby", Application.loadedLevelName);
		Assert.Equal(111, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(111, PlayerPrefs.GetInt("n_stage_id", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("lobby2_flug", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("lock_clear", 0));
		Assert.Equal("Lobby2_first", Route());
	}

	[Fact]
	public void Boss10DiesWhenItsHpComesToExactlyZero()
	{
		GameObject boss = BossScene.Boss(105);
		// Five Knight hits bring the boss's 5 hp to exactly zero, which is enough for it to drop
		// its coin and lose its collider.
		for (int i = 0; i < 5; i++) BossScene.Hit(boss, "Knight");
		Host.Frame();
		Assert.Single(BossScene.Clones("Coin"));
		Assert.False(boss.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void Boss16FreezesTheTrapsBombsAndEndsInGameSuccessOrItsFlowchart()
	{
		GameObject boss = BossScene.Boss(165);
		BossAct16 act = boss.GetComponent<BossAct16>();
		Animator trap = SceneBuilder.Get<Animator>("StageUI/TrapObj/Trap_1");
		// Trap_1 is frozen at speed 0 and receives Up by 1 s; this boss's bomb starts at 12900 hp.
		Host.Run(1);
		Assert.Equal(0, trap.speed);
		Assert.Contains("Up", Host.Triggers(trap));
		act.Bumb_act();
		Assert.Equal(12900, BossScene.Clones("Boom").Single().GetComponent<Boom_Act>().hp);
		Kill(boss);
		Die(boss);
		Assert.Contains("Down", Host.Triggers(trap));
		act.PlayFlow();
		Host.Run(1.4f);
		Assert.True(Ui("Clear").activeSelf);
		// The first PlayFlow only clears the stage and leaves Flowchart16_end unrun. After
		// SetBoss16Flug, the same call runs that flowchart within 3.4 s.
		Assert.Empty(SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart16_end").executed);

		BossScene.Manager.SetBoss16Flug();
		act.PlayFlow();
		Host.Run(3.4f);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart16_end").executed);
	}

	[Fact]
	public void Boss18BombsDivesAtTheKnightAndACriticalHitShakesTheCamera()
	{
		// With point_c at 10000, the fire hit further down is expected to come out as a critical
		// one.
		PlayerPrefs.SetInt("point_c", 10000);
		GameObject boss = BossScene.Boss(185);
		BossAct18 act = boss.GetComponent<BossAct18>();
		Animator anim = boss.GetComponent<Animator>();
		Host.Run(2);
		Assert.InRange(boss.transform.localPosition.x, 170, 185);
		Assert.Contains("Attack", Host.Triggers(anim));
		act.Bumb_act();
		act.Bumb_act2();
		// Bumb_act and Bumb_act2 each add one rocket and one fog, two of each in all.
		Assert.Equal(2, BossScene.Clones("Rocket").Length);
		Assert.Equal(2, BossScene.Clones("RocketFog").Length);
		// The dive runs in steps. Change_attack_flug plus 8.1 s gives High. Attack_flug_change_4
		// plus 3 s gives Down within 5 of the knight's x. Attack2_end plus 3 s gives Attack2 back
		// at x 180 or more.
		act.Change_attack_flug();
		Host.Run(8.1f);
		Assert.Contains("High", Host.Triggers(anim));
		act.Attack_flug_change_4();
		Host.Run(3);
		Assert.Contains("Down", Host.Triggers(anim));
		Assert.InRange(boss.transform.localPosition.x, BossScene.Knight.transform.localPosition.x - 5, BossScene.Knight.transform.localPosition.x + 5);
		act.Attack2_end();
		Host.Run(3);
		Assert.Contains("Attack2", Host.Triggers(anim));
		Assert.True(boss.transform.localPosition.x >= 180);

		// One critical fire hit sets the knight camera's shake to 0.5 and spawns one Critical. The
		// camera leaves its rest position on the next frame and is back on it after Die.
		Transform cam = SceneBuilder.Get("CharacterPanel/Knight/Camera").transform;
		Vector3 rest = cam.localPosition;
		BossScene.Hit(boss, "Fire");
		Assert.Equal(0.5f, cam.GetComponent<CameraShake>().shake);
		Assert.Single(BossScene.Clones("Critical"));
		Host.Frame();
		Assert.NotEqual(rest, cam.localPosition);
		Die(boss);
		Assert.Equal(rest, cam.localPosition);
		act.PlayFlow();
		Host.Run(3.4f);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart18_end").executed);
	}

	[Fact]
	public void Boss20ShootsOpensThePortalAndItsDeathLeadsToTheEnding()
	{
		PlayerPrefs.SetInt("tutorial", 4);
		PlayerPrefs.SetString("coin", "1000");
		GameObject boss = BossScene.Boss(205);
		BossAct20 act = boss.GetComponent<BossAct20>();
		Host.Run(2);
		Assert.Contains("Attack1", Host.Triggers(boss.GetComponent<Animator>()));
		act.Shoot1Act();
		// The first shot of this boss starts at 93000 hp.
		Assert.Equal(93000, BossScene.Clones("Shoot1").Single().GetComponent<BossShoot_1_Act>().hp);
		act.Shoot3Act();
		// Shoot3Act activates the BossShoot3_ object that boss_target_num names.
		Assert.True(SceneBuilder.Get("CharacterPanel/BossShoot3_" + PlayerPrefs.GetInt("boss_target_num", 0)).activeSelf);
		// Killing this boss clears Shoot1, drops one coin, leaves the manager with 1 coin and sets
		// Portal to 1. After 0.4 s the saved coins go from 1000 to 1002, and a second later Ending
		// is 1 and Loading_Lobby leads to Ending.
		Kill(boss);
		Host.Frame();
		Assert.Empty(BossScene.Clones("Shoot1"));
		Assert.Single(BossScene.Clones("Coin"));
		Assert.Equal(1, BossScene.Manager.coin);
		Assert.Equal(1, PlayerPrefs.GetInt("Portal", 0));
		Host.Run(0.4f);
		Assert.Equal("1002", PlayerPrefs.GetString("coin", ""));
		Host.Run(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Ending", 0));
		Assert.Equal("Loading_Lobby", Application.loadedLevelName);
		Assert.Equal("Ending", Route());
		// In the Ending scene, Go_Lobby loads Lobby2_ending and the route no longer points to
		// Ending.
		SceneBuilder.Load("Ending", "Ending:EndingAct");
		SceneBuilder.Get<EndingAct>("Ending").Go_Lobby();
		Host.Frame();
		Assert.Equal("Lobby2_ending", Application.loadedLevelName);
		Assert.NotEqual("Ending", Route());
	}

	[Fact]
	public void KnightMovesFightsDiesRevivesAndPausesInTheBossStage()
	{
		GameObject boss = BossScene.Boss(25), knight = BossScene.Knight;
		StageBossManger m = BossScene.Manager;
		Animator anim = SceneBuilder.Get<Animator>("CharacterPanel/Knight/body");
		KnightBodyAct body = anim.GetComponent<KnightBodyAct>();
		float x = knight.transform.localPosition.x;
		// GoRight moves the knight right and raises Speed. GoLeft flips localScale.x to -1 and
		// moves it left; each direction is released before the next step.
		m.GoRight();
		Host.Run(0.5f);
		Assert.True(knight.transform.localPosition.x > x);
		Assert.True(Host.Float(anim, "Speed") > 0);
		m.GoRight_Release();
		m.GoLeft();
		Assert.Equal(-1, knight.transform.localScale.x);
		x = knight.transform.localPosition.x;
		Host.Run(1.5f);
		Assert.True(knight.transform.localPosition.x < x);
		m.GoLeft_Release();

		// A sword attack sets attack_flag and plays SoundBox2. SwordOn enables the sword collider
		// and clears the flag, and SwordOff disables the collider.
		m.swordAttack();
		Assert.Contains("Attack", Host.Triggers(anim));
		Assert.True(m.attack_flag);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox2").isPlaying);
		body.SwordOn();
		Assert.True(SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/body/Sword").enabled);
		Assert.False(m.attack_flag);
		body.SwordOff();
		Assert.False(SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/body/Sword").enabled);
		// With the gauge full, the same call becomes Skill1 and empties the gauge. SkillOn spawns
		// one Skill1, which is gone by 0.4 s.
		Ui("Gauge").GetComponent<UISprite>().fillAmount = 1;
		m.swordAttack();
		Assert.Contains("Skill1", Host.Triggers(anim));
		Assert.Equal(0, Ui("Gauge").GetComponent<UISprite>().fillAmount);
		body.SkillOn();
		Assert.Single(BossScene.Clones("Skill1"));
		Host.Run(0.4f);
		Assert.Empty(BossScene.Clones("Skill1"));
		Assert.False(m.attack_flag);

		// Two fire presses in a row give only one Fire1. After 0.3 s, another press, a 0.3 s hold
		// and the release bring the count to 3.
		m.fireAttack();
		m.fireAttack();
		Assert.Single(BossScene.Clones("Fire1"));
		Host.Run(0.3f);
		m.fireAttack();
		m.fireAttack_Pressed();
		Host.Run(0.3f);
		m.fireAttack_Release();
		Assert.Equal(3, BossScene.Clones("Fire1").Length);

		// Each boss contact costs one hp. The first takes hp from 3 to 2, empties Heart3 and
		// resets lrchecker. The third triggers Dead, disables the knight's collider and sets
		// timeScale to 0.1.
		Host.Send(knight, "OnTriggerEnter2D", boss.GetComponent<BoxCollider2D>());
		Assert.Equal(2, m.hp);
		Assert.Equal(0, m.lrchecker);
		Assert.Equal(0, Ui("Hearts/Heart3/Heart_fill").GetComponent<UISprite>().fillAmount);
		Host.Send(knight, "OnTriggerEnter2D", boss.GetComponent<BoxCollider2D>());
		Host.Send(knight, "OnTriggerEnter2D", boss.GetComponent<BoxCollider2D>());
		Assert.Contains("Dead", Host.Triggers(anim));
		Assert.False(knight.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(0.1f, Time.timeScale);
		// After 3.1 s, time is back at 1 with WhitePanel and Lose shown. Three seconds later they
		// give way to GameOver, whose Revival button stays disabled with the ad-off sprite here,
		// unlike the ad test below.
		Host.Run(3.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Ui("WhitePanel").activeSelf);
		Assert.True(Ui("Lose").activeSelf);
		Host.Run(3);
		Assert.False(Ui("Lose").activeSelf);
		Assert.False(Ui("WhitePanel").activeSelf);
		Assert.True(Ui("GameOver").activeSelf);
		Assert.False(Ui("GameOver/Revival").GetComponent<UIButton>().enabled);
		Assert.Equal("Button_AdOff", Ui("GameOver/Revival").GetComponent<UISprite>().spriteName);

		// Revival puts the knight at x -437 with 2 hp, Heart2 full and its collider on, adds one
		// R_buff, and replaces the boss with a fresh Boss2 clone.
		m.Revival();
		Host.Frame();
		Assert.Equal(-437, knight.transform.localPosition.x);
		Assert.Equal(2, m.hp);
		Assert.Equal(1, Ui("Hearts/Heart2/Heart_fill").GetComponent<UISprite>().fillAmount);
		Assert.True(knight.GetComponent<BoxCollider2D>().enabled);
		Assert.Contains("Revival", Host.Triggers(anim));
		Assert.Single(BossScene.Clones("R_buff"));
		Assert.False(boss);
		Assert.Single(BossScene.Clones("Boss2"));

		// ShowPausePanel stops time. An application pause and resume reopens the pause panel. On
		// Android, Escape pauses the game until the exit panel's Cencle resumes it.
		m.ShowPausePanel();
		Assert.Equal(0, Time.timeScale);
		Assert.True(Ui("PausePanel").activeSelf);
		Assert.Equal("Button_SoundOn", Ui("PausePanel/Sound").GetComponent<UISprite>().spriteName);
		m.Resume_click();
		Assert.Equal(1, Time.timeScale);
		Assert.False(Ui("PausePanel").activeSelf);
		Host.SendAll("OnApplicationPause", true);
		Host.SendAll("OnApplicationPause", false);
		Assert.True(Ui("PausePanel").activeSelf);
		m.Resume_click();
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Key(KeyCode.Escape, true);
		Host.Frame();
		Host.Key(KeyCode.Escape, false);
		Assert.True(m.pause);
		Assert.Equal(0, Time.timeScale);
		SceneBuilder.Get<ExitAct>("UIRoot2/ExitPanel").Cencle();
		Assert.False(m.pause);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Ui("ExitPanel").activeSelf);
	}

	[Fact]
	public void ClearingABossStageSavesTheGoldMovesTheStagesOnAndGoesBackToTheLobby()
	{
		PlayerPrefs.SetInt("tutorial", 4);
		PlayerPrefs.SetInt("c_stage_id", 45);
		PlayerPrefs.SetInt("boss_coin", 200);
		PlayerPrefs.SetString("coin", "1000");
		BossScene.Boss(45);
		// Running 8 s lets an escort spawn, so the next frame can show GameSuccess removing it
		// along with any coins.
		Host.Run(8);
		GameObject escort = BossScene.Clones("Mob_01").Single();
		StageBossManger m = BossScene.Manager;
		m.GameSuccess();
		// The coin total is 200 boss coins + 2 + the 250 bonus = 452, with the white and Clear
		// panels shown.
		Assert.Equal(200 + 2 + 250, m.coin);
		Assert.True(Ui("WhitePanel").activeSelf);
		Assert.True(Ui("Clear").activeSelf);
		// Two pause and resume cycles hide Clear/root behind the pause panel until Resume_click
		// brings it back and the win clip plays.
		Host.SendAll("OnApplicationPause", true);
		Host.SendAll("OnApplicationPause", false);
		Host.SendAll("OnApplicationPause", true);
		Host.SendAll("OnApplicationPause", false);
		Assert.False(Ui("Clear/root").activeSelf);
		Assert.True(Ui("PausePanel").activeSelf);
		m.Resume_click();
		Assert.True(Ui("Clear/root").activeSelf);
		Assert.Equal("win", SceneBuilder.Get<AudioSource>("SoundBox4").clip.name);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox4").isPlaying);
		Host.Frame();
		Assert.False(escort);
		Assert.Empty(BossScene.Clones("Coin"));

		// GameSuccess_motion moves c_stage_id and n_stage_id from 45 to 51, the first stage of
		// Dungeon05, and sets lock_clear. It shows "x 452" with the 250 bonus and saves 1000 + 452
		// = 1452.
		m.GameSuccess_motion();
		Assert.Equal(51, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(51, PlayerPrefs.GetInt("n_stage_id", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("lock_clear", 0));
		Assert.True(Ui("ResultPanel").activeSelf);
		Assert.Equal("x 452", Ui("ResultPanel/CoinResult").GetComponent<UILabel>().text);
		Assert.Equal("(BONUS: 250)", Ui("ResultPanel/CoinResult2").GetComponent<UILabel>().text);
		Assert.False(Ui("ResultPanel/Goldx2").GetComponent<UIButton>().enabled);
		Assert.Equal("1452", PlayerPrefs.GetString("coin", ""));
		// GoLobby sets LobbyFlug to 0, and the route leads to Lobby.
		m.GoLobby();
		Host.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("LobbyFlug", -1));
		Assert.Equal("Lobby", Route());
	}

	[Fact]
	public void ReplayingAnOldBossStageMovesOnlyTheNextStageAndAGoldAdPaysItsCoinOnceMore()
	{
		// Stage 111 is already reached. Clearing stage 45 therefore leaves c_stage_id at 111, sets
		// only n_stage_id to 51 and keeps lock_clear at 0.
		PlayerPrefs.SetInt("c_stage_id", 111);
		UnityEngine.Advertisements.Advertisement.Initialize("game");
		StageBossManger m = BossScene.Load(45);
		Host.Frame();
		// With no coin saved before, the 300 is stored as it is. Once ads are initialised,
		// Goldx2_click pays it a second time (600) and then disables the button.
		m.coin = 300;
		m.GameSuccess_motion();
		Assert.Equal(111, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(51, PlayerPrefs.GetInt("n_stage_id", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("lock_clear", 0));
		Assert.True(Ui("ResultPanel/Goldx2").GetComponent<UIButton>().enabled);
		Assert.Equal("300", PlayerPrefs.GetString("coin", ""));
		m.Goldx2_click();
		Assert.Equal("600", PlayerPrefs.GetString("coin", ""));
		Assert.Equal("x 600", Ui("ResultPanel/CoinResult").GetComponent<UILabel>().text);
		Assert.False(Ui("ResultPanel/Goldx2").GetComponent<UIButton>().enabled);
		// Retry loads Loading with stage_id set back to 45.
		m.Retry_click();
		Host.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(45, PlayerPrefs.GetInt("stage_id"));
	}

	[Fact]
	public void ARevivalAdBringsTheKnightBackOnceInTheBossStage()
	{
		UnityEngine.Advertisements.Advertisement.Initialize("game");
		GameObject boss = BossScene.Boss(25);
		StageBossManger m = BossScene.Manager;
		// With ads initialised, three boss contacts and 6.1 s reach GameOver with Revival enabled.
		// After Revival_click, a later GameFail_motion shows the button disabled, so the ad
		// revival is offered once.
		for (int i = 0; i < 3; i++) Host.Send(BossScene.Knight, "OnTriggerEnter2D", boss.GetComponent<BoxCollider2D>());
		Host.Run(6.1f);
		Assert.True(Ui("GameOver/Revival").GetComponent<UIButton>().enabled);
		m.Revival_click();
		Assert.False(Ui("GameOver").activeSelf);
		Assert.False(Ui("BlockPanel").activeSelf);
		Assert.Equal(2, m.hp);
		m.GameFail_motion();
		Assert.False(Ui("GameOver/Revival").GetComponent<UIButton>().enabled);
	}

	[Fact]
	public void TheBossBuffRaisesItsHpAndCoinsAndArmourCutsTheKnightsLoss()
	{
		PlayerPrefs.SetInt("point_d", 1800);
		StageBossManger m = BossScene.Load(25);
		Host.Run(2.5f);
		// With point_d at 1800 and Boss_Plus(100, 100), the boss spawns with hp 10 and coin_count
		// 2. A contact then leaves the knight at 2.1 hp rather than 2, with Heart3 at 0.2.
		m.Boss_Plus(100, 100);
		m.boss_start();
		Host.Frame();
		BossAct2 boss = BossScene.Clones("Boss2").Single().GetComponent<BossAct2>();
		Assert.Equal(10, boss.hp);
		Assert.Equal(2, boss.coin_count);
		Host.Send(BossScene.Knight, "OnTriggerEnter2D", boss.GetComponent<BoxCollider2D>());
		Assert.Equal(2.1f, m.hp, 4);
		Assert.Equal(0.2f, Ui("Hearts/Heart3/Heart_fill").GetComponent<UISprite>().fillAmount);
	}

	[Fact]
	public void APartialBossCoinBonusAddsItsShareOfTheCoins()
	{
		StageBossManger m = BossScene.Load(25);
		// The loaded Boss2 asset's coin_count is set to 10 before the spawn, so Boss_Plus(0, 20)
		// adds 20% of it: 10 + 2 = 12.
		Host.Run(2.5f);
		((GameObject)Resources.Load("Prefabs/Boss/Boss2")).GetComponent<BossAct2>().coin_count = 10;
		m.Boss_Plus(0, 20);
		m.boss_start();
		Host.Frame();
		Assert.Equal(12, BossScene.Clones("Boss2").Single().GetComponent<BossAct2>().coin_count);
	}
}
