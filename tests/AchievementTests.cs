/*
 * Checks achievements and the skins they unlock through the managers alone. Each test starts from
 * cleared saved data in Title with the console captured, then drives logins, kills and finishes
 * and reads skins as locked or unlocked. Finish always passes through Title, so each finish is a
 * fresh game.
 */
using System;
using System.IO;
using HyperCasual;
using HyperCasual.User;
using Xunit;

public class AchievementTests
{
	private readonly StringWriter screen = World.NewRound();

	private static ScoreManager score => ScoreManager.Instance;

	private static void Finish(int order)
	{
		StateManager.Change(StateManager.Title);
		score.playerOrder = order;
		StateManager.Change(StateManager.Success);
	}

	[Fact]
	public void LoginOnASecondDayAndSevenDaysInARow()
	{
		var user = UserDataManager.Instance;
		foreach (int day in new[] { 0, 1, 1, 2, 3, 4, 5, 6, 8 })
		{
			user.Login(DateTime.Today.AddDays(day));
			StateManager.Change(StateManager.Init);
			StateManager.Change(StateManager.Title);
			Assert.Equal(day >= 1, World.Unlocked("loginTommorow"));
			Assert.Equal(day >= 6, World.Unlocked("loginContinue7"));
		}
		// Days 0 to 6 plus day 8 make 8 distinct days. The repeat of day 1 adds nothing, and the
		// gap after day 6 resets a streak of 7 to 1.
		Assert.Equal(8, user.GetTotalLoginDays());
		Assert.Equal(1, user.GetContinuousLoginDays());
	}

	[Fact]
	public void ChampionTwoFramesAfterAFirstPlace()
	{
		Finish(2);
		World.Frames(2);
		Finish(1);
		World.Frames(1);
		// The unlock comes two frames after a first place, not one.
		Assert.False(World.Unlocked("champion"));
		World.Frames(1);
		Assert.True(World.Unlocked("champion"));
		Finish(3);
		Assert.Equal(1, score.BestOrder);
	}

	[Fact]
	public void KillsInOneGameAndInAll()
	{
		for (int kill = 1; kill <= 150; kill++)
		{
			// The Title change clears the per-game count, so kill 6 is the first of a new game,
			// and that game reaches 6 at kill 11.
			if (kill == 6)
				StateManager.Change(StateManager.Title);
			score.AddKill();
			Assert.Equal(kill >= 4, World.Unlocked("Kill4In1Game"));
			Assert.Equal(kill >= 11, World.Unlocked("Kill6In1Game"));
			Assert.Equal(kill >= 50, World.Unlocked("KillTotal100"));
			Assert.Equal(kill >= 100, World.Unlocked("x2Snowball"));
			Assert.Equal(kill >= 150, World.Unlocked("x4Snowball"));
		}
	}

	[Fact]
	public void FirstPlacesOnlyRaiseTopCountAndRank()
	{
		var ranks = new[] { "Rank1Silver", "Rank2Gold", "Rank3Diamond", "Rank4Expert", "Rank5Master", "Rank6Legend" };
		for (int wins = 1; wins <= 50; wins++)
		{
			Finish(2);
			Finish(1);
			Assert.Equal(wins >= 50, World.Unlocked("champTotal50"));
			// Only the first place of each pair counts, so rank skin i needs 3(i + 1) wins; for
			// example, Rank2Gold needs 6.
			for (int i = 0; i < ranks.Length; i++)
				Assert.Equal(wins >= 3 * (i + 1), World.Unlocked(ranks[i]));
		}
	}

	[Fact]
	public void AchievingOpensThePopupOnceWithTitleAndProgress()
	{
		for (int kill = 0; kill < 5; kill++)
			score.AddKill();
		// Of the five kills only one gives a popup line, because a saved achievement never fires
		// again.
		var popup = Assert.Single(screen.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
		Assert.Contains("在一轮比赛中击败四名以上选手 4/4", popup);
	}
}
