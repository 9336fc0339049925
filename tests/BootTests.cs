using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>
	/// Runs one frame so the scene's scripts start, then calls CheckAlpha by hand. Host.Run(0.5f)
	/// then advances 25 frames of 0.02 s each, which is enough for the Logo's pending load to take
	/// effect.
	/// </summary>
	static string Boot()
	{
		SceneBuilder.Load("Logo", "UI Root/Sprite:TweenAlpha", "Logo:LogoAct");
		Host.Frame();
		SceneBuilder.Get<LogoAct>("Logo").CheckAlpha();
		Host.Run(0.5f);
		return Application.loadedLevelName;
	}

	[Fact]
	public void LogoRoutesByProgress()
	{
		// PlayerPrefs carry over from one Boot call to the next, so each case below builds on the
		// keys the earlier ones left. For example, tutorial is still 4 when c_stage_id is checked.
		Assert.Equal("Lobby_title_first", Boot());
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 0));

		PlayerPrefs.SetInt("tutorial", 3);
		Assert.Equal("Lobby_first", Boot());

		PlayerPrefs.SetInt("tutorial", 4);
		PlayerPrefs.SetInt("Ending_once", 1);
		Assert.Equal("Lobby2_ending", Boot());

		PlayerPrefs.SetInt("Ending_once", 0);
		PlayerPrefs.SetInt("c_stage_id", 105);
		Assert.Equal("Lobby_title", Boot());

		PlayerPrefs.SetInt("c_stage_id", 111);
		Assert.Equal("Lobby_title2", Boot());
	}

	[Fact]
	public void LogoClearsLockUnlessAnAreaJustOpened()
	{
		// At stage 21, boss_coin is reset to 0 but lock_clear stays 1. At stage 23, lock_clear
		// itself is cleared. The c_stage_id value is the only input that differs between the two
		// boots.
		PlayerPrefs.SetInt("boss_coin", 50);
		PlayerPrefs.SetInt("lock_clear", 1);
		PlayerPrefs.SetInt("c_stage_id", 21);
		Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("lock_clear", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("boss_coin", -1));

		PlayerPrefs.SetInt("c_stage_id", 23);
		Boot();
		Assert.Equal(0, PlayerPrefs.GetInt("lock_clear", 0));
	}

	// Loading_Lobby's routing, the scene that every way back to a lobby opens.
	internal static string Route()
	{
		// Two frames are given because LoadLevel only records a pending level. A load requested
		// while the loader starts up needs the second frame before it shows in loadedLevelName.
		SceneBuilder.Load("Loading_Lobby", "Loader:LoadingAct_Lobby");
		Host.Frame();
		Host.Frame();
		return Application.loadedLevelName;
	}

	[Fact]
	public void LobbyLoaderRoutes()
	{
		// The keys accumulate across calls. This is why c_stage_id 111 with lobby2_flug 0 still
		// routes to Lobby2_first: tutorial and n_stage_id from the earlier steps are still set.
		// Setting Ending last overrides all of them.
		Assert.Equal("Lobby", Route());
		PlayerPrefs.SetInt("tutorial", 2);
		Assert.Equal("Lobby_title_first", Route());
		PlayerPrefs.SetInt("tutorial", 3);
		Assert.Equal("Lobby_first", Route());
		PlayerPrefs.SetInt("tutorial", 4);
		PlayerPrefs.SetInt("n_stage_id", 112);
		PlayerPrefs.SetInt("c_stage_id", 112);
		Assert.Equal("Lobby2", Route());
		PlayerPrefs.SetInt("lobby2_flug", 1);
		Assert.Equal("Lobby2_first", Route());
		PlayerPrefs.SetInt("lobby2_flug", 0);
		PlayerPrefs.SetInt("c_stage_id", 111);
		Assert.Equal("Lobby2_first", Route());
		PlayerPrefs.SetInt("Ending", 1);
		Assert.Equal("Ending", Route());
	}

	[Fact]
	public void LoadingShowsATipThenOpensTheStageAfterOneAndAHalfSeconds()
	{
		var tips = new TipDataList("Data/tips");
		tips.Load();
		SceneBuilder.Load("Loading", "TipLabel:UILabel", "Loading:LoadingAct");
		// timeScale is forced to 0 before the first frame so that the assertion after it proves
		// LoadingAct restores it to 1.
		Time.timeScale = 0;
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		string shown = SceneBuilder.Get<UILabel>("TipLabel").text;
		bool known = false;
		for (int id = 1; id <= 18; id++)
			known |= tips.GetTipData(id, out TipData tip) && tip.tip == shown;
		Assert.True(known, shown);
		// Run counts unscaled time in 0.02 s frames. After 1.4 s (70 frames) the scene is still
		// Loading. The further 0.2 s brings the total to 1.6 s, past the 1.5 s wait, so Stage has
		// loaded.
		Host.Run(1.4f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("Stage", Application.loadedLevelName);
	}

	[Fact]
	public void PrologueLeadsToTheLobby()
	{
		string[] scene = { "UIRoot/DebugReset-", "Label:UILabel,TweenAlpha", "Scroll View/Label:TweenAlpha", "Prologue:PrologueAct" };
		SceneBuilder.Load("Prologue", scene);
		Host.Frame();
		SceneBuilder.Get<PrologueAct>("Prologue").Go_Lobby();
		// After 9.9 s (495 frames) nothing has changed. The next 0.2 s crosses the script's delay,
		// which sets tutorial to 1 and loads Loading_Lobby.
		Host.Run(9.9f);
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial", 0));
		Host.Run(0.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 0));
		Assert.Equal("Loading_Lobby", Application.loadedLevelName);

		// Reset clears PlayerPrefs, so the skip path starts with tutorial at 0. SkipBtn_Click runs
		// before any frame and goes straight to Lobby_title_first.
		Host.Reset();
		SceneBuilder.Load("Prologue", scene);
		SceneBuilder.Get<PrologueAct>("Prologue").SkipBtn_Click();
		Host.Frame();
		Assert.Equal("Lobby_title_first", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 0));
	}

	[Fact]
	public void TitleLoaderShowsTheTitlePanelAndGoes()
	{
		SceneBuilder.Load("Lobby_title", "UIRoot/TitlePanel-", "TitleLoader:Loading_Logo_title");
		SceneBuilder.Get<Loading_Logo_title>("TitleLoader").LodingEnd();
		Host.Frame();
		Assert.True(SceneBuilder.Get("UIRoot/TitlePanel").activeSelf);
		Assert.True(SceneBuilder.Get("TitleLoader") == null);
	}
}
