using UnityEngine;

//For dynamic change setting,important

public class Config {
    public static bool isFirstLoad = true;
    public static string loadName; 

	public static float time_HideTime  = 0.5f;

    //Disc info
    public static float time_DiscRotate = 13.0f;
    /// <summary>
    /// These are degrees per second with the negative sign as the spin direction. With 13 seconds
    /// per turn it comes to about -27.7, speed-up (9 seconds) about -40, and slow-down (17 seconds)
    /// about -21.2.
    /// </summary>
    public static float float_DiscRotateSpeed = -(360.0f / time_DiscRotate);
    public static float float_DiscRotateSpeedUp = -(360.0f / (time_DiscRotate-4.0f));
    public static float float_DiscRotateSpeedDown = -(360.0f / (time_DiscRotate+4.0f));
    public static float float_DiscRotateSpeedNormal = -(360.0f / time_DiscRotate);

    //Led info
    public static float time_LedLampRuning = 0.125f;
    public static int time_LedMaxShining = 6;
    public static float shiningStep = 0.15f;
    public static float bigBonusShiningStep = 0.3f;

    //In-app purchase setting
    public static bool bool_ShowDiscount = true;
    public static float float_discount = 0.5f;

    //Game setting
    //The prize rate of 50 prize
    public static int[] Array_PrizeRate = {10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,
                                           10,10,07,10,5,};

    public static int[] Array_BonusItemRate = { 
         20, 100, 90, 80, 20, 
         60, 60, 40, 30, 20, 
         10, 20, 20, 10, 15, 
         10,  5,  4,  3,  2, 
         1 };

    public static int int_RowOfPrize = 10;
    public static int int_ColOfPrize = 5;

    //Free coin button setting
    public static int int_FreeCoinNum = 50;
    public static int int_VideoFreeCoinNum = 5;
    /// <summary>
    /// Built once from the initial value, so a later change to the free coin count does not update
    /// this text.
    /// </summary>
    public static string str_FreeCoin = "Get " + int_FreeCoinNum + " Coin";
    public static int int_FreeCoinWaitTime = 1440; //Wait time for free coin

    //Prize scales
    public static float float_PrizeScale = 1.5f;

    //Min coin borning time ... second
    public static int int_MinTimeOfBornCoin = 10;

    //One prize type have how many prizes
    public static int int_OnePrizeTypeCount = int_ColOfPrize;

    //Prize & BonusItem control
    public static int int_PrizeAndBonusItemRate = 5; //The rate is (Prize+BonuItem)/Coin
    public static int int_PrizeRate = 80;
    public static int int_BonusItemRate = 20;

    public static int DiscWaitTime = 10;
    public static int LedLightBonusItemShiningTime = 5;

    //Save feature
    public static bool bool_isRecording = false;
    /// <summary>
    /// With 0, any XP above zero is saved to the cloud.
    /// </summary>
    public static int XPCOUNT_IN_CLOUD = 0; //Only save if xp exceed this

    //XpWindow
    public static int int_XpStep = 50; //This is step for a progress bar

    //Bonus step for one obj
    public static int int_BonusStep = 2;

    //Rate Us setting
    public static int int_ShowRateLevle = 10;

    //Notification setting
    public static string str_NotificationTitle = "Coin Pusher";
    public static string str_NotificationContent = "Coin is full! Come and play Coin Pusher with Free Coin!";

    //Offline free coin time
    public static int int_OfflineOneCoinTime = 30;

    public static int BANNER_ADS_START_LEVEL = 1;
}
