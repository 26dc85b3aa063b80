/*
 * Central singleton that holds the coin pusher's persistent state: it copies the bundled SQLite
 * files into writable storage, loads the player profile and per-scene progress from them, and
 * keeps working coin and diamond counts that are pushed to NativeBridge when data is saved. start
 * must run before any other member, because it opens both databases and builds UserProfile and
 * MapData. pause and quit then grant offline coins, schedule a reminder and write everything back.
 * Random drops come from weighted lists that are extended whenever XP or scene changes raise the
 * unlock limits. The whole game state can also be exported to a JSON string and restored from one.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using EveryplayMiniJSON;
using Mono.Data.Sqlite;

public class DataCenter
{
	private string databaseFilePath;
	/// <summary>
	/// Connection to data.db, the writable copy that holds profile, prizes, collections, scene
	/// progress and board positions.
	/// </summary>
	private DbAccess dbAccess;
	/// <summary>
	/// Connection to map.db, which holds the level definitions and is only read.
	/// </summary>
	private DbAccess mapdbAccess;
	private MapData mapData;
	private UserProfile userProfile;
	/// <summary>
	/// Working coin balance used during play; saveCoinToSoomla copies it to NativeBridge, and
	/// refreshCoinAndDiamondAmount overwrites it from there.
	/// </summary>
	private int tempCoinCount;
	private int tempDiamondCount;
	private OfflineTimeCounter timeCounter;
	/// <summary>
	/// Unix epoch built as a local DateTime; offline time is stored as whole seconds since this
	/// point.
	/// </summary>
	private DateTime TimeZeroPoint = new DateTime( 1970,1,1,0,0,0);
	
	/// <summary>
	/// Weighted pick list: each unlocked prize index appears Config.Array_PrizeRate[index] times,
	/// so a uniform pick of an entry gives a weighted pick of an index. It only grows, and entries
	/// stay in ascending index order.
	/// </summary>
	private ArrayList prizeRateArray = new ArrayList(1000);
	/// <summary>
	/// Same scheme as prizeRateArray, but for bonus items weighted by Config.Array_BonusItemRate.
	/// </summary>
	private ArrayList bonusItemRateArray = new ArrayList(2000);
	
	// ==============================================================
	// singleton pattern
	// ==============================================================
	private static volatile DataCenter instance = null;
	private static readonly object lockHelper = new object();
	
	/// <summary>
	/// Double-checked locking: the outer test skips the lock once the instance exists, and the
	/// inner test stops two threads that both saw null from creating two instances. The volatile
	/// field makes the finished instance visible to the other threads.
	/// </summary>
	public static DataCenter getInstance()
	{
		if (instance == null)
		{
			lock (lockHelper)
			{
				if(instance == null)
					instance = new DataCenter();
			}
		}
		return instance;
	}
	
	/// <summary>
	/// Closes both connections opened in start when the singleton is collected.
	/// </summary>
	~DataCenter() 
	{
		dbAccess.CloseSqlConnection ();
		mapdbAccess.CloseSqlConnection();
	}

	/// <summary>
	/// map.db is overwritten on every start, so level definitions always come from the bundled
	/// asset. data.db is copied only when it is missing, so saved progress survives restarts.
	/// </summary>
	public void start()
	{
		databaseFilePath = Application.persistentDataPath + "/data.db";
        string mapdbFilePath = Application.persistentDataPath + "/map.db";

        // copy map.db to writable Application.persistentDataPath		
        TextAsset mapAsset = Resources.Load("map", typeof(TextAsset)) as TextAsset;		
        File.WriteAllBytes(mapdbFilePath, mapAsset.bytes);
       
		// copy data.db to writable Application.persistentDataPath
		if (!File.Exists (databaseFilePath)) {
			TextAsset dataAsset = Resources.Load ("data", typeof(TextAsset)) as TextAsset;
			File.WriteAllBytes (databaseFilePath, dataAsset.bytes);
		}
		
		dbAccess = new DbAccess ("Data Source=" + databaseFilePath);
		mapdbAccess = new DbAccess ("Data Source=" + mapdbFilePath);
			
		// The profile has to be loaded before the coin handling below and before readOfflineTime,
		// because both read its fields.
		userProfile = new UserProfile (ref dbAccess);
		
		// A positive coin value in the profile means the balance still lives in the database. It
		// is moved to NativeBridge once, and the profile values are then set to -1 and saved, so
		// every later start takes the else branch and reads the balances from NativeBridge
		// instead.
		if(userProfile.coin > 0)
		{
			NativeBridge.getInstance().giveItem(CoinPusherCurrency.COIN_CURRENCY.ItemId, userProfile.coin);
			NativeBridge.getInstance().giveItem(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId, userProfile.diamond);
			tempCoinCount = userProfile.coin;
			tempDiamondCount = userProfile.diamond;
			userProfile.coin = -1;
			userProfile.diamond = -1;
			userProfile.save(UserDataSaveType.SaveCoinDiamondCount, ref dbAccess);
		}
		else
		{
			tempCoinCount = NativeBridge.getInstance().getBalance(CoinPusherCurrency.COIN_CURRENCY.ItemId);
			tempDiamondCount = NativeBridge.getInstance().getBalance(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId);
		}
	
		// MapData needs both connections: level definitions come from map.db and per-scene
		// progress comes from data.db.
		mapData = new MapData (ref dbAccess, ref mapdbAccess);
		
		timeCounter = new OfflineTimeCounter("coinwindowtimer",Config.int_FreeCoinWaitTime);
		timeCounter.start();
		// Grants the coins earned while the app was closed; this relies on tempCoinCount and the
		// profile being set above.
		readOfflineTime(true);
	}
		
	public void quit()
	{
		timeCounter.quit();
		NativeBridge.getInstance().quit();
		readOfflineTime(false);
		saveUserData();
	}

    /// <summary>
    /// Resuming grants offline coins and refreshes the NativeBridge inventory. Pausing schedules
    /// the reminder and saves all data. The counter is created here when a pause event arrives
    /// before start has made it.
    /// </summary>
    public void pause(bool pause)
    {
        if(timeCounter == null)
        {
            timeCounter = new OfflineTimeCounter("coinwindowtimer",Config.int_FreeCoinWaitTime);
        }

        timeCounter.pause(pause);
        readOfflineTime(! pause);
        if(! pause)
        {
            NativeBridge.getInstance().refreshInventory();
        }
        else
        {
            saveUserData();
        }
    }
	
	/// <summary>
	/// With start true, it grants coins for the time since the saved timestamp. With start false,
	/// it saves the current timestamp and schedules a reminder for when the coin cap should be
	/// reached.
	/// </summary>
	public void readOfflineTime(bool start)
	{
		string timeKeyName = "offlinecointime";
		if( start )
		{
			// Any pending reminder is cancelled once the player is back, whether or not coins are
			// granted.
			NativeBridge.getInstance().stopLocalNotification();
			if(PlayerPrefs.HasKey(timeKeyName))
			{
				// Example: a timestamp saved 3600 s ago gives secondCount 3600; with
				// Config.int_OfflineOneCoinTime of 5, 3600 / 60 / 5 grants 12 coins.
				int secondCount = Convert.ToInt32((DateTime.Now - TimeZeroPoint).TotalSeconds) - PlayerPrefs.GetInt(timeKeyName);
				if(secondCount <= 0)
					return;
				
				int minuteCoinCount = secondCount / 60 / Config.int_OfflineOneCoinTime;
				if(minuteCoinCount <= 0)
					return;
				
				// The grant is capped at the maximum. With 95 coins, a cap of 100 and 12 earned,
				// the first test fails (107 > 100) and only 5 are added. A balance already above
				// the cap gets nothing.
				int maxCoinCount = getMaxCoinCount();
				if(tempCoinCount + minuteCoinCount <= maxCoinCount)
				{
					modifyCoinBy(minuteCoinCount);
				}
				else if(tempCoinCount <= maxCoinCount)
				{
					modifyCoinBy(maxCoinCount - tempCoinCount);
				}
			}
		}
		else
		{
			// When the player is already at the cap, no timestamp is written, so the stored key
			// keeps its earlier value and the reminder uses the fixed wait time.
			if(tempCoinCount >= getMaxCoinCount())
			{
				NativeBridge.getInstance().startLocalNotification(Config.str_NotificationTitle, Config.str_NotificationContent, Config.int_FreeCoinWaitTime, Config.int_FreeCoinWaitTime);
			}
			else
			{
				int timebenchmark = Convert.ToInt32((DateTime.Now - TimeZeroPoint).TotalSeconds);
				PlayerPrefs.SetInt(timeKeyName,timebenchmark);
				// Example: a cap of 100, 70 coins and Config.int_OfflineOneCoinTime of 5 give an
				// interval of (100 - 70) * 5 = 150.
				int tmpInterval = (getMaxCoinCount() - tempCoinCount) * Config.int_OfflineOneCoinTime;
				NativeBridge.getInstance().startLocalNotification( Config.str_NotificationTitle, Config.str_NotificationContent, tmpInterval, Config.int_FreeCoinWaitTime);
			}
		}
	}
	
	public int addBonusNumber(int amount)
	{
		userProfile.bonusnumber += amount;
		return userProfile.bonusnumber;
	}
	
	public void resetBonusNumber()
	{
		userProfile.bonusnumber = 0;
	}
	
	/// <summary>
	/// Extends both weighted lists up to the current unlock limits without rebuilding them. The
	/// last entry holds the highest index already added, so the loop starts one past it.
	/// </summary>
	private void refreshRateArray()
	{
		// Prizes are grouped in blocks of Config.int_OnePrizeTypeCount indices per unlock step.
		// For example, prizeUnlockTo 1 with 4 per block gives maxLevel (1 + 1) * 4 - 1 = 7, so
		// indices 0 to 7 are present.
		int maxLevel = (userProfile.prizeUnlockTo + 1) * Config.int_OnePrizeTypeCount - 1;
		int startLevel;
		int arrayCount = prizeRateArray.Count;
		if(arrayCount == 0)
			startLevel = 0;
		else
			startLevel = (int)prizeRateArray[arrayCount-1] + 1;
		for(int i=startLevel; i<=maxLevel; i++)
		{
			for(int j=0; j<Config.Array_PrizeRate[i]; j++)
			{
				prizeRateArray.Add(i);
			}
		}
		
		// The bonus item limit is an index itself, so it is used without scaling. A limit of -1
		// adds nothing.
		maxLevel = userProfile.bonusItemUnlockTo;
		arrayCount = bonusItemRateArray.Count;
		if(arrayCount == 0)
			startLevel = 0;
		else
			startLevel = (int)bonusItemRateArray[arrayCount-1] + 1;
		for(int i=startLevel; i<=maxLevel; i++)
		{
			for(int j=0; j<Config.Array_BonusItemRate[i]; j++)
			{
				bonusItemRateArray.Add(i);
			}
		}
	}
	
	/// <summary>
	/// Two rolls decide the drop. Integer Random.Range excludes its upper bound, so each roll is 0
	/// to 98. With Config.int_PrizeAndBonusItemRate of 30, rolls 0 to 29 pass, and the second roll
	/// then chooses a prize when it is below Config.int_PrizeRate, otherwise a bonus item.
	/// </summary>
	public CoinPusherObjectData getPrizeOrBonusItem()
	{
		int rnd = UnityEngine.Random.Range(0, 99);
		
		if(rnd >= Config.int_PrizeAndBonusItemRate)
		{
			return null;
		}
		
		rnd = UnityEngine.Random.Range(0, 99);
		
		if(rnd < Config.int_PrizeRate)
		{
			return getPrize();
		}
		else
		{
			return getBonusItem();
		}
	}
	
	public CoinPusherObjectData getPrize()
	{
		if(prizeRateArray.Count <= 0)
			return null;
		
		// The upper bound is exclusive, so every entry of the list can be chosen.
		int index = UnityEngine.Random.Range(0, prizeRateArray.Count);
		
		// The flat index is split back into block and position. With 4 per block, index 6 gives
		// number 6 / 4 = 1 and type 6 % 4 = 2.
		return new CoinPusherObjectData((int)ObjectCategory.Prize,
																Convert.ToInt32(prizeRateArray[index]) / Config.int_OnePrizeTypeCount,
																Convert.ToInt32(prizeRateArray[index]) % Config.int_OnePrizeTypeCount,
																0);
	}
	
	public CoinPusherObjectData getBonusItem()
	{
		if (bonusItemRateArray.Count <= 0)
			return null;
		
		int index = UnityEngine.Random.Range(0, bonusItemRateArray.Count);
		
		return new CoinPusherObjectData((int)ObjectCategory.BonusItem,
																Convert.ToInt32(bonusItemRateArray[index]),
																0,
																0);
	}
	
	/// <summary>
	/// Returns a data object for each unlocked collection number, from 0 to collectionUnlockTo,
	/// that the player neither owns with a positive count nor has on the board under root. This
	/// gives the candidates that can still appear.
	/// </summary>
	public ArrayList getCollection(GameObject root)
	{
		CoinPusherObject[] cposArray = root.GetComponentsInChildren<CoinPusherObject>();
		
		int[] collectionsgets = new int[userProfile.collectionUnlockTo+1];
		
		Dictionary<int,int> collections = loadCollections();
		foreach(KeyValuePair<int,int> kvp in collections)
		{
			if(kvp.Value > 0)
			{
				// Stored numbers above the current unlock limit are skipped, because the flag
				// array only covers unlocked numbers.
				if(kvp.Key >= collectionsgets.Length)
					continue;
				collectionsgets[kvp.Key] = 1;
			}
		}
		
		for(int i=0; i<cposArray.Length; i++)
		{
			if(cposArray[i].category == (int)ObjectCategory.Collection)
			{
				// A collection on the board has its number used directly as an index.
				collectionsgets[cposArray[i].number] =1;
			}
		}

		ArrayList ungets = new ArrayList();
		for(int j=0; j<=userProfile.collectionUnlockTo; j++)
		{
			if(collectionsgets[j] == 0)
			{
                CoinPusherObjectData cpodata = new CoinPusherObjectData((int)ObjectCategory.Collection, j, 0, 0);
				ungets.Add(cpodata);
			}
		}

		return ungets;
	}
	
	/// <summary>
	/// Each scene owns the collection numbers from one past the previous scene's maxCollection up
	/// to its own maxCollection. For example, maxima of 9 and 19 give scene 1 the numbers 10 to 19,
	/// so the amount is 19 - 10 + 1 = 10.
	/// </summary>
	public int getMaxCollectionAmount(int scene)
	{
		int startLevel = 0;
		if(scene > 0)
			startLevel = mapData.getMaxCollection(scene-1) + 1;
		int maxLevel = mapData.getMaxCollection(scene);
		return maxLevel-startLevel+1;
	}
	
	/// <summary>
	/// Counts stored collection rows whose number falls in the scene's range; the stored count
	/// value itself is not checked.
	/// </summary>
	public int getCurrentCollectionAmount(int scene)
	{
		int startLevel = 0;
		if(scene > 0)
			startLevel = mapData.getMaxCollection(scene-1) + 1;
		int maxLevel = mapData.getMaxCollection(scene);
		
		Dictionary<int,int> collections = loadCollections();
		int count = 0;
		foreach(KeyValuePair<int,int> kvp in collections)
		{
			if(kvp.Key >= startLevel && kvp.Key <= maxLevel)
				++count;
		}
		return count;
	}
	
	public long getTimeCounterSeconds()
	{
		return timeCounter.count();
	}
	
	public void resetTimer()
	{
		timeCounter.reset();
	}

	/// <summary>
	/// The order matters: MapData first loads the scene's current level, the unlock limits and pick
	/// lists are then raised to match it, and only then is the level reported to NativeBridge.
	/// </summary>
	public void initScene (int sceneNumber)
	{
		mapData.initScene (sceneNumber);
		initUserdataWithMapdata();
        
		NativeBridge.getInstance().startLevel(mapData.currentSceneNumber,mapData.currentLevelNumber);
	}
	
	public bool isSceneUnlock(int scene)
	{
		return mapData.isSceneUnlock(scene);
	}
	
	public int getCurrentSceneNumber()
	{
		return mapData.currentSceneNumber;
	}
	
	public int getCurrentLevelNumber()
	{
		return mapData.currentLevelNumber;
	}
	
	public int getCurrentUserXp()
	{
		return mapData.currentLevelUserXp;
	}
	
	public int getCurrentPassXp()
	{
		return mapData.currentLevelPassXp;
	}
	
	public int getCoinCount()
	{
		return tempCoinCount;
	}
	
	public int getMaxCoinCount()
	{
		return userProfile.maxCoinCount;
	}
	
	/// <summary>
	/// Only changes the in-memory value; it reaches the database with the next SaveAll save.
	/// </summary>
	public void setMaxCointCount(int c)
	{
		userProfile.maxCoinCount = c;
	}
	
	public int getMaxBonusNumber()
	{
		return userProfile.maxBonusNumber;
	}
	
	public int getDiamondCount()
	{
		return tempDiamondCount;
	}
	
	public int getBonusItemUnlockTo()
	{
		return userProfile.bonusItemUnlockTo;
	}
	
	public int getPrizeUnlockTo()
	{
		return userProfile.prizeUnlockTo;
	}
	
	public int getCollectionUnlockTo()
	{
		return userProfile.collectionUnlockTo;
	}
	
	public int getCurrentLevelBonusItemUnlock()
	{
		return mapData.currentLevelBonusItem;
	}
	
	public int getCurrentLevelPrizeUnlock()
	{
		return mapData.currentLevelPrize;
	}
	
	public int getCurrentLevelCollection()
	{
		return mapData.currentLevelCollection;
	}
	
	public int getCurrentLevelFreeCoin()
	{
		return mapData.currentFreeCoin;
	}
	
	public int getBonusNumber()
	{
		return userProfile.bonusnumber;
	}
	
	public int getTotalXpCount()
	{
		return userProfile.totalXpCount;
	}
	
	public int getCoinTime()
	{
		return userProfile.coinTime;
	}
	
	/// <summary>
	/// Unlike the plain setters, this and setMaxBonusNumber write their single column to the
	/// database at once.
	/// </summary>
	public void setCoinTime(int ct)
	{
		userProfile.coinTime = ct;
		userProfile.save(UserDataSaveType.SaveCoinTime, ref dbAccess);
	}
	
	public void setMaxBonusNumber(int max)
	{
		userProfile.maxBonusNumber = max;
		userProfile.save(UserDataSaveType.SaveMaxBonusNumber, ref dbAccess);
	}
	
	public void modifyMaxCoinCountBy(int count)
	{
		userProfile.maxCoinCount += count;
	}
	
	public int getLevelCount(int sceneNumber)
	{
		return mapData.getLevelCount(sceneNumber);
	}
	
	public int getSceneAmount()
	{
		return mapData.sceneArray.Count;
	}
	
	public void unlockScene(int scene)
	{
		mapData.unlockScene(scene, ref dbAccess);
	}
	
	/// <summary>
	/// Refuses any change that would make the balance negative and leaves it untouched; it returns
	/// whether the change was applied.
	/// </summary>
	public bool modifyDiamondBy(int count)
	{
		if(tempDiamondCount + count < 0)
			return false;
		
		tempDiamondCount += count;
		return true;
	}
	
	public bool modifyCoinBy(int count)
	{
		if(tempCoinCount + count < 0)
			return false;
			
		tempCoinCount += count;
		return true;
	}
	
	/// <summary>
	/// Adds to the lifetime total and to the current level's XP. When MapData reports a level-up by
	/// returning false, the unlock limits are raised, the previous level is reported as finished
	/// and the new one as started, and false is returned to the caller.
	/// </summary>
	public bool increaseXpCount(int count)
	{
		userProfile.totalXpCount += count;
		
		if(!mapData.increaseUserXp(count))
		{	
			initUserdataWithMapdata();
			NativeBridge.getInstance().finishLevel(mapData.currentSceneNumber, mapData.currentLevelNumber - 1);
			NativeBridge.getInstance().startLevel(mapData.currentSceneNumber,mapData.currentLevelNumber);
						
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Unlock limits only ever rise: each takes the larger of the stored value and the current
	/// level's value. The -1 that MapData sets past the last defined level therefore never lowers
	/// them. The pick lists are then extended to the new limits.
	/// </summary>
	private void initUserdataWithMapdata()
	{
		userProfile.bonusItemUnlockTo = (userProfile.bonusItemUnlockTo < mapData.currentLevelBonusItem ? mapData.currentLevelBonusItem:userProfile.bonusItemUnlockTo);
		userProfile.prizeUnlockTo = (userProfile.prizeUnlockTo < mapData.currentLevelPrize ? mapData.currentLevelPrize:userProfile.prizeUnlockTo);
		userProfile.collectionUnlockTo = (userProfile.collectionUnlockTo < mapData.currentLevelCollection ? mapData.currentLevelCollection:userProfile.collectionUnlockTo);
		refreshRateArray();
	}
	
	/// <summary>
	/// Writes the profile, the current scene's progress and the board contents, and pushes the
	/// working balances to NativeBridge. The board is skipped when no CoinPush instance exists.
	/// </summary>
	public void saveUserData()
	{
		userProfile.save (UserDataSaveType.SaveAll, ref dbAccess);
		mapData.saveSceneInfo (ref dbAccess);
		saveCoinToSoomla();
		
		if(CoinPush.instance)
		{
			saveObjectsOnBoard(CoinPush.instance.CoinRoot);
		}
	}

	public void refreshCoinAndDiamondAmount()
	{
		tempCoinCount = NativeBridge.getInstance().getBalance(CoinPusherCurrency.COIN_CURRENCY.ItemId);
		tempDiamondCount = NativeBridge.getInstance().getBalance(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId);
	}
	
	public void refreshDiamondAmount()
	{
		tempDiamondCount = NativeBridge.getInstance().getBalance(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId);
	}
	
	/// <summary>
	/// Prize rows are keyed by the flat index number * Config.int_OnePrizeTypeCount + type, the
	/// inverse of the split in getPrize. The update adds cpo.count to the stored count through the
	/// expression count+N, and the insert carries the same id and count.
	/// </summary>
	public void savePrize(CoinPusherObjectData cpo)
	{
		int id = cpo.number * Config.int_OnePrizeTypeCount + cpo.type;
		string condition = "id = " + id;
		using(SqliteDataReader re = dbAccess.UpdateOrIgnore ("prize", new string[]{"count"}, new string[]{"count+" + cpo.count}, condition)){}
		using(SqliteDataReader re = dbAccess.InsertOrIgnoreInto("prize", new string[]{id + String.Empty, cpo.count + String.Empty})){}
	}
	
	/// <summary>
	/// Bulk write used when restoring from JSON; the keys are the id values as strings.
	/// </summary>
	private void savePrize(Dictionary<string,object> prizes)
	{
		dbAccess.TransactionUpdateInto ("prize", "id", "count", prizes);
	}
	
	public Dictionary<int,int> loadPrizes()
	{
		Dictionary<int,int> prizes = new Dictionary<int, int> ();
		using (SqliteDataReader re = dbAccess.ReadFullTable("prize", String.Empty))
        {
        	while (re.Read ())
				prizes.Add(re.GetInt32(re.GetOrdinal("id")), re.GetInt32(re.GetOrdinal("count")));
        }
        return prizes;
	}
	
	/// <summary>
	/// Stores the collected item the same way savePrize does, keyed by number. It returns true when
	/// this completed the current scene and the next scene was unlocked.
	/// </summary>
	public bool saveCollection(CoinPusherObjectData cpo)
	{
		string condition = "number = " + cpo.number;
		using(SqliteDataReader re = dbAccess.UpdateOrIgnore ("collection", new string[]{"count"}, new string[]{"count+" + cpo.count}, condition)){}
		using(SqliteDataReader re = dbAccess.InsertOrIgnoreInto("collection", new string[]{cpo.number + String.Empty, cpo.count + String.Empty})){}
		
		int ca = getMaxCollectionAmount(mapData.currentSceneNumber);
		int cc = getCurrentCollectionAmount(mapData.currentSceneNumber);
		
		// Collecting every item of the current scene unlocks the next one, if there is one.
		if(cc >= ca && mapData.currentSceneNumber+1 < mapData.sceneInfoArray.Count)
		{
			mapData.unlockScene(mapData.currentSceneNumber+1, ref dbAccess);
			
			return true;
		}
		
		return false;
	}
	
	private void saveCollection(Dictionary<string, object> collections)
	{
		dbAccess.TransactionUpdateInto ("collection", "number", "count", collections);
	}
	
	public Dictionary<int,int> loadCollections()
	{
		Dictionary<int,int> collections = new Dictionary<int, int> ();
		using (SqliteDataReader re = dbAccess.ReadFullTable("collection", String.Empty))
        {
        	while (re.Read ())
				collections.Add(re.GetInt32(re.GetOrdinal("number")), re.GetInt32(re.GetOrdinal("count")));
        }
        return collections;
	}

	/// <summary>
	/// Nothing is saved when the root is missing or inactive. Otherwise the positions table is
	/// emptied and then refilled with every CoinPusherObject under root, so the table always
	/// mirrors the last saved board.
	/// </summary>
	public void saveObjectsOnBoard(GameObject root)
	{	
		if(root == null || ! root.activeSelf)
		{
			return;
		}

		CoinPusherObject[] cposArray = root.GetComponentsInChildren<CoinPusherObject>();
		using(dbAccess.DeleteContents("positions")){}
		dbAccess.TransactionIntertInto("positions", cposArray);
	}
	
	/// <summary>
	/// Rebuilds one data object for each stored board piece, with its category, number, type,
	/// position and rotation, in the order the table returns them.
	/// </summary>
	public ArrayList loadObjectsOnBoard()
	{
		ArrayList cpodArray = new ArrayList();
		using (SqliteDataReader re = dbAccess.ReadFullTable("positions", String.Empty))
        {
        	while (re.Read ())
			{
				CoinPusherObjectData cpod = new CoinPusherObjectData(
					re.GetInt32(re.GetOrdinal("category")),
					re.GetInt32(re.GetOrdinal("number")),
					re.GetInt32(re.GetOrdinal("type")),
					re.GetFloat(re.GetOrdinal("px")),
					re.GetFloat(re.GetOrdinal("py")),
					re.GetFloat(re.GetOrdinal("pz")),
					re.GetFloat(re.GetOrdinal("rx")),
					re.GetFloat(re.GetOrdinal("ry")),
					re.GetFloat(re.GetOrdinal("rz"))
				);
				cpodArray.Add(cpod);
			}
        }
        return cpodArray;
	}
	
	/// <summary>
	/// Builds a nested dictionary with userdata, prizes, collections and sceneinfo and serialises
	/// it with MiniJSON. jsonStringToGameData reads the same keys back.
	/// </summary>
	public string getJsonStringFromGameData()
	{
		Dictionary<string, int> userdataDict = new Dictionary<string, int>();
		userdataDict.Add("coin", getCoinCount());
		userdataDict.Add("diamond", getDiamondCount());
		userdataDict.Add("bonusitem", userProfile.bonusItemUnlockTo);
		userdataDict.Add ("prize", userProfile.prizeUnlockTo);
		userdataDict.Add("collection", userProfile.collectionUnlockTo);
		userdataDict.Add("xpcount", userProfile.totalXpCount);
		userdataDict.Add("maxcoin", userProfile.maxCoinCount);
		userdataDict.Add("cointime", userProfile.coinTime);
		userdataDict.Add("maxbonusnumber", userProfile.maxBonusNumber);
		
		Dictionary<int,int> prizesDict = loadPrizes();
		
		Dictionary<int,int> collectionsDict = loadCollections();
		
		Dictionary<string, object> gameDataDictionary = new Dictionary<string, object>();
		gameDataDictionary.Add("userdata", userdataDict);
		gameDataDictionary.Add("prizes", prizesDict);
		gameDataDictionary.Add("collections", collectionsDict);
		gameDataDictionary.Add("sceneinfo", mapData.getSceneInfoForJson());
		return Json.Serialize(gameDataDictionary);
	}
	
	/// <summary>
	/// Restores a save from getJsonStringFromGameData. Coins and diamonds take the larger of the
	/// local and saved values, while unlock limits, XP and the other settings are overwritten. The
	/// profile coin and diamond fields are set to -1 before saving, so start will not move them
	/// into NativeBridge again.
	/// </summary>
	public void jsonStringToGameData(string json)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(json);
		
		Dictionary<string, object> userdataDict = (Dictionary<string, object>)dict["userdata"];
		// MiniJSON returns JSON objects as Dictionary<string, object>, so the numeric prize and
		// collection keys arrive as strings, which is the form the TransactionUpdateInto calls
		// take.
		Dictionary<string, object> prizesDict = (Dictionary<string, object>)dict["prizes"];
		Dictionary<string, object> collectionsDict = (Dictionary<string, object>)dict["collections"];
		List<object> sceneInfoList = (List<object>)dict["sceneinfo"];
		
		userProfile.coin = -1;
		userProfile.diamond = -1;
		
		int coin = Convert.ToInt32( userdataDict["coin"]);
		int diamond = Convert.ToInt32( userdataDict["diamond"]);
		tempCoinCount = (tempCoinCount > coin ? tempCoinCount : coin);
		tempDiamondCount = (tempDiamondCount > diamond ? tempDiamondCount : diamond);
		userProfile.bonusItemUnlockTo = Convert.ToInt32( userdataDict["bonusitem"]);
		userProfile.prizeUnlockTo = Convert.ToInt32( userdataDict["prize"]);
		userProfile.collectionUnlockTo = Convert.ToInt32( userdataDict["collection"]);
		userProfile.totalXpCount = Convert.ToInt32(userdataDict["xpcount"]);
		userProfile.maxCoinCount = Convert.ToInt32(userdataDict["maxcoin"]);
		userProfile.coinTime = Convert.ToInt32(userdataDict["cointime"]);
		userProfile.maxBonusNumber = Convert.ToInt32(userdataDict["maxbonusnumber"]);
		
		savePrize(prizesDict);
		saveCollection(collectionsDict);
		mapData.setSceneInfo(sceneInfoList, ref dbAccess);
		saveUserData();
	}
	
	/// <summary>
	/// Reads only the lifetime XP from a save string, without applying anything.
	/// </summary>
	public int getSavegameTotalXpCount(string json)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(json);
		Dictionary<string, object> userdataDict = (Dictionary<string, object>)dict["userdata"];
		
		return Convert.ToInt32(userdataDict["xpcount"]);
	}
	
	/// <summary>
	/// Brings NativeBridge up to the working balances by giving the difference. A balance of 50
	/// with 80 locally gives 30; with 40 locally the amount given is -10.
	/// </summary>
	public void saveCoinToSoomla()
	{
		NativeBridge.getInstance().refreshInventory();
		
		int coin = NativeBridge.getInstance().getBalance(CoinPusherCurrency.COIN_CURRENCY.ItemId);
		NativeBridge.getInstance().giveItem(CoinPusherCurrency.COIN_CURRENCY.ItemId, tempCoinCount - coin);
		int diamond = NativeBridge.getInstance().getBalance(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId);
		NativeBridge.getInstance().giveItem(CoinPusherCurrency.DIAMOND_CURRENCY.ItemId, tempDiamondCount - diamond);
	}
	
	// ==============================================================
	// UserProfile
	// ==============================================================	
	private class UserProfile
	{
		private int id;
		public int coin;
		public int diamond;
		public int bonusnumber;
		public int collectionUnlockTo;
		public int prizeUnlockTo;
		public int bonusItemUnlockTo;
		public int totalXpCount;
		public int maxCoinCount;
		public int coinTime;
		public int maxBonusNumber;
		
		/// <summary>
		/// Only the first row of the profile table is read; the loop breaks after it. With an empty
		/// table every field stays 0.
		/// </summary>
		public UserProfile(ref DbAccess dba)
		{
			using (SqliteDataReader re = dba.ReadFullTable("profile", String.Empty))
            {
            	while (re.Read ())
				{
					id = re.GetInt32(re.GetOrdinal("id"));
					coin = re.GetInt32(re.GetOrdinal("coin"));
					diamond = re.GetInt32(re.GetOrdinal("diamond"));
					bonusItemUnlockTo = re.GetInt32(re.GetOrdinal("bonus_item_unlock_to"));
					collectionUnlockTo = re.GetInt32(re.GetOrdinal("collection_unlock_to"));
					prizeUnlockTo = re.GetInt32(re.GetOrdinal("prize_unlock_to"));
					bonusnumber = re.GetInt32(re.GetOrdinal("bonusnumber"));
					totalXpCount = re.GetInt32(re.GetOrdinal("total_xp_count"));
					maxCoinCount = re.GetInt32(re.GetOrdinal("max_coin_count"));
					coinTime = re.GetInt32(re.GetOrdinal("cointime"));
					maxBonusNumber = re.GetInt32(re.GetOrdinal("maxbonusnumber"));
					break;
            	}
			}
		}
		
		/// <summary>
		/// The save type selects which columns are written; the matching values are taken from the
		/// fields at call time, and the row is found by id.
		/// </summary>
		public void save(UserDataSaveType type, ref DbAccess dba)
		{
			string[] ca = null;
			int[] ia = null;
			switch(type)
			{
			case UserDataSaveType.SaveAll:
				ca = new string[]{
						"coin",
						"diamond",
						"bonus_item_unlock_to",
						"collection_unlock_to",
						"prize_unlock_to",
						"bonusnumber",
						"total_xp_count",
						"max_coin_count",
						"cointime",
						"maxbonusnumber"};
						
				ia = new int[]{
						coin,
						diamond,
						bonusItemUnlockTo,
						collectionUnlockTo,
						prizeUnlockTo,
						bonusnumber,
						totalXpCount,
						maxCoinCount,
						coinTime,
						maxBonusNumber};
						
						break;
			case UserDataSaveType.SaveCoinTime:
				ca = new string[]{"cointime"};
				ia = new int[]{coinTime};
				break;
			case UserDataSaveType.SaveCoinDiamondCount:
				ca = new string[]{"coin","diamond"};
				ia = new int[]{coin,diamond};
				break;
			case UserDataSaveType.SaveMaxBonusNumber:
				ca = new string[]{"maxbonusnumber"};
				ia = new int[]{maxBonusNumber};
				break;
			}
			
			using(SqliteDataReader re = dba.UpdateInto("profile", ca, ia, "id", id)) { }
		}
	}
	
	// ==============================================================
	// MapData
	// ==============================================================	
	private class MapData
	{
		/// <summary>
		/// One level definition: the XP needed to pass it, the unlock indices it grants and its
		/// free coin value.
		/// </summary>
		private class Level
		{
			public int number;
			public int levelUpXp;
			public int bonusUnlock;
			public int prizeUnlock;
			public int collectionUnlock;
			public int freecoin;
			public Level(int n, int x, int b, int p, int c, int f)
			{
				number = n;
				levelUpXp = x;
				bonusUnlock = b;
				prizeUnlock = p;
				collectionUnlock = c;
				freecoin = f;
			}
		}
		
		/// <summary>
		/// Player progress in one scene. step is the XP added per level beyond the last defined
		/// level and is not read from the database.
		/// </summary>
		private class SceneInfo
		{
			public int sceneNumber;
			public int levelNumber;
			public int userXp;
			public int step;
			public bool unlock;
			public int maxCollection;
			public SceneInfo(
				int sn,
				int ln,
				int x,
				int s,
				int u,
				int m )
			{
				sceneNumber = sn;
				levelNumber = ln;
				userXp = x;
				step = s;
				unlock = (u == 0 ? false:true);
				maxCollection = m;
			}
		}
		
		/// <summary>
		/// SceneInfo entries, indexed by scene number.
		/// </summary>
		public ArrayList sceneInfoArray;
		/// <summary>
		/// One ArrayList of Level entries for each scene, in the order the scenes first appear in
		/// map.db.
		/// </summary>
		public ArrayList sceneArray;
		
		public int currentSceneNumber;
		public int currentLevelNumber;
		public int currentLevelPassXp;
		public int currentLevelUserXp;
		public int currentLevelBonusItem;
		public int currentLevelPrize;
		public int currentLevelCollection;
		
		public int currentFreeCoin;
		
		public MapData(ref DbAccess dba,ref DbAccess mapdba)
		{
			sceneArray = new ArrayList();
			
			sceneInfoArray = new ArrayList();
			
			// read mapinfo
			ArrayList level = null;
			// A local variable that tracks the scene being read; it shadows the field of the same
			// name, and after the loop it holds the last scene value read.
			int currentSceneNumber = -1;
			using (SqliteDataReader re = mapdba.ReadFullTable("map", " order by id asc"))
            {
            	while (re.Read ())
				{
					int sceneNumber = re.GetInt32(re.GetOrdinal("scene"));
					// A new level list starts whenever the scene value changes between rows
					// ordered by id, so each scene's rows are expected to be contiguous.
					if(currentSceneNumber != sceneNumber)
					{
						level = new ArrayList();
						sceneArray.Add(level);
						currentSceneNumber = sceneNumber;
					}
					
					level.Add(
						new Level(
							re.GetInt32(re.GetOrdinal("number")),
							re.GetInt32(re.GetOrdinal("xp")),
							re.GetInt32(re.GetOrdinal("bonusitem")),
							re.GetInt32(re.GetOrdinal("prize")),
							re.GetInt32(re.GetOrdinal("collection")),
							re.GetInt32(re.GetOrdinal("freecoin"))));
				}
            }
            
			// read userinfo
			using (SqliteDataReader re = dba.ReadFullTable("mapinfo", " order by scene asc"))
            {
            	while (re.Read ())
            	{
            		sceneInfoArray.Add(
            			new SceneInfo(
            				re.GetInt32(re.GetOrdinal("scene")),
            				re.GetInt32(re.GetOrdinal("level")),
            				re.GetInt32(re.GetOrdinal("xp")),
            				re.GetInt32(re.GetOrdinal("step")),
            				re.GetInt32(re.GetOrdinal("unlock")),
            				re.GetInt32(re.GetOrdinal("maxcollection"))));
				}
            }
            
            // If other scenes are added to map.db, these scenes need to be added to userdata too.
            if(currentSceneNumber > sceneInfoArray.Count - 1)
            {
            	int maxCollection = 0;
                int currentUnlock = 0;
            	for(int i= sceneInfoArray.Count; i<=currentSceneNumber; i++)
            	{
            		maxCollection = 0;
                    currentUnlock = 0;
            		using (SqliteDataReader re = mapdba.ReadMaxColumnFromTable("map", "collection", " where scene= " + i))
            		{
            			while(re.Read())
            			{
            				maxCollection = re.GetInt32(re.GetOrdinal("max(collection)"));
            			}
            		}
                    if(i == 0)
                        currentUnlock = 1;
            		using (dba.InsertInto("mapinfo", new string[]{i + String.Empty, "0", "0", ((i+1) * Config.int_XpStep) + String.Empty, currentUnlock + String.Empty, maxCollection + String.Empty})){}
            		sceneInfoArray.Add(new SceneInfo(i, 0, 0, (i+1) * Config.int_XpStep, currentUnlock, maxCollection));
            	}
            }
		}
		
		/// <summary>
		/// Writes only the current scene's level and XP; other scenes' progress is written by
		/// unlockScene and setSceneInfo.
		/// </summary>
		public void saveSceneInfo(ref DbAccess dba)
		{	
			string condition = " scene =" + currentSceneNumber;
			using (dba.UpdateInto ("mapinfo", new string[]{"level", "xp"}, new string[]{currentLevelNumber + String.Empty, currentLevelUserXp + String.Empty}, condition)){}
		}
		
		/// <summary>
		/// Loads the saved level and XP of the scene and sets the pass XP and unlock values of that
		/// level.
		/// </summary>
		public void initScene (int sceneNumber)
		{
			currentSceneNumber = sceneNumber;
			currentLevelNumber = ((SceneInfo)sceneInfoArray[sceneNumber]).levelNumber;
			currentLevelUserXp = ((SceneInfo)sceneInfoArray[sceneNumber]).userXp;
			
			ArrayList levelArray = (ArrayList)sceneArray[sceneNumber];

			SceneInfo si = (SceneInfo)sceneInfoArray[currentSceneNumber];
			
			// Past the last defined level the pass XP keeps rising linearly. With a last level
			// numbered 19 needing 2000 XP, step 100 and current level 22, the pass XP is 2000 +
			// (22 - 19) * 100 = 2300. Unlocks are -1 and the free coin is 0.
			if(currentLevelNumber >= levelArray.Count)
			{
				int basicXpCount = ((Level)levelArray[levelArray.Count - 1]).levelUpXp;
				int startNumber = ((Level)levelArray[levelArray.Count - 1]).number;
				int step = si.step;
				currentLevelPassXp = basicXpCount + (currentLevelNumber - startNumber) * step;
				
				currentLevelBonusItem = -1;
				currentLevelPrize = -1;
				currentLevelCollection = -1;
                currentFreeCoin = 0;
			}
			else
			{
				currentLevelPassXp = ((Level)levelArray[currentLevelNumber]).levelUpXp;
				currentLevelBonusItem = ((Level)levelArray[currentLevelNumber]).bonusUnlock;
				currentLevelPrize = ((Level)levelArray[currentLevelNumber]).prizeUnlock;
				currentLevelCollection = ((Level)levelArray[currentLevelNumber]).collectionUnlock;
                currentFreeCoin = ((Level)levelArray[currentLevelNumber]).freecoin;
			}
		}
		
		/// <summary>
		/// Returns false when the XP strictly exceeds the pass XP, moves one level up and carries
		/// the excess. With 90 of 100 XP and 25 added, the total is 115, so the next level starts
		/// with 15. At most one level is gained per call. The SceneInfo entry is updated in both
		/// paths so later saves see it.
		/// </summary>
		public bool increaseUserXp(int count)
		{
			int tempXp = currentLevelUserXp + count;
			
			if(tempXp > currentLevelPassXp)
			{
				currentLevelNumber = currentLevelNumber + 1;
				currentLevelUserXp = tempXp - currentLevelPassXp;
				
				SceneInfo fullMapData = (SceneInfo)sceneInfoArray[currentSceneNumber];
				fullMapData.levelNumber = currentLevelNumber;
				fullMapData.userXp = currentLevelUserXp;

				ArrayList levelArray = (ArrayList)sceneArray[currentSceneNumber];
				
				if(currentLevelNumber >= levelArray.Count)
				{
					int basicXpCount = ((Level)levelArray[levelArray.Count - 1]).levelUpXp;
					int startNumber = ((Level)levelArray[levelArray.Count - 1]).number;
					int step = ((SceneInfo)sceneInfoArray[currentSceneNumber]).step;
					currentLevelPassXp = basicXpCount + (currentLevelNumber - startNumber) * step;
					currentLevelBonusItem = -1;
					currentLevelPrize = -1;
					currentLevelCollection = -1;
					currentFreeCoin = 0;
				}
				else
				{
					currentLevelPassXp = ((Level)levelArray[currentLevelNumber]).levelUpXp;
					currentLevelBonusItem = ((Level)levelArray[currentLevelNumber]).bonusUnlock;
					currentLevelPrize = ((Level)levelArray[currentLevelNumber]).prizeUnlock;
					currentLevelCollection = ((Level)levelArray[currentLevelNumber]).collectionUnlock;
					currentFreeCoin = ((Level)levelArray[currentLevelNumber]).freecoin;
				}
				return false;
			}
			
			currentLevelUserXp = tempXp;
			
			SceneInfo fullMapDataT = (SceneInfo)sceneInfoArray[currentSceneNumber];
			fullMapDataT.levelNumber = currentLevelNumber;
			fullMapDataT.userXp = currentLevelUserXp;
			
			return true;
		}
		
		/// <summary>
		/// Updates both the database row and the in-memory flag so they stay in step.
		/// </summary>
		public void unlockScene(int scene, ref DbAccess dba)
		{
			string condition = " scene =" + scene;
			using(dba.UpdateInto("mapinfo", new string[]{"unlock"}, new string[]{"1"}, condition)){}
			
			((SceneInfo)sceneInfoArray[scene]).unlock = true;
		}
		
		/// <summary>
		/// Scene numbers past the last one count as locked, so callers may probe one scene ahead.
		/// </summary>
		public bool isSceneUnlock(int sceneNumber)
		{
			if(sceneNumber >= sceneInfoArray.Count)
				return false;
			else
				return ((SceneInfo)sceneInfoArray[sceneNumber]).unlock;
		}
		
		public int getLevelCount(int scene)
		{	
			return ((ArrayList)sceneArray[scene]).Count;
		}
		
		/// <summary>
		/// step is not exported; setSceneInfo recomputes it from each entry's list position.
		/// </summary>
		public ArrayList getSceneInfoForJson()
		{
			ArrayList arrayList = new ArrayList();
			foreach(SceneInfo scene in sceneInfoArray)
			{
				Dictionary<string, int> dict = new Dictionary<string, int>();
				dict.Add("scene", scene.sceneNumber);
				dict.Add("level", scene.levelNumber);
				dict.Add("xp", scene.userXp);
				dict.Add("unlock",(scene.unlock?1:0));
				dict.Add("maxcollection", scene.maxCollection);
				arrayList.Add(dict);
			}
			return arrayList;
		}
		
		/// <summary>
		/// Replaces all scene progress with the restored list.
		/// </summary>
		public void setSceneInfo(List<object> list, ref DbAccess dba)
		{
			sceneInfoArray = new ArrayList();
			
			for(int i=0; i<list.Count; i++)
			{
				Dictionary<string, object> dict = (Dictionary<string, object>)list[i];
				int scene = Convert.ToInt32( dict["scene"]);
				int level = Convert.ToInt32( dict["level"]);
				int xp = Convert.ToInt32( dict["xp"]);
				int unlock = Convert.ToInt32( dict["unlock"]);
				int maxcollection = Convert.ToInt32( dict["maxcollection"]);
				
				sceneInfoArray.Add (new SceneInfo(scene, level, xp, (i+1) * Config.int_XpStep,unlock,maxcollection));
				// Stored at once, and the current scene's figures follow, so saveSceneInfo keeps them.
				using (dba.UpdateInto ("mapinfo", new string[]{"level", "xp", "unlock"}, new string[]{level + String.Empty, xp + String.Empty, unlock + String.Empty}, " scene =" + scene)){}
				if(scene == currentSceneNumber)
				{
					currentLevelNumber = level;
					currentLevelUserXp = xp;
				}
			}
		}
		
		public int getMaxCollection(int scene)
		{
			return ((SceneInfo)sceneInfoArray[scene]).maxCollection;
		}
	}
}
