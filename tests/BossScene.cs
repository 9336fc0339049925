using System;
using System.Linq;
using UnityEngine;

// The Stage_boss scene as the editor holds it, and the prefabs that it loads or that its bosses
// carry. The knight and the stage UI are kept in their own arrays.
public static class BossScene
{
	static string[] Range(int from, int to, Func<int, string[]> specs) => Enumerable.Range(from, to - from + 1).SelectMany(specs).ToArray();

	// The knight: KnightAct on the body with its trigger, the animated body with KnightBodyAct
	// (animation events), the equipment pieces by tag, the Sword hitbox, FirePoint, the point the
	// escorts measure from, and the stage camera that shakes.
	public static readonly string[] KnightSpecs =
	{
		"CharacterPanel/Knight#Knight:KnightAct,BoxCollider2D,MeshRenderer",
		"CharacterPanel/Knight/body:Animator,KnightBodyAct",
		"CharacterPanel/Knight/body/Head#Head:MeshRenderer",
		"CharacterPanel/Knight/body/Body#Body:MeshRenderer",
		"CharacterPanel/Knight/body/Shild#Shild:MeshRenderer",
		"CharacterPanel/Knight/body/Sword#Sword:BoxCollider2D,MeshRenderer",
		"CharacterPanel/Knight/FirePoint",
		"CharacterPanel/Knight/k_position",
		"CharacterPanel/Knight/Camera:Camera,CameraShake",
	};

	// The stage UI under UIRoot2: panels, hearts, skill gauge, coin label, wave markers, flow panel.
	public static readonly string[] UiSpecs = new[]
	{
		"UIRoot2/Camera:Camera,AudioSource",
		"UIRoot2/SuperMode_btn/Label:UILabel", "UIRoot2/SuperMode_btn-",
		"UIRoot2/LoadingPanel",
		"UIRoot2/BlockPanel-", "UIRoot2/WarningPanel-", "UIRoot2/WhitePanel-", "UIRoot2/BossEndPanel-",
		"UIRoot2/Clear/root", "UIRoot2/Clear-",
		"UIRoot2/Lose/root", "UIRoot2/Lose:LoseAct-",
		"UIRoot2/ResultPanel/Goldx2:UIButton,UISprite", "UIRoot2/ResultPanel/CoinResult:UILabel",
		"UIRoot2/ResultPanel/CoinResult2:UILabel", "UIRoot2/ResultPanel-",
		"UIRoot2/GameOver/Revival:UIButton,UISprite", "UIRoot2/GameOver/CoinResult:UILabel", "UIRoot2/GameOver-",
		"UIRoot2/PausePanel/Sound:UISprite", "UIRoot2/PausePanel-",
		"UIRoot2/ExitPanel:ExitAct-",
		"UIRoot2/Pause/Container:BoxCollider",
		"UIRoot2/Gauge:UISprite",
		"UIRoot2/CoinLabel:UILabel",
		"UIRoot2/waveControl/BossWave:UISprite-",
		"UIRoot2/FlowPanel/Box:TweenAlpha", "UIRoot2/FlowPanel/Box/Item", "UIRoot2/FlowPanel/Box/Candy",
		"UIRoot2/FlowPanel/Box/Stone", "UIRoot2/FlowPanel/Box/FlowLabel:UILabel", "UIRoot2/FlowPanel-",
	}.Concat(Range(1, 3, i => new[] { $"UIRoot2/Hearts/Heart{i}/Heart_fill:UISprite", $"UIRoot2/Hearts/Heart{i}-" }))
	.Concat(Range(1, 5, i => new[] { $"UIRoot2/SkillGauge/Gball_{i}/Power:UISprite", $"UIRoot2/SkillGauge/Gball_{i}-" }))
	.Concat(Range(1, 6, i => new[] { $"UIRoot2/waveControl/wave{i}:UISprite-" })).ToArray();

	// The rest of the scene: the manager, the spawn points, the ground, the rocket targets and the
	// boss 20 shots that the bosses switch on, backgrounds, weather, traps, flowcharts, sounds.
	public static readonly string[] StageSpecs = new[]
	{
		"SceneManager:StageBossManger",
		"CharacterPanel/monsterCreatorL", "CharacterPanel/monsterCreatorR", "CharacterPanel/bossCreator",
		"CharacterPanel/Ground#Ground:BoxCollider2D",
		"BackGround/Bg1#Bg01:UISprite", "BackGround/Bg2#Bg02:UISprite", "BackGround/Bg3#Bg03:UISprite", "BackGround/Bg4#Bg04:SpriteRenderer",
		"StageUI/Rain-", "StageUI/Snow-", "StageUI/Fog-", "StageUI/SnowStorm-", "StageUI/aura-",
		"StageUI/TrapObj/Trap_1#Trap:TrapAct,Animator", "StageUI/TrapObj/Trap_2#Trap:TrapAct,Animator", "StageUI/TrapObj-",
		"LocalNotifyObj:LocalNotifyScript", "GAv3:GoogleAnalyticsV3",
		"FlowObj/Flowchart2_end:Flowchart", "FlowObj/Flowchart10_end:Flowchart", "FlowObj/Flowchart16_end:Flowchart", "FlowObj/Flowchart18_end:Flowchart",
	}.Concat(Range(1, 10, i => new[] { $"FlowObj/Flowchart{2 * i}:Flowchart" }))
	.Concat(Range(1, 4, i => new[] { $"SoundBox{i}:AudioSource" }))
	.Concat(Range(1, 5, i => new[] { $"CharacterPanel/Target_{i}/Rocket:RocketAct2,BoxCollider2D", $"CharacterPanel/Target_{i}-" }))
	.Concat(Range(1, 7, i => new[] { $"CharacterPanel/BossShoot3_{i}-" })).ToArray();

	public static StageBossManger Manager => SceneBuilder.Get<StageBossManger>("SceneManager");
	public static GameObject Knight => SceneBuilder.Get("CharacterPanel/Knight");

	// Loads Stage_boss for a stage as StageManger.Go_Boss_Stage leaves it (stage_id, k_heart set).
	public static StageBossManger Load(int stage, float heart = 3)
	{
		PlayerPrefs.SetInt("stage_id", stage);
		PlayerPrefs.SetFloat("k_heart", heart);
		RegisterPrefabs();
		SceneBuilder.Load("Stage_boss", KnightSpecs.Concat(StageSpecs).Concat(UiSpecs).ToArray(), () =>
		{
			SceneBuilder.Get("CharacterPanel").transform.localScale = new Vector3(1 / 256f, 1 / 256f, 1);
			Knight.transform.localPosition = new Vector3(-560, -280, 0);
			SceneBuilder.Get("CharacterPanel/monsterCreatorL").transform.localPosition = new Vector3(-800, -280, 0);
			SceneBuilder.Get("CharacterPanel/monsterCreatorR").transform.localPosition = new Vector3(400, -280, 0);
			SceneBuilder.Get("CharacterPanel/Ground").transform.localPosition = new Vector3(0, -300, 0);
			SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/body/Sword").enabled = false;
			SceneBuilder.Get<LocalNotifyScript>("LocalNotifyObj").googleAnalytics = SceneBuilder.Get<GoogleAnalyticsV3>("GAv3");
			StageBossManger m = Manager;
			m.knight = Knight;
			m.firepoint = SceneBuilder.Get("CharacterPanel/Knight/FirePoint");
			m.monsterCreatorL = SceneBuilder.Get("CharacterPanel/monsterCreatorL");
			m.monsterCreatorR = SceneBuilder.Get("CharacterPanel/monsterCreatorR");
			m.bossCreator = SceneBuilder.Get("CharacterPanel/bossCreator");
			m.boss_sound = new AudioClip { name = "boss" };
			m.win_sound = new AudioClip { name = "win" };
			m.sword_hit_sound = new AudioClip { name = "sword_hit" };
		});
		return Manager;
	}

	// Loads the stage, lets the knight walk in and the stage's flowchart start, then calls
	// boss_start as the flowchart does; returns the boss once its Start has run.
	public static GameObject Boss(int stage)
	{
		Load(stage);
		Host.Run(2.5f);
		Manager.boss_start();
		Host.Frame();
		return GameObject.Find("Boss" + BossNo(stage) + "(Clone)");
	}

	public static string BossNo(int stage)
	{
		var stages = new StageDataList("Data/stage");
		stages.Load();
		stages.GetStageData(stage, out StageData row);
		return row.boss.Split('|')[2];
	}

	// Delivers a trigger from the knight's body, its sword, a fire ball, a skill or the ground.
	public static void Hit(GameObject target, string by)
	{
		GameObject from = by switch
		{
			"Knight" => Knight,
			"Sword" => SceneBuilder.Get("CharacterPanel/Knight/body/Sword"),
			"Ground" => SceneBuilder.Get("CharacterPanel/Ground"),
			"Fire" => (GameObject)Resources.Load("Prefabs/Fire/Fire1"),
			_ => (GameObject)Resources.Load("Prefabs/Skill/Skill1"),
		};
		Host.Send(target, "OnTriggerEnter2D", from.GetComponent<BoxCollider2D>());
	}

	// The live copies of a prefab under CharacterPanel, where everything spawned in a stage goes.
	public static GameObject[] Clones(string name)
	{
		Transform panel = SceneBuilder.Get("CharacterPanel").transform;
		return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).gameObject)
			.Where(g => g && g.name == name + "(Clone)").ToArray();
	}

	// The prefabs: effects, fire and skill, coin, escorts, the bosses' bombs, rockets and shots,
	// and each boss with its Stage_boss script and inspector fields.
	public static void RegisterPrefabs()
	{
		SceneBuilder.Prefab("Prefabs/Fire/Fire1", "Fire1#Fire:BoxCollider2D");
		SceneBuilder.Prefab("Prefabs/Skill/Skill1", "Skill1#Skill:SkillAct,BoxCollider2D");
		SceneBuilder.Prefab("Prefabs/Coin", "Coin#Coin:CoinAct,BoxCollider2D");
		SceneBuilder.Prefab("Prefabs/Ray", "Ray:RayAct");
		SceneBuilder.Prefab("Prefabs/Critical", "Critical:RayAct");
		SceneBuilder.Prefab("Prefabs/R_buff", "R_buff:R_buff_act");
		SceneBuilder.Prefab("Prefabs/MobDead", "MobDead:MobDeadAct");
		SceneBuilder.Prefab("Prefabs/Boss/BoomEff", "BoomEff:BoomEff_Act");
		SceneBuilder.Prefab("Prefabs/Boss/BoomEff2", "BoomEff2:BoomEff_Act");
		foreach (string mob in new[] { "01:MobAct", "05:MobAct_05", "08:MobAct_08", "11:MobAct_11", "13:MobAct_13", "26:MobAct_26", "226:MobAct_226" })
			SceneBuilder.Prefab("Prefabs/Mobs/Mob_" + mob.Split(':')[0], $"Mob_{mob.Replace(":", "#Mob:")},Animator,BoxCollider2D", "ind:UIAnchor-", "root/body#Moborder:MeshRenderer");
		GameObject bomb = SceneBuilder.Prefab("Prefabs/Boss/Boom", "Boom#Boom:Boom_Act,Rigidbody2D,BoxCollider2D");
		GameObject rocket = SceneBuilder.Prefab("Prefabs/Boss/Rocket", "Rocket:RocketAct");
		GameObject fog = SceneBuilder.Prefab("Prefabs/Boss/RocketFog", "RocketFog:RocketFogAct");
		GameObject shot = SceneBuilder.Prefab("Prefabs/Boss/Shoot1", "Shoot1#Mob:BossShoot_1_Act,BoxCollider2D");
		GameObject shot2 = SceneBuilder.Prefab("Prefabs/Boss/Shoot2", "Shoot2#Mob:BossShoot_1_Act,BoxCollider2D");
		RegisterBoss(2, "BossAct2", bomb, null);
		RegisterBoss(4, "BossAct4", rocket, fog);
		RegisterBoss(6, "BossAct2_2", bomb, null);
		RegisterBoss(10, "BossAct10", shot, shot2);
		RegisterBoss(12, "BossAct6", bomb, null);
		RegisterBoss(16, "BossAct16", bomb, null);
		RegisterBoss(18, "BossAct18", rocket, fog);
		RegisterBoss(20, "BossAct20", shot, shot2);
	}

	static void RegisterBoss(int n, string act, GameObject shot, GameObject second)
	{
		GameObject boss = SceneBuilder.Prefab("Prefabs/Boss/Boss" + n, $"Boss{n}#Mob:{act},Animator,AudioSource,BoxCollider2D",
			"boom_point", "boom_point2", "DamageEff-", "Drill:BoxCollider2D");
		boss.GetComponent<AudioSource>().enabled = false;
		MonoBehaviour c = boss.GetComponent<MonoBehaviour>();
		void Set(string field, object value) => c.GetType().GetField(field)?.SetValue(c, value);
		Set("bumb", shot);
		Set("bumbFog", second);
		Set("Shoot1", shot);
		Set("Shoot2", second);
		Set("boom_point", boss.transform.Find("boom_point").gameObject);
		Set("boom_point2", boss.transform.Find("boom_point2").gameObject);
	}
}
