/*
 * Loads each data table from its file and checks lookups by id. A listed id returns true with its
 * row, and an unlisted one returns false. Decimal fields must also parse the same when the current
 * culture writes decimals with a comma.
 */
using System.Globalization;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void EveryTableLoadsFromItsFileAndAnswersByIdOnly()
	{
		// Each list is built from its resource path and read by Load before any lookup. Stage 205
		// is listed and 16 is not.
		var stages = new StageDataList("Data/stage");
		stages.Load();
		Assert.True(stages.GetStageData(205, out StageData stage));
		Assert.NotEqual("", stage.wave1);
		Assert.False(stages.GetStageData(16, out stage));

		var mobs = new MobDataList("Data/mobs");
		mobs.Load();
		Assert.True(mobs.GetStageData(326, out MobData mob));
		// Mob 326's item field holds three entries separated by '|'.
		Assert.Equal(3, mob.item.Split('|').Length);
		Assert.False(mobs.GetStageData(2, out mob));

		var items = new ItemsDataList("Data/items");
		items.Load();
		Assert.True(items.GetItemsData(49, out ItemsData item));
		Assert.Equal("shild", item.type);
		Assert.False(items.GetItemsData(0, out item));

		var magics = new MagicsDataList("Data/magics");
		magics.Load();
		Assert.True(magics.GetMagicsData(24, out MagicsData magic));
		Assert.False(magics.GetMagicsData(25, out magic));

		var skills = new SkillsDataList("Data/skills");
		skills.Load();
		Assert.True(skills.GetSkillsData(6, out SkillsData skill));
		Assert.InRange(skill.skill_id, 1, 6);
		Assert.False(skills.GetSkillsData(25, out skill));

		var levels = new LevelupDataList("Data/levelup");
		levels.Load();
		Assert.True(levels.GetLevelupData(2, out LevelupData level));
		Assert.False(levels.GetLevelupData(1000, out level));

		var tips = new TipDataList("Data/tips");
		tips.Load();
		Assert.True(tips.GetTipData(18, out TipData tip));
		Assert.NotEmpty(tip.tip);
		Assert.False(tips.GetTipData(19, out tip));
	}

	// The tables write decimals with a dot, whatever the device's language writes them with.
	[Fact]
	public void DecimalsReadTheSameUnderACommaCulture()
	{
		// The culture is switched to de-DE, whose decimal separator is a comma, and restored in
		// finally so later tests run under the original culture.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			var mobs = new MobDataList("Data/mobs");
			mobs.Load();
			mobs.GetStageData(1, out MobData mob);
			Assert.Equal(0.006f, mob.speed);
			mobs.GetStageData(8, out mob);
			Assert.Equal(1.5f, mob.body);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
