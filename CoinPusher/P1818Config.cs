// The bridge's settings; the IDs are placeholders, no real account's.
public class P1818Config
{
	/// <summary>
	/// These are mutable statics, not constants, so every reader sees whatever value was last
	/// assigned.
	/// </summary>
	public static string SAVEDATA_USERPROFILE = "userprofile";
	public static string videoAdsID = "placeholder-video-ads-id";
	public static string umengAppKey = "placeholder-analytics-app-key";
	public static string UmengChanel = "placeholder-channel";
	public static string bannerID = "placeholder-banner-id";
	public static string interstitialID = "placeholder-interstitial-id";
	public static string LEADERBOARDID = "placeholder-leaderboard-id";
	public static string paramEndKey = "param_end";
	public static string paramProbabilityKey = "param_probability";
	public static string paramSalePromotion = "param_sale_promotion";
	public static string IAP_COIN_DIAMOND = "iap_coin_diamond";
	public static string IAP_REMOVE_ADS = "iap_remove_ads";
	/// <summary>
	/// Public and not readonly, so any code can turn ads off at run time by setting it to false.
	/// </summary>
	public static bool showAds = true;
	public static int salesDiscount = 100;
}
