/*
 * Drives the lobby scene through the player's flows and checks the PlayerPrefs, object states,
 * sprites, labels and sounds that each flow leaves behind. Tests set PlayerPrefs before the scene
 * loads, so the scene's set-up reads them. The manager's click methods are then called directly,
 * in the order a player would tap them. Host.Frame and Host.Run advance frames and time for delays
 * and tweens, and the asserts placed between them catch each step. Paths come from LobbyScene's
 * prefixes, which end in '/', so whole objects are reached with TrimEnd('/').
 */
using System;
using UnityEngine;
using Xunit;
using static LobbyScene;

public class LobbyTests : GameTest
{
	/// <summary>
	/// Looked up again on each use, so after a reload or Host.Reset it finds the new scene's
	/// LobbyManager on the SceneManager object.
	/// </summary>
	static LobbyManager Manager => SceneBuilder.Get<LobbyManager>("SceneManager");
	/// <summary>
	/// Gold is saved as a string pref, so it is parsed as a long; with no "coin" key the default
	/// "0" gives 0.
	/// </summary>
	static long Coin => long.Parse(PlayerPrefs.GetString("coin", "0"));

	/// <summary>
	/// Loads the given level and runs two frames before the test asserts; the level defaults to the
	/// area-one lobby.
	/// </summary>
	static void Open(string level = "Lobby")
	{
		Load("LobbyManager", level);
		Host.Frame();
		Host.Frame();
	}

	[Fact]
	public void SetUpOpensTheClearedStagesAndScrollsToTheKnight()
	{
		// Progress is at stage 23 with n_stage_id 22. Buttons up to 23 are enabled and 24 is
		// disabled, cleared stages such as 15 and 22 get the clear sprites, 23 gets an empty
		// sprite, and the point marker sits on 22.
		PlayerPrefs.SetInt("c_stage_id", 23);
		PlayerPrefs.SetInt("n_stage_id", 22);
		PlayerPrefs.SetInt("Portal", 1);
		// With ads_count 2 and the last ad saved a day earlier, set-up refills the count to 5 and
		// lights the free-gold glow.
		PlayerPrefs.SetInt("ads_count", 2);
		PlayerPrefs.SetString("SaveAdsTime", DateTime.Now.AddDays(-1).ToString());
		Open();
		Assert.Equal(5, PlayerPrefs.GetInt("ads_count"));
		Assert.True(On(UI + "FreeGold/FGlight"));
		Assert.Contains("screen Lobby", GoogleAnalyticsV3.hits);
		Assert.True(SceneBuilder.Get<UIButton>(Button(23)).isEnabled);
		Assert.False(SceneBuilder.Get<UIButton>(Button(24)).isEnabled);
		Assert.Equal("MapStageClear_3", SceneBuilder.Get<UISprite>(Button(15)).spriteName);
		Assert.Equal("MapStageClear_1_1", SceneBuilder.Get<UIButton>(Button(22)).pressedSprite);
		Assert.Equal("", SceneBuilder.Get<UISprite>(Button(23)).spriteName);
		Assert.True(On(Button(22) + "/point"));
		Assert.False(On(Button(23) + "/point"));
		// Portal 1 shows the portal character, and the third dungeon's panel shows while the
		// second's stays hidden.
		Assert.True(On(Chars + "Portal"));
		Assert.False(On(Dungeon(2) + "/Panel"));
		Assert.True(On(Dungeon(3) + "/Panel"));
		// The scroll view is moved by the negated local y of the second dungeon, which centres it;
		// the manager keeps that dungeon as before_center.
		Assert.Equal(-Go(Dungeon(2)).transform.localPosition.y, Go("UIRoot/ScrollView").transform.localPosition.y);
		Assert.Same(Go(Dungeon(2)), Manager.before_center);
		Assert.True(SceneBuilder.Get<UIButton>(UI + "GoHouse").isEnabled);
		Assert.False(SceneBuilder.Get<UIButton>(UI + "GoDown").isEnabled);
		// Set-up writes SaveLastTime when the key was absent; the fairy tests below measure from
		// that key.
		Assert.NotEqual("none", PlayerPrefs.GetString("SaveLastTime", "none"));
	}

	[Fact]
	public void SetUpStaysAtTheHouseAfterAPortalOrAReturnAndClampsToAreaOne()
	{
		// Stage 112 lies past area one, yet the area-one lobby shows 105 as the newest open stage,
		// with the marker, and 95 as cleared.
		PlayerPrefs.SetInt("c_stage_id", 112);
		PlayerPrefs.SetInt("n_stage_id", 112);
		// Portal_click is used up: set-up clears it to 0, keeps the map at the house (scroll y 0)
		// and hides the portal character.
		PlayerPrefs.SetInt("Portal_click", 1);
		Open();
		Assert.Equal(0, PlayerPrefs.GetInt("Portal_click"));
		Assert.True(SceneBuilder.Get<UIButton>(Button(105)).isEnabled);
		Assert.Equal("MapStageClear_3", SceneBuilder.Get<UISprite>(Button(95)).spriteName);
		Assert.True(On(Button(105) + "/point"));
		Assert.False(On(Dungeon(10) + "/Panel"));
		Assert.False(On(Chars + "Portal"));
		Assert.Equal(0, Go("UIRoot/ScrollView").transform.localPosition.y);
		Assert.Same(Go(House.TrimEnd('/')), Manager.before_center);
		Assert.False(SceneBuilder.Get<UIButton>(UI + "GoHouse").isEnabled);

		// Second case in the same test. Host.Reset empties the scene and prefs, and LobbyFlug on
		// its own also keeps the map at the house.
		Host.Reset();
		PlayerPrefs.SetInt("c_stage_id", 23);
		PlayerPrefs.SetInt("LobbyFlug", 1);
		Open();
		Assert.Same(Go(House.TrimEnd('/')), Manager.before_center);
		Assert.False(On(Dungeon(2) + "/Panel"));
	}

	[Fact]
	public void TitleClickMovesTheCameraThenShowsTheLobbyButtons()
	{
		PlayerPrefs.SetString("coin", "100");
		// Lobby_title starts with the lobby buttons hidden. After TitleClick the camera is at -720
		// by 1.1 s, and the panel appears only by 1.6 s.
		Open("Lobby_title");
		Assert.False(On("UIRoot/UIPanel"));
		Manager.TitleClick();
		Host.Run(1.1f);
		Assert.Equal(-720, Go("UIRoot/Camera").transform.localPosition.y);
		Assert.False(On("UIRoot/UIPanel"));
		Host.Run(0.5f);
		Assert.True(On("UIRoot/UIPanel"));
		// With 100 gold and no k_sellmark or s_sellmark saved, both sell marks show.
		Assert.False(SceneBuilder.Get<UIButton>(UI + "GoHouse").isEnabled);
		Assert.True(On(UI + "GoKnight/SellMark"));
		Assert.True(On(UI + "GoShop/SellMark"));
		Assert.True(On(UI + "FreeGold/FGlight"));
	}

	[Fact]
	public void StageButtonSavesTheStageAndOpensLoading()
	{
		PlayerPrefs.SetInt("c_stage_id", 13);
		Open();
		// Stage_click switches the SceneManager's audio clip to the stage music before any stage
		// button is pressed.
		Manager.Stage_click();
		Assert.Equal("stage_sound", SceneBuilder.Get<AudioSource>("SceneManager").clip.name);
		// GoStage on stage 12's button plays the click sound on the CommonManager source and saves
		// 12 as stage_id.
		SceneBuilder.Get<StageAct>(Button(12)).GoStage();
		var click = SceneBuilder.Get<AudioSource>("CommonManager");
		Assert.True(click.isPlaying);
		Assert.Equal("stage_button_sound", click.clip.name);
		Assert.Equal(12, PlayerPrefs.GetInt("stage_id"));
		// The level change lands on the next frame. Loading is open, LocalNotifyObj exists in it,
		// and the lobby's SceneManager is gone.
		Host.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.True(Go("LocalNotifyObj"));
		Assert.False(Go("SceneManager"));
	}

	[Fact]
	public void MapButtonsCentreTheMapAndSetTheButtons()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		PlayerPrefs.SetInt("n_stage_id", 12);
		Open();
		var map = SceneBuilder.Get<UICenterOnChild>(Grid.TrimEnd('/'));
		var bg = SceneBuilder.Get<UISprite>("UIRoot/BGSprite");
		var goHouse = SceneBuilder.Get<UIButton>(UI + "GoHouse");
		var goDown = SceneBuilder.Get<UIButton>(UI + "GoDown");
		// GoHome centres the house, which turns GoHouse off and GoDown on.
		Manager.GoHome();
		Assert.Same(Go(House.TrimEnd('/')), map.centeredObject);
		Assert.Equal("LobbyBack_2", bg.spriteName);
		Assert.False(goHouse.isEnabled);
		Assert.True(goDown.isEnabled);

		// GoDungeon centres the first dungeon and swaps the two buttons. The background stays
		// LobbyBack_2 there, and the seller gets a Walk trigger.
		Manager.GoDungeon();
		Assert.Same(Go(Dungeon(1)), map.centeredObject);
		Assert.True(goHouse.isEnabled);
		Assert.False(goDown.isEnabled);
		Assert.Equal("LobbyBack_2", bg.spriteName);
		Assert.Contains("Walk", Host.Triggers(SceneBuilder.Get<Animator>(House + "Shop/Seller")));

		// Centring the second dungeon through the map itself, not through a manager button,
		// switches the background to MapSelect_back and leaves GoDown enabled.
		map.CenterOn(Go(Dungeon(2)).transform);
		Assert.True(goDown.isEnabled);
		Assert.Equal("MapSelect_back", bg.spriteName);

		// GoShop centres the house again. After 1.1 s the Shop object is at x 300, and SellerStop
		// leaves Idle as the seller's latest trigger.
		Manager.GoShop();
		Assert.Same(Go(House.TrimEnd('/')), map.centeredObject);
		Host.Run(1.1f);
		Assert.Equal(300, Go(House + "Shop").transform.localPosition.x);
		Manager.SellerStop();
		Assert.Equal("Idle", Host.Triggers(SceneBuilder.Get<Animator>(House + "Shop/Seller"))[^1]);
	}

	/// <summary>
	/// Item boxes are the shop grid's children in list order; Caption reads the label on a box's
	/// purchase button.
	/// </summary>
	static Transform Box(int index) => Go(Shop + "ShopScrollView/Grid").transform.GetChild(index);
	static string Caption(int index) => Box(index).Find("PBtn/Label").GetComponent<UILabel>().text;

	[Fact]
	public void ShopListsBuysEquipsAndDressesTheKnight()
	{
		PlayerPrefs.SetString("coin", "100");
		Open();
		// Opening the shop shows it behind the block panel, hides the lobby knight, saves
		// s_sellmark 1 and shows the gold.
		Manager.Shop_click();
		Assert.True(On(Shop.TrimEnd('/')));
		Assert.True(On(UI + "BlockPanel"));
		Assert.False(On(Chars + "Knight_lobby"));
		Assert.Equal(1, PlayerPrefs.GetInt("s_sellmark"));
		Assert.Equal("100", Text(Shop + "Coin_All"));
		// The grid fills one frame later with 16 helmet boxes. Box 0 is worn (장착중, with the E
		// mark), box 1 is for sale (구매), and box 8 is locked, with a hidden name and a disabled
		// button.
		Host.Frame();
		Assert.Equal(16, Go(Shop + "ShopScrollView/Grid").transform.childCount);
		Assert.Equal("장착중", Caption(0));
		Assert.True(Box(0).Find("Emark").gameObject.activeSelf);
		Assert.Equal("구매", Caption(1));
		Assert.Equal("4DP", Box(1).Find("Defence").GetComponent<UILabel>().text);
		Assert.Equal("????", Box(8).Find("Name").GetComponent<UILabel>().text);
		Assert.True(Box(8).Find("Image/Lock").gameObject.activeSelf);
		Assert.False(Box(8).Find("PBtn").GetComponent<UIButton>().isEnabled);

		// Buying box 1 goes through a confirm panel. Its OK takes 80 of the 100 gold and appends
		// item 2 to pitems after the starting items 1, 17, 33 and 49.
		Box(1).GetComponent<ItemboxAct>().BtnClick();
		Assert.True(On(Shop + "ConfirmPanel"));
		Assert.Equal("가죽 투구을(를) 구입하겠습니까?", Text(Shop + "ConfirmPanel/Box/Label"));
		SceneBuilder.Get<ShopAct>(Shop.TrimEnd('/')).p_ok_click();
		Assert.Equal(20, Coin);
		Assert.Equal("20", Text(Shop + "Coin_All"));
		Assert.Equal("1|17|33|49|2", PlayerPrefs.GetString("pitems", ""));
		Assert.Equal("장착", Caption(1));
		Assert.False(On(Shop + "ConfirmPanel"));

		// Clicking an owned box equips it. Box 0 loses the worn caption and mark, item 2 takes the
		// head slot in eitems, and point_d_plus_head becomes 40 and point_c_plus_head 1.
		Box(1).GetComponent<ItemboxAct>().BtnClick();
		Assert.Equal("장착", Caption(0));
		Assert.False(Box(0).Find("Emark").gameObject.activeSelf);
		Assert.Equal("장착중", Caption(1));
		Assert.Equal("#2#|#17#|#33#|#49#", PlayerPrefs.GetString("eitems", ""));
		Assert.Equal(40, PlayerPrefs.GetInt("point_d_plus_head"));
		Assert.Equal(1, PlayerPrefs.GetInt("point_c_plus_head"));

		// Type_Body rebuilds the grid with the body list one frame later. Its first box shows
		// sprite 17, the worn starting item, and the armour tab icon switches.
		SceneBuilder.Get<ShopAct>(Shop.TrimEnd('/')).Type_Body();
		Host.Frame();
		Assert.Equal(16, Go(Shop + "ShopScrollView/Grid").transform.childCount);
		Assert.Equal("17", Box(0).Find("Image").GetComponent<UISprite>().spriteName);
		Assert.Equal("장착중", Caption(0));
		Assert.Equal("Shop_Armor2", SceneBuilder.Get<UISprite>(Shop + "Armor_icon").spriteName);

		// ShopExit_click dresses the lobby knight from Equipment/Material assets, so the head02
		// material is registered before it. Exit also resets s_sellmark to 0.
		Host.RegisterAsset("Equipment/Material/head02", new Material { name = "head02" });
		Manager.ShopExit_click();
		Assert.False(On(Shop.TrimEnd('/')));
		Assert.True(On(Chars + "Knight_lobby"));
		Assert.Equal("head02", SceneBuilder.Get<MeshRenderer>(Chars + "Knight_lobby/Head").material.name);
		Assert.Equal(0, PlayerPrefs.GetInt("s_sellmark"));
	}

	[Fact]
	public void ShopWarnsWhenTheGoldIsShort()
	{
		// 319 gold is short of box 2's price, so the warning panel opens instead of the confirm
		// panel and the gold is untouched.
		PlayerPrefs.SetString("coin", "319");
		Open();
		Manager.Shop_click();
		Host.Frame();
		Box(2).GetComponent<ItemboxAct>().BtnClick();
		Assert.True(On(Shop + "WarningPanel"));
		Assert.False(On(Shop + "ConfirmPanel"));
		SceneBuilder.Get<ShopAct>(Shop.TrimEnd('/')).Warning_Close();
		Assert.False(On(Shop + "WarningPanel"));
		Assert.Equal(319, Coin);
	}

	[Fact]
	public void AreaTwoItemsOpenFromStage111()
	{
		// Area two is loaded directly as Lobby2 with one frame. From stage 111, box 8 shows a
		// named helmet at 5120 gold, unlocked, and stage 112 stays closed.
		PlayerPrefs.SetInt("c_stage_id", 111);
		Load("LobbyManager", "Lobby2");
		Host.Frame();
		Manager.Shop_click();
		Host.Frame();
		Assert.Equal("수정 투구", Box(8).Find("Name").GetComponent<UILabel>().text);
		Assert.Equal("5120", Box(8).Find("Coin_value").GetComponent<UILabel>().text);
		Assert.False(Box(8).Find("Image/Lock").gameObject.activeSelf);
		Assert.True(On(Button(111) + "/point"));
		Assert.False(SceneBuilder.Get<UIButton>(Button(112)).isEnabled);
	}

	[Fact]
	public void GoldPacksGoToTheStoreWhichAnswersUnpaid()
	{
		Open();
		Manager.Shop_click();
		Host.Frame();
		var shop = SceneBuilder.Get<ShopAct>(Shop.TrimEnd('/'));
		// The coin tab lists six packs. Each pack's click method is found by name through
		// reflection and stores the pack id in p_item.
		shop.Type_Coin();
		Host.Frame();
		Assert.Equal(6, Go(Shop + "ShopScrollView/Grid").transform.childCount);
		Assert.Equal("Shop_Cash2", SceneBuilder.Get<UISprite>(Shop + "Cash_icon").spriteName);
		string[] packs = { "w1000", "w3000", "w5000", "w10000", "w30000", "w50000" };
		for (int i = 0; i < packs.Length; i++)
		{
			typeof(ItemboxAct).GetMethod(packs[i] + "_click").Invoke(Box(i).GetComponent<ItemboxAct>(), null);
			Assert.Equal(packs[i], Manager.p_item);
			Assert.True(On(Shop + "ConfirmPanel"));
			// OK hands the pack to the store, which does not pay. No block, error or confirm panel
			// stays open, and the gold stays at 0.
			shop.p_ok_click();
			Assert.False(On(UI + "BlockPanel2"));
			Assert.False(On(Shop + "NgPanel"));
			Assert.False(On(Shop + "ConfirmPanel"));
		}
		Assert.Equal("₩50,000", Box(5).Find("Price").GetComponent<UILabel>().text);
		Assert.Equal("button_sound", SceneBuilder.Get<AudioSource>("CommonManager").clip.name);
		Assert.Equal(0, Coin);

		// Gold is paid only by a purchase event for the first coin asset: 500000, shown in the
		// shop at once.
		Soomla.Store.StoreEvents.OnMarketPurchase(new CoinAssets().GetGoods()[0], "token", null);
		Assert.Equal(500000, Coin);
		Assert.Equal("500000", Text(Shop + "Coin_All"));
		// The restore button makes exactly one restore request.
		SceneBuilder.Get<Soomla.Store.Example.PuchaseWindow>("PuchaseWindow").RestorePuschases_Click();
		Assert.Equal(1, Soomla.Store.SoomlaStore.restoreRequests);
	}

	[Fact]
	public void KnightPanelShowsTheStatsAndUpgrades()
	{
		// The test starts with 1000 gold, a 40-point head bonus, a 5-point sword bonus and Candy
		// 1. The panel shows 4DP and 105 attack, level-up at 10, magic-up at 150, the first magic
		// lit, and the candy but not the stone.
		PlayerPrefs.SetString("coin", "1000");
		PlayerPrefs.SetInt("point_d_plus_head", 40);
		PlayerPrefs.SetInt("point_a_plus_sword", 5);
		PlayerPrefs.SetInt("Candy", 1);
		Open();
		Manager.State_click();
		Assert.True(On(Knight.TrimEnd('/')));
		Assert.True(On(Knight + "CandyPanel/Candy"));
		Assert.False(On(Knight + "StonePanel/Stone"));
		Assert.Equal(1, PlayerPrefs.GetInt("k_sellmark"));
		Assert.Equal("4DP", Text(Knight + "state_info/point_d"));
		Assert.Equal("105", Text(Knight + "state_info/point_a"));
		Assert.Equal("10", Text(Knight + "state_info/levelup_btn/levelup_coin"));
		Assert.Equal("150", Text(Knight + "maginup_btn/magicup_coin"));
		Assert.True(On(Knight + "magics/magic01/OnImg"));
		Assert.False(On(Knight + "magics/magic02/OnImg"));
		Assert.Equal("State_MagicSkill_off_2", SceneBuilder.Get<UISprite>(Knight + "magics/magic05/BigImg").spriteName);
		Assert.Equal("State_SwardSkill_1", SceneBuilder.Get<UISprite>(Knight + "skills/skill01/BigImg").spriteName);

		var panel = SceneBuilder.Get<KnightPanelAct>(Knight.TrimEnd('/'));
		// Level-up costs 10 (1000 to 990) and writes the new points and levelup_cnt 1. It raises
		// the next cost to 100 and shows an effect that is gone after 0.6 s.
		panel.Leveup_click();
		Assert.Equal((60, 110, 110, 11, 1), (PlayerPrefs.GetInt("point_d"), PlayerPrefs.GetInt("point_a"), PlayerPrefs.GetInt("point_m"), PlayerPrefs.GetInt("point_c"), PlayerPrefs.GetInt("levelup_cnt")));
		Assert.Equal(990, Coin);
		Assert.Equal("10DP", Text(Knight + "state_info/point_d"));
		Assert.Equal("100", Text(Knight + "state_info/levelup_btn/levelup_coin"));
		Assert.True(On(Knight + "Knight_state/levelup_eff"));
		Host.Run(0.6f);
		Assert.False(On(Knight + "Knight_state/levelup_eff"));

		// Magic-up costs 150 (990 to 840) and sets magic_id 2 with a magic bonus of 20. Skill-up
		// then costs 120 (840 to 720), sets skill_id 2 and shows attack 135.
		panel.MagicLevelup_click();
		Assert.Equal((2, 20, 840L), (PlayerPrefs.GetInt("magic_id"), PlayerPrefs.GetInt("_point_m_plus"), Coin));
		Assert.True(On(Knight + "magics/magic02/OnImg"));
		Assert.Equal("300", Text(Knight + "maginup_btn/magicup_coin"));
		panel.SkillLevelup_click();
		Assert.Equal((2, 20, 720L), (PlayerPrefs.GetInt("skill_id"), PlayerPrefs.GetInt("_point_a_plus"), Coin));
		Assert.Equal("135", Text(Knight + "state_info/point_a"));
		Assert.Equal("720", Text(Knight + "Coin_All"));

		Manager.StateExit_click();
		Assert.False(On(Knight.TrimEnd('/')));
		Assert.True(On(Chars + "Knight_lobby"));
	}

	[Fact]
	public void KnightPanelWithTooLittleGoldWarnsAndLeadsToTheCoinShop()
	{
		// 5 gold covers neither the 10 for level-up nor the magic-up. The warning opens, and the
		// gold, levelup_cnt and magic_id (read with default 1) stay unchanged.
		PlayerPrefs.SetString("coin", "5");
		Open();
		Manager.State_click();
		var panel = SceneBuilder.Get<KnightPanelAct>(Knight.TrimEnd('/'));
		panel.Leveup_click();
		panel.MagicLevelup_click();
		Assert.True(On(Knight + "WarningPanel"));
		Assert.Equal((5L, 0, 1), (Coin, PlayerPrefs.GetInt("levelup_cnt"), PlayerPrefs.GetInt("magic_id", 1)));

		// Go_CoinShop swaps the knight panel for the shop; after 0.2 s the grid holds the six
		// CoinBox clones.
		panel.Go_CoinShop();
		Host.Run(0.2f);
		Assert.False(On(Knight.TrimEnd('/')));
		Assert.True(On(Shop.TrimEnd('/')));
		Assert.Equal(6, Go(Shop + "ShopScrollView/Grid").transform.childCount);
		Assert.Equal("CoinBox(Clone)", Box(0).name);
	}

	[Fact]
	public void KnightPanelStopsAtTheLastLevelAndLocksAreaTwoUpgrades()
	{
		// levelup_cnt 30 and magic and skill id 12 disable all three upgrade buttons, and the 13th
		// magic and skill show State_MagicSkill_Q.
		PlayerPrefs.SetInt("levelup_cnt", 30);
		PlayerPrefs.SetInt("magic_id", 12);
		PlayerPrefs.SetInt("skill_id", 12);
		Open();
		Manager.State_click();
		Assert.False(SceneBuilder.Get<UIButton>(Knight + "state_info/levelup_btn").isEnabled);
		Assert.False(SceneBuilder.Get<UIButton>(Knight + "maginup_btn").isEnabled);
		Assert.False(SceneBuilder.Get<UIButton>(Knight + "skillup_btn").isEnabled);
		Assert.Equal("State_MagicSkill_Q", SceneBuilder.Get<UISprite>(Knight + "magics/magic13/BigImg").spriteName);
		Assert.Equal("State_MagicSkill_Q", SceneBuilder.Get<UISprite>(Knight + "skills/skill13/BigImg").spriteName);
	}

	[Fact]
	public void SellMarksFollowTheGoldTheSeenFlagsAndTheArea()
	{
		// CheckSellMark is called directly after each change to the prefs, so each case is checked
		// without reloading.
		Open();
		PlayerPrefs.SetString("coin", "100");
		Manager.CheckSellMark();
		Assert.True(On(UI + "GoKnight/SellMark"));
		Assert.True(On(UI + "GoShop/SellMark"));

		PlayerPrefs.SetInt("k_sellmark", 1);
		PlayerPrefs.SetInt("s_sellmark", 1);
		Manager.CheckSellMark();
		Assert.False(On(UI + "GoKnight/SellMark"));
		Assert.False(On(UI + "GoShop/SellMark"));
		// With no gold both seen flags are cleared back to 0, so the marks can show again later.
		PlayerPrefs.SetString("coin", "0");
		Manager.CheckSellMark();
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("k_sellmark"), PlayerPrefs.GetInt("s_sellmark")));

		// Everything of area 1 bought and learnt: only area 2 is left, which opens at 111.
		PlayerPrefs.SetString("pitems", "1|2|3|4|5|6|7|8|17|18|19|20|21|22|23|24|33|34|35|36|37|38|39|40|49|50|51|52|53|54|55|56");
		PlayerPrefs.SetInt("levelup_cnt", 30);
		PlayerPrefs.SetInt("levelup_coin", 2900);
		PlayerPrefs.SetInt("magic_id", 12);
		PlayerPrefs.SetInt("skill_id", 12);
		PlayerPrefs.SetString("coin", "2000");
		PlayerPrefs.SetInt("c_stage_id", 105);
		// With 2000 gold at stage 105 neither mark shows; with 6000 gold at stage 111 both show.
		Manager.CheckSellMark();
		Assert.False(On(UI + "GoKnight/SellMark"));
		Assert.False(On(UI + "GoShop/SellMark"));
		PlayerPrefs.SetString("coin", "6000");
		PlayerPrefs.SetInt("c_stage_id", 111);
		Manager.CheckSellMark();
		Assert.True(On(UI + "GoKnight/SellMark"));
		Assert.True(On(UI + "GoShop/SellMark"));
	}

	[Fact]
	public void FairyPaysByTheStageAndTheDaysAfterAnHour()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		// The last payout was two days ago at stage 23. The fairy's pick animation plays, and by
		// 0.7 s the panel shows 800 gold paid.
		PlayerPrefs.SetString("SaveLastTime", DateTime.Now.AddDays(-2).ToString());
		Open();
		Manager.Fairy_coin_panel();
		Assert.True(On(Chars + "Fairy/F_Pick"));
		Host.Run(0.7f);
		Assert.True(On(UI + "FairyPanel"));
		Assert.False(On(Chars + "Knight_lobby"));
		Assert.Equal(800, Coin);
		Assert.Equal("요정으로부터\n[ffc000]800[-]골드를 받았습니다.", Text(UI + "FairyPanel/FairyLabel"));
		// The payout starts the wait again even if the app is left before the panel is closed.
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("SaveLastTime", "")) < TimeSpan.FromMinutes(1));
		// Closing the panel brings the knight back, and SaveLastTime stays at the payout time.
		Manager.Fairy_coin_click();
		Assert.False(On(UI + "FairyPanel"));
		Assert.True(On(Chars + "Knight_lobby"));
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("SaveLastTime", "")) < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void FairyAskedTooSoonSaysToWait()
	{
		// 59 minutes is under the hour, so the panel shows the wait message and no gold is paid.
		PlayerPrefs.SetString("SaveLastTime", DateTime.Now.AddMinutes(-59).ToString());
		Open();
		Manager.Fairy_coin_panel();
		Host.Run(1);
		Assert.True(On(UI + "FairyPanel"));
		Assert.Equal("조금더 기다리셨다 오세요~", Text(UI + "FairyPanel/FairyLabel"));
		Assert.Equal(0, Coin);
	}

	[Fact]
	public void FreeGoldPlaysTheAdPaysAndCountsDown()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		Open();
		// At stage 23 the video offers 200 gold. Watching it pays the 200, uses one of the 5 ads,
		// and closes the panel with the glow off.
		var video = SceneBuilder.Get<UIButton>(UI + "FreeGoldPanel/VidoeBtn");
		Manager.FreeGold_click();
		Assert.True(On(UI + "FreeGoldPanel"));
		Assert.False(On(Chars + "Knight_lobby"));
		Assert.Equal("FREE GOLD\n200", Text(UI + "FreeGoldPanel/VidoeBtn/Label"));
		Assert.True(video.isEnabled);
		Manager.AdsClick();
		Assert.Equal(200, Coin);
		Assert.Equal(4, PlayerPrefs.GetInt("ads_count"));
		Assert.False(On(UI + "FreeGoldPanel"));
		Assert.False(On(UI + "FreeGold/FGlight"));

		// Eleven minutes after the last ad the video is enabled again, but with ads_count 0 it is
		// disabled.
		PlayerPrefs.SetString("SaveAdsTime", DateTime.Now.AddMinutes(-11).ToString());
		Manager.FreeGold_click();
		Assert.True(video.isEnabled);
		PlayerPrefs.SetInt("ads_count", 0);
		Manager.FreeGold_click();
		Assert.False(video.isEnabled);

		// The Facebook label stays empty until FaceBook_click sets FirstFB; after that the panel
		// shows FACEBOOK.
		Assert.Equal("", Text(UI + "FreeGoldPanel/FaceBookBtn/Label"));
		Manager.FaceBook_click();
		Assert.Equal(1, PlayerPrefs.GetInt("FirstFB"));
		Manager.FreeGold_click();
		Assert.Equal("FACEBOOK", Text(UI + "FreeGoldPanel/FaceBookBtn/Label"));
	}

	[Fact]
	public void FreeGoldWithinTenMinutesOfAnAdKeepsTheVideoOff()
	{
		// Nine minutes after an ad, with ads left, the glow is off and the video button is
		// disabled.
		PlayerPrefs.SetInt("ads_count", 4);
		PlayerPrefs.SetString("SaveAdsTime", DateTime.Now.AddMinutes(-9).ToString());
		Open();
		Assert.False(On(UI + "FreeGold/FGlight"));
		Manager.FreeGold_click();
		Assert.False(SceneBuilder.Get<UIButton>(UI + "FreeGoldPanel/VidoeBtn").isEnabled);
	}

	[Fact]
	public void SettingsShowTheSoundAndTheLeaderboard()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		PlayerPrefs.SetInt("n_stage_id", 22);
		// set_mute 1 makes the settings panel show the sound-off sprite; the dungeon's stage
		// objects are hidden while the panel is open.
		PlayerPrefs.SetInt("set_mute", 1);
		Open();
		Manager.Setting_click();
		Assert.True(On(UI + "SettingPanel"));
		Assert.True(On(UI + "BlockPanel"));
		Assert.False(On(Dungeon(2) + "/Stage"));
		Assert.Equal("Button_SoundOff", SceneBuilder.Get<UISprite>(UI + "SettingPanel/Sound").spriteName);
		// GameCenter_click shows the leaderboard only when the Gamecenter sprite is
		// Button_GameCenter.
		Manager.GameCenter_click();
		Assert.Equal(0, Host.LeaderboardShown);
		SceneBuilder.Get<UISprite>(UI + "SettingPanel/Gamecenter").spriteName = "Button_GameCenter";
		Manager.GameCenter_click();
		Assert.Equal(1, Host.LeaderboardShown);
		// Closing settings turns the block panel off and shows the stage and the seller again.
		Manager.SettingExit_click();
		Assert.False(On(UI + "SettingPanel"));
		Assert.False(On(UI + "BlockPanel"));
		Assert.True(On(Dungeon(2) + "/Stage"));
		Assert.True(On(House + "Shop/Seller"));
	}

	[Fact]
	public void SoundTurnsOffAndOnAndAMutedGameStartsMuted()
	{
		Open();
		Manager.Setting_click();
		var setting = SceneBuilder.Get<SettingAct>(UI + "SettingPanel");
		// Each Sound_click flips set_mute, switches the listener volume between 0 and 1, and swaps
		// the sprite.
		setting.Sound_click();
		Assert.Equal(1, PlayerPrefs.GetInt("set_mute", 0));
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("Button_SoundOff", SceneBuilder.Get<UISprite>(UI + "SettingPanel/Sound").spriteName);
		setting.Sound_click();
		Assert.Equal(0, PlayerPrefs.GetInt("set_mute", 1));
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("Button_SoundOn", SceneBuilder.Get<UISprite>(UI + "SettingPanel/Sound").spriteName);

		// The Logo scene is built from its own specs, and a saved mute gives volume 0 after its
		// first frame.
		PlayerPrefs.SetInt("set_mute", 1);
		SceneBuilder.Load("Logo", "UI Root/Sprite:TweenAlpha", "Logo:LogoAct");
		Host.Frame();
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void ResetAsksTwiceThenEmptiesTheProgressAndOpensTheLogo()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		Open();
		Manager.Setting_click();
		var setting = SceneBuilder.Get<SettingAct>(UI + "SettingPanel");
		// Reset needs two steps, the warning and then the confirm panel; closing either one leaves
		// c_stage_id at 23.
		setting.Reset_Click();
		Assert.True(On(UI + "SettingPanel/ResetWarningPanel"));
		setting.Warning_Close();
		Assert.False(On(UI + "SettingPanel/ResetWarningPanel"));
		setting.Reset_Click();
		setting.Reset_OK_Click();
		Assert.True(On(UI + "SettingPanel/ResetConfirmPanel"));
		setting.ResetAct_Cencle();
		Assert.False(On(UI + "SettingPanel/ResetConfirmPanel"));
		Assert.False(On(UI + "SettingPanel/ResetWarningPanel"));
		Assert.Equal(23, PlayerPrefs.GetInt("c_stage_id"));

		// Confirming deletes c_stage_id, so its -1 default comes back, and the Logo scene opens on
		// the next frame.
		setting.ResetAct_Click();
		Assert.Equal(-1, PlayerPrefs.GetInt("c_stage_id", -1));
		Host.Frame();
		Assert.Equal("Logo", Application.loadedLevelName);
	}

	/// <summary>
	/// Prefix of the notification plugin's Java calls as Host.JavaCalls logs them.
	/// </summary>
	const string Plugin = "net.raharu.localnotifyplugin.localNotification.";

	[Fact]
	public void NotifyScriptFollowsTheAppSessionAndTheNotification()
	{
		// Opening starts an analytics session and clears the notification. Pausing stops the
		// session and schedules a notification, resuming undoes both, and quitting stops the
		// session.
		Open();
		Assert.Equal("session start", GoogleAnalyticsV3.hits[0]);
		Assert.Equal(Plugin + "clearNotification(20151222)", Host.JavaCalls[^1]);
		Host.SendAll("OnApplicationPause", true);
		Assert.Equal("session stop", GoogleAnalyticsV3.hits[^1]);
		Assert.Equal(Plugin + "sendNotification(용사님 집에 골드가 쌓여가고 있어요~. 어서 오세요!, 86400, 20151222)", Host.JavaCalls[^1]);
		Host.SendAll("OnApplicationPause", false);
		Assert.Equal("session start", GoogleAnalyticsV3.hits[^1]);
		Assert.Equal(Plugin + "clearNotification(20151222)", Host.JavaCalls[^1]);
		Host.SendAll("OnApplicationQuit");
		Assert.Equal("session stop", GoogleAnalyticsV3.hits[^1]);
	}

	[Fact]
	public void BackKeyInTheLobbyOpensTheExitDialogAndCancelUndoesIt()
	{
		PlayerPrefs.SetInt("c_stage_id", 23);
		PlayerPrefs.SetInt("n_stage_id", 22);
		Open();
		// Escape does nothing while the platform is not Android. On Android the dialog opens,
		// hides the lobby characters and stage, blocks input and sets timeScale to 0.
		Host.Key(KeyCode.Escape, true);
		Host.Frame();
		Assert.False(On(UI + "ExitPanel"));
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Frame();
		Host.Key(KeyCode.Escape, false);
		Assert.True(On(UI + "ExitPanel"));
		Assert.True(On(UI + "BlockPanel"));
		Assert.False(On(Chars + "Knight_lobby"));
		Assert.False(On(House + "Shop/Seller"));
		Assert.False(On(Dungeon(2) + "/Stage"));
		Assert.Equal(0, Time.timeScale);

		var exit = SceneBuilder.Get<ExitAct>(UI + "ExitPanel");
		// Cencle undoes all of that and restores timeScale to 1; GameExit asks Host to quit.
		exit.Cencle();
		Assert.Equal(1, Time.timeScale);
		Assert.False(On(UI + "ExitPanel"));
		Assert.False(On(UI + "BlockPanel"));
		Assert.True(On(Chars + "Knight_lobby"));
		Assert.True(On(House + "Shop/Seller"));
		Assert.True(On(Dungeon(2) + "/Stage"));
		exit.GameExit();
		Assert.True(Host.QuitAsked);
	}

	[Fact]
	public void BackKeyOnTheAreaTwoTitleOpensTheExitDialog()
	{
		// At stage 113 with the area-two title, the back key still opens the exit dialog after
		// TitleClick and 1.6 s.
		PlayerPrefs.SetInt("c_stage_id", 113);
		PlayerPrefs.SetInt("n_stage_id", 112);
		Open("Lobby_title2");
		Manager.TitleClick();
		Host.Run(1.6f);
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Key(KeyCode.Escape, true);
		Host.Frame();
		Assert.True(On(UI + "ExitPanel"));
	}

	[Fact]
	public void BackKeyInAStagePausesItAndCancelResumes()
	{
		// A minimal stage scene: its panels start inactive, and the notify script is given the
		// GoogleAnalytics prefab's component by hand.
		LobbyScene.Prefabs();
		SceneBuilder.Load("Stage", new[] { "LocalNotifyObj:LocalNotifyScript", "SceneManager:StageManger", "UIRoot2/BlockPanel-", "UIRoot2/ExitPanel:ExitAct-", "UIRoot2/Lose", "UIRoot2/Clear-" },
			() => SceneBuilder.Get<LocalNotifyScript>("LocalNotifyObj").googleAnalytics = Resources.Load<GameObject>("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>());
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Key(KeyCode.Escape, true);
		// One Update of the notify script alone: the stage's own set-up is the stage tests' part.
		Host.Send(Go("LocalNotifyObj"), "Update");
		// The back key pauses the StageManger, opens the exit and block panels, moves Lose to y
		// 1000 and stops time. Cencle puts Lose back at 103.7 and resumes.
		Assert.True(SceneBuilder.Get<StageManger>("SceneManager").pause);
		Assert.True(On("UIRoot2/ExitPanel"));
		Assert.True(On("UIRoot2/BlockPanel"));
		Assert.Equal(1000, Go("UIRoot2/Lose").transform.localPosition.y);
		Assert.Equal(0, Time.timeScale);

		SceneBuilder.Get<ExitAct>("UIRoot2/ExitPanel").Cencle();
		Assert.False(SceneBuilder.Get<StageManger>("SceneManager").pause);
		Assert.False(On("UIRoot2/ExitPanel"));
		Assert.False(On("UIRoot2/BlockPanel"));
		Assert.Equal(103.7f, Go("UIRoot2/Lose").transform.localPosition.y);
		Assert.Equal(1, Time.timeScale);
	}
}
