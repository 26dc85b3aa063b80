/*
 * Drives the game through whole scripted runs of the start, each writing to its own data folder,
 * and checks what it printed, its playerprefs.txt and its store.txt. Most tests first do one plain
 * run (Installed) to create the folder. They then change its databases with Sql, or its prefs and
 * store files with regex edits, and run again so the game reads the changed state at start. Output
 * is split at command echoes of the form "> command" and searched with regexes. The helpers Run,
 * NewData, Cmds, Catch, Sql, Last and LastInt come from Start through the static import.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Start;

// The game screen's windows and flow, through the start as a player drives it.
public class FlowTests
{
	/// <summary>
	/// Every script begins with these two commands so the game screen is up before the test's own
	/// commands run.
	/// </summary>
	static readonly string[] Enter = { "press GM_Level.OnClickLevel", "wait 1" };

	// A run that only creates the data folder: its databases, PlayerPrefs and store.
	static string Installed()
	{
		string data = NewData();
		Run(data, Enter);
		return data;
	}

	static string Pref(string data, string key)
	{
		// Reads the value saved for key in playerprefs.txt: (?m) lets ^ and $ match each key=value
		// line, and the lazy group with an optional \r stops before a Windows line end.
		return Last(File.ReadAllText(Path.Combine(data, "playerprefs.txt")), "(?m)^" + key + @"=(.*?)\r?$");
	}

	static void SetPref(string data, string key, string value)
	{
		string file = Path.Combine(data, "playerprefs.txt");
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "(?m)^" + key + "=.*$", key + "=" + value));
	}

	// What the start printed from the last echo of a command on.
	static string After(string o, string command)
	{
		// LastIndexOf makes a command used twice in a script give the text from its last echo on.
		// A command that was never echoed gives -1, and Substring then throws.
		return o.Substring(o.LastIndexOf("> " + command + "\n", StringComparison.Ordinal));
	}

	static int[] Coins(string o)
	{
		// Collects every line-start "coins: N" in the order printed, so one array traces the
		// balance across all the shows of a run.
		return Regex.Matches(o, @"(?m)^coins: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	[Fact]
	public void MenuSoundIsKeptAcrossRunsAndItsButtonsRateShareHelpAndReturn()
	{
		string data = NewData();
		// The first run turns the sound off through the menu; the saved pref proves the state
		// reached the data folder.
		Run(data, Cmds(Enter, "press MainWindow.BuildWindow MenuWindow", "press MenuWindow.SetSoundState"));
		Assert.Equal("False", Pref(data, "SoundState"));

		// This second run uses the same folder, so the missing [sound] lines and the close-sound
		// button show that the saved off state was read back at start.
		string o = Run(data, Cmds(Enter, Catch(1), "press MainWindow.BuildWindow MenuWindow", "show",
			"press MenuWindow.OnClickRate", "press MenuWindow.OnClickShare", "press MenuWindow.OnClickHelp HelpWindow", "show",
			"press MainWindow.BuildWindow MenuWindow", "press MenuWindow.OnClickReturn", "wait 1", "show"));
		Assert.DoesNotContain("[sound]", o);
		Assert.Contains("button UI Root/MenuWindow/Btn_SoundClose", o);
		Assert.DoesNotContain("button UI Root/MenuWindow/Btn_SoundOpen", o);
		Assert.Contains("currentActivity.rateGame()", o);
		Assert.Contains("currentActivity.shareGame()", o);
		Assert.Contains("windows: MainWindow, HelpWindow", o);
		// Return followed by one second of waiting leaves the game screen, and the last printed
		// scene is the level selection.
		Assert.Equal("SelectLevel", Last(o, "(?m)^scene: (.*)$"));
	}

	[Fact]
	public void CoinWindowCountsDownThenGives50FreeCoinsAndTheVideo5()
	{
		string data = NewData();
		string first = Run(data, Cmds(Enter, "press MainWindow.BuildWindow CoinWindow", "wait 1.1", "show"));
		// About 1.1 s into a fresh 24-hour countdown the hour part may read 23 or 24, so the
		// pattern accepts either.
		Assert.Matches(@"label UI Root/CoinWindow/FreeCoinTimer = 2[34]:\d\d:\d\d", first);

		// Moves the saved timer start back by a day and a minute (86460 s), so the next run finds
		// the wait already over.
		SetPref(data, "coinwindowtimer", (long.Parse(Pref(data, "coinwindowtimer")) - 24 * 3600 - 60).ToString());
		string o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow CoinWindow", "wait 1.1", "show",
			"press CoinWindow.OnClick24TimeCoin", "show", "press CoinWindow.OnClickVideoCoin", "wait 0.5", "show"));
		Assert.Contains("label UI Root/CoinWindow/FreeCoinTimer = Get 50 Coin", o);
		// Traced: 60 at start, +50 free coins = 110, +5 for the video = 115.
		Assert.Equal(new[] { 60, 110, 115 }, Coins(o));
		Assert.Equal("115", Last(o, "label UI Root/CoinWindow/CoinLabel = (.*)"));
	}

	[Fact]
	public void BonusWindowBuysCoinsCoinTimeAndPrizesForDiamondsAndWithTooFewPromptsTheShop()
	{
		string data = Installed();
		Sql(data, "update profile set prize_unlock_to=0");
		string[] prizes = { "press BonusWindow.OnClick_RandomPrize Btn_RandomPrize", "press BonusWindow.OnClick_Yes" };
		string o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow BonusWindow", "press BonusWindow.OnClick_50Coin", "press BonusWindow.OnClick_Yes",
			"press BonusWindow.OnClick_BornTime5 Btn_BornTime5", "press BonusWindow.OnClick_Yes", "show", prizes, prizes, prizes, "press BonusWindow.Clear", "wait 2",
			Enumerable.Repeat("trigger GetBox Dice", 9).ToArray(), "press MainWindow.BuildWindow PrizeWindow", "show"));
		// The 50-coin purchase takes the balance from 60 to 110, above the shown cap of 100.
		Assert.Contains("coins: 110 diamonds: 37 max coins: 100 coin time: 15", o);
		// Nine bought dice, each counted in the slot of its own kind: not all in the first, as the prefab's kind would put them.
		int[] dice = Enumerable.Range(0, 5).Select(i => int.Parse(Last(o, "Shelf0/Slot" + i + "/Label = (.*)"))).ToArray();
		Assert.Equal(9, dice.Sum());
		Assert.NotEqual(9, dice[0]);

		// Cuts the diamond balance in the store file to 2, so the next 50-coin purchase cannot be
		// paid for: coins stay at 110 and the shop prompt opens instead.
		File.WriteAllText(Path.Combine(data, "store.txt"), Regex.Replace(File.ReadAllText(Path.Combine(data, "store.txt")), "(?m)^diamond_currency=.*$", "diamond_currency=2"));
		o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow BonusWindow", "press BonusWindow.OnClick_50Coin", "press BonusWindow.OnClick_Yes", "show",
			"press BonusWindow.OnClick_Shop ShopWindow", "show"));
		Assert.Contains("coins: 110 diamonds: 2", o);
		Assert.Contains("button UI Root/BonusWindow/DiamondWindow/ShopWindow", o);
		Assert.Equal("MainWindow, ShopWindow", Last(o, "(?m)^windows: (.*)$"));
	}

	[Fact]
	public void PrizeShelvesShowCountsSellAPrizeAndTradeAFullRow()
	{
		string data = Installed();
		Sql(data, "insert into prize values(0,2),(1,1),(2,1),(3,1),(4,1)");
		string o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow PrizeWindow", "show", "press PrizeWindow.SeletePrize Shelf0/Slot0",
			"press PrizeWindow.Sell Shelf0/Sell/BTN_Buy", "show", "press PrizeWindow.Exchange Shelf0/Exchange/BTN_Exchange", "show",
			"press PrizeWindow.SeletePrize Shelf1/Slot0", "press PrizeWindow.Sell Shelf1/Sell/BTN_Buy", "show"));
		Assert.Contains("label UI Root/PrizeWindow/ShelvesTable/Shelf0/Slot0/Label = 2", o);
		// Sold for 8 coins, then the row of five traded for 100; an empty slot's disabled buy button sells nothing.
		Assert.Equal(new[] { 60, 68, 168, 168 }, Coins(o));
		// Selling one of the two in slot 0 left one, and the row trade then took one of every
		// kind, so slots 0 and 4 of shelf 0 end empty.
		Assert.Equal("0", Last(o, "Shelf1/Slot0/Label = (.*)"));
		Assert.Equal("0", Last(o, "Shelf0/Slot0/Label = (.*)"));
		Assert.Equal("0", Last(o, "Shelf0/Slot4/Label = (.*)"));
	}

	[Fact]
	public void ItemsWindowShowsCollectedItemsOpensAndClosesThe3DViewAndTurnsTheMaps()
	{
		string data = Installed();
		Sql(data, "insert into collection values(3,1)");
		string o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow ItemsWindow", "show", "press ItemsWindow.Show3D Collection_2", "show",
			"press ItemsWindow.Show3D Collection_2", "press ItemsWindow.OnClickNext", "show"));
		// Splitting on the show echo and dropping the text before it makes shows[i] the output of
		// the i-th show.
		string[] shows = o.Split("> show\n").Skip(1).ToArray();
		Assert.Contains("sprite UI Root/ItemsWindow/Btn_Next = coin-pusher_levels_right-1", shows[0]);
		Assert.Equal(new[] { "Collection_3" }, Regex.Matches(shows[0], @"(Collection_\d+)/Particle").Select(m => m.Groups[1].Value));
		// While the 3D view is open the next-map button is hidden.
		Assert.DoesNotContain("ItemsWindow/Btn_Next", shows[1]);
		// After the view closes and Next is pressed, the last map is on screen: only the back
		// arrow shows.
		Assert.Contains("sprite UI Root/ItemsWindow/Btn_Last = coin-pusher_levels_left-2", shows[2]);
		Assert.DoesNotContain("ItemsWindow/Btn_Next", shows[2]);
	}

	[Fact]
	public void GradeWindowLightsTheReachedCrownsAndShowsTheTotalXp()
	{
		string data = Installed();
		Sql(data, "update profile set total_xp_count=300000");
		string o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow GradeWindow", "show"));
		Assert.Contains("windows: MainWindow, GradeWindow", o);
		Assert.Contains("label UI Root/GradeWindow/IslandLabel = 300000", o);
		// 300000 XP is in the third band: 50000 of its 200000.
		Assert.Contains("slider UI Root/GradeWindow/ScrollView/Btn3/Slider = 0.25", o);
		// The second crown is already passed, so it has no slider, and its renderer is lit white
		// while the third stays black.
		Assert.DoesNotContain("Btn2/Slider", o);
		Assert.Contains("renderer UI Root/GradeWindow/ScrollView/Btn2 = default 1,1,1", o);
		Assert.Contains("renderer UI Root/GradeWindow/ScrollView/Btn3 = default 0,0,0", o);
	}

	[Fact]
	public void RateWindowFromLevel10RatesAndKeepsDontRemind()
	{
		string data = Installed();
		// Starts the first scene at level 9, close to its limit, so the run levels up and reaches
		// the rate window shown from level 10.
		Sql(data, "update mapinfo set level=9, xp=420 where scene=0");
		string o = Run(data, Cmds(Enter, Catch(1), "wait 3", "press LevelUpAniEvent.ShowPlay", "press LeverUpWindow.Show", "show",
			"press RateWindow.OnClickYes", "press RateWindow.OnClickRemind", "press RateWindow.Clear", "show"));
		Assert.Contains("windows: MainWindow, RateWindow", o);
		Assert.Contains("currentActivity.rateGame()", After(o, "press RateWindow.OnClickYes"));
		Assert.Equal("MainWindow", Last(o, "(?m)^windows: (.*)$"));
		// OnClickRemind saves 0, and it is still there after the window's Clear and the quit.
		Assert.Equal("0", Pref(data, "isRemindRate"));
	}

	[Fact]
	public void PauseSetsTheNotificationResumeCancelsItAndTimeAwayGivesCoinsUpToTheCap()
	{
		string data = NewData();
		string o = Run(data, Cmds(Enter, Catch(1), "pause", "resume", "wait 0.1", "quit"));
		string paused = After(o, "pause");
		// Only the text between the pause and resume echoes is searched, so the alarm is proven to
		// be set on pause and not later.
		Assert.Contains("NotificationPlugin.StartAlarmNotify()", paused.Substring(0, paused.IndexOf("> resume")));
		Assert.Contains("NotificationPlugin.StopAlarmNotify()", After(o, "resume"));

		// A day away is 48 coins at one per 30 minutes: 59 + 48 stops at the cap of 100.
		SetPref(data, "offlinecointime", (int.Parse(Pref(data, "offlinecointime")) - 24 * 3600).ToString());
		o = Run(data, Cmds(Enter, "show"));
		Assert.Equal(100, LastInt(o, @"(?m)^coins: (\d+)"));
		Assert.Contains("xp: 1/30", o);
	}

	[Fact]
	public void TheBoardComesBackAfterReturnAndAfterQuit()
	{
		string data = NewData();
		string o = Run(data, Cmds(Enter, "tap", "wait 0.6", "tap", "wait 0.6", "show",
			"press MainWindow.BuildWindow MenuWindow", "press MenuWindow.OnClickReturn", "wait 1", Enter, "show"));
		// The first board line printed is the reference that both later boards must equal.
		string board = Regex.Matches(o, "(?m)^board: .*$")[0].Value;
		Assert.Contains("Coin_1@", board);
		Assert.Equal(board, Last(o, "(?m)^(board: .*)$"));
		Assert.Equal(board, Last(Run(data, Cmds(Enter, "show")), "(?m)^(board: .*)$"));
	}

	[Fact]
	public void BackClosesThePrizeWindowAndRunsTheMachineThenOpensAndClosesTheQuitWindow()
	{
		string o = Run(NewData(), Cmds(Enter, "press MainWindow.BuildWindow PrizeWindow", "back", "tap", "wait 0.6", "show", "back", "show", "back", "show"));
		string[] windows = Regex.Matches(o, "(?m)^windows: (.*)$").Select(m => m.Groups[1].Value).ToArray();
		// The first back closes the prize window, the next opens the quit window, and the last
		// closes it again.
		Assert.Equal(new[] { "MainWindow", "MainWindow, QuitWindow", "MainWindow" }, windows);
		// The prize window stopped the machine; its own Clear restarted it, so the tap drops a coin.
		Assert.Equal(59, Coins(o)[0]);
	}

	[Fact]
	public void LedRedModeHoldsForFiveCoinDropsThenTheBlueLightCanTakeOver()
	{
		string data = Installed();
		// A red-light and a blue-light bonus item lying on the board.
		Sql(data, "insert into positions values(3,10,0,0,2,-1,0,0,0),(3,9,0,0,2,-1,0,0,0)");
		// One drop: a tap, half a second for the coin to fall, then coin 1 entering the dead box.
		string[] deadBox = { "tap", "wait 0.5", "trigger DeadBox Coin_1" };
		string o = Run(data, Cmds(Enter, "trigger GetBox LightOn_Red", deadBox, deadBox, deadBox, deadBox, "show",
			"tap", "wait 0.5", "trigger GetBox LightOn_Blue", deadBox));
		string red = After(o, "trigger GetBox LightOn_Red");
		// Cut at the blue trigger so only the drops made during the red mode are counted.
		red = red.Substring(0, red.IndexOf("> trigger GetBox LightOn_Blue"));
		Assert.Equal(4, Regex.Matches(red, @"\[sound\] deadbox_").Count);
		Assert.Equal(4, Regex.Matches(red, @"\[sound\] deadbox_red").Count);
		Assert.Contains("bonus: 8/20", red);
		// The fifth drop ended the red mode, so the blue light is taken.
		Assert.Contains("[sound] deadbox_blue", After(o, "trigger GetBox LightOn_Blue"));
	}

	[Fact]
	public void TheDiscSpeedsUpThenStopsAndResumes()
	{
		string data = Installed();
		// A speed-up and a stop item lying on the board.
		Sql(data, "insert into positions values(3,6,0,0,2,-1,0,0,0),(3,13,0,0,2,-1,0,0,0)");
		string o = Run(data, Cmds(Enter, "trigger GetBox SpeedUp", "show", "wait 10", "show", "trigger GetBox Stop", "wait 1", "show", "wait 2", "show", "wait 10", "show"));
		string[] discs = Regex.Matches(o, "(?m)^disc: (.*)$").Select(m => m.Groups[1].Value).ToArray();
		// Right after the speed-up the disc turns at -40; ten seconds later it has slowed to
		// -27.7.
		Assert.StartsWith("speed -40.0", discs[0]);
		Assert.StartsWith("speed -27.7", discs[1]);
		// Two readings taken 2 s apart after the stop are equal, and one 10 s later differs, so
		// the disc resumed.
		Assert.Equal(discs[2], discs[3]);
		Assert.NotEqual(discs[3], discs[4]);
	}

	[Fact]
	public void PushBoardShowsBonusTimeFor20XpOnce()
	{
		string o = Run(NewData(), Cmds(Enter, Catch(20), "press PushBoardEvent.PushBoardEvent1", "show", "press PushBoardEvent.PushBoardEvent1", "show"));
		Assert.Contains("Font_BonusTime@", After(o, "press PushBoardEvent.PushBoardEvent1"));
		// Pressing the event a second time adds no new text and no second appear sound.
		Assert.Single(Regex.Matches(Last(o, "(?m)^(board: .*)$"), "Font_"));
		Assert.Single(Regex.Matches(o, @"\[sound\] font3d_appear"));
	}

	[Fact]
	public void RightTapShowsTheRouletteBallThatSpinsSlowsAndStops()
	{
		string o = Run(NewData(), Cmds(Enter, "show", "rtap", "wait 1", "show", "wait 12", "show"));
		string[] balls = Regex.Matches(o, "(?m)^roulette: (.*)$").Select(m => m.Groups[1].Value).ToArray();
		// One reading before the right tap, one a second after it, and one twelve seconds later.
		Assert.Equal(3, balls.Length);
		Assert.StartsWith("ball hidden", balls[0]);
		Assert.StartsWith("ball shown", balls[1]);
		Assert.Contains("speed 1000", balls[1]);
		Assert.Contains("speed 0", balls[2]);
		// The disc is pushed 90 to 94 times, 0.1 s apart, by -50000 each.
		Assert.InRange(float.Parse(Regex.Match(balls[2], @"disc torque (\S+)").Groups[1].Value), -94 * 50000, -90 * 50000);
	}

	[Fact]
	public void OnlineParametersShowInterstitialsAtStartAndAfterALevelUpWithTheBannerFromLevel2()
	{
		string data = null, o;
		// 0 is AdMob's interstitial, 1 Chartboost's, 2 Chartboost's more-apps page.
		foreach (string start in new[] { "1 [ads] chartboost interstitial shown", "2 [ads] chartboost more apps shown", "0 [ads] interstitial placeholder-interstitial-id shown" })
		{
			data = NewData();
			Directory.CreateDirectory(data);
			// Writes the online parameters before the first run, so param_start chooses which ad
			// opens at start; probability 100 makes it always show.
			File.WriteAllText(Path.Combine(data, "online_params.txt"), "param_start=" + start[0] + "\nparam_middle=0\nparam_probability=100\n");
			o = Run(data, Enter);
			// Only the text printed before the first command echo, that is during startup, is
			// searched.
			Assert.Contains(start.Substring(2), o.Substring(0, o.IndexOf("\n> ")));
		}

		// Reuses the last folder, the AdMob one, at level 1 with 60 XP, so one more catch brings a
		// level-up.
		Sql(data, "update mapinfo set level=1, xp=60 where scene=0");
		o = Run(data, Cmds(Enter, "press MainWindow.BuildWindow BonusWindow", "press BonusWindow.Clear", Catch(1), "wait 3",
			"press LevelUpAniEvent.ShowPlay", "press LeverUpWindow.Show"));
		string shown = "[ads] banner placeholder-banner-id shown";
		// At level 1 of the first scene closing a window keeps the banner hidden; past level 1 it shows.
		Assert.DoesNotContain(shown, o.Substring(0, o.IndexOf("> press LeverUpWindow.Show")));
		string after = After(o, "press LeverUpWindow.Show");
		// The level-up shows the interstitial, and closing its window now shows the banner too.
		Assert.Contains("[ads] interstitial placeholder-interstitial-id shown", after);
		Assert.Contains(shown, after);
	}
}
