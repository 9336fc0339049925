using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	static bool Active(string path) => SceneBuilder.Get(path).activeSelf;
	static Collider2D KnightCol => StageScene.KnightObject.GetComponent<BoxCollider2D>();
	static Collider2D SwordCol => SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/Sword");
	static void Hit(GameObject target, Collider2D by) => Host.Send(target, "OnTriggerEnter2D", by);

	// Loads the stage, runs its start panel and hands over to the first wave as the panel's tween does.
	static StageManger Begin(int stageId)
	{
		StageManger sm = StageScene.Load(stageId);
		Host.Run(2.7f);
		sm.Start_motion_end();
		return sm;
	}

	// Waits until a wave of n mobs has spawned, then the knight runs into each of them.
	static void ClearWave(int n)
	{
		Host.Run(0.8f * n + 0.05f);
		foreach (GameObject mob in Tagged("Mob")) Hit(mob, KnightCol);
		Host.Run(0.1f);
	}

	[Fact]
	public void StageStartSetsUpTheRowAndRunsTheStartPanelIntoTheFirstWave()
	{
		StageManger sm = StageScene.Load(33);
		Host.Frame();
		Assert.True(Active("UIRoot2/Hearts/Heart3"));
		Assert.Equal("3", SceneBuilder.Get<UISprite>("StageUI/Bg02").spriteName);
		Assert.Equal("Back_34", SceneBuilder.Get<SpriteRenderer>("StageUI/Bg04").sprite.name);
		Assert.True(Active("StageUI/Rain"));
		Assert.False(Active("StageUI/Snow"));
		Assert.True(Active("CharacterPanel/TrapObj/Traps_01"));
		Assert.False(Active("CharacterPanel/TrapObj/Traps_02"));
		Assert.True(Active("UIRoot2/SkillGauge/Gball_2"));
		Assert.Equal("bgm3", SceneBuilder.Get<AudioSource>("UIRoot2/Camera").clip.name);
		Assert.Contains("event game/start/stage_id/33", GoogleAnalyticsV3.hits);

		Host.Run(0.5f);
		Assert.True(Active("UIRoot2/StartPanel"));
		Assert.Equal("비 내리는 늪", SceneBuilder.Get<UILabel>("UIRoot2/StartPanel/Stage_name").text);
		Assert.True(Active("UIRoot2/BlockPanel"));
		Assert.False(Active("UIRoot2/LoadingPanel"));
		Assert.True(SceneBuilder.Get<AudioSource>("UIRoot2/Camera").isPlaying);
		Assert.True(sm.pause);
		Host.Run(2.3f);
		Assert.False(Active("UIRoot2/BlockPanel"));

		sm.Start_motion_end();
		Assert.False(Active("UIRoot2/StartPanel"));
		Assert.False(sm.pause);
		Assert.Equal("Wave2", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/wave1").spriteName);
		Assert.Equal("Wave1", SceneBuilder.Get<UISprite>("UIRoot2/waveControl/wave3").spriteName);
		Assert.False(Active("UIRoot2/waveControl/wave4"));
		Assert.Empty(Tagged("Mob"));
		Host.Run(0.85f);
		GameObject mob = Assert.Single(Tagged("Mob"));
		Assert.Equal("Mob_01(Clone)", mob.name);
		Assert.Equal(1, mob.GetComponent<MobAct>().mob_id);
		Assert.Equal(SceneBuilder.Get("CharacterPanel").transform, mob.transform.parent);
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
		Assert.Equal(6 + 60, sm.coin);
		Assert.True(Active("UIRoot2/Clear"));
		Assert.True(Active("UIRoot2/WhitePanel"));
		Assert.Equal("win", SceneBuilder.Get<AudioSource>("SoundBox4").clip.name);

		sm.GameSuccess_motion();
		Assert.Equal(12, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(12, PlayerPrefs.GetInt("n_stage_id", 0));
		Assert.True(Active("UIRoot2/ResultPanel"));
		Assert.Equal("x 66", SceneBuilder.Get<UILabel>("UIRoot2/ResultPanel/CoinResult").text);
		Assert.Equal("(BONUS: 60)", SceneBuilder.Get<UILabel>("UIRoot2/ResultPanel/CoinResult2").text);
		Assert.False(SceneBuilder.Get<UIButton>("UIRoot2/ResultPanel/Goldx2").enabled);
		Assert.Equal("66", PlayerPrefs.GetString("coin", ""));

		// An area's last stage opens the next area; an old stage moves only the next-stage pointer.
		PlayerPrefs.SetInt("stage_id", 15);
		PlayerPrefs.SetInt("c_stage_id", 15);
		sm.GameSuccess_motion();
		Assert.Equal(21, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("lock_clear", 0));
		PlayerPrefs.SetInt("stage_id", 12);
		sm.GameSuccess_motion();
		Assert.Equal(21, PlayerPrefs.GetInt("c_stage_id", 0));
		Assert.Equal(13, PlayerPrefs.GetInt("n_stage_id", 0));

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
		Transform knight = StageScene.KnightObject.transform;
		Animator animator = knight.GetComponent<Animator>();
		sm.GoRight();
		Host.Run(1);
		float x = knight.position.x;
		Assert.True(x > 0.1f, x.ToString());
		Assert.Equal(1, knight.localScale.x);
		Assert.Contains("Move", Host.Triggers(animator));
		Assert.True(Host.Float(animator, "Speed") > 0);

		sm.GoRight_Release();
		Host.Run(2);
		Assert.Contains("Back", Host.Triggers(animator));
		x = knight.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, knight.position.x);
		Assert.Equal(0, Host.Float(animator, "Speed"));

		sm.GoLeft();
		Host.Run(1);
		Assert.Equal(-1, knight.localScale.x);
		Assert.True(knight.position.x < x);
		sm.GoLeft_Release();
		Host.Run(2);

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
			GameObject skill = GameObject.Find("Skill" + names[i] + "(Clone)");
			Assert.Equal(100, System.Math.Abs(skill.transform.localScale.x));
			if (i + 1 < names.Length) Host.Send(skill, "MakeSkill3_2");
			Host.Frame();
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
		GameObject knight = StageScene.KnightObject;
		Animator animator = knight.GetComponent<Animator>();
		KnightBodyAct body = knight.GetComponent<KnightBodyAct>();
		sm.swordAttack();
		Assert.True(sm.attack_flag);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox2").isPlaying);
		sm.swordAttack();
		Assert.Equal(new[] { "Attack" }, Host.Triggers(animator).Where(t => t == "Attack" || t == "Skill1"));
		body.SwordOn();
		Assert.True(SwordCol.enabled);
		Assert.False(sm.attack_flag);
		body.SwordOff();
		Assert.False(SwordCol.enabled);

		// A full ball plays the skill; a full gauge then refills the ball it used.
		UISprite ball1 = SceneBuilder.Get<UISprite>("UIRoot2/SkillGauge/Gball_1/Power");
		UISprite gauge = SceneBuilder.Get<UISprite>("UIRoot2/Gauge");
		ball1.spriteName = "SkillGauge_3";
		gauge.fillAmount = 1;
		sm.swordAttack();
		Assert.Contains("Skill1", Host.Triggers(animator));
		Assert.Equal("SkillGauge_3", ball1.spriteName);
		Assert.Equal(0, gauge.fillAmount);

		for (int n = 1; n <= 6; n++)
		{
			PlayerPrefs.SetInt("skill_id", n);
			sm.attack_flag = true;
			body.SkillOn();
			GameObject skill = GameObject.Find("Skill" + n + "(Clone)");
			Assert.Equal(SceneBuilder.Get("CharacterPanel").transform, skill.transform.parent);
			Host.Frame();
			if (n == 1 || n == 2)
			{
				float x = skill.transform.position.x;
				Assert.InRange(x - sm.firepoint.transform.position.x, 0.2f, 0.3f);
				Host.Run(n == 1 ? 0.3f : 0.75f);
				Assert.True(skill.transform.position.x > x);
				Assert.True(sm.attack_flag);
				Host.Run(0.1f);
				Assert.False(sm.attack_flag);
				Assert.True(skill == null);
			}
			else if (n == 6)
			{
				Assert.True(Active("CharacterPanel/Knight/Wing"));
				Chain(sm, "6");
				Assert.False(Active("CharacterPanel/Knight/Wing"));
			}
			else if (n == 3) Chain(sm, "3", "3_2", "3_3", "3_4");
			else if (n == 4) Chain(sm, "4", "4_2", "4_3");
			else Chain(sm, "5", "5_2", "5_3", "5_4");
		}
	}

	[Fact]
	public void FireIsCastOnTapWithACooldownAndRepeatedWhileHeld()
	{
		StageManger sm = Begin(11);
		sm.fireAttack();
		sm.fireAttack();
		GameObject fire = Assert.Single(Tagged("Fire"));
		Assert.Equal("Fire1(Clone)", fire.name);
		Assert.Equal(sm.firepoint.transform.position, fire.transform.position);
		Assert.True(SceneBuilder.Get<AudioSource>("SoundBox1").isPlaying);
		Host.Run(0.32f);
		sm.fireAttack();
		Assert.Equal(2, Tagged("Fire").Length);

		sm.fireAttack_Pressed();
		Host.Run(1);
		Assert.Equal(5, Tagged("Fire").Length);
		sm.fireAttack_Release();
		Host.Run(1);
		Assert.Equal(5, Tagged("Fire").Length);

		Host.Reset();
		PlayerPrefs.SetInt("magic_id", 5);
		Begin(11).fireAttack();
		Assert.Equal("Fire2(Clone)", Assert.Single(Tagged("Fire")).name);
	}
}
