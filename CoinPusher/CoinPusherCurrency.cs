using Soomla.Store;

/// <summary>
/// The store's assets: the two currencies, the remove-ads good bought with money and the goods
/// bought with diamonds. Each Description is the price as number text: labels show it and
/// NativeBridge.userPay parses it.
/// </summary>
public class CoinPusherCurrency : IStoreAssets
{
	public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency("Coins", "", "coin_currency");
	public static VirtualCurrency DIAMOND_CURRENCY = new VirtualCurrency("Diamonds", "", "diamond_currency");

	public static LifetimeVG REMOVE_ADS_LTVG = new LifetimeVG("Remove Ads", "1.99", "remove_ads",
		new PurchaseWithMarket("remove_ads", 1.99));

	// Initialised in this order, so DIAMOND_CURRENCY exists when the goods below are made.
	public static LifetimeVG VG_UNLOCK_INDIA_TEMPLE_GOOD = new LifetimeVG("Unlock India Temple", "30", "vg_unlock_india_temple",
		new PurchaseWithVirtualItem(DIAMOND_CURRENCY.ItemId, 30));
	public static SingleUseVG VG_COINS_50_GOOD = Diamonds("50 Coins", "vg_coins_50", 5);
	public static SingleUseVG VG_COINS_100_GOOD = Diamonds("100 Coins", "vg_coins_100", 9);
	public static SingleUseVG VG_PRIZES_3_GOOD = Diamonds("3 Prizes", "vg_prizes_3", 6);
	public static SingleUseVG VG_SHAKE_GOOD = Diamonds("Shake", "vg_shake", 3);
	public static SingleUseVG VG_DISC_STOP_GOOD = Diamonds("Disc Stop", "vg_disc_stop", 4);
	public static SingleUseVG VG_COIN_TIME_MINUS_5_GOOD = Diamonds("Coin Time -5 s", "vg_coin_time_minus_5", 8);
	public static SingleUseVG VG_BONUS_ADD_10_GOOD = Diamonds("Bonus +10", "vg_bonus_add_10", 5);
	public static SingleUseVG VG_MAXBONUS_ADD_10_GOOD = Diamonds("Max Bonus +10", "vg_maxbonus_add_10", 10);

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] { COIN_CURRENCY, DIAMOND_CURRENCY };
	}

	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[] { REMOVE_ADS_LTVG, VG_UNLOCK_INDIA_TEMPLE_GOOD, VG_COINS_50_GOOD, VG_COINS_100_GOOD,
			VG_PRIZES_3_GOOD, VG_SHAKE_GOOD, VG_DISC_STOP_GOOD, VG_COIN_TIME_MINUS_5_GOOD, VG_BONUS_ADD_10_GOOD,
			VG_MAXBONUS_ADD_10_GOOD };
	}

	private static SingleUseVG Diamonds(string name, string itemId, int price)
	{
		return new SingleUseVG(name, price.ToString(), itemId, new PurchaseWithVirtualItem(DIAMOND_CURRENCY.ItemId, price));
	}
}
