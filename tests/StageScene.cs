/*
 * Describes the Stage scene as lists of object specs and registers the prefabs it spawns, so the
 * tests can build it without the editor. Each spec is an object path, optionally followed by '#'
 * and the tag that the tests' tag searches use, then ':' and a comma list of components. Load
 * writes the stage id to PlayerPrefs, clears a stage that is already up, registers the prefabs,
 * and then hands the knight, UI and field specs to SceneBuilder.Load. The notifier specs are added
 * only when no notifier exists yet. Inspector is passed along as the step that fills the manager's
 * references. Manager and Knight are the tests' entry points into the built scene.
 */
using System;
using System.Linq;
using UnityEngine;

// The Stage scene as the editor holds it, and the prefabs that it loads from Resources.
public static class StageScene
{
	// The knight on CharacterPanel (built first, so that GameObject.Find("Camera") meets the knight's
	// camera before the UI camera): trigger collider, animator with the body's animation events,
	// the camera that follows it, the sword's hitbox, the fire point and the wing of skill 6.
	public static readonly string[] KnightSpecs =
	{
		"CharacterPanel/Knight#Knight:KnightAct,KnightBodyAct,Animator,BoxCollider2D,MeshRenderer",
		"CharacterPanel/Knight/Camera:Camera,CameraShake",
		"CharacterPanel/Knight/Head#Head:MeshRenderer",
		"CharacterPanel/Knight/Body#Body:MeshRenderer",
		"CharacterPanel/Knight/Shild#Shild:MeshRenderer",
		"CharacterPanel/Knight/Sword#Sword:BoxCollider2D,MeshRenderer",
		"CharacterPanel/Knight/FirePoint",
		"CharacterPanel/Knight/Wing-",
	};

	// UIRoot2 (the stage's panels, hearts, gauges, wave markers, buttons and labels) and the sound boxes.
	public static readonly string[] UiSpecs = new[]
	{
		"UIRoot2/Camera:Camera,AudioSource",
		"UIRoot2/LoadingPanel",
		"UIRoot2/BlockPanel-",
		"UIRoot2/StartPanel/Stage_name:UILabel,TweenAlpha",
		"UIRoot2/StartPanel/Name:UILabel,TweenAlpha",
		"UIRoot2/StartPanel/Sprite:TweenAlpha",
		"UIRoot2/StartPanel-",
		"UIRoot2/CoinLabel:UILabel",
		"UIRoot2/Gauge:UISprite",
		"UIRoot2/Gauge/tuto_gauge-",
		"UIRoot2/Wave:TweenPosition,TweenAlpha",
		"UIRoot2/Wave/Wave_num:UILabel",
		"UIRoot2/LeftBtn:BoxCollider",
		"UIRoot2/RightBtn:BoxCollider",
		"UIRoot2/Attack_btn:BoxCollider",
		"UIRoot2/Attack_btn/tuto_attack-",
		"UIRoot2/Fire_btn:BoxCollider",
		"UIRoot2/Fire_btn/tuto_fire-",
		"UIRoot2/Pause/Container:BoxCollider",
		"UIRoot2/Tuto_1:TweenAlpha",
		"UIRoot2/SuperMode_btn/Label:UILabel",
		"UIRoot2/SuperMode_btn-",
		"UIRoot2/WarningPanel-",
		"UIRoot2/WhitePanel-",
		"UIRoot2/Clear/root",
		"UIRoot2/Clear-",
		"UIRoot2/Lose/root",
		"UIRoot2/Lose:LoseAct-",
		"UIRoot2/ResultPanel/CoinResult:UILabel",
		"UIRoot2/ResultPanel/CoinResult2:UILabel",
		"UIRoot2/ResultPanel/Goldx2:UIButton,UISprite,BoxCollider",
		"UIRoot2/ResultPanel/Retry:BoxCollider",
		"UIRoot2/ResultPanel/Exit:BoxCollider",
		"UIRoot2/ResultPanel/tuto-",
		"UIRoot2/ResultPanel-",
		"UIRoot2/GameOver/Revival:UIButton,UISprite",
		"UIRoot2/GameOver/CoinResult:UILabel",
		"UIRoot2/GameOver-",
		"UIRoot2/PausePanel/Sound:UISprite",
		"UIRoot2/PausePanel-",
		"UIRoot2/ExitPanel:ExitAct-",
		"UIRoot2/FlowPanel/Box:TweenAlpha",
		"UIRoot2/FlowPanel/Box/Item-",
		"UIRoot2/FlowPanel/Box/Candy-",
		"UIRoot2/FlowPanel/Box/Stone-",
		"UIRoot2/FlowPanel/Box/FlowLabel:UILabel",
		"UIRoot2/FlowPanel-",
	}
	.Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { "UIRoot2/Hearts/Heart" + i + "/Heart_fill:UISprite", "UIRoot2/Hearts/Heart" + i + "-" }))
	.Concat(Enumerable.Range(1, 2).SelectMany(i => new[] { "UIRoot2/SkillGauge/Gball_" + i + "/Power:UISprite", "UIRoot2/SkillGauge/Gball_" + i + ":UISprite-" }))
	.Concat(Enumerable.Range(1, 6).Select(i => "UIRoot2/waveControl/wave" + i + ":UISprite-"))
	.Concat(new[] { "UIRoot2/waveControl/BossWave:UISprite-" })
	.Concat(Enumerable.Range(1, 4).Select(i => "SoundBox" + i + ":AudioSource"))
	.ToArray();

	/// <summary>
	/// Suffixes of the FlowObj/Flowchart objects built in Field. The tests ask for "0" through
	/// "0_end" in the tutorial, "3" at stage 35's boss, and the stage row plus "_start" for story
	/// stages, so stage 71 looks up "7_start".
	/// </summary>
	static readonly string[] flowcharts = { "0", "0_1", "0_2", "0_3", "0_4", "0_5", "0_end", "1", "1_2", "3", "5", "5_2", "7", "11", "6_start", "7_start", "9_start", "11_start", "13_start", "15_start", "17_start", "19_start" };

	// The field: traps, spawners, weather, backgrounds, story flowcharts and the manager.
	public static readonly string[] Field = new[]
	{
		"CharacterPanel/monsterCreatorL",
		"CharacterPanel/monsterCreatorL_Edge",
		"CharacterPanel/monsterCreatorR",
		"CharacterPanel/monsterCreatorR_Edge",
		"StageUI/Rain-", "StageUI/Snow-", "StageUI/Fog-", "StageUI/SnowStorm-", "StageUI/aura-",
		"StageUI/Bg01#Bg01:UISprite", "StageUI/Bg02#Bg02:UISprite", "StageUI/Bg03#Bg03:UISprite", "StageUI/Bg04#Bg04:SpriteRenderer",
		"SceneManager:StageManger",
	}
	.Concat(Enumerable.Range(1, 3).Select(i => "CharacterPanel/TrapObj/Traps_0" + i + "#Trap:TrapAct,Animator,BoxCollider2D-"))
	.Concat(flowcharts.Select(f => "FlowObj/Flowchart" + f + ":Flowchart"))
	.ToArray();

	/// <summary>
	/// Both properties are evaluated on every access rather than stored, so after another Load they
	/// go through SceneBuilder again instead of holding objects of the earlier scene.
	/// </summary>
	public static StageManger Manager => SceneBuilder.Get<StageManger>("SceneManager");
	public static GameObject Knight => SceneBuilder.Get("CharacterPanel/Knight");

	// The notifier that the Logo scene keeps alive through the scene loads.
	public static readonly string[] Notifier = { "LocalNotifyObj:LocalNotifyScript", "LocalNotifyObj/GAv3:GoogleAnalyticsV3" };

	// Builds the Stage scene for a stage id as LoadingAct opens it (prefabs registered first).
	public static StageManger Load(int stageId)
	{
		// The stage id is handed over only through PlayerPrefs, and the tests' Load(0) shows that
		// 0 opens stage 1-1.
		PlayerPrefs.SetInt("stage_id", stageId);
		// A SceneManager that is still present means a stage was built earlier in the same test.
		// Loading "Stage" and running one frame clears it before the new objects are made.
		if (GameObject.Find("SceneManager") != null)
		{
			Application.LoadLevel("Stage"); // unloads the scene that is up, as the loading scene does
			Host.Frame();
		}
		// Registered before the build because the manager and the tests spawn mobs, fire, skills
		// and effects from these Resources paths.
		RegisterPrefabs();
		// The notifier is added only when no LocalNotifyObj exists, so a second Load in the same
		// test does not build a second copy of the object that persists across loads.
		bool kept = GameObject.Find("LocalNotifyObj") != null;
		// The knight's specs go first (see KnightSpecs), and Inspector is passed to
		// SceneBuilder.Load to fill the manager's serialized references as the editor scene holds
		// them.
		SceneBuilder.Load("Stage", KnightSpecs.Concat(UiSpecs).Concat(Field).Concat(kept ? new string[0] : Notifier).ToArray(), Inspector);
		return Manager;
	}

	/// <summary>
	/// Wires the manager to the scene objects and assets, and sets each object to its start state.
	/// The knight sits at x 0 on the y = -1 row, the fire point is half a unit ahead and 0.3 up,
	/// the spawners are at x = ±6 and the edge spawners at ±7.5.
	/// </summary>
	static void Inspector()
	{
		StageManger sm = Manager;
		sm.knight = Knight;
		sm.knight.transform.localPosition = new Vector3(0, -1, 0);
		sm.firepoint = SceneBuilder.Get("CharacterPanel/Knight/FirePoint");
		sm.firepoint.transform.localPosition = new Vector3(0.5f, 0.3f, 0);
		sm.monsterCreatorL = Place("CharacterPanel/monsterCreatorL", -6);
		sm.monsterCreatorL_Edge = Place("CharacterPanel/monsterCreatorL_Edge", -7.5f);
		sm.monsterCreatorR = Place("CharacterPanel/monsterCreatorR", 6);
		sm.monsterCreatorR_Edge = Place("CharacterPanel/monsterCreatorR_Edge", 7.5f);
		// Clips carrying only a name, and the tests check these names: stage 33 plays "bgm3", a
		// boss fight switches to "boss", and the clear puts "win" on SoundBox4.
		sm.stage_bgms = Enumerable.Range(1, 5).Select(i => new AudioClip { name = "bgm" + i }).ToArray();
		sm.boss_sound = new AudioClip { name = "boss" };
		sm.win_sound = new AudioClip { name = "win" };
		// The sword's hitbox starts off; KnightBodyAct.SwordOn and SwordOff toggle it during an
		// attack.
		SceneBuilder.Get<BoxCollider2D>("CharacterPanel/Knight/Sword").enabled = false;
		// The energy gauge starts empty and both skill balls start on "SkillGauge_4", while the
		// tests treat "SkillGauge_3" as a full ball.
		SceneBuilder.Get<UISprite>("UIRoot2/Gauge").fillAmount = 0;
		for (int i = 1; i <= 2; i++) SceneBuilder.Get<UISprite>("UIRoot2/SkillGauge/Gball_" + i + "/Power").spriteName = "SkillGauge_4";
		// Resolved under LocalNotifyObj whether that object was built in this load or kept from an
		// earlier one.
		SceneBuilder.Get<LocalNotifyScript>("LocalNotifyObj").googleAnalytics = SceneBuilder.Get<GoogleAnalyticsV3>("LocalNotifyObj/GAv3");
	}

	/// <summary>
	/// Looks up a spawner and sets it on the knight's y = -1 row at the given x, returning it so
	/// that Inspector can store it on the manager.
	/// </summary>
	static GameObject Place(string path, float x)
	{
		GameObject go = SceneBuilder.Get(path);
		go.transform.localPosition = new Vector3(x, -1, 0);
		return go;
	}

	// Mob ids of Data/mobs with the script each prefab carries.
	public static readonly (int id, string act)[] Mobs =
	{
		(1, "MobAct"), (5, "MobAct_05"), (8, "MobAct_08"), (11, "MobAct_11"), (13, "MobAct_13"),
		(26, "MobAct_26"), (211, "MobAct"), (226, "MobAct_226"), (326, "MobAct"),
	};

	// Worth of the items item1..3 (their prefabs' coin_plus).
	public static readonly int[] ItemWorth = { 5, 10, 20 };

	static readonly string[] skillScripts = { "SkillAct", "SkillAct2", "SkillAct3", "SkillAct4", "SkillAct5", "Skill6" };
	static readonly string[] chained = { "3_2", "3_3", "3_4", "4_2", "4_3", "5_2", "5_3", "5_4" };

	public static void RegisterPrefabs()
	{
		// Each mob prefab gets the Mob tag that the tests search with, its listed script, an "ind"
		// child with a UIAnchor, a "root" child holding the Animator, and a body tagged Moborder.
		foreach (var (id, act) in Mobs)
		{
			// Ids are padded to two digits: 1 gives "Mob_01", 26 gives "Mob_26", and 211 stays
			// "Mob_211".
			string name = "Mob_" + id.ToString().PadLeft(2, '0');
			SceneBuilder.Prefab("Prefabs/Mobs/" + name, name + "#Mob:" + act + ",BoxCollider2D", "ind:UIAnchor-", "root:Animator", "root/body#Moborder:MeshRenderer");
		}
		// Mid-bosses of the Stage rows (boss stages 25, 45, ... keep theirs for Stage_boss).
		for (int n = 1; n < 20; n += 2)
		{
			// n runs 1, 3, ..., 19, giving ten bosses Boss1 to Boss19. Each one drops three coins
			// worth 10, which is the count the mid-boss test checks.
			GameObject boss = SceneBuilder.Prefab("Prefabs/Boss/Boss" + n, "Boss" + n + "#Mob:BossAct,BoxCollider2D", "ind:UIAnchor-", "root:Animator");
			boss.GetComponent<BossAct>().coin_count = 3;
			boss.GetComponent<BossAct>().coin_plus = 10;
		}
		// Coins and items share the Coin tag, so both the tests' Tagged("Coin") and Drops see
		// them.
		SceneBuilder.Prefab("Prefabs/Coin", "Coin#Coin:CoinAct,BoxCollider2D");
		// Item i gets ItemWorth[i - 1], so item1 is worth 5, item2 10 and item3 20.
		for (int i = 1; i <= 3; i++)
			SceneBuilder.Prefab("Prefabs/items/item" + i, "item" + i + "#Coin:ItemAct,PickItemAct,BoxCollider2D").GetComponent<ItemAct>().coin_plus = ItemWorth[i - 1];
		// Fire n and Skill n are registered in the same loop. Skill n's script comes from
		// skillScripts[n - 1], so Skill6 carries "Skill6" instead of a SkillAct name.
		for (int n = 1; n <= 6; n++)
		{
			SceneBuilder.Prefab("Prefabs/Fire/Fire" + n, "Fire" + n + "#Fire:BoxCollider2D");
			SceneBuilder.Prefab("Prefabs/Skill/Skill" + n, "Skill" + n + "#Skill:" + skillScripts[n - 1] + ",BoxCollider2D");
		}
		// The follow-up parts of skills 3, 4 and 5 each carry the SkillAct script with the same
		// suffix, for example Skill3_2 with SkillAct3_2. The tests' Chain walks these parts in
		// order.
		foreach (string c in chained)
			SceneBuilder.Prefab("Prefabs/Skill/Skill" + c, "Skill" + c + "#Skill:SkillAct" + c + ",BoxCollider2D");
		// Hit and death effects that the tests count by clone name under CharacterPanel.
		SceneBuilder.Prefab("Prefabs/Ray", "Ray:RayAct");
		SceneBuilder.Prefab("Prefabs/Ray_grey", "Ray_grey:RayAct");
		SceneBuilder.Prefab("Prefabs/Critical", "Critical:PickAct");
		SceneBuilder.Prefab("Prefabs/MobDead", "MobDead:MobDeadAct");
		SceneBuilder.Prefab("Prefabs/MobDead_big", "MobDead_big:MobDeadAct");
		SceneBuilder.Prefab("Prefabs/R_buff", "R_buff:R_buff_act");
		SceneBuilder.Prefab("Prefabs/Boss/BoomEff", "BoomEff:BoomEff_Act");
	}
}
