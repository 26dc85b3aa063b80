/*
 * Plays the coin-pusher game the way a player would. Each test passes Run a data folder and a list
 * of commands such as press, wait, tap, trigger, collide and show, then checks the text that comes
 * back. Tests split that text on "> show": index 0 holds everything before the first show, index 1
 * the state at the first show, and so on. Runs that reuse one folder see what earlier runs left
 * there, such as the store's coins, unlocked scenes and spent diamonds.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Start;

// The level wheel and the game board, through the start as a player drives it.
public class GameTests
{
	[Fact]
	public void FirstStartCopiesDatabasesGrantsStoreAndGoesToSelectLevel()
	{
		// The first run on a fresh folder copies data.db and map.db into it and gives the
		// profile's 60 coins to the store.
		string data = NewData();
		string o = Run(data, "show");
		Assert.Contains("scene: SelectLevel", o);
		Assert.Contains("[store] give coin_currency 60 -> 60", o);
		Assert.Equal(60, LastInt(o, @"(?m)^coins: (\d+)"));
		Assert.True(File.Exists(Path.Combine(data, "data.db")) && File.Exists(Path.Combine(data, "map.db")));
		// The profile's coins went to the store once: a second start reads the store, not the profile.
		string again = Run(data, "show");
		Assert.DoesNotContain("[store] give coin_currency 60", again);
		Assert.Equal(60, LastInt(again, @"(?m)^coins: (\d+)"));
	}

	/// <summary>
	/// Enter presses the level button, so it loads whichever scene the wheel shows at that moment.
	/// The Coins pattern is anchored to a line start, so it matches only a line that begins with
	/// "coins:".
	/// </summary>
	const string Enter = "press GM_Level.OnClickLevel";
	const string Coins = @"(?m)^coins: (\d+)";
	const string Diamonds = @"diamonds: (\d+)";

	[Fact]
	public void WheelTurnsToTheNextSceneThenComingSoonAndBack()
	{
		// Each "wait 2" lets the wheel finish turning before the next step. Two Next presses reach
		// scene 2, then "coming soon", which has no Next button; a 400 swipe turns back to scene
		// 2.
		string o = Run(NewData(), "press PieMenu.OnChickNextLevel", "wait 2", "show", "press PieMenu.OnChickNextLevel", "wait 2", "show", "swipe 400", "wait 2", "show");
		string[] shows = o.Split("> show");
		Assert.Contains("sprite UI Root/Title = coin-pusher_levels_title-2", shows[1]);
		Assert.Contains("label UI Root/LevelLabel = 0/6", shows[1]);
		Assert.Contains("label UI Root/PieMenu/Lock(Clone)/Price = 30", shows[1]);
		Assert.Contains("sprite UI Root/Title = coin-pusher_levels_title-comingsoon", shows[2]);
		Assert.DoesNotContain("button UI Root/Btn_Next", shows[2]);
		Assert.Contains("sprite UI Root/Title = coin-pusher_levels_title-2", shows[3]);
	}

	[Fact]
	public void AnUnlockedSceneLoadsItsGameSceneALockedOneDoesNothing()
	{
		string data = NewData();
		// Scene 2 starts locked, so entering it leaves the game on SelectLevel. The second run
		// turns back to the first scene, which loads GameMain0 with its progress bar at 0/30.
		string locked = Run(data, "press PieMenu.OnChickNextLevel", "wait 2", Enter, "wait 1", "show");
		Assert.Contains("scene: SelectLevel", locked);
		string o = Run(data, "press PieMenu.OnChicklastLevel", "wait 2", Enter, "wait 1", "show");
		Assert.Contains("scene: GameMain0", o);
		Assert.Contains("label UI Root/MainWindow/ProgressBar/Label = 0/30", o);
	}

	[Fact]
	public void UnlockingTheSecondSceneSpendsDiamondsOrAsksForMore()
	{
		string o = Run(NewData(), "press PieMenu.OnChickNextLevel", "wait 2", "press LevelWindow.OnClickLock_Level2", "press LevelWindow.OnClickYes", "show",
			Enter, "wait 1", "show", "quit");
		// Only the text before the GM_Level press is read, so the unlock must show 20 diamonds and
		// no lock before the game enters GameMain1.
		Assert.Equal(20, LastInt(o.Split("> press GM_Level")[0], Diamonds));
		Assert.DoesNotContain("Lock(Clone)", o.Split("> press GM_Level")[0].Split("> show")[1]);
		Assert.Contains("scene: GameMain1", o);
		// 20 diamonds are too few for a second try: the diamonds window, then its shop button opens the shop.
		string data = NewData();
		Run(data, "press LevelWindow.OnClickLock_Level2", "press LevelWindow.OnClickYes");
		// The folder already spent diamonds in the run before, so this run's unlock opens the
		// diamonds window and leaves the count at 20.
		string poor = Run(data, "press LevelWindow.OnClickLock_Level2", "press LevelWindow.OnClickYes", "show", "press LevelWindow.OnClickShop", "show");
		Assert.Contains("button UI Root/LevelWindow/DiamondsWindow/Btn_Shop", poor);
		Assert.Equal(20, LastInt(poor, Diamonds));
		Assert.Contains("ShopWindow", Last(poor, "windows: (.*)"));
	}

	[Fact]
	public void SignInAndOutSwapTheButtonsAndSignedInTheLeaderboardOpens()
	{
		string o = Run(NewData(), "press LevelWindow.OnClickSignIn", "show", "press LevelWindow.OnClickSigOut", "show",
			Enter, "wait 1", "press MainWindow.BuildWindow GradeWindow", "press GradeWindow.OnClickLeaderBoard", "press GradeWindow.OnClickGoogle", "press GradeWindow.OnClickLeaderBoard");
		string[] shows = o.Split("> show");
		Assert.Contains("button UI Root/LevelWindow/Btn_SignOut", shows[1]);
		// Only the text up to the next press is checked, because the sign-out that follows brings
		// Btn_Google back.
		Assert.DoesNotContain("button UI Root/LevelWindow/Btn_Google", shows[1].Split("> press")[0]);
		Assert.Contains("button UI Root/LevelWindow/Btn_Google", shows[2]);
		string grade = o.Split("> press MainWindow.BuildWindow GradeWindow")[1];
		// The first leaderboard press comes before sign-in and must not open it. Exactly one
		// "leaderboard UI" line may appear, and only after "signed in".
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(grade, @"\[games\] leaderboard UI"));
		Assert.True(grade.IndexOf("[games] leaderboard UI") > grade.IndexOf("[games] sign-in: signed in"));
	}

	[Fact]
	public void SigningInWithARicherCloudSaveRestoresIt()
	{
		// b is a sibling folder of a, so both runs share the parent's cloud folder, which the run
		// on a writes to.
		string a = NewData(), b = Path.Combine(Path.GetDirectoryName(a), "other");
		Run(a, Cmds("press LevelWindow.OnClickSignIn", Enter, "wait 1", Catch(31), "wait 1"));
		Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(a), "cloud", "userprofile")));
		// The fresh folder b signs in and finds the richer cloud save, so it is offered
		// UpdateDataWindow. updateGame restores that save and returns to SelectLevel with the 31
		// total xp earned on a.
		string o = Run(b, "press LevelWindow.OnClickSignIn", "show", "press MainScript.updateGame", "wait 1", "show");
		Assert.Contains("UpdateDataWindow", o.Split("> show")[1]);
		Assert.Contains("scene: SelectLevel", o.Split("> press MainScript.updateGame")[1]);
		Assert.Equal(31, LastInt(o, @"total xp: (\d+)"));
	}

	[Fact]
	public void ATapDropsOneCoinButNoneWithinHalfASecondOrOverTheUi()
	{
		// The first three taps drop one coin, since the second and third come within half a second
		// of it. The "tap ui" drops nothing, so coins go 60 to 59. After 430 s, two taps half a
		// second apart both drop, leaving three Coin_1 on the board.
		string o = Run(NewData(), Enter, "wait 1", "tap", "tap", "wait 0.2", "tap", "wait 0.5", "tap ui", "show", "wait 430", "tap", "wait 0.5", "tap", "show");
		string[] shows = o.Split("> show");
		// No coin within half a second, nor from a tap over the UI.
		Assert.Equal(59, LastInt(shows[1], Coins));
		Assert.Equal("Coin_1@(0.00, 2.00, 1.00)", Last(shows[1], "board: (.*)"));
		// Late in a long session a tap 0.52 s after a drop still drops a coin.
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(Last(o, "board: (.*)"), "Coin_1@").Count);
	}

	[Fact]
	public void CoinsRefillOneAtATimeUntilTheCapThenTheTimerHides()
	{
		// The refill timer starts at 20, so one second after entering it reads 19; 20 s later
		// coins go 60 to 61. Buying 50 coins makes 111, and the timer no longer shows.
		string o = Run(NewData(), Enter, "wait 1", "show", "wait 20", "show",
			"press MainWindow.BuildWindow BonusWindow", "press BonusWindow.OnClick_50Coin", "press BonusWindow.OnClick_Yes", "press BonusWindow.Clear", "wait 22", "show");
		string[] shows = o.Split("> show");
		Assert.Equal(60, LastInt(shows[1], Coins));
		Assert.Equal(19, LastInt(shows[1], @"CoinTimer = (\d+)"));
		Assert.Equal(61, LastInt(shows[2], Coins));
		Assert.Equal(111, LastInt(shows[3], Coins));
		Assert.DoesNotContain("CoinTimer", shows[3]);
	}

	[Fact]
	public void TheGetBoxGivesXpForCoinsShelvesPrizesAndRunsBonusItems()
	{
		// One caught coin moves the bar to 1/30. The random prize shows Font_Prize, and the Shake
		// item plays the board shake and vibrates. The prize window then lists the prize with a
		// count of 1 on a shelf slot.
		string o = Run(NewData(), Cmds(Enter, "wait 1", Catch(1), "show",
			"press MainWindow.BuildWindow BonusWindow", "press BonusWindow.OnClick_RandomPrize", "press BonusWindow.OnClick_Yes",
			"press BonusWindow.OnClick_Shake", "press BonusWindow.OnClick_Yes", "press BonusWindow.Clear", "wait 2",
			"trigger GetBox Dice", "trigger GetBox Shake", "show", "press MainWindow.BuildWindow PrizeWindow", "show"));
		string[] shows = o.Split("> show");
		Assert.Contains("label UI Root/MainWindow/ProgressBar/Label = 1/30", shows[1]);
		Assert.Contains("Font_Prize", shows[2]);
		Assert.Contains("[anim] UnderBoard plays Ani_UnderBoardShake", o);
		Assert.Contains("[device] vibrate", o);
		Assert.Matches(@"Shelf0/Slot\d/Label = 1", shows[3]);
	}

	[Fact]
	public void TheDeadBoxGivesACoinBackAndCountsTheCombo()
	{
		// A coin that falls into the dead box gives one coin back and sets the hit count to 1. The
		// colored sound is looked for only after the trigger.
		string o = Run(NewData(), Cmds(Enter, "wait 1", "tap", "wait 0.5", "show", "trigger DeadBox Coin_1", "show"));
		string[] shows = o.Split("> show");
		Assert.Equal(LastInt(shows[1], Coins) + 1, LastInt(shows[2], Coins));
		Assert.Contains("label UI Root/ComboEvent/HitLabel = 1", shows[2]);
		Assert.Matches(@"\[sound\] deadbox_(red|blue|yellow)", o.Split("> trigger")[1]);
	}

	/// <summary>
	/// Builds n rounds of tap, half-second wait and dead-box hit; the wait keeps the next tap from
	/// being ignored. For example, DeadBox(2) gives six commands.
	/// </summary>
	static string[] DeadBox(int n)
	{
		return Enumerable.Repeat(new[] { "tap", "wait 0.5", "trigger DeadBox Coin_1" }, n).SelectMany(x => x).ToArray();
	}

	[Fact]
	public void AFullBonusMeterPoursTwiceItsMaximumAndGoesBackToZero()
	{
		// The bonus is bought up to its maximum of 20; the next red LED hit adds 2 and fills the meter.
		string o = Run(NewData(), Cmds(Enter, "wait 1", "press MainWindow.BuildWindow BonusWindow", "press BonusWindow.OnClick_Bonus10", "press BonusWindow.OnClick_Yes",
			"press BonusWindow.OnClick_Bonus10", "press BonusWindow.OnClick_Yes", "press BonusWindow.Clear", DeadBox(2), "wait 1", "show", "wait 4", "show"));
		string[] shows = o.Split("> show");
		// shows[0] is everything before the first show, so the bonus sound must already have
		// played during the two hits.
		Assert.Contains("[sound] bonus", shows[0]);
		// The label blinks between blank and the maximum instead of showing 22.
		Assert.Matches(@"BonusLabel = (20)?\n", shows[1]);
		Assert.Contains("Coin_20", Last(shows[1], "board: (.*)"));
		// Four seconds later the pour is over, and both the meter and its label are back at zero.
		Assert.Equal("0/20", Last(shows[2], @"bonus: (\d+/\d+)"));
		Assert.Contains("label UI Root/MainWindow/BonusLabel = 0", shows[2]);
	}

	[Fact]
	public void ThirtyTwoDeadBoxHitsPayComboCoinsThatFlyIn()
	{
		string o = Run(NewData(), Cmds(Enter, "wait 1", DeadBox(32), "show", "press ComboEvent.OnClickGetCoin", "press ComboEvent.StartFlyCoin", "show",
			"collide UnderBoard *", "wait 2", "show"));
		string[] shows = o.Split("> show");
		// 32 hits pay 16 combo coins and show Combo_2. Colliding every coin with UnderBoard lands
		// them, so coins rise by 16, with room for one more.
		Assert.Contains("label UI Root/ComboEvent/CoinLabel = 16", shows[1]);
		Assert.Contains("button UI Root/ComboEvent/Combo_2", shows[1]);
		Assert.Contains("[anim] Ani_Combo plays Ani_Combo", shows[1]);
		Assert.InRange(LastInt(shows[3], Coins) - LastInt(shows[2], Coins), 16, 17);
	}

	[Fact]
	public void LevelUpStopsTheMachineOpensChestsThenPaysAndRunsAgain()
	{
		string data = NewData();
		string o = Run(data, Cmds("press LevelWindow.OnClickSignIn", Enter, "wait 1", Catch(31), "wait 4", "show",
			"press LevelUpAniEvent.ShowPlay", "press LeverUpWindow.Show", "press ComboEvent.StartFlyCoin", "collide UnderBoard *", "wait 2", "show", "wait 10", "show"));
		string[] shows = o.Split("> show");
		Assert.Contains("LeverUpWindow", Last(shows[1], "windows: (.*)"));
		// The player reaches level 2 at 31 xp. Level 1 took 30 of them, so 1 of the 60 needed for
		// the next level is left, as the 1/60 check below shows.
		Assert.Contains("label UI Root/LeverUpWindow/LevelLabel = 2", shows[1]);
		// Level 1 gives 20 free coins and unlocks bonus item 1: two chests.
		Assert.Contains("Chest(Clone)/Label = *20", shows[1]);
		Assert.Contains("[games] report score 31", o);
		Assert.Contains("[games] saved game write userprofile", o);
		// The saved game's played time is the time played until the level-up, about 17 s.
		long played = long.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(data), "cloud", "userprofile.playedtime")));
		Assert.InRange(System.TimeSpan.FromTicks(played).TotalSeconds, 15, 25);
		Assert.Equal("1/60", Last(shows[1], @"xp: (\d+/\d+)"));
		Assert.DoesNotContain("LeverUpWindow", Last(shows[2], "windows: (.*)"));
		// The chests pay the 20 free coins, with room for one more coin landing during the wait.
		Assert.InRange(LastInt(shows[2], Coins) - LastInt(shows[1], Coins), 20, 21);
		// Ten seconds after the window closes the machine runs again, and Collection_0 is on the
		// board.
		Assert.Contains("Collection_0", Last(shows[3], "board: (.*)"));
	}
}
