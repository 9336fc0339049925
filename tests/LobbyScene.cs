using System;
using System.Collections.Generic;
using UnityEngine;

// The lobby scenes as the editor holds them (Lobby, Lobby2, Lobby_title(2), Lobby_first,
// Lobby_title_first, Lobby2_first, Lobby2_ending): the same objects with another manager on
// "SceneManager". Area 1 scenes hold Dungeon01..10 (stages 11..105), the "2" scenes Dungeon11..20
// (111..205). Kept objects from the Logo (LocalNotifyObj, PuchaseWindow) are part of the list.
// The story lobbies also use the "tuto" pointers, the colliders of the buttons that a tutorial
// locks, the flowcharts under FlowObj and UIPanel/WhitePanel (Lobby2_first, Lobby2_ending).
public static class LobbyScene
{
	public const string Grid = "UIRoot/ScrollView/Grid/";
	public const string House = Grid + "House/";
	public const string Chars = House + "CharacterPanel/";
	public const string UI = "UIRoot/UIPanel/";
	public const string Shop = UI + "ShopPanel/";
	public const string Knight = UI + "KnightPanel/";

	public static GameObject Go(string path) => SceneBuilder.Get(path);
	public static bool On(string path) => SceneBuilder.Get(path).activeInHierarchy;
	public static string Text(string path) => SceneBuilder.Get<UILabel>(path).text;

	public static int FirstDungeon(string level) => level.Contains("2") ? 11 : 1;

	public static string Dungeon(int n) => Grid + "Dungeon" + n.ToString("00");

	// Stage button of stage id: Dungeon<id/10>/Stage/<id>.
	public static string Button(int id) => Dungeon(id / 10) + "/Stage/" + id;

	public static string[] Specs(string manager, string level)
	{
		// LobbyManager in a title scene shows UIPanel only after the title is clicked.
		bool title = level == "Lobby_title" || level == "Lobby_title2";
		var s = new List<string>
		{
			"LocalNotifyObj:LocalNotifyScript", "PuchaseWindow:PuchaseWindow", "CommonManager:AudioSource,CommonManager",
			"ForFaceBook:FacebookAct", "SceneManager:AudioSource," + manager,
			"FlowObj/Flowchart1:Flowchart", "FlowObj/Flowchart2:Flowchart", "FlowObj/Flowchart2_2:Flowchart", "FlowObj/Flowchart3:Flowchart",
			"UIRoot/Camera:Camera,TweenPosition", "UIRoot/BGSprite:UISprite", "UIRoot/TitlePanel-", "UIRoot/LockWaitPanel-", "UIRoot/WhitePanel-",
			"UIRoot/ScrollView:UIScrollView", Grid.TrimEnd('/') + ":UICenterOnChild",
			Chars + "Knight_lobby:Animator", Chars + "Knight_lobby/Head#Head:MeshRenderer", Chars + "Knight_lobby/Body#Body:MeshRenderer",
			Chars + "Knight_lobby/Sword#Sword:MeshRenderer", Chars + "Knight_lobby/Shild#Shild:MeshRenderer",
			Chars + "Fairy/F_Pick-", Chars + "Portal:Animator,Portalact-", Chars + "Portal/tuto-", House + "Shop:TweenPosition", House + "Shop/Seller:Animator",
			title ? "UIRoot/UIPanel-" : "UIRoot/UIPanel",
			UI + "BlockPanel-", UI + "BlockPanel2-", UI + "Debug_reset-", UI + "ExitPanel:ExitAct-",
			UI + "GoHouse:UIButton,BoxCollider", UI + "GoDown:UIButton,BoxCollider", UI + "GoSetting:UIButton,BoxCollider", UI + "GoShop:BoxCollider", UI + "GoShop/SellMark-",
			UI + "GoKnight:BoxCollider", UI + "GoKnight/SellMark-", UI + "GoKnight/tuto-", UI + "FreeGold/FGlight-", UI + "WhitePanel-",
			UI + "FairyPanel-", UI + "FairyPanel/FairyLabel:UILabel",
			UI + "FreeGoldPanel-", UI + "FreeGoldPanel/VidoeBtn:UIButton", UI + "FreeGoldPanel/VidoeBtn/Label:UILabel", UI + "FreeGoldPanel/FaceBookBtn/Label:UILabel",
			UI + "SettingPanel:SettingAct-", UI + "SettingPanel/Sound:UISprite", UI + "SettingPanel/Gamecenter:UISprite",
			UI + "SettingPanel/ResetWarningPanel-", UI + "SettingPanel/ResetConfirmPanel-",
			UI + "ShopPanel:ShopAct-", Shop + "Coin_All:UILabel", Shop + "Head_icon:UISprite", Shop + "Armor_icon:UISprite", Shop + "Sword_icon:UISprite",
			Shop + "Shield_icon:UISprite", Shop + "Cash_icon:UISprite", Shop + "ShopScrollView:UIScrollView", Shop + "ShopScrollView/Grid:UIGrid",
			Shop + "ConfirmPanel-", Shop + "ConfirmPanel/Box/Label:UILabel", Shop + "WarningPanel-", Shop + "NgPanel-",
			UI + "KnightPanel:KnightPanelAct-", Knight + "Coin_All:UILabel", Knight + "WarningPanel-", Knight + "Exit:UIButton,BoxCollider", Knight + "Exit/tuto-",
			Knight + "state_info/point_d:UILabel", Knight + "state_info/point_a:UILabel", Knight + "state_info/point_m:UILabel", Knight + "state_info/point_c:UILabel",
			Knight + "state_info/levelup_btn:UIButton,BoxCollider", Knight + "state_info/levelup_btn/levelup_coin:UILabel", Knight + "state_info/levelup_btn/tuto-",
			Knight + "maginup_btn:UIButton,BoxCollider", Knight + "maginup_btn/magicup_coin:UILabel", Knight + "skillup_btn:UIButton,BoxCollider", Knight + "skillup_btn/skillup_coin:UILabel",
			Knight + "Knight_state/levelup_eff-", Knight + "CandyPanel/Candy-", Knight + "StonePanel/Stone-",
		};
		for (int i = 1; i <= 24; i++)
			foreach (string kind in new[] { "magic", "skill" })
			{
				string icon = Knight + kind + "s/" + kind + i.ToString("00");
				s.Add(icon + "/OnImg-");
				s.Add(icon + "/BigImg:UISprite-");
			}
		for (int d = FirstDungeon(level); d < FirstDungeon(level) + 10; d++)
		{
			string dn = Dungeon(d) + "/";
			for (int id = d * 10 + 1; id <= d * 10 + 5; id++)
			{
				s.Add(dn + "Stage/" + id + "#stage_btn:UISprite,UIButton,StageAct");
				s.Add(dn + "Stage/" + id + "/point-");
			}
			// The first area of a map is open: its cover panel is off in the editor.
			s.Add(dn + "StageNamePanel");
			s.Add(dn + "tuto-");
			s.Add(dn + (d == FirstDungeon(level) ? "Panel-" : "Panel"));
			s.Add(dn + "Panel/White:TweenAlpha");
			s.Add(dn + "Panel/Lock/Lock1:TweenAlpha");
			s.Add(dn + "Panel/Lock/Lock2:UISprite,TweenPosition,TweenRotation,LockAct");
			s.Add(dn + "Panel/Lock/LockEff-");
		}
		return s.ToArray();
	}

	// The inspector's values: the manager's knight, seller and sounds, the analytics prefab, the
	// click sounds, the map's layout (one screen a dungeon, upwards) and the camera's title move;
	// the tweens are off until something plays them.
	static void Inspector(string level)
	{
		var manager = SceneBuilder.Get("SceneManager").GetComponent<MonoBehaviour>();
		Type type = manager.GetType();
		type.GetField("knight").SetValue(manager, SceneBuilder.Get(Chars + "Knight_lobby"));
		type.GetField("seller").SetValue(manager, SceneBuilder.Get(House + "Shop/Seller"));
		type.GetField("shop").SetValue(manager, SceneBuilder.Get(House + "Shop"));
		type.GetField("stage_sound").SetValue(manager, new AudioClip { name = "stage_sound" });
		SceneBuilder.Get<LocalNotifyScript>("LocalNotifyObj").googleAnalytics = Resources.Load<GameObject>("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		var common = SceneBuilder.Get<CommonManager>("CommonManager");
		common.button_sound = new AudioClip { name = "button_sound" };
		common.stage_button_sound = new AudioClip { name = "stage_button_sound" };
		var camera = SceneBuilder.Get<TweenPosition>("UIRoot/Camera");
		camera.to = new Vector3(0, -720, 0);
		camera.duration = 1;
		SceneBuilder.Get<TweenPosition>(House + "Shop").to = new Vector3(300, 0, 0);
		for (int d = FirstDungeon(level); d < FirstDungeon(level) + 10; d++)
		{
			SceneBuilder.Get(Dungeon(d)).transform.localPosition = new Vector3(0, 720 * (d - FirstDungeon(level) + 1), 0);
			SceneBuilder.Get<TweenAlpha>(Dungeon(d) + "/Panel/White").enabled = false;
			SceneBuilder.Get<TweenAlpha>(Dungeon(d) + "/Panel/Lock/Lock1").enabled = false;
			SceneBuilder.Get<TweenPosition>(Dungeon(d) + "/Panel/Lock/Lock2").enabled = false;
			SceneBuilder.Get<TweenRotation>(Dungeon(d) + "/Panel/Lock/Lock2").enabled = false;
		}
		camera.enabled = false;
		SceneBuilder.Get<TweenPosition>(House + "Shop").enabled = false;
	}

	// The analytics object that LocalNotifyScript copies, Prefabs/ItemBox (one shop entry, caption "구매" until bought) and Prefabs/CoinBox..CoinBox6.
	public static void Prefabs()
	{
		SceneBuilder.Prefab("GoogleAnalytics", "GAv3:GoogleAnalyticsV3");
		GameObject box = SceneBuilder.Prefab("Prefabs/ItemBox", "ItemBox#ItemBox:ItemboxAct", "Image:UISprite", "Image/Lock-", "Name:UILabel",
			"Defence:UILabel", "Attack:UILabel", "Magic:UILabel", "Critical:UILabel", "Coin:UILabel", "Coin_value:UILabel",
			"PBtn:UISprite,UIButton", "PBtn/Label:UILabel", "Emark-");
		box.transform.Find("PBtn/Label").GetComponent<UILabel>().text = "구매";
		for (int i = 1; i <= 6; i++)
		{
			string name = i == 1 ? "CoinBox" : "CoinBox" + i;
			SceneBuilder.Prefab("Prefabs/" + name, name + ":ItemboxAct", "Price:UILabel", "Btn:UIButton");
		}
	}

	public static void Load(string manager = "LobbyManager", string level = "Lobby", Action inspector = null)
	{
		Prefabs();
		SceneBuilder.Load(level, Specs(manager, level), () =>
		{
			Inspector(level);
			inspector?.Invoke();
		});
	}
}
