/*
 * Drives the tutorial and story lobby scenes through their scripted steps and checks what each
 * step leaves behind: PlayerPrefs, active objects, the object the map is centred on, and which
 * Fungus flowcharts were asked to start. Each test seeds PlayerPrefs before opening a scene,
 * because the managers read them on start-up. It then steps time with Host.Frame and Host.Run and
 * calls the handlers that the scene's blocks and buttons would call. Timed asserts check both
 * sides of a delay: once just before it ends and once just after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyScene;

// The tutorial and story lobbies: LobbyManager_first, LobbyManager_first2,
// LobbyManager2_first and LobbyManager2_ending, LobbyManager in area 2, the area unlock effect
// (LockAct) and the portal. The Fungus blocks are scene data: a test calls what a block calls and
// reads which flowchart under "FlowObj" was asked for.
public class StoryLobbyTests : GameTest
{
	/// <summary>
	/// Every lobby manager sits on the object named SceneManager, so the type argument alone picks
	/// which manager is read.
	/// </summary>
	static T Manager<T>() => SceneBuilder.Get<T>("SceneManager");
	/// <summary>
	/// Gives the block names started on the named flowchart under FlowObj; an empty list means the
	/// scene has not asked for that flowchart yet.
	/// </summary>
	static List<string> Asked(string flowchart) => SceneBuilder.Get<Fungus.Flowchart>("FlowObj/" + flowchart).executed;
	static bool Enabled(int stage) => SceneBuilder.Get<UIButton>(Button(stage)).isEnabled;
	/// <summary>
	/// Coin is kept as a string pref; a missing key reads as 0.
	/// </summary>
	static long Coin => long.Parse(PlayerPrefs.GetString("coin", "0"));
	/// <summary>
	/// House ends in a slash so child paths can be appended; the trimmed path names the house
	/// object itself, which the map centres on.
	/// </summary>
	static string HousePath => House.TrimEnd('/');

	/// <summary>
	/// Loads the scene with its manager and runs one frame, so start-up code has run before the
	/// first assert.
	/// </summary>
	static void Open(string manager, string level)
	{
		Load(manager, level);
		Host.Frame();
	}

	[Fact]
	public void TutorialLobbyOpensTheFirstAreaAndLeadsToStage11()
	{
		// Although c_stage_id is 23, the asserts below show only stage 11 is enabled in the first
		// tutorial lobby.
		PlayerPrefs.SetInt("c_stage_id", 23);
		Open("LobbyManager_first", "Lobby_title_first");
		var m = Manager<LobbyManager_first>();
		// Opening this lobby sets the tutorial step to 1 by itself.
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
		Assert.True(Enabled(11));
		Assert.False(Enabled(12));
		Assert.False(Enabled(23));

		m.TitleClick();
		Assert.True(On("UIRoot/WhitePanel"));
		// Flowchart1 starts between 2.4 and 2.6 seconds after the title click; the two runs check
		// each side of that delay.
		Host.Run(2.4f);
		Assert.Empty(Asked("Flowchart1"));
		Host.Run(0.2f);
		Assert.Equal(new[] { "Start" }, Asked("Flowchart1"));
		Assert.Equal(-720, Go("UIRoot/Camera").transform.localPosition.y);

		// About a second after LockAck, dungeon 1 shows its locked panel with the map centred on
		// it, and Flowchart2 follows within another half second.
		m.LockAck();
		Host.Run(1.05f);
		Assert.True(On(Dungeon(1) + "/Panel"));
		Assert.False(On(Dungeon(1) + "/Stage"));
		Assert.Same(Go(Dungeon(1)), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.Empty(Asked("Flowchart2"));
		Host.Run(0.5f);
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2"));

		// Within 0.75 s of LockAck2, the lock sprite changes and the lock effect shows.
		m.LockAck2();
		var lockAct = SceneBuilder.Get<LockAct>(Dungeon(1) + "/Panel/Lock/Lock2");
		Host.Run(0.75f);
		Assert.Equal("MapSelectCover2", SceneBuilder.Get<UISprite>(Dungeon(1) + "/Panel/Lock/Lock2").spriteName);
		Assert.True(On(Dungeon(1) + "/Panel/Lock/LockEff"));
		Host.Run(0.5f);
		// The LockAct steps are called in the order the unlock effect runs them; Stage and Panel
		// swap only at the last one.
		lockAct.Lock_down();
		lockAct.Lock_down_end();
		lockAct.LockEffEnd();
		Assert.True(On(Dungeon(1) + "/Stage"));
		Assert.False(On(Dungeon(1) + "/Panel"));
		Assert.False(On(Dungeon(1) + "/tuto"));
		// The stage hint appears 2.3 s after the unlock, and the scroll view is turned off while
		// it shows.
		Host.Run(2.3f);
		Assert.True(On(Dungeon(1) + "/tuto"));
		Assert.False(SceneBuilder.Get<UIScrollView>("UIRoot/ScrollView").enabled);

		// GoStage stores the chosen stage id and, one frame later, the Loading scene is up.
		SceneBuilder.Get<StageAct>(Button(11)).GoStage();
		Host.Frame();
		Assert.Equal(11, PlayerPrefs.GetInt("stage_id"));
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void SecondTutorialLobbyTeachesTheLevelUpThenPointsToStage12()
	{
		// Starts at tutorial step 3; a paid level-up moves it to 4.
		PlayerPrefs.SetInt("tutorial", 3);
		Open("LobbyManager_first2", "Lobby_first");
		var m = Manager<LobbyManager_first2>();
		Assert.True(On(Button(12) + "/point"));
		Assert.True(Enabled(12));
		Assert.False(Enabled(13));
		// Stage 11 shows as cleared with sprite variant 1.
		Assert.Equal("MapStageClear_1", SceneBuilder.Get<UISprite>(Button(11)).spriteName);
		// By 1.1 s the map is centred on the house with the shop tween running; the white panel
		// and Flowchart1 come one second later.
		Host.Run(1.1f);
		Assert.Same(Go(HousePath), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.True(SceneBuilder.Get<TweenPosition>(House + "Shop").enabled);
		Assert.Empty(Asked("Flowchart1"));
		Host.Run(1);
		Assert.True(On("UIRoot/WhitePanel"));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart1"));

		// The ten coins pay for the level-up below, which leaves exactly 0.
		m.Coin_10_Plus();
		Assert.Equal(10, Coin);
		m.Tutorial_Levelup();
		Assert.False(On("UIRoot/WhitePanel"));
		Assert.True(On(UI + "GoKnight/tuto"));
		m.State_click();
		Assert.True(On(Knight.TrimEnd('/')));
		Assert.False(On(UI + "GoKnight/tuto"));
		Assert.True(On(Knight + "state_info/levelup_btn/tuto"));
		// During the lesson these colliders are off, so only the highlighted level-up button takes
		// taps.
		foreach (string off in new[] { UI + "GoHouse", UI + "GoShop", UI + "GoKnight", Knight + "maginup_btn", Knight + "Exit" })
			Assert.False(SceneBuilder.Get<BoxCollider>(off).enabled, off);

		// A paid level-up moves tutorial 3 to 4, sets levelup_cnt to 1, spends all 10 coins and
		// starts Flowchart2.
		SceneBuilder.Get<KnightPanelAct>(Knight.TrimEnd('/')).Leveup_click();
		Assert.Equal((4, 1, 0L), (PlayerPrefs.GetInt("tutorial"), PlayerPrefs.GetInt("levelup_cnt"), Coin));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2"));
		Assert.False(On(Knight + "state_info/levelup_btn/tuto"));
		Assert.False(SceneBuilder.Get<BoxCollider>(Knight + "state_info/levelup_btn").enabled);
		// Tutorial_Levelup_end turns the Exit collider back on and puts the hint on it.
		m.Tutorial_Levelup_end();
		Assert.True(SceneBuilder.Get<BoxCollider>(Knight + "Exit").enabled);
		Assert.True(On(Knight + "Exit/tuto"));
		m.StateExit_click();
		Assert.False(On(Knight.TrimEnd('/')));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart3"));

		// Within half a second, dungeon 1 is centred and its hint shows while the scroll view
		// stays off.
		m.Tutorial_Go12();
		Host.Run(0.5f);
		Assert.Same(Go(Dungeon(1)), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.True(On(Dungeon(1) + "/tuto"));
		Assert.False(SceneBuilder.Get<UIScrollView>("UIRoot/ScrollView").enabled);
	}

	[Fact]
	public void TutorialLevelUpShortOfGoldWarnsAndKeepsTheTutorialStep()
	{
		PlayerPrefs.SetInt("tutorial", 3);
		Open("LobbyManager_first2", "Lobby_first");
		Manager<LobbyManager_first2>().State_click();
		// With no coins, the level-up shows the warning and changes neither the tutorial step nor
		// levelup_cnt, so the hint stays for another try.
		SceneBuilder.Get<KnightPanelAct>(Knight.TrimEnd('/')).Leveup_click();
		Assert.True(On(Knight + "WarningPanel"));
		Assert.Equal((3, 0), (PlayerPrefs.GetInt("tutorial"), PlayerPrefs.GetInt("levelup_cnt")));
		Assert.Empty(Asked("Flowchart2"));
		Assert.True(On(Knight + "state_info/levelup_btn/tuto"));
	}

	[Fact]
	public void AreaTwoIntroOpensTheShopOnceThenTellsOfTheStone()
	{
		// With lobby2_flug set and lobby2_flug_once unset, the shop tween and Flowchart1 play on
		// arrival.
		PlayerPrefs.SetInt("c_stage_id", 111);
		PlayerPrefs.SetInt("lobby2_flug", 1);
		Open("LobbyManager2_first", "Lobby2_first");
		var m = Manager<LobbyManager2_first>();
		Assert.True(On(Button(111) + "/point"));
		Assert.True(Enabled(111));
		Assert.False(Enabled(112));
		Host.Run(1.1f);
		Assert.Same(Go(HousePath), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.Equal("LobbyBack_2_2", SceneBuilder.Get<UISprite>("UIRoot/BGSprite").spriteName);
		Assert.True(SceneBuilder.Get<TweenPosition>(House + "Shop").enabled);
		Host.Run(1);
		Assert.True(On(UI + "WhitePanel"));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart1"));

		// With no Stone, ShopFlowEnd sets lobby2_flug_once, clears lobby2_flug and starts
		// Flowchart2_2; once Stone is set, a second call starts Flowchart2 instead.
		m.ShopFlowEnd();
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("lobby2_flug_once"), PlayerPrefs.GetInt("lobby2_flug")));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2_2"));
		Assert.Empty(Asked("Flowchart2"));
		PlayerPrefs.SetInt("Stone", 1);
		m.ShopFlowEnd();
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2"));
		m.ShopFlowEnd2();
		Assert.False(On(UI + "WhitePanel"));

		// A later visit (c_stage_id still 111) with a Stone goes straight to its story.
		Host.Reset();
		// With lobby2_flug_once already 1, Flowchart1 is skipped, yet the white panel and
		// Flowchart2 still come within 2.1 s.
		PlayerPrefs.SetInt("c_stage_id", 111);
		PlayerPrefs.SetInt("lobby2_flug_once", 1);
		PlayerPrefs.SetInt("Stone", 1);
		Open("LobbyManager2_first", "Lobby2_first");
		Host.Run(2.1f);
		Assert.Empty(Asked("Flowchart1"));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2"));
		Assert.True(On(UI + "WhitePanel"));

		// Without a Stone a later visit tells nothing; the cleared mid-boss stage has its own mark.
		Host.Reset();
		// c_stage_id 121 puts the knight past stage 115 in area 2.
		PlayerPrefs.SetInt("c_stage_id", 121);
		PlayerPrefs.SetInt("lobby2_flug_once", 1);
		Open("LobbyManager2_first", "Lobby2_first");
		Host.Run(2.1f);
		Assert.Empty(Asked("Flowchart1"));
		Assert.Empty(Asked("Flowchart2"));
		Assert.Equal("MapStageClear_3", SceneBuilder.Get<UISprite>(Button(115)).spriteName);
	}

	[Fact]
	public void EndingLobbyTellsItsStoryAndPointsAtThePortal()
	{
		// Portal set to 1 makes the portal object show in this lobby.
		PlayerPrefs.SetInt("c_stage_id", 205);
		PlayerPrefs.SetInt("Portal", 1);
		Open("LobbyManager2_ending", "Lobby2_ending");
		var m = Manager<LobbyManager2_ending>();
		Assert.True(On(Button(205) + "/point"));
		Assert.True(Enabled(205));
		// Cleared stages show different sprite variants: 204 uses variant 1 and 195 uses variant
		// 3, while dungeon 20's lock panel is already gone.
		Assert.Equal("MapStageClear_1", SceneBuilder.Get<UISprite>(Button(204)).spriteName);
		Assert.Equal("MapStageClear_3", SceneBuilder.Get<UISprite>(Button(195)).spriteName);
		Assert.False(On(Dungeon(20) + "/Panel"));
		Assert.True(On(Chars + "Portal"));
		Host.Run(2.1f);
		Assert.Same(Go(HousePath), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.True(On(UI + "WhitePanel"));
		Assert.Equal(new[] { "Start" }, Asked("Flowchart1"));

		// Takes the same Stone branch as the area-2 intro: Flowchart2_2 without a Stone and
		// Flowchart2 with one.
		m.ShopFlowEnd();
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2_2"));
		PlayerPrefs.SetInt("Stone", 1);
		m.ShopFlowEnd();
		Assert.Equal(new[] { "Start" }, Asked("Flowchart2"));
		// The portal hint is shown and hidden by its own handlers, and Tuto_End closes the white
		// panel.
		m.Tuto_Portal();
		Assert.True(On(Chars + "Portal/tuto"));
		m.Tuto_Portal_off();
		Assert.False(On(Chars + "Portal/tuto"));
		m.Tuto_End();
		Assert.False(On(UI + "WhitePanel"));
	}

	// Set in a title scene, the area-2 story lobbies greet and open the shop as well.
	[Theory]
	[InlineData("LobbyManager2_first")]
	[InlineData("LobbyManager2_ending")]
	public void StoryLobbyInATitleSceneGreetsAndOpensTheShop(string manager)
	{
		PlayerPrefs.SetInt("c_stage_id", 111);
		Open(manager, "Lobby_title2");
		// The theory passes the manager by name, so it is read as a plain MonoBehaviour and
		// TitleClick is found by reflection.
		var m = Go("SceneManager").GetComponent<MonoBehaviour>();
		m.GetType().GetMethod("TitleClick").Invoke(m, null);
		Host.Run(2.1f);
		// Triggers lists the animator triggers in order; [0] is the first one set after the
		// greeting.
		Assert.Equal("Idle", Host.Triggers(SceneBuilder.Get<Animator>(Chars + "Knight_lobby"))[0]);
		Assert.Equal("Walk", Host.Triggers(SceneBuilder.Get<Animator>(House + "Shop/Seller"))[0]);
		Assert.Equal(new[] { "Start" }, Asked("Flowchart1"));
	}

	// The buttons every lobby shares, in each story lobby: map, shop, knight, settings, fairy and
	// free gold (the fairy is empty in the two tutorial lobbies).
	[Theory]
	[InlineData("LobbyManager_first", "Lobby_title_first", 11, 1, 100, false)]
	[InlineData("LobbyManager_first2", "Lobby_first", 11, 1, 100, false)]
	[InlineData("LobbyManager2_first", "Lobby2_first", 111, 11, 1100, true)]
	[InlineData("LobbyManager2_ending", "Lobby2_ending", 205, 20, 2000, true)]
	public void SharedLobbyButtonsWorkInEveryStoryLobby(string manager, string level, int stage, int dungeon, int gold, bool fairy)
	{
		// gold is 100 times the dungeon number (1→100, 11→1100, 20→2000) and is the reward amount
		// checked below.
		PlayerPrefs.SetInt("c_stage_id", stage);
		PlayerPrefs.SetInt("lobby2_flug_once", 1);
		PlayerPrefs.SetInt("Stone", 1);
		// SaveLastTime two days back lets the fairy pay out where one exists.
		PlayerPrefs.SetString("SaveLastTime", DateTime.Now.AddDays(-2).ToString());
		// Yesterday's ads were all watched: a new day gives them back.
		PlayerPrefs.SetInt("ads_count", 0);
		PlayerPrefs.SetString("SaveAdsTime", DateTime.Now.AddDays(-1).ToString());
		Open(manager, level);
		var m = Go("SceneManager").GetComponent<MonoBehaviour>();
		// Handlers are found by name at run time, so a renamed handler fails here when the test
		// runs, not when it builds.
		void Call(string handler) => m.GetType().GetMethod(handler).Invoke(m, null);
		// Only the tutorial title scene needs TitleClick before its lobby buttons respond.
		if (level == "Lobby_title_first") Call("TitleClick");
		Host.Run(2.1f);
		var map = SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/'));

		Call("GoDungeon");
		Assert.Same(Go(Dungeon(dungeon)), map.centeredObject);
		Call("GoHome");
		Assert.Same(Go(HousePath), map.centeredObject);
		Call("GoShop");
		Assert.True(SceneBuilder.Get<TweenPosition>(House + "Shop").enabled);
		// [^1] reads the most recent trigger, since earlier steps may have set others.
		Assert.Equal("Walk", Host.Triggers(SceneBuilder.Get<Animator>(House + "Shop/Seller"))[^1]);
		Call("SellerStop");
		Assert.Equal("Idle", Host.Triggers(SceneBuilder.Get<Animator>(House + "Shop/Seller"))[^1]);
		Call("Stage_click");
		Assert.Equal("stage_sound", SceneBuilder.Get<AudioSource>("SceneManager").clip.name);
		// Each panel hides the lobby knight while it is open and shows it again on exit.
		foreach (var (open, exit, panel) in new[] { ("Shop_click", "ShopExit_click", "ShopPanel"), ("State_click", "StateExit_click", "KnightPanel"), ("Setting_click", "SettingExit_click", "SettingPanel") })
		{
			Call(open);
			Assert.True(On(UI + panel));
			Assert.False(On(Chars + "Knight_lobby"));
			Call(exit);
			Assert.False(On(UI + panel));
			Assert.True(On(Chars + "Knight_lobby"));
		}
		Assert.Equal("Button_SoundOn", SceneBuilder.Get<UISprite>(UI + "SettingPanel/Sound").spriteName);

		// In an area-2 lobby with gold 1100, the fairy pays 4400 and resets SaveLastTime to now;
		// the tutorial lobbies pay nothing and leave it alone.
		Call("Fairy_coin_panel");
		Host.Run(0.7f);
		Assert.Equal(fairy, On(UI + "FairyPanel"));
		Assert.Equal(fairy ? gold * 4 : 0, Coin);
		Assert.Equal(fairy, DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("SaveLastTime", "")) < TimeSpan.FromMinutes(1));
		Call("Fairy_coin_click");
		Call("FreeGold_click");
		Assert.True(On(UI + "FreeGoldPanel"));
		// "#,###" adds group separators, so under a comma-grouping culture 1100 shows as 1,100.
		Assert.Equal("FREE GOLD\n" + gold.ToString("#,###"), Text(UI + "FreeGoldPanel/VidoeBtn/Label"));
		Assert.True(SceneBuilder.Get<UIButton>(UI + "FreeGoldPanel/VidoeBtn").isEnabled);
		Call("AdsClick");
		// The ad adds one more gold: 4400 + 1100 = 5500, which is gold × 5 where the fairy paid,
		// or just gold (100) in a tutorial lobby.
		Assert.Equal((fairy ? gold * 5 : gold), Coin);
		// Starting from 0 on the old day, one ad watched on the new day leaves ads_count at 4.
		Assert.Equal(4, PlayerPrefs.GetInt("ads_count"));
		Assert.False(On(UI + "FreeGoldPanel"));
	}

	[Theory]
	[InlineData("Lobby", 21)]
	[InlineData("Lobby2", 121)]
	public void AreaUnlockEffectOpensTheNewDungeon(string level, int stage)
	{
		// Integer division picks the dungeon: stage 21 gives dungeon 2 and stage 121 gives dungeon
		// 12.
		string d = Dungeon(stage / 10);
		PlayerPrefs.SetInt("c_stage_id", stage);
		PlayerPrefs.SetInt("n_stage_id", stage);
		// lock_clear 1 starts the unlock effect; at the end it is set to 0, not deleted, which the
		// default of -1 in the final read tells apart.
		PlayerPrefs.SetInt("lock_clear", 1);
		Open("LobbyManager", level);
		// At open, the knight and fairy are hidden behind LockWaitPanel; 0.1 s later the locked
		// panel shows and both the map and before_center point at the dungeon.
		Assert.False(On(Chars + "Knight_lobby"));
		Assert.False(On(Chars + "Fairy"));
		Assert.True(On("UIRoot/LockWaitPanel"));
		Assert.False(On(d + "/Panel"));
		Host.Run(0.1f);
		Assert.True(On(d + "/Panel"));
		Assert.False(On(d + "/Stage"));
		Assert.Same(Go(d), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.Same(Go(d), Manager<LobbyManager>().before_center);
		Assert.True(On("UIRoot/WhitePanel"));

		// By 0.6 s the knight is back, the wait panel is gone, Lock1 fades and the effect shows;
		// the Lock2 rotation starts half a second later.
		Host.Run(0.5f);
		Assert.True(On(Chars + "Knight_lobby"));
		Assert.False(On("UIRoot/LockWaitPanel"));
		Assert.Equal("MapSelectCover2", SceneBuilder.Get<UISprite>(d + "/Panel/Lock/Lock2").spriteName);
		Assert.True(SceneBuilder.Get<TweenAlpha>(d + "/Panel/Lock/Lock1").enabled);
		Assert.True(On(d + "/Panel/Lock/LockEff"));
		Assert.False(SceneBuilder.Get<TweenRotation>(d + "/Panel/Lock/Lock2").enabled);
		Host.Run(0.5f);
		Assert.True(SceneBuilder.Get<TweenRotation>(d + "/Panel/Lock/Lock2").enabled);

		var lockAct = SceneBuilder.Get<LockAct>(d + "/Panel/Lock/Lock2");
		// Each LockAct step starts the next tween: Lock_down moves Lock2, Lock_down_end fades
		// White, and LockEffEnd swaps Panel for Stage.
		lockAct.Lock_down();
		Assert.True(SceneBuilder.Get<TweenPosition>(d + "/Panel/Lock/Lock2").enabled);
		lockAct.Lock_down_end();
		Assert.True(SceneBuilder.Get<TweenAlpha>(d + "/Panel/White").enabled);
		lockAct.LockEffEnd();
		Assert.True(On(d + "/Stage"));
		Assert.False(On(d + "/Panel"));
		Assert.False(On("UIRoot/WhitePanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("lock_clear", -1));
		// Only the newly opened stage is enabled; the next one stays locked.
		Assert.True(SceneBuilder.Get<UIButton>(Button(stage)).isEnabled);
		Assert.False(SceneBuilder.Get<UIButton>(Button(stage + 1)).isEnabled);
	}

	[Theory]
	[InlineData("Lobby", "Lobby2")]
	[InlineData("Lobby_title", "Lobby2")]
	[InlineData("Lobby2", "Lobby")]
	[InlineData("Lobby_title2", "Lobby")]
	public void PortalLeadsToTheOtherArea(string level, string next)
	{
		PlayerPrefs.SetInt("c_stage_id", 205);
		PlayerPrefs.SetInt("n_stage_id", 205);
		PlayerPrefs.SetInt("Portal", 1);
		Open("LobbyManager", level);
		// The extra frame lets the portal finish setting up before it is clicked.
		Host.Frame();
		// A click sets the Click trigger, sets Portal_click to 1 and plays the button sound on
		// CommonManager; the next frame loads the other area's lobby.
		SceneBuilder.Get<Portalact>(Chars + "Portal").Portal_click();
		Assert.Equal("Click", Host.Triggers(SceneBuilder.Get<Animator>(Chars + "Portal"))[^1]);
		Assert.Equal(1, PlayerPrefs.GetInt("Portal_click"));
		Assert.Equal("stage_button_sound", SceneBuilder.Get<AudioSource>("CommonManager").clip.name);
		Host.Frame();
		Assert.Equal(next, Application.loadedLevelName);
	}

	// Lobby2 and Lobby_title2 hold the stage ids to area 2: coming through the portal with an
	// area-1 next stage, the knight stands at 111.
	[Fact]
	public void AreaTwoLobbiesHoldTheStageIdsTo111To205()
	{
		PlayerPrefs.SetInt("c_stage_id", 205);
		PlayerPrefs.SetInt("n_stage_id", 23);
		PlayerPrefs.SetInt("Portal_click", 1);
		Open("LobbyManager", "Lobby2");
		var m = Manager<LobbyManager>();
		Assert.True(On(Button(111) + "/point"));
		Assert.True(Enabled(205));
		// Cleared stage 195 uses variant 3 and 185 uses variant 2.
		Assert.Equal("MapStageClear_3", SceneBuilder.Get<UISprite>(Button(195)).spriteName);
		Assert.Equal("MapStageClear_2", SceneBuilder.Get<UISprite>(Button(185)).spriteName);
		Assert.False(On(Dungeon(20) + "/Panel"));
		// On arrival through the portal the house is the remembered centre, and the background
		// sprite switches between map and home as the view moves.
		Assert.Same(Go(HousePath), m.before_center);
		m.GoDungeon();
		Assert.Same(Go(Dungeon(11)), SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/')).centeredObject);
		Assert.Equal("MapSelect_back", SceneBuilder.Get<UISprite>("UIRoot/BGSprite").spriteName);
		m.GoHome();
		Assert.Equal("LobbyBack_2_2", SceneBuilder.Get<UISprite>("UIRoot/BGSprite").spriteName);

		Host.Reset();
		// Even with c_stage_id 112, the point marker stays at 111 while stage 112 is enabled and
		// 113 is not.
		PlayerPrefs.SetInt("c_stage_id", 112);
		Open("LobbyManager", "Lobby_title2");
		Assert.True(On(Button(111) + "/point"));
		Assert.True(Enabled(112));
		Assert.False(Enabled(113));
		Assert.Equal("MapStageClear_1", SceneBuilder.Get<UISprite>(Button(111)).spriteName);
	}
}
