using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The in-process tests share the engine's statics and the game's singletons, so they run one at a time.
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection : ICollectionFixture<BootedGame> { }

// The whole game booted once in this process and in the first scene; Use() points the data folder back at it.
public class BootedGame
{
	public readonly string Dir = Start.NewData();

	public BootedGame()
	{
		Program.Boot(Dir);
		Program.Command("press GM_Level.OnClickLevel");
		Program.Command("wait 1");
	}

	public void Use()
	{
		EngineHost.SetDataPath(Dir);
	}
}

// A paid purchase (only a test may make the store's billing paid).
[Collection("InProcess")]
public class PurchaseTests
{
	readonly BootedGame game;

	public PurchaseTests(BootedGame game)
	{
		this.game = game;
		game.Use();
	}

	static void Buy(bool paid, string payload)
	{
		SoomlaStore.SetBillingPaidForTests(paid);
		try
		{
			NativeBridge.getInstance().buyItem(CoinPusherCurrency.REMOVE_ADS_LTVG.ItemId, payload);
		}
		finally
		{
			SoomlaStore.SetBillingPaidForTests(false);
		}
	}

	[Fact]
	public void RemoveAdsTurnsAdsOffOnlyWhenPaid()
	{
		NativeBridge bridge = NativeBridge.getInstance();
		string removeAds = CoinPusherCurrency.REMOVE_ADS_LTVG.ItemId;
		int owned = bridge.getBalance(removeAds);
		try
		{
			Buy(false, P1818Config.IAP_REMOVE_ADS);
			Assert.True(P1818Config.showAds);
			Assert.Equal(owned, bridge.getBalance(removeAds));

			Buy(true, P1818Config.IAP_REMOVE_ADS);
			Assert.Equal(owned + 1, bridge.getBalance(removeAds));
			Assert.False(P1818Config.showAds);

			// Started again, the install that owns it shows no start interstitial, and closing a window past level 1 keeps the banner hidden.
			string data = Start.NewData();
			Directory.CreateDirectory(data);
			File.Copy(Path.Combine(game.Dir, "store.txt"), Path.Combine(data, "store.txt"));
			File.WriteAllText(Path.Combine(data, "online_params.txt"), "param_start=0\n");
			string o = Start.Run(data, "press GM_Level.OnClickLevel");
			Start.Sql(data, "update mapinfo set level=2 where scene=0");
			o += Start.Run(data, "press GM_Level.OnClickLevel", "wait 1", "press MainWindow.BuildWindow BonusWindow", "press BonusWindow.Clear");
			Assert.DoesNotContain("[ads] interstitial placeholder-interstitial-id shown", o);
			Assert.DoesNotContain("[ads] banner placeholder-banner-id shown", o);
			Assert.Contains("[ads] banner placeholder-banner-id hidden", o.Substring(o.LastIndexOf("> press BonusWindow.Clear")));
		}
		finally
		{
			P1818Config.showAds = true;
		}
	}

	[Fact]
	public void CoinDiamondPackRefreshesBalancesFromTheStoreOnlyWhenPaid()
	{
		NativeBridge bridge = NativeBridge.getInstance();
		DataCenter dc = DataCenter.getInstance();
		int coins = dc.getCoinCount(), diamonds = dc.getDiamondCount();
		// What the store credits for a pack; the game learns of it only through the purchase.
		bridge.giveItem(CoinPusherCurrency.COIN_CURRENCY.ItemId, 500);
		bridge.giveItem(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId, 40);
		int storeCoins = bridge.getBalance(CoinPusherCurrency.COIN_CURRENCY.ItemId);
		int storeDiamonds = bridge.getBalance(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId);

		Buy(false, P1818Config.IAP_COIN_DIAMOND);
		Assert.Equal((coins, diamonds), (dc.getCoinCount(), dc.getDiamondCount()));

		Buy(true, P1818Config.IAP_COIN_DIAMOND);
		Assert.Equal((storeCoins, storeDiamonds), (dc.getCoinCount(), dc.getDiamondCount()));
		Assert.Equal(storeCoins.ToString(), MainWindow.instance.coinBoardLabel.text);
		Assert.Equal(storeDiamonds.ToString(), MainWindow.instance.diamonBoardLabel.text);
	}
}
