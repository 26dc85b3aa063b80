/*
 * Connects the coin-pusher game to outside services through one shared instance. These are Umeng
 * analytics and online parameters, Chartboost and AdMob interstitials, an AdMob banner, Unity
 * video ads, the Soomla store inventory, Google Play Games sign-in, leaderboard and saved games,
 * push and local notifications, and Android activity calls. awake sets up video ads and local
 * notifications. start signs in, starts the SDKs, then reads online parameters that pick which
 * interstitial source runs at game start, middle and end. Cloud saves and loads pass text through
 * the shared gameData buffer and report through one stored callback.
 */
using System;
using System.Text;
using ChartboostSDK;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class NativeBridge : P1818Bridge
{
	/// <summary>
	/// Holds the single persistent copy of the plugin prefab. It stays null until initPluginPrefab
	/// runs, and later prefabs passed there are ignored.
	/// </summary>
	private UnityEngine.Object p1818PluginObject = null;

    /// <summary>
    /// Created lazily by getInstance. It is volatile so that a thread seeing a non-null value also
    /// sees the fully built object.
    /// </summary>
    private static volatile NativeBridge instance = null;
    private static readonly object lockHelper  = new object();

    /// <summary>
    /// Chooses which interstitial source to use at each stage, cast from integer online parameters.
    /// 3 is the fallback when a parameter is missing or not a number.
    /// </summary>
    private UmengParam gameStartAction;
    private UmengParam gameMiddleAction;
    private UmengParam gameEndAction;
    /// <summary>
    /// Percent chance that the middle-of-game interstitial is shown, taken from an online parameter
    /// that defaults to 30.
    /// </summary>
    private int gameMiddleAdsProb;

    private BannerView bannerViewAds;
    private InterstitialAd interstitialAds;

    /// <summary>
    /// Receives the purchased item's description and the payload given to buyItem. The empty
    /// default lets onItemPurchased call it before any handler is set.
    /// </summary>
    public Action<string, string> purchasedCallback = (a, b) => { };
    public Action<bool> GooglePlusLoginCallback=(a) => { };

    public NativeBridge()
    {
    }

    /// <summary>
    /// Uses double-checked locking. The unlocked test skips the lock once the instance exists, and
    /// the second test inside the lock stops two threads that both saw null from creating two
    /// instances.
    /// </summary>
    public static NativeBridge getInstance()
    {
        if (instance == null)
        {
            lock (lockHelper)
            {
                if (instance == null)
                {
                    instance = new NativeBridge();
                }
            }
        }
        return instance;
    }

    /// <summary>
    /// initSDK runs before updateOnlineParam so that Umeng is started and asked to fetch config
    /// before the parameters are read. Any value that does not parse as an integer falls back to
    /// the defaults in getUmengParam.
    /// </summary>
    public void start()
    {
        authenticate();

        initSDK();
        updateOnlineParam();
    }

    public void awake()
    {
        videoAdsAwake();
        LocalNotification.getInstance().Init();
    }

    public void quit()
    {
    }

	/// <summary>
	/// Instantiates the prefab once and marks the copy to survive scene loads, so calling this
	/// again on a later scene does not create a second copy.
	/// </summary>
	public void initPluginPrefab(GameObject obj)
	{
		if (p1818PluginObject == null) 
		{
			p1818PluginObject = GameObject.Instantiate (obj);
			GameObject.DontDestroyOnLoad (p1818PluginObject);
		}
	}

    /// <summary>
    /// Turns on precaching and initialises Unity Ads with test mode off. On unsupported platforms
    /// it only logs.
    /// </summary>
    private void videoAdsAwake()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(P1818Config.videoAdsID, false);

        }
        else
        {
            Debug.Log("Platform not supported");
        }
    }

    private void initSDK()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId(P1818Config.umengAppKey,P1818Config.UmengChanel);
        Umeng.Analytics.UpdateOnlineConfig();

        // Each Chartboost placement is cached only when it is already reported as available.
        if (Chartboost.hasMoreApps(CBLocation.Default))
        {
            Chartboost.cacheMoreApps(CBLocation.Default);
        }

        if (Chartboost.hasInterstitial(CBLocation.Default))
        {
            Chartboost.cacheInterstitial(CBLocation.Default);
        }

        // The banner is created before refreshAdsStatus, which may hide it. SoomlaStore is
        // initialised first as well, because refreshAdsStatus reads the remove-ads balance from
        // the store inventory.
        initBannerAds();
        initInterstitialAds();

        Soomla.Store.SoomlaStore.Initialize(new CoinPusherCurrency());
        Soomla.Store.StoreEvents.OnItemPurchased += onItemPurchased;
        refreshAdsStatus();
    }

    private void updateOnlineParam()
    {
        // Each online value is parsed as an integer and cast to UmengParam. An integer with no
        // matching member falls through to the default branch in showInterstitial.
        gameStartAction =(UmengParam)getUmengParam(Umeng.Analytics.GetConfigParamForKey("param_start"),3);
        gameMiddleAction=(UmengParam)getUmengParam(Umeng.Analytics.GetConfigParamForKey("param_middle"),3);
        gameEndAction=(UmengParam)getUmengParam(Umeng.Analytics.GetConfigParamForKey(P1818Config.paramEndKey),3);
        gameMiddleAdsProb = getUmengParam(Umeng.Analytics.GetConfigParamForKey(P1818Config.paramProbabilityKey), 30);
        // The discount parameter defaults to 100 and is raised to at least 30. For example, 20
        // becomes 30, while 50 or 100 stay as they are.
        P1818Config.salesDiscount = getUmengParam(Umeng.Analytics.GetConfigParamForKey(P1818Config.paramSalePromotion), 100);
        if (P1818Config.salesDiscount < 30)
        {
            P1818Config.salesDiscount = 30;
        }
    }

    private void showInterstitial(bool isMiddle,UmengParam position)
    {
        // Once refreshAdsStatus clears showAds after the remove-ads purchase, every interstitial
        // is skipped here.
        if (!P1818Config.showAds)
        {
            return;
        }

        if (isMiddle)
        {
            // Integer Random.Range excludes its upper bound, so prob runs from 1 to 99. With
            // gameMiddleAdsProb at 30 the ad shows on rolls 1 to 30, about 30 of 99 outcomes, and
            // a value of 0 suppresses it.
            int prob = UnityEngine.Random.Range(1, 100);
            if (prob > gameMiddleAdsProb)
            {
                return;
            }
        }

        // The AdMob case only starts a load, and the ad appears later from interstitialAdsLoaded.
        // The Chartboost cases show only content that is already cached.
        switch (position)
        {
	        case UmengParam.ADMOB_INTERSTITIAL:
                showInterstitialAds();
	            break;
	        case UmengParam.CB_INTERSTITIAL:
	            if (Chartboost.hasInterstitial(CBLocation.Default))
	            {
                    Chartboost.showInterstitial(CBLocation.Default);
	            }
	            break;
	        case UmengParam.CB_MOREGAME:
	            if (Chartboost.hasMoreApps(CBLocation.Default))
	            {
	                Chartboost.showMoreApps(CBLocation.Default);
	            }
	            break;
	         case UmengParam.NONE:
	            break;
          default:
               break;
        }

    }

    public void showInterstitialBegan()
    {
        showInterstitial(false, gameStartAction);
    }

    public void showInterstitialMiddle()
    {
        showInterstitial(true, gameMiddleAction);
    }

    public void showInterstitialEnd()
    {
        showInterstitial(false, gameEndAction);
    }

    /// <summary>
    /// Returns pDefault whenever int.Parse throws, which covers null, empty, non-numeric and
    /// out-of-range strings.
    /// </summary>
    private int getUmengParam(string param,int pDefault)
    {
        try
        {
            return int.Parse(param);
        }
        catch
        {
            return pDefault;
        }
        
    }

    public void startLevel(int scene, int level)
    {
        // Packs scene and level into one id. For example, scene 0 and level 5 give 1005, and scene
        // 2 and level 12 give 3012.
        int gameLevel = (scene + 1) * 1000 + level;
        Umeng.GA.StartLevel(gameLevel + string.Empty);

    }

    public void finishLevel(int scene, int level)
    {
        int gameLevel = (scene + 1) * 1000 + level;

        Umeng.GA.FinishLevel(gameLevel + string.Empty);

    }

    public void userPay(string cash)
    {
        Umeng.GA.Pay(Convert.ToDouble(cash), Umeng.GA.PaySource.AppStore, 1);
    }
    
    /// <summary>
    /// Creates a smart banner at the bottom left, loads it and hides it at once. showBannerAds
    /// makes it visible later.
    /// </summary>
    private void initBannerAds()
    {
        bannerViewAds = new BannerView(P1818Config.bannerID, AdSize.SmartBanner, AdPosition.BottomLeft);
        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("838270E70E0EDF8D049CDE144D489EB5")
                .AddTestDevice("FFF3218D5F241205802A3DC58F3F32DD")
                .Build();
        bannerViewAds.LoadAd(request);
        bannerViewAds.Hide();
    }

    /// <summary>
    /// The interstitial is created here but not loaded. showInterstitialAds requests a load, and
    /// the AdLoaded handler shows the ad when it arrives.
    /// </summary>
    private void initInterstitialAds()
    {
        interstitialAds = new InterstitialAd(P1818Config.interstitialID);
        interstitialAds.AdLoaded += interstitialAdsLoaded;
    }
    
    /// <summary>
    /// Reapplies the showAds flag on every call, so after the remove-ads purchase this hides the
    /// banner instead of showing it.
    /// </summary>
    public void showBannerAds()
    {
        if (P1818Config.showAds)
        {
            bannerViewAds.Show();
        }
        else
        {
            bannerViewAds.Hide();
        }
    }

    public void hidBannerAds()
    {
        bannerViewAds.Hide();
    }

    /// <summary>
    /// Runs when an interstitial load completes and shows the ad immediately, but only if IsLoaded
    /// confirms it is ready.
    /// </summary>
    public void interstitialAdsLoaded(object sender, EventArgs e)
    {
        if (interstitialAds.IsLoaded()) {
            interstitialAds.Show();
        }
    }

    /// <summary>
    /// Starts a fresh load with the same test devices as the banner. The ad is displayed later by
    /// interstitialAdsLoaded, not here.
    /// </summary>
    public void showInterstitialAds()
    {
        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("838270E70E0EDF8D049CDE144D489EB5")
                .AddTestDevice("FFF3218D5F241205802A3DC58F3F32DD")
                .Build();
        interstitialAds.LoadAd(request);

       
    }

    /// <summary>
    /// Shows a Unity video ad with no zone id and pauses the game while it plays. The callback
    /// receives the ShowResult.
    /// </summary>
    public void showVideoAds(Action<ShowResult> callback)
    {
        var options = new ShowOptions(); 
        options.pause = true;
		options.resultCallback = callback;

        Advertisement.Show(null,options);
    }

    public bool isVideoAdsReady()
    {
        return Advertisement.isReady();
    }

    /// <summary>
    /// Turns ads off when the remove-ads balance is positive. Nothing here turns them back on, so a
    /// zero balance leaves showAds unchanged.
    /// </summary>
    public void refreshAdsStatus()
    {
        if (getBalance(CoinPusherCurrency.REMOVE_ADS_LTVG.ItemId) > 0)
        {
            P1818Config.showAds = false;
            bannerViewAds.Hide();
        }
    }

    public void buyItem(string itemID,string payload)
    {
        Soomla.Store.StoreInventory.BuyItem(itemID,payload);
    }

    /// <summary>
    /// Soomla purchase handler. It forwards the item's description, not its id, together with the
    /// purchase payload.
    /// </summary>
    public void onItemPurchased(Soomla.Store.PurchasableVirtualItem pvi,string payload)
    {
        purchasedCallback(pvi.Description,payload);
    }

    public void giveItem(string itemId, int amount)
    {
        Soomla.Store.StoreInventory.GiveItem(itemId, amount);  
    }

    public int getBalance(string itemId)
    {
        return Soomla.Store.StoreInventory.GetItemBalance(itemId);
    }

    public void takeItem(string itemId, int amount)
    {
        Soomla.Store.StoreInventory.TakeItem(itemId, amount);  
    }

    public bool canAfford(string itemId)
    {
        return Soomla.Store.StoreInventory.CanAfford(itemId);
    }
    
    public void refreshInventory()
    {
        Soomla.Store.StoreInventory.RefreshLocalInventory();
    }

    /// <summary>
    /// Configures Play Games with saved games enabled, makes it the active Social platform, sets
    /// the default leaderboard and attempts sign-in. The result reaches GooglePlusLoginCallback
    /// through authenticateCallback.
    /// </summary>
    private void authenticate()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI(P1818Config.LEADERBOARDID);

        // The true argument asks for silent sign-in without the login UI.
        PlayGamesPlatform.Instance.Authenticate(authenticateCallback, true);
    }

    void authenticateCallback(bool result)
    {
        GooglePlusLoginCallback(result);
    }

    public bool Authenticated {
        get {
                return Social.Active.localUser.authenticated;
        }
    }

    /// <summary>
    /// Starts sign-in through the Social API only when the user is not signed in. The result goes
    /// straight to GooglePlusLoginCallback.
    /// </summary>
    public void signIn()
    {
        if (!Authenticated)
        {
            Social.localUser.Authenticate(GooglePlusLoginCallback);
        }
    }

    /// <summary>
    /// Casts Social.Active to PlayGamesPlatform, so authenticate must have activated that platform
    /// first or the cast throws.
    /// </summary>
    public void signOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public void showLeaderboardUI()
    {
        if (Authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI ();
        }
    }

    void submitScoreCallback(bool result)
    {
        Debug.Log("-----submitScoreCallback result=" + result);
    }

    /// <summary>
    /// Reports the score only when signed in, and the callback only logs the result.
    /// </summary>
    public void submitScoreToLeaderboard(int totalXpCount)
    {
        if (Authenticated)
        {
            Social.ReportScore(totalXpCount, P1818Config.LEADERBOARDID, submitScoreCallback);
        }
        else
        {
        }
    }

    protected void OnGotInvitation(Invitation invitation, bool shouldAutoAccept)
    {
    }
    
    protected void OnGotMatch(TurnBasedMatch match, bool shouldAutoLaunch)
    {
    }

  /// <summary>
  /// Shared text buffer for cloud saves. saveGameToCloud writes its contents, and a successful load
  /// appends the downloaded text to it.
  /// </summary>
  public  System.Text.StringBuilder gameData = new System.Text.StringBuilder();


    /// <summary>
    /// Empties the buffer in place, so existing references to this StringBuilder stay valid. Call
    /// it before loading so earlier text is not kept ahead of the loaded data.
    /// </summary>
    public void clearGameData()
    {
        gameData.Remove(0,gameData.Length);
    }

    /// <summary>
    /// A single callback slot shared by save and load. Starting another operation before the first
    /// finishes replaces the callback the first one will call.
    /// </summary>
    private Action<bool> mSaveGameCallback;

    /// <summary>
    /// Opens the named save, resolving conflicts by keeping the copy with the longest play time,
    /// then continues in OnSavedGameOpened_Save. The callback gets true only after the write
    /// succeeds.
    /// </summary>
    public void saveGameToCloud(string filename,Action<bool> callback)
    {
        mSaveGameCallback = callback;
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(
            filename,
            DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            OnSavedGameOpened_Save);
    }

    public void loadGameFromCloud(string filename,Action<bool> callback)
    {
        mSaveGameCallback = callback;
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(
            filename,
            DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            OnSavedGameOpened_Load);
    }

    /// <summary>
    /// The game time (Time.time) up to which this run's play has been added to the saved game.
    /// </summary>
    float savedPlayTime = 0;

    protected void OnSavedGameOpened_Save(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            SavedGameMetadataUpdate.Builder builder=new SavedGameMetadataUpdate.Builder();
                    // Adds the time played since the last save. With 10 minutes stored, Time.time
                    // at 300 and savedPlayTime at 120, the new total is 13 minutes. savedPlayTime
                    // then moves to 300 so those seconds are not counted again.
                    builder= builder.WithUpdatedPlayedTime(game.TotalTimePlayed + System.TimeSpan.FromSeconds(Time.time - savedPlayTime))
                    .WithUpdatedDescription("Saved game at " + DateTime.Now);
            savedPlayTime = Time.time;

            SavedGameMetadataUpdate updatedMetadata =builder.Build();

            // Saving and loading both use Encoding.Default, so bytes are decoded with the same
            // encoding they were written with on that platform.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(gameData.ToString());

            savedGameClient.CommitUpdate(game, updatedMetadata, bytes, OnSavedGameWritten);
        }
        else
        {
            // If the open fails, false is reported and nothing is written.
            mSaveGameCallback(false);
        }
    }

    protected void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            mSaveGameCallback(true);
        }
        else
        {
            mSaveGameCallback(false);
        }
    }

    /// <summary>
    /// The load path opens the save, reads its bytes in OnSavedGameDataRead, then reports through
    /// mSaveGameCallback. Any failed step reports false.
    /// </summary>
    protected void OnSavedGameOpened_Load(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
        }
        else
        {
             mSaveGameCallback(false);
        }
    }

    protected void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Appends rather than replaces, so gameData holds only the loaded text if it was empty
            // beforehand.
            gameData.Append(System.Text.Encoding.Default.GetString(data));
            mSaveGameCallback(true);
        }
        else
        {
            mSaveGameCallback(false);
        }
    }

    //----------------推送----------

    private Action<string> jpushCallback;

    public void setJpushCallback(Action<string> callback)
    {
        jpushCallback = callback;
    }

    /// <summary>
    /// Forwards an incoming push message to the registered handler. Messages that arrive before
    /// setJpushCallback is called are dropped.
    /// </summary>
    public void JpushRecieveMessage(string msg)
    {
        if (jpushCallback != null)
        {
            jpushCallback(msg);
        }
    }

    //---------------------本地推送--------------

    public void startLocalNotification(string title, string content,int firstMinutes,int nextInterval)
    {
        // Configures the title, content, first delay in minutes and repeat interval before
        // starting the schedule.
        LocalNotification.getInstance().setNotify(title,content, firstMinutes, nextInterval);
        LocalNotification.getInstance().StartNotify();
    }

    public void stopLocalNotification()
    {
        LocalNotification.getInstance().StopNotify();
    }

    //------------------------------------

    public void rateGame()
    {
        // Calls a Java method named rateGame on the current Unity activity, which the Android
        // activity has to define. A null activity is only logged.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (jo != null)
        {
            jo.Call("rateGame");
        }
        else
        {
            Debug.Log("get static object fail ***");
        }
    }

    public void shareGame()
    {
        // Works the same way as rateGame but calls shareGame on the activity.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (jo != null)
        {
            jo.Call("shareGame");
        }
        else
        {
            Debug.Log("get static object fail ***");
        }
    }
}
