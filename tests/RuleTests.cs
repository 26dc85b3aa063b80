using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the game rests on, by part. DataCenter and DbAccess run on fresh installs of their own;
// UIcenter needs the booted game; NativeBridge reads the online parameters of a data folder.
[Collection("InProcess")]
public class RuleTests
{
	readonly BootedGame game;

	public RuleTests(BootedGame game)
	{
		this.game = game;
	}

	// A fresh install (profile: 60 coins, 50 diamonds, cap 100), or a second start on the folder in use.
	static DataCenter Install(bool fresh = true)
	{
		if (fresh)
			EngineHost.SetDataPath(Start.NewData());
		DataCenter dc = new DataCenter();
		dc.start();
		return dc;
	}

	static (int, int, int) Progress(DataCenter dc)
	{
		return (dc.getCurrentLevelNumber(), dc.getCurrentUserXp(), dc.getCurrentPassXp());
	}

	static (int, int, int) Unlocks(DataCenter dc)
	{
		return (dc.getBonusItemUnlockTo(), dc.getPrizeUnlockTo(), dc.getCollectionUnlockTo());
	}

	// ---------------- DataCenter ----------------

	[Fact]
	public void DataCenter_XpLevelsUpOneLevelPerCallWithCarryOverAndGrowsByTheStepPastTheTable()
	{
		DataCenter dc = Install();
		dc.initScene(0);
		Assert.True(dc.increaseXpCount(30));            // reaching the 30 needed is not passing it
		Assert.Equal((0, 30, 30), Progress(dc));
		Assert.False(dc.increaseXpCount(1000));         // 1030 - 30 carried; one level only though 1000 > 60
		Assert.Equal((1, 1000, 60), Progress(dc));
		Assert.Equal(1030, dc.getTotalXpCount());

		while (dc.getCurrentLevelNumber() < 11)
			dc.increaseXpCount(Math.Max(1, dc.getCurrentPassXp() - dc.getCurrentUserXp() + 1));
		// Past the table's last level (10, 500 xp) each level needs the scene's step (50) more.
		Assert.Equal((11, 1, 550), Progress(dc));
		Assert.Equal(10, dc.getBonusItemUnlockTo());    // a level past the table unlocks nothing
		Assert.False(dc.increaseXpCount(550));
		Assert.Equal((12, 1, 600), Progress(dc));

		dc.saveUserData();
		DataCenter again = Install(false);
		again.initScene(0);
		Assert.Equal((12, 1, 600), Progress(again));
	}

	[Fact]
	public void DataCenter_UnlockLimitsOnlyRise()
	{
		DataCenter dc = Install();
		dc.initScene(0);
		Assert.Equal((0, 0, 0), Unlocks(dc));
		dc.increaseXpCount(31);                          // level 1 unlocks bonus item 1, no prize, no collection
		Assert.Equal((1, 0, 0), Unlocks(dc));
		dc.initScene(1);                                 // scene 1's first level: bonus 11, prize 5, collection 6
		Assert.Equal((11, 5, 6), Unlocks(dc));
		dc.initScene(0);
		Assert.Equal((11, 5, 6), Unlocks(dc));
	}

	[Fact]
	public void DataCenter_OfflineCoinsFillUpToTheCap()
	{
		DataCenter dc = Install();
		int now = Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds);
		Assert.Equal((60, 100), (dc.getCoinCount(), dc.getMaxCoinCount()));

		PlayerPrefs.SetInt("offlinecointime", now - 3700);  // 61 minutes: two coins at one per 30
		dc.readOfflineTime(true);
		Assert.Equal(62, dc.getCoinCount());

		PlayerPrefs.SetInt("offlinecointime", now - 86400); // 48 coins, but only up to the cap
		dc.readOfflineTime(true);
		Assert.Equal(100, dc.getCoinCount());

		dc.modifyCoinBy(20);                                // above the cap: nothing more
		dc.readOfflineTime(true);
		Assert.Equal(120, dc.getCoinCount());
	}

	[Fact]
	public void DataCenter_PrizeAndBonusDrawsAreWeightedAndFromUnlockedIdsOnly()
	{
		DataCenter dc = Install();
		dc.initScene(0);
		var prizes = Enumerable.Range(0, 300).Select(_ => dc.getPrize()).ToList();
		var bonus = Enumerable.Range(0, 300).Select(_ => dc.getBonusItem()).ToList();
		Assert.All(prizes, p => Assert.Equal((1, 0), (p.category, p.number)));
		Assert.All(bonus, b => Assert.Equal((3, 0), (b.category, b.number)));

		dc.increaseXpCount(31);
		dc.increaseXpCount(61);                         // level 2: prize kind 1, bonus items 0-2
		Assert.Equal((2, 1), (dc.getBonusItemUnlockTo(), dc.getPrizeUnlockTo()));
		prizes = Enumerable.Range(0, 4000).Select(_ => dc.getPrize()).ToList();
		bonus = Enumerable.Range(0, 4000).Select(_ => dc.getBonusItem()).ToList();
		Assert.Equal(new[] { 0, 1 }, prizes.Select(p => p.number).Distinct().OrderBy(n => n));
		Assert.All(prizes, p => Assert.InRange(p.type, 0, Config.int_OnePrizeTypeCount - 1));
		Assert.Equal(new[] { 0, 1, 2 }, bonus.Select(b => b.number).Distinct().OrderBy(n => n));
		// Each unlocked id enters the draw once, by its weight: the two prize kinds weigh the same; bonus
		// weights 20, 100, 90 make item 0 about 1 in 10, not 1 in 3.
		Assert.InRange(prizes.Count(p => p.number == 1), 1600, 2400);
		Assert.InRange(bonus.Count(b => b.number == 0), 240, 520);
	}

	[Fact]
	public void DataCenter_CollectionsCountPerSceneAndCompletingOneUnlocksTheNextScene()
	{
		DataCenter dc = Install();
		dc.initScene(0);
		Assert.Equal((6, 6), (dc.getMaxCollectionAmount(0), dc.getMaxCollectionAmount(1)));
		dc.saveCollection(new CoinPusherObjectData(2, 0, 0, 1));
		dc.saveCollection(new CoinPusherObjectData(2, 0, 0, 1));
		Assert.False(dc.saveCollection(new CoinPusherObjectData(2, 6, 0, 1))); // scene 1's
		Assert.Equal(2, dc.loadCollections()[0]);
		Assert.Equal((1, 1), (dc.getCurrentCollectionAmount(0), dc.getCurrentCollectionAmount(1)));

		for (int n = 1; n <= 4; n++)
			Assert.False(dc.saveCollection(new CoinPusherObjectData(2, n, 0, 1)));
		Assert.False(dc.isSceneUnlock(1));
		Assert.True(dc.saveCollection(new CoinPusherObjectData(2, 5, 0, 1)));
		Assert.True(dc.isSceneUnlock(1));
		Assert.True(Install(false).isSceneUnlock(1));

		// The last scene's set has no next scene to unlock.
		dc.initScene(1);
		for (int n = 7; n <= 10; n++)
			Assert.False(dc.saveCollection(new CoinPusherObjectData(2, n, 0, 1)));
		Assert.False(dc.saveCollection(new CoinPusherObjectData(2, 11, 0, 1)));
		Assert.Equal(6, dc.getCurrentCollectionAmount(1));
	}

	[Fact]
	public void DataCenter_JsonImportKeepsTheLargerBalanceAndRestoresTheRest()
	{
		DataCenter a = Install();
		a.initScene(0);
		a.increaseXpCount(40);
		a.savePrize(new CoinPusherObjectData(1, 0, 3, 2));
		a.unlockScene(1);
		string json = a.getJsonStringFromGameData();        // 60 coins, 50 diamonds

		DataCenter b = Install();
		b.modifyCoinBy(40);
		b.modifyDiamondBy(-45);
		b.jsonStringToGameData(json);
		Assert.Equal((100, 50), (b.getCoinCount(), b.getDiamondCount()));
		Assert.Equal(100, NativeBridge.getInstance().getBalance(CoinPusherCurrency.COIN_CURRENCY.ItemId));
		Assert.Equal(40, b.getTotalXpCount());
		Assert.Equal(2, b.loadPrizes()[3]);
		b.initScene(0);
		Assert.Equal((1, 10, 60), Progress(b));
		// The restored progress and unlocks are stored: a restart has them.
		DataCenter again = Install(false);
		again.initScene(0);
		Assert.Equal((1, 10, 60), Progress(again));
		Assert.True(again.isSceneUnlock(1));
	}

	// ---------------- DbAccess ----------------

	[Fact]
	public void DbAccess_SavesAddOnceTransactionsUpdateOrInsertAndBoardRowsOnePerObject()
	{
		DataCenter dc = Install();
		dc.savePrize(new CoinPusherObjectData(1, 2, 3, 1));   // id 2*5+3 = 13
		dc.savePrize(new CoinPusherObjectData(1, 2, 3, 4));
		Assert.Equal(new Dictionary<int, int> { { 13, 5 } }, dc.loadPrizes());

		DbAccess db = new DbAccess("Data Source=" + Path.Combine(Application.persistentDataPath, "data.db"));
		db.TransactionUpdateInto("prize", "id", "count", new Dictionary<string, object> { { "13", 7L }, { "20", 3L } });
		db.CloseSqlConnection();
		Assert.Equal(new Dictionary<int, int> { { 13, 7 }, { 20, 3 } }, dc.loadPrizes());

		GameObject root = new GameObject("TestBoard");
		try
		{
			for (int i = 0; i < 3; i++)
			{
				CoinPusherObject o = new GameObject("Obj" + i).AddComponent<CoinPusherObject>();
				o.number = i + 1;
				o.transform.parent = root.transform;
				o.transform.position = new Vector3(i, 2 * i, 0);
			}
			dc.saveObjectsOnBoard(root);
			dc.saveObjectsOnBoard(root);                      // the table holds the latest snapshot only
			var rows = dc.loadObjectsOnBoard().Cast<CoinPusherObjectData>().ToList();
			Assert.Equal(new[] { (1, 0f, 0f), (2, 1f, 2f), (3, 2f, 4f) }, rows.Select(r => (r.number, r.px, r.py)).OrderBy(r => r.number));
		}
		finally
		{
			UnityEngine.Object.Destroy(root);
			EngineHost.Flush();
		}
	}

	// ---------------- UIcenter (the booted game) ----------------

	static string[] OpenWindows()
	{
		return EngineHost.LiveObjects().Where(g => g.activeSelf && g.name.EndsWith("Window") && g.name != "MainWindow"
			&& g.transform.parent != null && g.transform.parent.gameObject.name == "UI Root").Select(g => g.name).ToArray();
	}

	[Fact]
	public void UIcenter_ANewWindowReplacesTheOpenOne()
	{
		game.Use();
		UIcenter ui = UIcenter.getInstance();
		ui.BuildWindowByName("CoinWindow");
		Program.Command("wait 0.02");
		ui.BuildWindowByName("MenuWindow");
		Program.Command("wait 0.02");
		Assert.Equal(new[] { "MenuWindow" }, OpenWindows());
		Assert.Null(ui.BuildWindowByName("NoSuchWindow"));   // no such prefab: the open one stays
		Program.Command("wait 0.02");
		Assert.Equal(new[] { "MenuWindow" }, OpenWindows());
		ui.Clear();
		Program.Command("wait 0.02");
		Assert.Empty(OpenWindows());
		Assert.False(ui.isHaveWindow());
	}

	[Fact]
	public void UIcenter_RefillAddsOneCoinPerLengthAndStopsAtTheCap()
	{
		game.Use();
		UIcenter ui = UIcenter.getInstance();
		DataCenter dc = DataCenter.getInstance();
		int max = dc.getMaxCoinCount();
		dc.modifyCoinBy(max - 2 - dc.getCoinCount());
		ui.Increase_Coin(0);                               // below the cap: the refill runs
		ui.SetTo_CoinBorner(0, 3);
		ui.Increase_One_CoinBorner();
		ui.Increase_One_CoinBorner();
		Assert.Equal(max - 2, dc.getCoinCount());
		ui.Increase_One_CoinBorner();
		Assert.Equal(max - 1, dc.getCoinCount());
		for (int i = 0; i < 6; i++)
			ui.Increase_One_CoinBorner();
		Assert.Equal(max, dc.getCoinCount());
		Assert.False(MainWindow.instance.coinBorner.gameObject.activeSelf);

		// Below the cap the game's own timer starts again from zero: one coin after a whole coin time
		// (one tick a second), then it stops again.
		ui.Reduce_Coin(1);
		Assert.True(MainWindow.instance.coinBorner.gameObject.activeSelf);
		Program.Command("wait " + (dc.getCoinTime() - 2));
		Assert.Equal(max - 1, dc.getCoinCount());
		Program.Command("wait 3");
		Assert.Equal(max, dc.getCoinCount());
		Assert.False(MainWindow.instance.coinBorner.gameObject.activeSelf);
	}

	// ---------------- RouletteBall (the booted game) ----------------

	[Fact]
	public void RouletteBall_MirrorPositionsAreDifferentPocketsAndTheReferenceDirectionIsPocketZero()
	{
		game.Use();
		RouletteBall ball = RouletteBall.instance;
		MethodInfo angle = typeof(RouletteBall).GetMethod("angleBetweenCoords", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<float, float, float> from = (x, y) => (float)angle.Invoke(ball, new object[] { 0f, 0f, 0f, -1f, x, y });
		Assert.Equal(Math.PI / 2, from(1, 0), 4);
		Assert.Equal(3 * Math.PI / 2, from(-1, 0), 4);

		// At the reference direction the angle is a whole turn: pocket 0, and the physics step goes on to spin the ball.
		Vector3 was = ball.transform.position;
		try
		{
			ball.transform.position = new Vector3(0, 0, -0.05f);
			Program.Command("wait 0.02");
			Assert.NotEqual(-0.05f, ball.transform.position.z);
		}
		finally
		{
			ball.transform.position = was;
		}
	}

	// ---------------- NativeBridge ----------------

	[Fact]
	public void NativeBridge_OnlineParamsFallBackOnMissingOrBadTextAndTheDiscountIsFloored()
	{
		NativeBridge bridge = NativeBridge.getInstance();
		MethodInfo update = typeof(NativeBridge).GetMethod("updateOnlineParam", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<string, object> field = name => typeof(NativeBridge).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bridge);
		Func<string[], (object, object, object, object, int)> read = lines =>
		{
			string dir = Start.NewData();
			EngineHost.SetDataPath(dir);
			if (lines != null)
				File.WriteAllLines(Path.Combine(dir, "online_params.txt"), lines);
			update.Invoke(bridge, null);
			return (field("gameStartAction"), field("gameMiddleAction"), field("gameEndAction"), field("gameMiddleAdsProb"), P1818Config.salesDiscount);
		};
		(object, object, object, object, int) fallback = ((UmengParam)3, (UmengParam)3, (UmengParam)3, 30, 100);
		try
		{
			Assert.Equal(fallback, read(null));
			Assert.Equal(fallback, read(new[] { "param_start=x", "param_middle=", "param_end=9999999999", "param_probability=abc", "param_sale_promotion=half" }));
			Assert.Equal(((object)UmengParam.CB_INTERSTITIAL, (object)UmengParam.NONE, (object)UmengParam.ADMOB_INTERSTITIAL, (object)80, 30),
				read(new[] { "param_start=1", "param_middle=4", "param_end=0", "param_probability=80", "param_sale_promotion=29" }));
			Assert.Equal(70, read(new[] { "param_sale_promotion=70" }).Item5);
		}
		finally
		{
			game.Use();
			update.Invoke(bridge, null);
		}
	}
}
