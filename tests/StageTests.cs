/*
 * Exercises the stage manager end to end by building the scene with StageScene.Load, advancing
 * simulated time with Host.Run and Host.Frame, and delivering trigger and lifecycle messages
 * through Host.Send and Host.SendAll. Results are read from UI objects, tags, animator triggers
 * and PlayerPrefs. The helpers build on each other: Begin gets a stage past its start panel,
 * ClearWave waits for a wave's spawns and kills them, Wave2 resets the host and plays up to the
 * second wave, and Drops kills a mob and reports what it left behind. Facts that visit several
 * stages call Host.Reset between them, and Wave2 does so itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	/// <summary>
	/// Only objects given a tag through a '#' spec are found, for example Mob, Coin, Fire, Skill
	/// and Trap.
	/// </summary>
	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	static bool Active(string path) => SceneBuilder.Get(path).activeSelf;
	static Collider2D KnightCol => StageScene.Knight.GetComponent<BoxCollider2D>();
	static Collider2D SwordCol => SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/Sword");
	/// <summary>
	/// Delivers OnTriggerEnter2D to the target with the other collider as the argument, standing
	/// for the contact that physics would report.
	/// </summary>
	static void Hit(GameObject target, Collider2D by) => Host.Send(target, "OnTriggerEnter2D", by);

	// Loads the stage, runs its start panel and hands over to the first wave as the panel's tween does.
	static StageManger Begin(int stageId)
	{
		StageManger sm = StageScene.Load(stageId);
		// 2.7 s covers the start panel: the first fact sees it at 0.5 s and sees the block panel
		// gone by 2.8 s. Start_motion_end is then called by hand because nothing here plays the
		// panel's tween.
		Host.Run(2.7f);
		sm.Start_motion_end();
		return sm;
	}

	// Waits until a wave of n mobs has spawned, then the knight runs into each of them.
	static void ClearWave(int n)
	{
		// Mobs appear about 0.8 s apart (the first fact finds none at once and one after 0.85 s),
		// so n mobs need 0.8·n s plus a small margin, for example 1.65 s for two. The knight's
		// body collider then kills each mob, and the last 0.1 s lets deaths and the next wave's
		// setup run.
		Host.Run(0.8f * n + 0.05f);
		foreach (GameObject mob in Tagged("Mob")) Hit(mob, KnightCol);
		Host.Run(0.1f);
	}

	[Fact]
	public void StageStartSetsUpTheRowAndRunsTheStartPanelIntoTheFirstWave()
	{
		StageManger sm = StageScene.Load(33);
		// One frame lets the manager set up the stage row before anything is checked.
		Host.Frame();
		Assert.True(Active("UIRoot2/Hearts/Heart3"));
		// Stage 33 selects background "3", backdrop "Back_34", rain, the first trap, the second
		// skill ball and "bgm3"; the other weather and traps stay hidden.
		Assert.Equal("3", SceneBuilder.Get<UISprite>("StageUI/Bg02").spriteName);
		Assert.Equal("Back_34", SceneBuilder.Get<SpriteRenderer>("StageUI/Bg04").sprite.name);
		Assert.True(Active("StageUI/Rain"));
		Assert.False(Active("StageUI/Snow"));
		Assert.True(Active("CharacterPanel/TrapObj/Traps_01"));
		Assert.False(Active("CharacterPanel/TrapObj/Traps_02"));
		Assert.True(Active("UIRoot2/SkillGauge/Gball_2"));
		Assert.Equal("bgm3", SceneBuilder.Get<AudioSource>("UIRoot2/Camera").clip.name);
		Assert.Contains("event game/start/stage_id/33", GoogleAnalyticsV3.hits);

		// Half a second in, the start panel is up with the stage name, the block panel stops input
		// and the manager stays paused.
		Host.Run(0.5f);
		Assert.True(Active("UIRoot2/StartPanel"));
		Assert.Equal("비 내리는 늪", SceneBuilder.Get<UILabel>("UIRoot2/StartPanel/Stage_name").text);
		Assert.True(Active("UIRoot2/BlockPanel"));
		Assert.False(Active("UIRoot2/LoadingPanel"));
		Assert.True(SceneBuilder.Get<AudioSource>("UIRoot2/Camera").isPlaying);
		Assert.True(sm.pause);
		// By 2.8 s in total the block panel is gone, but the start panel stays until
		// Start_motion_end.
		Host.Run(2.3f);
		Assert.False(Active("UIRoot2/BlockPanel"));

		sm.Start_motion_end();
		Assert.False(Active("UIRoot2/StartPanel"));
		Assert.False(sm.pause);
		// The first wave marker shows sprite "Wave2" and later markers show "Wave1"; markers
		// beyond the stage's waves, here wave4, stay hidden.
		Assert.Equal("Wave2", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/wave1").spriteName);
		Assert.Equal("Wave1", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/wave3").spriteName);
		Assert.False(Active("UIRoot2/waveControl/wave4"));
		Assert.Empty(Tagged("Mob"));
		// 0.85 s passes the 0.8 s spawn delay, so exactly one mob exists, and it is parented under
		// CharacterPanel.
		Host.Run(0.85f);
		GameObject mob = Assert.Single(Tagged("Mob"));
		Assert.Equal("Mob_01(Clone)", mob.name);
		Assert.Equal(1, mob.GetComponent<MobAct>().mob_id);
		Assert.Equal(SceneBuilder.Get("CharacterPanel").transform, mob.transform.parent);

		// A stage id never set is the first stage.
		StageScene.Load(0);
		Host.Run(0.35f);
		Assert.Equal("스테이지 1-1", SceneBuilder.Get<UILabel>("UIRoot2/StartPanel/Name").text);
	}

	[Fact]
	public void WavesFollowEachOtherAndTheLastEndsInTheClearWithTheCoinsLeftOnTheField()
	{
		StageManger sm = Begin(11);
		ClearWave(1);
		Assert.Equal("2", SceneBuilder.Get<UILabel>("UIRoot2/Wave/Wave_num").text);
		Assert.Equal("Wave2", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/wave2").spriteName);
		Host.Run(1.65f);
		GameObject[] wave = Tagged("Mob");
		Assert.Equal(2, wave.Length);
		Hit(wave[0], KnightCol);
		Host.Run(0.1f);
		Assert.DoesNotContain(wave[0], Tagged("Mob"));
		Assert.False(Active("UIRoot2/Clear"));
		Hit(wave[1], KnightCol);
		Host.Run(0.1f);

		// Each mob 1 drops two coins worth 1; nobody picked them: the clear collects them with the bonus.
		Assert.Empty(Tagged("Coin"));
		// Three mobs in total, one in the first wave and two in the second, each drop two coins
		// worth 1, giving 6. The clear gathers those coins and adds the 60 bonus, so the total is
		// 66.
		Assert.Equal(6 + 60, sm.coin);
		Assert.True(Active("UIRoot2/Clear"));
		Assert.True(Active("UIRoot2/WhitePanel"));
		Assert.Equal("win", SceneBuilder.Get<AudioSource>("SoundBox4").clip.name);

		// Clearing stage 11 moves both the cleared and the next-stage pointers to 12 and saves the
		// coin total as a string.
		sm.GameSuccess_motion();
		Assert.Equal(12, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(12, PlayerPrefs.GetInt("n_stage_id", 0));
		Assert.True(Active("UIRoot2/ResultPanel"));
		Assert.Equal("x 66", SceneBuilder.Get<UILabel>("UIRoot2/ResultPanel/CoinResult").text);
		Assert.Equal("(BONUS: 60)", SceneBuilder.Get<UILabel>("UIRoot2/ResultPanel/CoinResult2").text);
		// This fact never initializes Advertisement, unlike the ad facts below, and the gold
		// button stays disabled.
		Assert.False(SceneBuilder.Get<UIButton>("UIRoot2/ResultPanel/Goldx2").enabled);
		Assert.Equal("66", PlayerPrefs.GetString("coin", ""));

		// An area's last stage opens the next area; an old stage moves only the next-stage pointer.
		PlayerPrefs.SetInt("stage_id", 15);
		PlayerPrefs.SetInt("c_stage_id", 15);
		sm.GameSuccess_motion();
		Assert.Equal(21, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("lock_clear", 0));
		// Replaying stage 12 after the pointer reached 21 leaves it at 21 and only sets the
		// next-stage pointer to 13.
		PlayerPrefs.SetInt("stage_id", 12);
		sm.GameSuccess_motion();
		Assert.Equal(21, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(13, PlayerPrefs.GetInt("n_stage_id", 0));

		// GoLobby_nomal loads Loading_Lobby with LobbyFlug 1, while GoLobby on a fresh stage sets
		// it back to 0.
		sm.GoLobby_nomal();
		Host.Frame();
		Assert.Equal("Loading_Lobby", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("LobbyFlug", 0));
		StageScene.Load(11).GoLobby();
		Host.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("LobbyFlug", 1));
	}

	[Fact]
	public void TheKnightMovesTurnsAndStaysInsideTheStage()
	{
		StageManger sm = Begin(11);
		Transform knight = StageScene.Knight.transform;
		Animator animator = knight.GetComponent<Animator>();
		sm.GoRight();
		Host.Run(1);
		float x = knight.position.x;
		// The knight starts at x 0, so one second of holding right must move it past 0.1 and face
		// it right (scale +1).
		Assert.True(x > 0.1f, x.ToString());
		Assert.Equal(1, knight.localScale.x);
		Assert.Contains("Move", Host.Triggers(animator));
		Assert.True(Host.Float(animator, "Speed") > 0);

		// Releasing fires the animator's "Back" trigger; after 2 s the knight has stopped, and
		// half a second more leaves x and Speed unchanged.
		sm.GoRight_Release();
		Host.Run(2);
		Assert.Contains("Back", Host.Triggers(animator));
		x = knight.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, knight.position.x);
		Assert.Equal(0, Host.Float(animator, "Speed"));

		sm.GoLeft();
		Host.Run(1);
		// Moving left flips the knight to scale -1.
		Assert.Equal(-1, knight.localScale.x);
		Assert.True(knight.position.x < x);
		sm.GoLeft_Release();
		Host.Run(2);

		// Positions past the stage edge are pulled back within one frame: both 7.5 and -7.5 end at
		// ±7.21.
		knight.position = new Vector3(7.5f, knight.position.y, 0);
		Host.Frame();
		Assert.Equal(7.21f, knight.position.x, 3);
		knight.position = new Vector3(-7.5f, knight.position.y, 0);
		Host.Frame();
		Assert.Equal(-7.21f, knight.position.x, 3);
	}

	// Runs a skill's chain as its sprite animation's events do, then checks the knight can attack again.
	static void Chain(StageManger sm, params string[] names)
	{
		for (int i = 0; i < names.Length; i++)
		{
			// Each part is found by its clone name, so the previous part must have spawned it. Its
			// x scale is ±100, and the sign follows the facing.
			GameObject skill = GameObject.Find("Skill" + names[i] + "(Clone)");
			Assert.Equal(100, System.Math.Abs(skill.transform.localScale.x));
			// Every part but the last gets MakeSkill3_2, the same message for every chain, which
			// spawns the next part.
			if (i + 1 < names.Length) Host.Send(skill, "MakeSkill3_2");
			Host.Frame();
			// attack_flag stays set while any part of the chain lives, and it clears only once the
			// last part's SkillOff has run.
			Assert.True(sm.attack_flag);
			Host.Send(skill, "SkillOff");
			Host.Frame();
		}
		Assert.False(sm.attack_flag);
		Assert.Empty(Tagged("Skill"));
	}

	[Fact]
	public void SwordAttacksAndSkillsRunOutAndFreeTheKnight()
	{
		StageManger sm = Begin(11);
		GameObject knight = StageScene.Knight;
		Animator animator = knight.GetComponent<Animator>();
		KnightBodyAct body = knight.GetComponent<KnightBodyAct>();
		// An attack sets attack_flag and plays SoundBox2. A second call while it is set adds no
		// new Attack or Skill1 trigger.
		sm.swordAttack();
		Assert.True(sm.attack_flag);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox2").isPlaying);
		sm.swordAttack();
		Assert.Equal(new[] { "Attack" }, Host.Triggers(animator).Where(t => t == "Attack" || t == "Skill1"));
		// SwordOn opens the hitbox and clears attack_flag so the knight can act again; SwordOff
		// closes the hitbox.
		body.SwordOn();
		Assert.True(SwordCol.enabled);
		Assert.False(sm.attack_flag);
		body.SwordOff();
		Assert.False(SwordCol.enabled);

		// A full ball plays the skill; a full gauge then refills the ball it used.
		UISprite ball1 = SceneBuilder.Get<UISprite>("UIRoot2/SkillGauge/Gball_1/Power");
		UISprite gauge = SceneBuilder.Get<UISprite>("UIRoot2/Gauge");
		// A full ball with a full gauge turns the attack into Skill1. The gauge is spent to 0 to
		// refill the ball, so the ball still reads "SkillGauge_3".
		ball1.spriteName = "SkillGauge_3";
		gauge.fillAmount = 1;
		sm.swordAttack();
		Assert.Contains("Skill1", Host.Triggers(animator));
		Assert.Equal("SkillGauge_3", ball1.spriteName);
		Assert.Equal(0, gauge.fillAmount);

		for (int n = 1; n <= 6; n++)
		{
			PlayerPrefs.SetInt("skill_id", n);
			// attack_flag is set by hand as the skill animation would set it, and SkillOn then
			// spawns the skill chosen by skill_id under CharacterPanel.
			sm.attack_flag = true;
			body.SkillOn();
			GameObject skill = GameObject.Find("Skill" + n + "(Clone)");
			Assert.Equal(SceneBuilder.Get("CharacterPanel").transform, skill.transform.parent);
			Host.Frame();
			// Skills 1 and 2 are projectiles that appear 0.2–0.3 ahead of the fire point and fly
			// forward. They are destroyed with attack_flag cleared shortly after 0.3 s for skill 1
			// and 0.75 s for skill 2.
			if (n == 1 || n == 2)
			{
				float x = skill.transform.position.x;
				Assert.InRange(x - sm.firepoint.transform.position.x, 0.2f, 0.3f);
				Host.Run(n == 1 ? 0.3f : 0.75f);
				Assert.True(skill.transform.position.x > x);
				Assert.True(sm.attack_flag);
				Host.Run(0.1f);
				Assert.False(sm.attack_flag);
				// Unity's overloaded == reports a destroyed object as null.
				Assert.True(skill == null);
			}
			else if (n == 6)
			{
				// Skill 6 shows the knight's wing while it runs and hides it again once its single
				// part ends.
				Assert.True(Active("CharacterPanel/Knight/Wing"));
				Chain(sm, "6");
				Assert.False(Active("CharacterPanel/Knight/Wing"));
			}
			else if (n == 3) Chain(sm, "3", "3_2", "3_3", "3_4");
			else if (n == 4) Chain(sm, "4", "4_2", "4_3");
			else Chain(sm, "5", "5_2", "5_3", "5_4");
		}

		// Skill 2 flies as far at 25 frames a second as at 100.
		PlayerPrefs.SetInt("skill_id", 2);
		// Measures how far skill 2 travels in 0.4 s at the given frame step, then runs 0.5 s more
		// so this skill is gone before the next call.
		float Flight(float frame)
		{
			body.SkillOn();
			Host.Frame();
			Transform skill = GameObject.Find("Skill2(Clone)").transform;
			float x = skill.position.x;
			Host.Run(0.4f, frame);
			x = skill.position.x - x;
			Host.Run(0.5f);
			return x;
		}
		// The two distances agree to three decimals at 0.01 s and 0.04 s steps, so the flight
		// scales with frame time rather than frame count.
		Assert.Equal(Flight(0.01f), Flight(0.04f), 3);
	}

	[Fact]
	public void FireIsCastOnTapWithACooldownAndRepeatedWhileHeld()
	{
		StageManger sm = Begin(11);
		// The second tap falls inside the cooldown and casts nothing; after 0.32 s a tap casts
		// again, so the cooldown is at most 0.32 s.
		sm.fireAttack();
		sm.fireAttack();
		GameObject fire = Assert.Single(Tagged("Fire"));
		Assert.Equal("Fire1(Clone)", fire.name);
		Assert.Equal(sm.firepoint.transform.position, fire.transform.position);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox1").isPlaying);
		Host.Run(0.32f);
		sm.fireAttack();
		Assert.Equal(2, Tagged("Fire").Length);

		// Holding the button for one second adds three more casts (from 2 to 5), and releasing it
		// stops further casts.
		sm.fireAttack_Pressed();
		Host.Run(1);
		Assert.Equal(5, Tagged("Fire").Length);
		sm.fireAttack_Release();
		Host.Run(1);
		Assert.Equal(5, Tagged("Fire").Length);

		Host.Reset();
		// magic_id 5 selects Fire2 instead of Fire1.
		PlayerPrefs.SetInt("magic_id", 5);
		Begin(11).fireAttack();
		Assert.Equal("Fire2(Clone)", Assert.Single(Tagged("Fire")).name);
	}

	// Plays a stage up to its second wave, whose last mob is the one a test looks at.
	static GameObject Wave2(int stageId, string mob)
	{
		Host.Reset();
		// After wave 1, 1.65 s is enough for wave 2's two mobs (0.8 × 2 + 0.05). GameObject.Find
		// returns only one mob of the given name.
		Begin(stageId);
		ClearWave(1);
		Host.Run(1.65f);
		return GameObject.Find(mob);
	}

	// The coins and items that a hit, or hits in one frame, leave on the field.
	static int[] Drops(GameObject mob, params Collider2D[] by)
	{
		// The coins already present are kept aside so only this kill's drops are counted. All hits
		// land in the same frame before 0.05 s runs, and the mob must be destroyed. Items carry
		// the Coin tag too, so their worth appears among the sorted values.
		GameObject[] before = Tagged("Coin");
		foreach (Collider2D c in by) Hit(mob, c);
		Host.Run(0.05f);
		Assert.True(mob == null);
		return Tagged("Coin").Except(before).Select(c => c.GetComponent<CoinAct>().coin_plus).OrderBy(v => v).ToArray();
	}

	/// <summary>
	/// Counts only active objects, since GetComponentsInChildren skips inactive ones by default.
	/// </summary>
	static int Count(string name) => SceneBuilder.Get("CharacterPanel").GetComponentsInChildren<Transform>().Count(t => t.name == name);

	[Fact]
	public void MobsTakeTheKnightsDamageShowTheHitAndDropTheirCoinsAndItems()
	{
		GameObject mob = Wave2(21, "Mob_01(Clone)");
		StageManger sm = StageScene.Manager;
		// A trap hitting a mob shows no spark.
		Hit(mob, SceneBuilder.Get<BoxCollider2D>("CharacterPanel/TrapObj/Traps_01"));
		Assert.Equal(0, Count("Ray(Clone)"));
		GameObject fire = Object.Instantiate(Resources.Load("Prefabs/Fire/Fire1")) as GameObject;
		// A fire bolt shows the Ray spark, and after 0.35 s the mob has survived that single hit.
		Hit(mob, fire.GetComponent<Collider2D>());
		Assert.Equal(1, Count("Ray(Clone)"));
		Host.Run(0.35f);
		Assert.True(mob != null);
		// The sword kills mob 1, which leaves two coins worth 1 and one MobDead effect.
		Assert.Equal(new[] { 1, 1 }, Drops(mob, SwordCol));
		Assert.Equal(1, Count("MobDead(Clone)"));

		// A critical hit multiplies the damage, shows the critical and shakes the camera, which comes back to rest.
		GameObject second = Tagged("Mob").Single();
		Transform camera = SceneBuilder.Get("CharacterPanel/Knight/Camera").transform;
		Vector3 rest = camera.localPosition;
		// point_c 10000 forces a critical hit, which shows the Critical effect and sets the camera
		// shake to 0.5.
		sm.point_c = 10000;
		Hit(second, fire.GetComponent<Collider2D>());
		Assert.Equal(1, Count("Critical(Clone)"));
		Assert.Equal(0.5f, camera.GetComponent<CameraShake>().shake);
		Host.Frame();
		Assert.NotEqual(rest, camera.localPosition);
		// After 0.6 s the shake has decayed to 0 and the camera is back at its rest position. One
		// second later every hit and death effect is gone.
		Host.Run(0.6f);
		Assert.Equal(rest, camera.localPosition);
		Assert.Equal(0, camera.GetComponent<CameraShake>().shake);
		Assert.True(second == null);
		Host.Run(1);
		Assert.Equal(0, Count("Ray(Clone)") + Count("Critical(Clone)") + Count("MobDead(Clone)"));

		// Mob 13 explodes on the knight and leaves nothing; killed by the sword it drops coins and item3.
		GameObject bomb = Wave2(52, "Mob_13(Clone)");
		Assert.Equal(13, bomb.GetComponent<MobAct_13>().mob_id);
		Assert.Empty(Drops(bomb, KnightCol));
		Assert.Equal(1, Count("BoomEff(Clone)"));
		Host.Run(0.6f);
		Assert.Equal(0, Count("BoomEff(Clone)"));
		bomb = Wave2(52, "Mob_13(Clone)");
		GameObject skill = Object.Instantiate(Resources.Load("Prefabs/Skill/Skill1")) as GameObject;
		// Killed by a skill, mob 13 leaves two coins worth 2 and item3, worth 20.
		Assert.Equal(new[] { 2, 2, StageScene.ItemWorth[2] }, Drops(bomb, skill.GetComponent<Collider2D>()));
		Assert.Equal("item3(Clone)", Tagged("Coin").Single(c => c.GetComponent<ItemAct>() != null).name);

		// Mob 5 guards 2 s after 4 s of walking: hits then only show the grey spark.
		GameObject guard = Wave2(22, "Mob_05(Clone)");
		Animator animator = guard.GetComponentInChildren<Animator>();
		// The animator state is forced because Host does not play clips. After 4.1 s of walking
		// the mob fires "Defence".
		Host.SetState(animator, "Move");
		Host.Run(4.1f);
		Assert.Contains("Defence", Host.Triggers(animator));
		// A hit on a guarding mob shows only Ray_grey and does not kill it. Forcing the Defence
		// state for 2 s then leads to "Defence2".
		Hit(guard, KnightCol);
		Assert.Equal(0, Count("Ray(Clone)"));
		Assert.Equal(1, Count("Ray_grey(Clone)"));
		Host.Run(0.35f);
		Assert.True(guard != null);
		Host.SetState(animator, "Defence");
		Host.Run(2);
		Assert.Contains("Defence2", Host.Triggers(animator));
		// Once the guard drops, the knight kills mob 5, which leaves three coins worth 1 and
		// item2, worth 10.
		Assert.Equal(new[] { 1, 1, 1, StageScene.ItemWorth[1] }, Drops(guard, KnightCol));
		GameObject item = Tagged("Coin").Single(c => c.GetComponent<ItemAct>() != null);
		int coin = StageScene.Manager.coin;
		// An item left lying for 6 s disappears without adding to the stage coin.
		Host.Run(6);
		Assert.True(item == null);
		Assert.Equal(coin, StageScene.Manager.coin);
	}

	// A sword and a skill that both kill in the same frame: the mob dies and drops once.
	[Fact]
	public void TwoLethalHitsInOneFrameDropTheCoinsAndItemsOnce()
	{
		foreach (var (stage, name, drops) in new[] { (22, "Mob_05(Clone)", 4), (32, "Mob_08(Clone)", 4), (52, "Mob_13(Clone)", 3) })
		{
			GameObject mob = Wave2(stage, name);
			// point_a and point_m at 10000 make both the sword and the skill lethal. The expected
			// counts are the full drops of each mob: mob 5 and mob 8 leave 4, mob 13 leaves 3.
			StageScene.Manager.point_a = StageScene.Manager.point_m = 10000;
			GameObject skill = Object.Instantiate(Resources.Load("Prefabs/Skill/Skill1")) as GameObject;
			Assert.Equal(drops, Drops(mob, SwordCol, skill.GetComponent<Collider2D>()).Length);
			Assert.Equal(1, Count("MobDead(Clone)"));
		}
	}

	[Fact]
	public void SpawningMobsLeaveTheirFollowerAndTheHiddenWalkerVanishesPastTheKnight()
	{
		GameObject walker = Wave2(32, "Mob_08(Clone)");
		MobAct_08 act = walker.GetComponent<MobAct_08>();
		Assert.Equal(8, act.mob_id);
		float x = walker.transform.position.x;
		// Move_On disables the walker's collider while it moves, and Move_Off enables it again and
		// stops it.
		act.Move_On();
		Assert.False(walker.GetComponent<BoxCollider2D>().enabled);
		Host.Run(0.5f);
		Assert.NotEqual(x, walker.transform.position.x);
		act.Move_Off();
		Assert.True(walker.GetComponent<BoxCollider2D>().enabled);
		x = walker.transform.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, walker.transform.position.x);
		int coins = Tagged("Coin").Length;
		// Setting the walker two scale units behind the knight, on the side opposite its facing,
		// makes it vanish within one frame and leave no coins.
		walker.transform.position = StageScene.Knight.transform.position - new Vector3(2 * walker.transform.localScale.x, 0, 0);
		Host.Frame();
		Assert.True(walker == null);
		Assert.Equal(coins, Tagged("Coin").Length);

		// Mob 11 drops nothing when killed and leaves a Mob_211 running MobAct.
		Assert.Empty(Drops(Wave2(42, "Mob_11(Clone)"), KnightCol));
		Assert.Equal(211, GameObject.Find("Mob_211(Clone)").GetComponent<MobAct>().mob_id);

		// Mob 226 drops nothing when killed and leaves a Mob_326.
		GameObject big = Wave2(72, "Mob_226(Clone)");
		Assert.Equal(226, big.GetComponent<MobAct_226>().mob_id);
		Assert.Empty(Drops(big, KnightCol));
		Assert.Equal(326, GameObject.Find("Mob_326(Clone)").GetComponent<MobAct>().mob_id);

		// Mob 26 leaves a follower built from the Mob_226 prefab but with mob_id 26. The follower
		// drops nothing either, and the Mob_326 it leaves drops two coins worth 1.
		Assert.Empty(Drops(Wave2(62, "Mob_26(Clone)"), KnightCol));
		GameObject follower = GameObject.Find("Mob_226(Clone)");
		Assert.Equal(26, follower.GetComponent<MobAct_226>().mob_id);
		Assert.Empty(Drops(follower, KnightCol));
		Assert.Equal(new[] { 1, 1 }, Drops(GameObject.Find("Mob_326(Clone)"), KnightCol));
	}

	[Fact]
	public void CoinsAndItemsPickedByTheKnightReachTheStageCoin()
	{
		Assert.Equal(new[] { 2, 2, StageScene.ItemWorth[2] }, Drops(Wave2(52, "Mob_13(Clone)"), SwordCol));
		StageManger sm = StageScene.Manager;
		// The wave-1 mob's coins are worth 1, so filtering them out leaves only mob 13's two coins
		// and item3.
		GameObject[] drops = Tagged("Coin").Where(c => c.GetComponent<CoinAct>().coin_plus != 1).ToArray();
		GameObject item = drops.Single(c => c.GetComponent<ItemAct>() != null);
		GameObject[] coins = drops.Where(c => c != item).ToArray();
		// Only the knight's body collects pickups: the sword touching a coin leaves it in place.
		// The coin is worth 2 and the item 20, so the total is 22.
		Hit(coins[0], KnightCol);
		Hit(coins[1], SwordCol);
		Hit(item, KnightCol);
		Host.Frame();
		Assert.Equal(2 + StageScene.ItemWorth[2], sm.coin);
		Assert.Equal((2 + StageScene.ItemWorth[2]).ToString(), SceneBuilder.Get<UILabel>("UIRoot2/CoinLabel").text);
		Assert.True(coins[0] == null);
		Assert.True(item == null);
		Assert.True(coins[1] != null);
	}

	[Fact]
	public void TheKnightLosesHeartsByTheMobsBodyAndItsDefenceUnlessInSuperMode()
	{
		StageManger sm = Begin(33);
		Host.Run(0.85f);
		GameObject mob = Tagged("Mob").Single();
		Transform knight = StageScene.Knight.transform;
		float x = knight.position.x;
		// A mob's body hit sets lrchecker to 0 when the mob is to the right and 1 when it is to
		// the left, costs one heart (3 to 2, emptying Heart3), and knocks the knight away from the
		// mob on the next frame.
		Hit(knight.gameObject, mob.GetComponent<Collider2D>());
		Assert.Equal(mob.transform.position.x > x ? 0 : 1, sm.lrchecker);
		Assert.Equal(2, sm.hp);
		Assert.Equal(0, SceneBuilder.Get<UISprite>("UIRoot2/Hearts/Heart3/Heart_fill").fillAmount);
		Host.Frame();
		Assert.True(mob.transform.position.x > x ? knight.position.x < x : knight.position.x > x);

		// Defence (equipment and the story's once-only bonus) takes a share of the blow; traps hit for 1.
		PlayerPrefs.SetInt("point_d", 4500);
		sm.Defence_Once(100);
		Hit(knight.gameObject, SceneBuilder.Get<Collider2D>("CharacterPanel/TrapObj/Traps_01"));
		Assert.Equal(1.5f, sm.hp, 3);
		Assert.Equal(0.5f, SceneBuilder.Get<UISprite>("UIRoot2/Hearts/Heart2/Heart_fill").fillAmount, 3);

		// The button is shown by hand. With super mode on, a body hit leaves hp at 1.5, and a
		// second click turns super mode off.
		SceneBuilder.Get("UIRoot2/SuperMode_btn").SetActive(true);
		sm.SuperMode_Click();
		Assert.Equal("S Mode(on)", SceneBuilder.Get<UILabel>("UIRoot2/SuperMode_btn/Label").text);
		Hit(knight.gameObject, mob.GetComponent<Collider2D>());
		Assert.Equal(1.5f, sm.hp, 3);
		sm.SuperMode_Click();
		Assert.False(sm.supermode);
	}

	[Fact]
	public void TheKnightDiesShowsTheGameOverAndRevivesWithTwoHeartsAtTheSameWave()
	{
		StageManger sm = Begin(11);
		Host.Run(0.85f);
		GameObject mob = Tagged("Mob").Single();
		// Three body hits take hp from 3 to at most 0. Death triggers "Dead", disables the
		// knight's collider, sets timeScale to 0.1 and makes movement input leave the facing
		// unchanged.
		for (int i = 0; i < 3; i++) Hit(StageScene.Knight, mob.GetComponent<Collider2D>());
		Assert.True(sm.hp <= 0);
		Animator animator = StageScene.Knight.GetComponent<Animator>();
		Assert.Contains("Dead", Host.Triggers(animator));
		Assert.False(KnightCol.enabled);
		Assert.Equal(0.1f, Time.timeScale, 3);
		float scale = StageScene.Knight.transform.localScale.x;
		sm.GoLeft();
		Assert.Equal(scale, StageScene.Knight.transform.localScale.x);
		// Timeline after death: timeScale is back to 1 by 2.05 s, the Lose and white panels are up
		// one second later, and the GameOver panel replaces them 3.05 s after that.
		Host.Run(2.05f);
		Assert.Equal(1, Time.timeScale);
		Host.Run(1);
		Assert.True(Active("UIRoot2/Lose"));
		Assert.True(Active("UIRoot2/WhitePanel"));
		Host.Run(3.05f);
		Assert.True(Active("UIRoot2/GameOver"));
		Assert.False(SceneBuilder.Get<UIButton>("UIRoot2/GameOver/Revival").enabled);
		Assert.False(Active("UIRoot2/Lose"));
		Assert.False(Active("UIRoot2/WhitePanel"));

		// Revival puts the knight back at x 0 with two full hearts, enables its collider and adds
		// an R_buff. On the next frame the wave's mobs are removed, and the same wave 1 spawns
		// again 0.85 s later.
		sm.Revival();
		Assert.Equal(0, StageScene.Knight.transform.localPosition.x);
		Assert.Equal(2, sm.hp);
		Assert.Equal(1, SceneBuilder.Get<UISprite>("UIRoot2/Hearts/Heart2/Heart_fill").fillAmount);
		Assert.True(KnightCol.enabled);
		Assert.Contains("Revival", Host.Triggers(animator));
		Assert.Equal(1, Count("R_buff(Clone)"));
		Host.Frame();
		Assert.True(mob == null);
		Host.Run(0.85f);
		Assert.Single(Tagged("Mob"));
		Assert.Equal("1", SceneBuilder.Get<UILabel>("UIRoot2/Wave/Wave_num").text);
	}

	[Fact]
	public void ARevivalAdBringsTheKnightBackOnce()
	{
		UnityEngine.Advertisements.Advertisement.Initialize("game");
		StageManger sm = Begin(11);
		Host.Run(0.85f);
		for (int i = 0; i < 3; i++) Hit(StageScene.Knight, Tagged("Mob").Single().GetComponent<Collider2D>());
		// 6.1 s covers the whole death sequence (2.05 + 1 + 3.05) up to GameOver. With ads
		// initialized, the revival button is enabled.
		Host.Run(6.1f);
		Assert.True(SceneBuilder.Get<UIButton>("UIRoot2/GameOver/Revival").enabled);
		sm.Revival_click();
		Assert.False(Active("UIRoot2/GameOver"));
		Assert.False(Active("UIRoot2/BlockPanel"));
		Assert.Equal(2, sm.hp);
		Assert.True(KnightCol.enabled);
		// A second failure in the same stage leaves the revival button disabled, so the ad revives
		// only once.
		sm.GameFail_motion();
		Assert.False(SceneBuilder.Get<UIButton>("UIRoot2/GameOver/Revival").enabled);
	}

	[Fact]
	public void AGoldAdPaysTheStageCoinOnceMoreAndRetryPlaysTheStageAgain()
	{
		UnityEngine.Advertisements.Advertisement.Initialize("game");
		StageManger sm = StageScene.Load(12);
		Host.Frame();
		// The coin is set directly, so 66 is the amount saved at success; Goldx2 then doubles the
		// saved total to 132 and turns its button off.
		sm.coin = 66;
		sm.GameSuccess_motion();
		Assert.Equal("66", PlayerPrefs.GetString("coin", ""));
		sm.Goldx2_click();
		Assert.Equal("132", PlayerPrefs.GetString("coin", ""));
		Assert.Equal("x 132", SceneBuilder.Get<UILabel>("UIRoot2/ResultPanel/CoinResult").text);
		Assert.False(SceneBuilder.Get<UIButton>("UIRoot2/ResultPanel/Goldx2").enabled);
		Assert.Equal("Button_AdOff", SceneBuilder.Get<UISprite>("UIRoot2/ResultPanel/Goldx2").spriteName);
		// Retry goes to the Loading scene and keeps stage_id at 12 so the same stage loads again.
		sm.Retry_click();
		Host.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(12, PlayerPrefs.GetInt("stage_id"));
	}

	[Fact]
	public void PauseStopsTimeAndResumeGivesItBack()
	{
		StageManger sm = Begin(11);
		// Clear is shown only to check that pausing moves it to y 1000 and resuming returns it to
		// 136.9.
		SceneBuilder.Get("UIRoot2/Clear").SetActive(true);
		sm.ShowPausePanel();
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("UIRoot2/PausePanel"));
		Assert.Equal(1000, SceneBuilder.Get("UIRoot2/Clear").transform.localPosition.y);
		Assert.Equal("Button_SoundOn", SceneBuilder.Get<UISprite>("UIRoot2/PausePanel/Sound").spriteName);
		// Two seconds at timeScale 0 spawn nothing, while 0.85 s after resuming one mob appears.
		Host.Run(2);
		Assert.Empty(Tagged("Mob"));
		sm.Resume_click();
		Assert.Equal(1, Time.timeScale);
		Assert.False(sm.pause);
		Assert.False(Active("UIRoot2/PausePanel"));
		Assert.Equal(136.9f, SceneBuilder.Get("UIRoot2/Clear").transform.localPosition.y, 3);
		Host.Run(0.85f);
		Assert.Single(Tagged("Mob"));

		// Going to the background pauses the stage when the player comes back.
		PlayerPrefs.SetInt("set_mute", 1);
		// Going to the background alone shows nothing; the pause panel appears when the
		// application comes back. A second round while already paused keeps the stage paused and
		// hides Clear/root until Resume_click.
		Host.SendAll("OnApplicationPause", true);
		Assert.False(Active("UIRoot2/PausePanel"));
		Host.SendAll("OnApplicationPause", false);
		Assert.True(Active("UIRoot2/PausePanel"));
		Assert.Equal("Button_SoundOff", SceneBuilder.Get<UISprite>("UIRoot2/PausePanel/Sound").spriteName);
		Host.SendAll("OnApplicationPause", true);
		Host.SendAll("OnApplicationPause", false);
		Assert.True(sm.pause);
		Assert.False(Active("UIRoot2/Clear/root"));
		sm.Resume_click();
		Assert.True(Active("UIRoot2/Clear/root"));
		Assert.False(Active("UIRoot2/PausePanel"));

		// The exit dialog's cancel gives the stage back too.
		SceneBuilder.Get("UIRoot2/ExitPanel").SetActive(true);
		// Pause is set by hand as the exit dialog's opening would set it, and Cencle restores
		// timeScale 1, clears pause and hides the dialog.
		sm.pause = true;
		Time.timeScale = 0;
		SceneBuilder.Get<ExitAct>("UIRoot2/ExitPanel").Cencle();
		Assert.Equal(1, Time.timeScale);
		Assert.False(sm.pause);
		Assert.False(Active("UIRoot2/ExitPanel"));
	}

	[Fact]
	public void AMidBossStageStopsTheTrapsForItsStoryThenTheBossComesAndItsDeathClearsTheStage()
	{
		// Stage 35 has waves of 1, 2 and 3 mobs. After the third, the boss marker shows "Wave3",
		// the manager pauses, and after 1.05 s Flowchart3 runs its story with input blocked, the
		// knight's collider off and the traps' animator stopped.
		StageManger sm = Begin(35);
		ClearWave(1);
		ClearWave(2);
		ClearWave(3);
		Assert.Equal("Wave3", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/BossWave").spriteName);
		Assert.True(sm.pause);
		Host.Run(1.05f);
		Assert.Equal(new[] { "Start" }, SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart3").executed);
		Assert.True(Active("UIRoot2/BlockPanel"));
		Assert.False(KnightCol.enabled);
		Animator trap = SceneBuilder.Get<Animator>("CharacterPanel/TrapObj/Traps_01");
		Assert.Equal(0, trap.speed);

		// boss_start ends the story: Boss3 appears at x 7.5 with its ind marker, and after 3.05 s
		// the warning is gone, "boss" plays and the traps run again. Two objects are tagged Mob at
		// that point.
		sm.boss_start();
		Assert.False(Active("UIRoot2/BlockPanel"));
		Assert.True(KnightCol.enabled);
		Assert.True(Active("UIRoot2/WarningPanel"));
		GameObject boss = GameObject.Find("Boss3(Clone)");
		Assert.NotNull(boss.GetComponent<BossAct>());
		Assert.Equal(7.5f, boss.transform.position.x, 3);
		Assert.True(boss.transform.Find("ind").gameObject.activeSelf);
		Host.Run(3.05f);
		Assert.False(Active("UIRoot2/WarningPanel"));
		Assert.Equal("boss", SceneBuilder.Get<AudioSource>("UIRoot2/Camera").clip.name);
		Assert.Equal(1, trap.speed);
		Assert.Equal(2, Tagged("Mob").Length);

		// The boss survives one sword hit and dies to the second, leaving MobDead_big and three
		// coins worth 10.
		Hit(boss, SwordCol);
		Host.Run(0.2f);
		Assert.True(boss != null);
		Hit(boss, SwordCol);
		Host.Run(0.2f);
		Assert.True(boss == null);
		Assert.Equal(1, Count("MobDead_big(Clone)"));
		Assert.Empty(Tagged("Mob"));
		Assert.Equal(3, Tagged("Coin").Count(c => c.GetComponent<CoinAct>().coin_plus == 10));
		// The clear adds every coin on the field plus 200 on top of the current coin, and it also
		// removes the traps.
		int expected = sm.coin + Tagged("Coin").Sum(c => c.GetComponent<CoinAct>().coin_plus) + 200;
		Host.Run(1.5f);
		Assert.True(Active("UIRoot2/Clear"));
		Assert.Empty(Tagged("Coin"));
		Assert.Empty(Tagged("Trap"));
		Assert.Equal(expected, sm.coin);

		// Without a story the boss comes at once.
		Host.Reset();
		// Stage 95 runs no story, so the warning is up 1.05 s after its third wave and Boss9
		// stands at local y -340.
		Begin(95);
		ClearWave(1);
		ClearWave(2);
		ClearWave(3);
		Host.Run(1.05f);
		Assert.True(Active("UIRoot2/WarningPanel"));
		Assert.Equal(-340, GameObject.Find("Boss9(Clone)").transform.localPosition.y);
	}

	[Fact]
	public void ABossStageCollectsTheCoinsKeepsCoinHeartsAndGaugeAndOpensStageBoss()
	{
		StageManger sm = Begin(85);
		// Stage 85 shows one trap. Its third wave, after waves 1 and 2, needs 2.45 s (0.8 × 3 +
		// 0.05).
		Assert.Single(Tagged("Trap"));
		ClearWave(1);
		ClearWave(2);
		Host.Run(2.45f);
		// The knight loses one heart and the gauge is set to 0.4, so that hearts and gauge can be
		// checked where they are saved for Stage_boss.
		Hit(StageScene.Knight, Tagged("Mob")[0].GetComponent<Collider2D>());
		SceneBuilder.Get<UISprite>("UIRoot2/Gauge").fillAmount = 0.4f;
		foreach (GameObject mob in Tagged("Mob")) Hit(mob, KnightCol);
		Host.Frame();
		// Coins are summed one frame after the kills, before the 0.05 s in which the manager
		// collects them all into sm.coin.
		int expected = Tagged("Coin").Sum(c => c.GetComponent<CoinAct>().coin_plus);
		Host.Run(0.05f);
		Assert.Empty(Tagged("Coin"));
		Assert.Equal(expected, sm.coin);
		Assert.False(SceneBuilder.Get<CameraShake>("CharacterPanel/Knight/Camera").enabled);
		Assert.False(KnightCol.enabled);

		Host.Run(1);
		Assert.Empty(Tagged("Trap"));
		// After one second the traps are gone and the knight's camera hangs under CharacterPanel.
		// GameObject.Find("Camera") meets that camera first, as KnightSpecs arranges.
		Assert.Equal(SceneBuilder.Get("CharacterPanel").transform, GameObject.Find("Camera").transform.parent);
		Assert.Equal(expected, PlayerPrefs.GetInt("boss_coin", 0));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("Gauge", 0), 3);
		float x = StageScene.Knight.transform.position.x;
		// The knight walks right for 2.9 s while "Stage" is still loaded, and Stage_boss follows
		// 0.2 s later with the two remaining hearts saved as k_heart.
		Host.Run(2.9f);
		Assert.True(StageScene.Knight.transform.position.x > x);
		Assert.Equal("Stage", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("Stage_boss", Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetFloat("k_heart", 0));
	}

	/// <summary>
	/// Lists the blocks that a flowchart was asked to execute.
	/// </summary>
	static string[] Asked(string flowchart) => SceneBuilder.Get<Fungus.Flowchart>("FlowObj/Flowchart" + flowchart).executed.ToArray();
	/// <summary>
	/// Reads whether a UI button's BoxCollider accepts touches.
	/// </summary>
	static bool On(string path) => SceneBuilder.Get<BoxCollider>(path).enabled;

	[Fact]
	public void TheTutorialBattleLeadsThroughAttackGaugeAndFireToItsSuccess()
	{
		// tutorial 1 starts the tutorial battle. Loading moves it to 2, pauses, blocks input,
		// disables the knight's collider and skips the start panel for flowchart "0".
		PlayerPrefs.SetInt("tutorial", 1);
		StageManger sm = StageScene.Load(11);
		Host.Frame();
		Assert.True(sm.pause);
		Assert.True(Active("UIRoot2/BlockPanel"));
		Assert.False(KnightCol.enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("tutorial", 0));
		Host.Run(1);
		Assert.Equal(new[] { "Start" }, Asked("0"));
		Assert.False(Active("UIRoot2/StartPanel"));
		Assert.Empty(Tagged("Mob"));

		string[] steps = { "0_1", "0_2", "0_3" };
		for (int i = 0; i < 3; i++)
		{
			// Each attack step shows the attack hint and enables only the attack button. The tap
			// stores step i + 2 in tuto_attack and disables the button, and after 1.05 s flowchart
			// 0_1, 0_2 or 0_3 runs.
			if (i == 0) sm.Tuto_Attack(); else if (i == 1) sm.Tuto_Attack2(); else sm.Tuto_Attack3();
			Assert.True(Active("UIRoot2/Attack_btn/tuto_attack"));
			Assert.True(On("UIRoot2/Attack_btn"));
			Assert.False(On("UIRoot2/LeftBtn"));
			sm.swordAttack();
			Assert.Equal(i + 2, PlayerPrefs.GetInt("tuto_attack", 0));
			Assert.False(On("UIRoot2/Attack_btn"));
			Host.Run(1.05f);
			Assert.Equal(new[] { "Start" }, Asked(steps[i]));
			// SwordOn clears attack_flag so that the next step's swordAttack is accepted.
			StageScene.Knight.GetComponent<KnightBodyAct>().SwordOn();
		}
		sm.Tuto_Gauge();
		Assert.True(Active("UIRoot2/Gauge/tuto_gauge"));
		sm.Tuto_Gauge_off();
		Assert.False(Active("UIRoot2/Gauge/tuto_gauge"));

		// The first fire tap stores tuto_fire 2 and leads to flowchart 0_4.
		sm.Tuto_Fire();
		sm.fireAttack();
		Assert.Equal(2, PlayerPrefs.GetInt("tuto_fire", 0));
		Assert.Single(Tagged("Fire"));
		Host.Run(1.05f);
		Assert.Equal(new[] { "Start" }, Asked("0_4"));
		sm.Tuto_Fire2();
		sm.fireAttack();
		Assert.Single(Tagged("Fire"));
		// Pressing hides the fire hint, and releasing after 0.95 s of holding stores tuto_fire 3
		// and runs flowchart 0_5.
		sm.fireAttack_Pressed();
		Assert.False(Active("UIRoot2/Fire_btn/tuto_fire"));
		Host.Run(0.95f);
		sm.fireAttack_Release();
		Assert.Equal(3, PlayerPrefs.GetInt("tuto_fire", 0));
		Assert.Equal(new[] { "Start" }, Asked("0_5"));

		// first_attack_start unpauses and enables the knight and every button, fills the second
		// skill ball and starts the music. No mob comes within its first 3 s.
		sm.first_attack_start();
		Assert.False(sm.pause);
		Assert.True(KnightCol.enabled);
		Assert.True(On("UIRoot2/LeftBtn") && On("UIRoot2/Fire_btn") && On("UIRoot2/Pause/Container"));
		Assert.Equal("SkillGauge_3", SceneBuilder.Get<UISprite>("UIRoot2/SkillGauge/Gball_2/Power").spriteName);
		Assert.True(SceneBuilder.Get<AudioSource>("UIRoot2/Camera").isPlaying);
		Host.Run(3);
		Assert.Empty(Tagged("Mob"));
		// After two waves the tutorial becomes 3 and the manager pauses instead of showing Clear;
		// flowchart 0_end follows after 2 s.
		ClearWave(1);
		ClearWave(2);
		Assert.Equal(3, PlayerPrefs.GetInt("tutorial", 0));
		Assert.True(sm.pause);
		Assert.False(Active("UIRoot2/Clear"));
		Host.Run(2);
		Assert.Equal(new[] { "Start" }, Asked("0_end"));

		// The tutorial result shows its hint with Retry, Exit and Goldx2 disabled, and still
		// unlocks stage 12.
		sm.GameSuccess();
		sm.GameSuccess_motion();
		Assert.True(Active("UIRoot2/ResultPanel/tuto"));
		Assert.False(On("UIRoot2/ResultPanel/Retry") || On("UIRoot2/ResultPanel/Exit") || On("UIRoot2/ResultPanel/Goldx2"));
		Assert.Equal(12, PlayerPrefs.GetInt("c_stage_id", 0));
	}

	[Fact]
	public void StoryFlowchartsPauseTheirWaveGiveTheirRewardsOnceAndHoldTheirBonusesForTheStage()
	{
		// The row's story flowchart is named after id / 10, so 71 runs "7_start" and 191 runs
		// "19_start".
		foreach (int id in new[] { 71, 91, 111, 131, 151, 171, 191 })
		{
			Host.Reset();
			Begin(id);
			Host.Run(1.05f);
			Assert.Equal(new[] { "Start" }, Asked(id / 10 + "_start"));
		}
		Host.Reset();
		PlayerPrefs.SetInt("point_c", 5000);
		// Stage 61's story keeps the stage paused with the knight's collider off, the music silent
		// and no mobs until first_attack_start.
		StageManger sm = Begin(61);
		Assert.True(sm.pause);
		Assert.False(KnightCol.enabled);
		Host.Run(1.05f);
		Assert.Equal(new[] { "Start" }, Asked("6_start"));
		Assert.False(SceneBuilder.Get<AudioSource>("UIRoot2/Camera").isPlaying);
		Assert.Empty(Tagged("Mob"));

		// A coin reward shows the Item icon and label. After a second call with the same key
		// "flow61" the stage coin is 110.
		sm.FlowPanelShow("Coin 1", 100, "flow61");
		Assert.True(Active("UIRoot2/FlowPanel/Box/Item"));
		Assert.Equal("골드 100을(를) 획득!", SceneBuilder.Get<UILabel>("UIRoot2/FlowPanel/Box/FlowLabel").text);
		sm.FlowPanelShow("Coin 1", 100, "flow61");
		Assert.Equal(110, sm.coin);
		// Candy and Stone rewards switch the icon and store the given count in PlayerPrefs, so
		// Candy with 0 stores 0.
		sm.FlowPanelShow("Candy", 1, "");
		Assert.True(Active("UIRoot2/FlowPanel/Box/Candy"));
		Assert.False(Active("UIRoot2/FlowPanel/Box/Item"));
		Assert.Equal(1, PlayerPrefs.GetInt("Candy", 0));
		sm.FlowPanelShow("Candy", 0, "");
		Assert.Equal(0, PlayerPrefs.GetInt("Candy", 1));
		sm.FlowPanelShow("Stone", 1, "");
		Assert.Equal(1, PlayerPrefs.GetInt("Stone", 0));
		// FlowPanelHide takes the panel away within 1.05 s.
		sm.FlowPanelHide();
		Host.Run(1.05f);
		Assert.False(Active("UIRoot2/FlowPanel"));

		// The story's critical bonus makes every hit of this stage a critical one.
		sm.Critical_Once(100);
		sm.Defence_Once(20);
		sm.first_attack_start();
		Host.Run(0.85f);
		Hit(Tagged("Mob").Single(), SwordCol);
		Assert.Equal(1, Count("Critical(Clone)"));

		// Loading the stage again resets cri_plus and def_plus to 0, so the story bonuses last for
		// one stage only.
		StageScene.Load(61);
		Host.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("cri_plus", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("def_plus", -1));
	}
}
