/*
 * Runs a purchase panel for coins, power-ups, coin-time reductions and bonus upgrades. Each
 * OnClick_* button stores an item id in itemId and opens the confirmation window. OnClick_Yes then
 * either buys through NativeBridge or opens the diamond window when the item can't be afforded.
 * NativeBridge later reports the purchase through purchasedCallback; the handler matches the
 * payload against the currency item ids and runs the matching CallBack_* grant, then refreshes
 * diamonds and the UI. Start subscribes to that callback and OnDestroy unsubscribes. Clear drops
 * the references, drops queued rewards, may show the banner again and clears the main window.
 */
using UnityEngine;

public class BonusWindow : MonoBehaviour {
	
	public GameObject sureWindow;
	public GameObject diamondWindow;
	public UILabel diamondLabel;
	
	public GameObject btn_BuyBornCoinTime5;
	public GameObject btn_BuyRandomPrize;
	
	private string itemId;
	
	void Start () {
		sureWindow.SetActive(false);
		diamondWindow.SetActive(false);
		
		CheckBornTime();
		CheckPrize();
		
		// Saves the coin count through DataCenter before the purchase callback is hooked up.
		DataCenter.getInstance().saveCoinToSoomla();
		// Paired with the removal in OnDestroy, so a destroyed window no longer receives purchase
		// results.
		NativeBridge.getInstance().purchasedCallback += buyItemCallbackDelegate;
		
		// The banner stays hidden while this window is open; Clear decides whether to show it
		// again.
		NativeBridge.getInstance().hidBannerAds();
	}
	
    void OnDestroy()
    {
        NativeBridge.getInstance().purchasedCallback -= buyItemCallbackDelegate;
    }
	
    /// <summary>
    /// The payload is the item id that OnClick_Yes passes as the second argument to buyItem. A
    /// payload matching none of the eight ids grants nothing, but the refresh below still runs.
    /// </summary>
    void buyItemCallbackDelegate(string description, string payload)
    {
		if(payload == CoinPusherCurrency.VG_COINS_50_GOOD.ItemId){			//给50金币
			CallBack_50Coin();
		}
		else if(payload == CoinPusherCurrency.VG_COINS_100_GOOD.ItemId){	//给100金币
			CallBack_100Coin();
		}
		else if(payload == CoinPusherCurrency.VG_PRIZES_3_GOOD.ItemId){		//获得3个道具
			CallBack_RandomPrize();
		}
		else if(payload == CoinPusherCurrency.VG_SHAKE_GOOD.ItemId){		//获得震动道具
			CallBack_Shake();
		}
		else if(payload == CoinPusherCurrency.VG_DISC_STOP_GOOD.ItemId){	//获得停止道具
			CallBack_Stop();
		}
		else if(payload == CoinPusherCurrency.VG_COIN_TIME_MINUS_5_GOOD.ItemId){ //获得5秒减时
			CallBack_BornTime5();
		}
		else if(payload == CoinPusherCurrency.VG_BONUS_ADD_10_GOOD.ItemId){		//添加10bonus
			CallBack_AddBonus10();
		}
		else if(payload == CoinPusherCurrency.VG_MAXBONUS_ADD_10_GOOD.ItemId){	//添加可容纳的最大bonus
			CallBack_AddBonusMax10();
		}
		// Runs after every callback. CheckBornTime and CheckPrize come last, because a grant such
		// as the 5-second reduction can push the coin time to its floor and should hide that
		// button.
		DataCenter.getInstance().refreshDiamondAmount();
		UIcenter.getInstance().UpdateAll();
		CheckBornTime();
		CheckPrize();
    }
	
	/// <summary>
	/// Every OnClick_* follows this pattern: it shows the item description, remembers the id for
	/// OnClick_Yes and opens the confirmation window. Only the last click before Yes counts.
	/// </summary>
	public void OnClick_50Coin(){
		diamondLabel.text =  CoinPusherCurrency.VG_COINS_50_GOOD.Description;
		itemId = CoinPusherCurrency.VG_COINS_50_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_100Coin(){
		diamondLabel.text =  CoinPusherCurrency.VG_COINS_100_GOOD.Description;
		itemId = CoinPusherCurrency.VG_COINS_100_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_Stop(){
		diamondLabel.text = CoinPusherCurrency.VG_DISC_STOP_GOOD.Description;
		itemId = CoinPusherCurrency.VG_DISC_STOP_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_Shake(){
		diamondLabel.text =  CoinPusherCurrency.VG_SHAKE_GOOD.Description;
		itemId = CoinPusherCurrency.VG_SHAKE_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_BornTime5(){
		diamondLabel.text =  CoinPusherCurrency.VG_COIN_TIME_MINUS_5_GOOD.Description;
		itemId = CoinPusherCurrency.VG_COIN_TIME_MINUS_5_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_RandomPrize(){
		diamondLabel.text =  CoinPusherCurrency.VG_PRIZES_3_GOOD.Description;
		itemId =  CoinPusherCurrency.VG_PRIZES_3_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_Bonus10(){
		diamondLabel.text =  CoinPusherCurrency.VG_BONUS_ADD_10_GOOD.Description;
		itemId =  CoinPusherCurrency.VG_BONUS_ADD_10_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	public void OnClick_BonusMax10(){
		diamondLabel.text =  CoinPusherCurrency.VG_MAXBONUS_ADD_10_GOOD.Description;
		itemId = CoinPusherCurrency.VG_MAXBONUS_ADD_10_GOOD.ItemId;
		sureWindow.SetActive(true);
	}
	
	/// <summary>
	/// The confirmation closes before the purchase starts. If the item can't be afforded, the
	/// diamond window opens instead, offering the shop (OnClick_Shop) or OnClick_Back.
	/// </summary>
	public void OnClick_Yes(){
		sureWindow.SetActive(false);
		if(NativeBridge.getInstance().canAfford(itemId)){
			// The id is passed twice; the second copy comes back as the payload in
			// buyItemCallbackDelegate.
			NativeBridge.getInstance().buyItem(itemId, itemId);	
		}
		else{
			diamondWindow.SetActive(true);
		}
	}
	
	public void OnClick_No(){
		sureWindow.SetActive(false);
	}

	/// <summary>
	/// Closes the diamond window and rebuilds the main window from scratch.
	/// </summary>
	public void OnClick_Shop(){
		diamondWindow.SetActive(false);
		MainWindow.instance.Clear();
		MainWindow.instance.BuildWindow();
	}
	public void OnClick_Back(){
		diamondWindow.SetActive(false);
	}
	
	/// <summary>
	/// Each CallBack_* also hides sureWindow, although OnClick_Yes already hid it before buying.
	/// </summary>
	public void CallBack_50Coin(){
		UIcenter.getInstance().Increase_Coin(50);
		sureWindow.SetActive(false);
	}
	public void CallBack_100Coin(){
		UIcenter.getInstance().Increase_Coin(100);
		sureWindow.SetActive(false);
	}
	public void CallBack_Stop(){
		// Gets the Stop bonus-item prefab from the pool, instantiates it under the prefab's name
		// and queues it as a reward. CallBack_Shake does the same with the Shake item.
		CoinPusherObjectData tempData = new CoinPusherObjectData((int)ObjectCategory.BonusItem, (int)BonusItemNumber.Stop, 0, 1);
        GameObject prizesPrb = ObjectPool.instance.getObjectPrefab(tempData);
        //create a 3d model
        GameObject prizesObject = (GameObject)Instantiate(prizesPrb);
        //set its name
        prizesObject.name = prizesPrb.name;
        // Queued rewards are followed by Clear calling CoinPush.instance.rewardObjectsFall when
        // the window closes.
        ObjectPool.instance.addRewardObjectsToQueue(prizesObject);
		sureWindow.SetActive(false);
	}
	public void CallBack_Shake(){
		CoinPusherObjectData tempData = new CoinPusherObjectData((int)ObjectCategory.BonusItem, (int)BonusItemNumber.Shake, 0, 1);
        GameObject prizesPrb = ObjectPool.instance.getObjectPrefab(tempData);
        //create a 3d model
        GameObject prizesObject = (GameObject)Instantiate(prizesPrb);
        //set its name
        prizesObject.name = prizesPrb.name;
        ObjectPool.instance.addRewardObjectsToQueue(prizesObject);
		sureWindow.SetActive(false);
	}
	public void CallBack_BornTime5(){
		// Example: with the floor at M and the stored time at M+3, this writes M-2. CheckBornTime
		// then clamps it back to M and hides the purchase button.
		int time = DataCenter.getInstance().getCoinTime();
		DataCenter.getInstance().setCoinTime(time - 5);
		CheckBornTime();
		sureWindow.SetActive(false);
	}
	public void CallBack_RandomPrize(){
		int unlock = DataCenter.getInstance().getPrizeUnlockTo();
		// Creates three prizes. Each gets an id from 0 to the unlocked id and a ratio from 0 to 4.
		// The texture comes from ResourcesCenter for that pair, and the component's number and
		// type are set to the same pair so the object matches its look.
		for(int i=0;i<3;i++){
			// Random.Range with ints excludes the top, so ids run 0 to unlock and ratios 0 to 4.
			int tempId = Random.Range(0,unlock+1);
			int tempRatio = Random.Range(0,5);
			CoinPusherObjectData tempData = new CoinPusherObjectData((int)ObjectCategory.Prize, tempId, tempRatio, 1);
			GameObject prizesPrb = ObjectPool.instance.getObjectPrefab(tempData);
			GameObject prizesObject = (GameObject)Instantiate(prizesPrb);
			prizesObject.renderer.material.mainTexture = ResourcesCenter.getInstance().GetPrizeTexure(tempId, tempRatio);
			prizesObject.name = prizesPrb.name;
			CoinPusherObject tcomp = (CoinPusherObject)prizesObject.GetComponent("CoinPusherObject");
			tcomp.number = tempId;
			tcomp.type = tempRatio;
			ObjectPool.instance.addRewardObjectsToQueue(prizesObject);
		}
		sureWindow.SetActive(false);
	}
	public void CallBack_AddBonus10(){
		// The LED label is set from the stored total after the add, not from the added 10.
		DataCenter.getInstance().addBonusNumber(10);
		UIcenter.getInstance().SetBonusLedLabel(DataCenter.getInstance().getBonusNumber());
		sureWindow.SetActive(false);
	}
	public void CallBack_AddBonusMax10(){
		int bonusMax = DataCenter.getInstance().getMaxBonusNumber();
		// Raises the stored cap by 10; no label is updated here.
		DataCenter.getInstance().setMaxBonusNumber(bonusMax+10);
		sureWindow.SetActive(false);
	}
	/// <summary>
	/// Clamps the coin time to Config.int_MinTimeOfBornCoin once it reaches or drops below it, and
	/// hides the buy button. Nothing here shows the button again.
	/// </summary>
	private void CheckBornTime(){
		int time = DataCenter.getInstance().getCoinTime();
		if(time <= Config.int_MinTimeOfBornCoin){
			DataCenter.getInstance().setCoinTime(Config.int_MinTimeOfBornCoin);
			btn_BuyBornCoinTime5.SetActive(false);
		}
	}
	/// <summary>
	/// A negative unlock id means no prize is unlocked yet, so the random-prize offer is hidden.
	/// </summary>
	private void CheckPrize(){
		int id = DataCenter.getInstance().getPrizeUnlockTo();
		if(id < 0){
			btn_BuyRandomPrize.SetActive(false);
		}
	}
	public void Clear(){
		sureWindow = null;
		diamondWindow = null;
		diamondLabel = null;
		btn_BuyBornCoinTime5 = null;
		CoinPush.instance.rewardObjectsFall();
		// The banner returns unless the player is in the ROOM_TILE scene at a level no higher than
		// BANNER_ADS_START_LEVEL. Example: ROOM_TILE at exactly that level shows no banner; any
		// other scene always shows it.
		if(DataCenter.getInstance().getCurrentSceneNumber() != CoinPusherScene.ROOM_TILE || DataCenter.getInstance().getCurrentLevelNumber() > Config.BANNER_ADS_START_LEVEL){
			NativeBridge.getInstance().showBannerAds();
		}
		
		MainWindow.instance.Clear();
	}
}
