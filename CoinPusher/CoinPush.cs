/*
 * Drives the coin pusher board: a click drops a coin from the coin spawn point, LED light results
 * fill a queue of bonus coins that a 0.2-second repeating timer releases, and prizes, collections,
 * bonus items and 3D numbers are taken from ObjectPool and placed under CoinRoot. BornObject is
 * the shared spawn path for pooled object data, and Start restores saved board objects and starts
 * the timed coin refill when coins are below their maximum. stopMachine and startMachine toggle
 * isMachieStarted, which gates both clicks and the bonus-coin generator; a level-up stops the
 * machine and submits the score.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoinPush : MonoBehaviour 
{
    public GameObject CoinBornPoint;
    public GameObject leftBornPoint;
    public GameObject rightBornPoint;
    public GameObject getboxBornPoint;
    public GameObject font3DBornPoint;
    /// <summary>
    /// Cleared when a coin is pushed and set again by BornCoin 0.5 seconds later, so at most one
    /// coin is pushed per half second.
    /// </summary>
    private bool canPushAnother = true;
    public GameObject CoinRoot;
    private GameObject NewCoin;

    //coin generator using
    private int coinCountToGenerate;
    /// <summary>
    /// True while the GenerateCoin timer is repeating; GenerateCoin clears it when the queue runs
    /// empty.
    /// </summary>
    private bool isGeneratorStarted = false;
    public static CoinPush instance;
    /// <summary>
    /// Guards StartCoinBorner and StopCoinBorner so the AddCoin timer is never scheduled twice or
    /// cancelled when not running.
    /// </summary>
    private bool isCoinBornerStarted = false;
    /// <summary>
    /// Gates clicks in Update and whether AddGenerateCoin may start the generator; only stopMachine
    /// and startMachine change it.
    /// </summary>
    private bool isMachieStarted = true;

    //Sound delegate
    public Action CoinPushDelegate = ()=>{};

    //private value
    private Vector3 newObjectBornPos = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Rotation used for every coin spawned here and for objects placed at the get-box point.
    /// </summary>
    private Vector3 coinAngels = new Vector3(90.0f, 90.0f, 0.0f);
    private Vector3 prizeAngels = new Vector3(0.0f,90.0f, 0.0f);
    /// <summary>
    /// Scratch values that BornObject fills before applying them to the spawned object; being
    /// fields, they keep the last values set.
    /// </summary>
    private Vector3 tempAngles = new Vector3(0.0f, 0.0f, 0.0f);

    private Vector3 prizeAngles = new Vector3(-90.0f, 0.0f, 0.0f);
    //Shake
    public Animation underBoardShake;
    /// <summary>
    /// Declared but not read or written anywhere in this class.
    /// </summary>
    private static Action kp;

    /// <summary>
    /// Force applied by Shake to each object that has fallenSoundFlag set.
    /// </summary>
    private Vector3 ShakeFlyForce = new Vector3(0, 20, -5);

    private void Awake() {
        // Stores the single instance so other scripts can reach the board through
        // CoinPush.instance.
        instance = this;
    }
    
	// Use this for initialization
	void Start () {
        
        //Start with sound
        SoundCenter.getInstance().SetCamera();
        UIcenter.getInstance().ShowCoinBornerTimer(false);
        // Writes the default of 1 only on first run, so a value already saved is kept.
        if (!PlayerPrefs.HasKey("isRemindRate")) {
            PlayerPrefs.SetInt("isRemindRate", 1);
        }
        //Coin bonner init
        if (DataCenter.getInstance().getMaxCoinCount() > DataCenter.getInstance().getCoinCount()) {
            // The refill timer runs only while coins are below the maximum; otherwise the refill
            // display is set to its full state.
            UIcenter.getInstance().ShowCoinBornerTimer(true);
            StartCoinBorner(DataCenter.getInstance().getCoinTime());
        } else {
            StopCoinBorner();
        }

        //Bonus init
        UIcenter.getInstance().SetBonusLedLabel(DataCenter.getInstance().getBonusNumber());
        // Starts the pending bonus-coin display at zero, matching the empty generator queue.
        UIcenter.getInstance().SetCoinXNumLedLabel(0);

        //Init objects on board

        initObjectsOnBoard();

        //Buy item callback hook
        NativeBridge.getInstance().purchasedCallback += buyItemCallback;
        
	}
	
	// Update is called once per frame
	void Update () {
        // A coin is pushed only when the machine runs, the left button is released outside the UI,
        // no push happened in the last 0.5 seconds and at least one coin is left.
        if (isMachieStarted && Input.GetMouseButtonUp(0) && !UICamera.isOverUI && canPushAnother && (DataCenter.getInstance().getCoinCount() > 0)) 
        {
            

            // The NotNull pool call is used, so the code after it assumes a coin object is
            // returned.
            NewCoin = ObjectPool.instance.objectDePoolNotNull(CoinNumber.Coin_1.ToString());
            NewCoin.transform.position = CoinBornPoint.transform.position;
            NewCoin.transform.localEulerAngles = coinAngels;
            NewCoin.transform.parent = CoinRoot.transform;
            UIcenter.getInstance().Reduce_Coin(1);
            // Blocks further pushes until the invoked BornCoin runs 0.5 seconds later.
            canPushAnother = false;
            Invoke("BornCoin", 0.5f);
            CoinPushDelegate();
            CoinPusherObject cp = (CoinPusherObject)NewCoin.GetComponent("CoinPusherObject");
            // Marks this coin as one dropped by the player, unlike bonus coins from BornBonusCoin,
            // which do not set it.
            cp.isPushCoin = true;
        }
        
	}

    void OnDestroy()
    {
        // Removes the purchase callback added in Start so the bridge no longer calls into this
        // destroyed object.
        NativeBridge.getInstance().purchasedCallback -= buyItemCallback;
    }

    public void BornCoin()
    {
        canPushAnother = true;
    }

    /// <summary>
    /// Returns false without doing anything if the refill is already running; otherwise AddCoin
    /// runs at once and then every second.
    /// </summary>
    public bool StartCoinBorner(int maxValue)
    {
        if (isCoinBornerStarted) {
            return false;
        }
        UIcenter.getInstance().SetTo_CoinBorner(0, maxValue);
        InvokeRepeating("AddCoin", 0.0f, 1.0f);
        isCoinBornerStarted = true;
        return true;
    }

    public bool StopCoinBorner()
    {
        if (!isCoinBornerStarted) {
            return false;
        }
        // Sets the refill display to its full state, the same state Start shows when coins are at
        // their maximum.
        UIcenter.getInstance().SetTo_CoinBorner(1, 1);
        CancelInvoke("AddCoin");
        isCoinBornerStarted = false;
        return true;
    }

    //Add coin one by one, func by time
    public void AddCoin()
    {
        UIcenter.getInstance().Increase_One_CoinBorner();
    }

    /// <summary>
    /// bornPos picks the spawn point: 0 is the left point with prize angles, 1 the right point and
    /// 2 the get-box point with coin angles, 3 the position and rotation stored in cpo; any other
    /// value reuses the position and angles left from the previous call. Returns null when the pool
    /// gives no object for a prize, collection or bonus item, or when the category matches none of
    /// the cases.
    /// </summary>
    public GameObject BornObject( CoinPusherObjectData cpo, int bornPos)
    {
        int category = cpo.category;
        int number = cpo.number;
        int type = cpo.type;

        switch (bornPos)
        {
            case 0: //Born Prize
                newObjectBornPos = leftBornPoint.transform.position;
                tempAngles.Set(prizeAngels.x, prizeAngels.y, prizeAngels.z);
                break;
            case 1: //Born Coin
                newObjectBornPos = rightBornPoint.transform.position;
                tempAngles.Set(coinAngels.x, coinAngels.y, coinAngels.z);
                break;
            case 2: //Born get box prize
                newObjectBornPos = getboxBornPoint.transform.position;
                tempAngles.Set(coinAngels.x, coinAngels.y, coinAngels.z);
                break;

            case 3:
                newObjectBornPos.Set(cpo.px, cpo.py, cpo.pz);
                tempAngles.Set(cpo.rx, cpo.ry, cpo.rz);
                break;
        }

        GameObject gmo = null;
        switch (category) {
            case (int)ObjectCategory.Coin:
                // Coins use the NotNull pool call, so this case has no null check, unlike the
                // other categories.
                gmo = ObjectPool.instance.objectDePoolNotNull(cpo);
                gmo.transform.position = newObjectBornPos;
                gmo.transform.localEulerAngles = tempAngles;
                break;
            case (int)ObjectCategory.Prize:
                gmo = ObjectPool.instance.objectDePool(cpo);
                if (gmo == null) {
                    return null;
                } 
                gmo.transform.position = newObjectBornPos;
                gmo.transform.localEulerAngles = tempAngles;
                // Prizes share one pooled object type, so the texture and the number and type on
                // CoinPusherObject are set from the data each time.
                gmo.renderer.material.mainTexture = ResourcesCenter.getInstance().GetPrizeTexure(number, type);
                
                CoinPusherObject tcomp = (CoinPusherObject)gmo.GetComponent("CoinPusherObject");
                tcomp.number = number;
                tcomp.type = type;
                break;
            case (int)ObjectCategory.Collection:
                gmo = ObjectPool.instance.objectDePool(cpo);
                if (gmo == null) {
                    return null;
                }  
                gmo.transform.position = newObjectBornPos;
                gmo.transform.localEulerAngles = tempAngles;
                break;
            case (int)ObjectCategory.BonusItem:
                gmo = ObjectPool.instance.objectDePool(cpo);
                if (gmo == null) {
                    return null;
                } 
                gmo.transform.position = newObjectBornPos;
                gmo.transform.localEulerAngles = tempAngles;
                break;
        }
        if (gmo == null) {
            return null;
        }
        gmo.transform.parent = CoinRoot.transform;
        // Coins return here without an appear sound; every other category plays it.
        if (category == (int)ObjectCategory.Coin) {
            return gmo;
        }
        CoinPusherObject t = (CoinPusherObject)gmo.GetComponent("CoinPusherObject");
        t.PlayAppearSound();
        return gmo;
    }

    public void ObjectGenerateControl(int lightColor)
    {
        // Every light result first grants one coin, whatever the colour.
        UIcenter.getInstance().Increase_Coin(1);
        switch (lightColor) {
            case (int)LedLightColor.Yellow_1:
                AddGenerateCoin(DataCenter.getInstance().getBonusNumber());
                break;
            case (int)LedLightColor.Red_3:
                addBonusNumber(Config.int_BonusStep);
                break;
            case (int)LedLightColor.Blue_N:
                // A prize or bonus item is spawned only when no bonus coins are queued, so the two
                // kinds of reward do not pour out together.
                if (coinCountToGenerate > 0) {
                    return;
                }
                CoinPusherObjectData obj = DataCenter.getInstance().getPrizeOrBonusItem();
                if (obj == null)
                {
                    return;
                }
                BornObject(obj, 0);
                break;

            default:
                break;
        }
    }

    public void generateCollections()
    {
        // Each collection object returned for CoinRoot is spawned at the left prize point.
        ArrayList list = DataCenter.getInstance().getCollection(CoinRoot);
        foreach (CoinPusherObjectData obj in list) {
            BornObject(obj, 0);
        }
    }

    public void addBonusNumber(int amount)
    {
        int number = DataCenter.getInstance().addBonusNumber(amount);
        UIcenter.getInstance().SetBonusLedLabel(number);
        int maxNumber = DataCenter.getInstance().getMaxBonusNumber();
        // Reaching the maximum queues twice the maximum in bonus coins, for example a maximum of
        // 10 queues 20, and starts the big bonus lights.
        if (number >= maxNumber) {
            AddGenerateCoin(maxNumber*2);
            bigBonus();
        }
    }

    //Bonus 8 led shining
    private void bigBonus() {
        LedLightMono.instance.allLightShining();
        UIcenter.getInstance().LedShining();
        // With bigBonusShiningStep 0.3 and time_LedMaxShining 6 the reset runs 0.3 × 6 + 2 = 3.8
        // seconds later, after the shining ends.
        Invoke("bonusBackToNormal", (Config.bigBonusShiningStep * Config.time_LedMaxShining + 2.0f));
        SoundCenter.getInstance().Play(SoundLiabry.bonus.ToString());
    }
    
    private void bonusBackToNormal() {
        // Resets the bonus count only after the shining delay, so the label shows the full value
        // while the lights flash.
        DataCenter.getInstance().resetBonusNumber();
        UIcenter.getInstance().SetBonusLedLabel(0);
    }

    private void BornBonusCoin(string name)
    {
        GameObject gmo = ObjectPool.instance.objectDePoolNotNull(name);
        gmo.transform.position = rightBornPoint.transform.position;
        gmo.transform.localEulerAngles = coinAngels;
        gmo.transform.parent = CoinRoot.transform;
    }

    /// <summary>
    /// Each tick releases one coin of the largest value the queue covers: 0–4 gives a 1, 5–9 a 5,
    /// 10–14 a 10, 15–19 a 15 and 20 or more a 20. For example 23 pending gives a 20 and then three
    /// 1s, and the count never goes below zero.
    /// </summary>
    private void GenerateCoin() {
        if (coinCountToGenerate <= 0) {
            // The timer cancels itself on an empty queue, so AddGenerateCoin must start it again
            // for the next bonus.
            CancelInvoke("GenerateCoin");
            isGeneratorStarted = false;
            return;
        }
        int type_5 = coinCountToGenerate / 5;
        switch (type_5) {
            case 0:
                BornBonusCoin(CoinNumber.Coin_1.ToString());
                coinCountToGenerate--;
                break;
            case 1:
                BornBonusCoin(CoinNumber.Coin_5.ToString());
                coinCountToGenerate -= 5;
                break;
            case 2:
                BornBonusCoin(CoinNumber.Coin_10.ToString());
                coinCountToGenerate -= 10;
                break;
            case 3:
                BornBonusCoin(CoinNumber.Coin_15.ToString());
                coinCountToGenerate -= 15;
                break;
            default:
                BornBonusCoin(CoinNumber.Coin_20.ToString());
                coinCountToGenerate -= 20;
                break;
        }
        UIcenter.getInstance().SetCoinXNumLedLabel(coinCountToGenerate);
    }

    private void AddGenerateCoin(int amount)
    {
        // Adding to a running generator only grows the queue, so repeated bonuses never stack
        // timers; while the machine is stopped the queue waits for startMachine.
        if (!isGeneratorStarted && isMachieStarted) {
            isGeneratorStarted = true;
            InvokeRepeating("GenerateCoin", 0.2f, 0.2f);
        }
        coinCountToGenerate += amount;
        UIcenter.getInstance().SetCoinXNumLedLabel(coinCountToGenerate);
    }

    private void initObjectsOnBoard()
    {
        ArrayList list = DataCenter.getInstance().loadObjectsOnBoard();
        foreach (CoinPusherObjectData cpd in list) {
            GameObject go = BornObject(cpd, 3);
            // Restored objects use bornPos 3, so they reappear at their saved position and
            // rotation; fallenSoundFlag is set so Shake can push them.
            if (go) {
                CoinPusherObject cpo = (CoinPusherObject)go.GetComponent("CoinPusherObject");
                cpo.fallenSoundFlag = true;
            }
        }
    }

    //level up get prize func
    public void rewardObjectsFall()
    {
        // Releases one queued reward object every 0.2 seconds until the queue is empty.
        InvokeRepeating("oneRewardObjectsFall", 0.2f, 0.2f);
    }

    private void oneRewardObjectsFall()
    {
        GameObject go = ObjectPool.instance.getRewardObjectFromQueue();
        if (go != null) {
            go.SetActive(true);
            go.transform.position = getboxBornPoint.transform.position;
            go.transform.localEulerAngles = prizeAngles;
            go.transform.parent = CoinRoot.transform;
        } else {
            // An empty queue ends the repeating release started by rewardObjectsFall.
            CancelInvoke("oneRewardObjectsFall");
        }
    }

    public void stopMachine()
    {
        // Queued bonus coins stay in coinCountToGenerate and resume when startMachine restarts the
        // timer.
        CancelInvoke("GenerateCoin");
        isGeneratorStarted = false;
        DiscMono.instance.stopRotateIm();
        LedLightMono.instance.stopRunning();
        isMachieStarted = false;
    }

    public void startMachine()
    {
        // Restarts the generator even when the queue is empty; GenerateCoin then cancels itself on
        // its first tick.
        InvokeRepeating("GenerateCoin", 0.2f, 0.2f);
        isGeneratorStarted = true;
        DiscMono.instance.startRotateIm();
        LedLightMono.instance.startRunning();
        isMachieStarted = true;
    }

    public void Born3DFont(int number)
    {
        CoinPusherObjectData cpd = new CoinPusherObjectData((int)ObjectCategory.Font3D, number, 0, 0);
        GameObject go = ObjectPool.instance.objectDePool(cpd);
        if (go != null) {
            go.transform.position = font3DBornPoint.transform.position;
            go.transform.parent = CoinRoot.transform;
            // Random rotation within fixed ranges, plus an upward force, so each number flies up
            // at a different angle.
            go.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(-90.0f,-180.0f),
                                                   UnityEngine.Random.Range(-145.0f, -215.0f),
                                                   UnityEngine.Random.Range(0.0f, 15.0f));
            go.rigidbody.AddForce(0, 210.0f, 0);
            CoinPusherObject cp = (CoinPusherObject)go.GetComponent("CoinPusherObject");
            cp.PlayAppearSound();
        }
    }

    private void saveGameDataCallback(bool result) {
    }

    //LevelUp component
    public void levelUp() {
        // Delays the level-up window by 0.5 seconds.
        Invoke("showLevelUp", 0.5f);
    }

    private void submitGameData() {
        NativeBridge.getInstance().submitScoreToLeaderboard(DataCenter.getInstance().getTotalXpCount());
        // The score always goes to the leaderboard, but a cloud save happens only for an
        // authenticated player whose total XP is above Config.XPCOUNT_IN_CLOUD.
        if (NativeBridge.getInstance().Authenticated == true && DataCenter.getInstance().getTotalXpCount() > Config.XPCOUNT_IN_CLOUD) {
            // Clears the bridge buffer before appending, so the save holds only the current JSON.
            NativeBridge.getInstance().clearGameData();
            string jsonData = DataCenter.getInstance().getJsonStringFromGameData();
            NativeBridge.getInstance().gameData.Append(jsonData);
            NativeBridge.getInstance().saveGameToCloud(P1818Config.SAVEDATA_USERPROFILE, saveGameDataCallback);
        }
    }

    private void showLevelUp() {
        // Stops the machine so no coins are pushed or generated while the level-up window is
        // shown.
        stopMachine();
        LeverUpWindow.instance.Show();
        if (MainWindow.instance) {
            //Update level with name
            int levelNumber = DataCenter.getInstance().getCurrentLevelNumber() + 1;
            MainWindow.instance.levelBoardLabel.text = levelNumber + "";
        }
        submitGameData();
    }

    public void Shake()
    {
        underBoardShake.Play("Ani_UnderBoardShake");
        CoinPusherObject[] objs = CoinRoot.GetComponentsInChildren<CoinPusherObject>();
        for (int i = 0; i < objs.Length; ++i) {
            // Only objects with fallenSoundFlag set get the shake force; pushed coins and bonus
            // coins do not set this flag here.
            if (objs[i].fallenSoundFlag) {
                objs[i].rigidbody.AddForce(ShakeFlyForce);
            }
        }
    }

    private void buyItemCallback(string description, string payload)
    {
        // The payload selects the action: coin/diamond purchases refresh amounts and the whole UI,
        // ad removal refreshes ad status; other payloads are ignored.
        if (payload == P1818Config.IAP_COIN_DIAMOND) {
            DataCenter.getInstance().refreshCoinAndDiamondAmount();
            UIcenter.getInstance().UpdateAll();
            NativeBridge.getInstance().userPay(description);
        }
        else if (payload == P1818Config.IAP_REMOVE_ADS) {
            NativeBridge.getInstance().refreshAdsStatus();
            NativeBridge.getInstance().userPay(description);
        }
    }
}
