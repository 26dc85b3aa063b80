/// <summary>
/// Five coin kinds numbered 0 to 4, one pool prefab each.
/// </summary>
public enum CoinNumber
{
	Coin_1 = 0,
	Coin_5 = 1,
	Coin_10 = 2,
	Coin_15 = 3,
	Coin_20 = 4
}
