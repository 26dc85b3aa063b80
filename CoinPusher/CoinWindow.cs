/*
 * Drives the coin panel: it shows the balance, an optional discount, and a countdown to free coins
 * refreshed once a second. Count reads the remaining seconds from DataCenter; once they go
 * negative it stops and shows the claim button. OnClick24TimeCoin hides the button again, restarts
 * Count, resets the timer and grants the free coins. Video-ad coins are granted only when the ad
 * finishes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class CoinWindow : MonoBehaviour {
	public static CoinWindow instance;
	
	private long timerCount;
	public UILabel coinLabel;
	public UILabel discountLabel;
	
	public UILabel freeCoinTimer;
	public UIButton freetimeCoinBtn_Back;
	public UILabel getCoinLabel;
	public GameObject freetimeCoinBtn;
	
	void Awake () {
		instance = this;
	}
	
    void showVideoAdsCallback(ShowResult result) {
        // Skipped or failed ads grant nothing.
        if (result == ShowResult.Finished) {
			DataCenter.getInstance().modifyCoinBy(Config.int_VideoFreeCoinNum);
			UIcenter.getInstance().UpdateAll();
		}
    }
	
	void Start () {
		coinLabel.text = DataCenter.getInstance().getCoinCount()+string.Empty;
		if(Config.bool_ShowDiscount){
			discountLabel.text = (Config.float_discount*100) + "%";
		}
		InvokeRepeating("Count", 0, 1);
		
		// The claim button stays hidden until Count finds the timer has run out.
		freetimeCoinBtn_Back.isEnabled = false;
		freetimeCoinBtn.SetActive(false);
		
	}
	
	public void Count(){
		// 倒计时
		timerCount = DataCenter.getInstance().getTimeCounterSeconds();
		if(timerCount < 0){
			freetimeCoinBtn.SetActive(true);
			freeCoinTimer.text = Config.str_FreeCoin;
			getCoinLabel.text = Config.int_FreeCoinNum.ToString();
			CancelInvoke("Count");
		}
		else{
			// Hours use TotalHours, so they go past 24 instead of wrapping. Example: 90061 s gives
			// 25 hours, 1 minute and 1 second, shown as "25:01:01".
			TimeSpan temp = new TimeSpan(0,0,(int)timerCount);
            string Hours_str = Math.Floor(temp.TotalHours) > 9 ? Math.Floor(temp.TotalHours).ToString() : "0" + Math.Floor(temp.TotalHours).ToString();
			string minutes_str = temp.Minutes > 9 ? temp.Minutes.ToString() : "0" + temp.Minutes.ToString();
			string seconds_str = temp.Seconds > 9 ? temp.Seconds.ToString() : "0" + temp.Seconds.ToString();
			freeCoinTimer.text = Hours_str + ":" + minutes_str + ":" + seconds_str;
		}
	}
	
	public void OnClickShopBtn(){
		MainWindow.instance.BuildWindow();
	}
	
	public void OnClickVideoCoin(){
		// 视频币
		NativeBridge.getInstance().showVideoAds(showVideoAdsCallback);

	}
	public void OnClick24TimeCoin(){
		freetimeCoinBtn_Back.isEnabled = false;
		freetimeCoinBtn.SetActive(false);
		InvokeRepeating("Count", 0, 1);
		DataCenter.getInstance().resetTimer();
		UIcenter.getInstance().Increase_Coin(Config.int_FreeCoinNum);
	}
	/// <summary>
	/// Count is cancelled here because it writes to the labels that have just been set to null.
	/// </summary>
	public void Clear(){
		coinLabel = null;
		discountLabel = null;
		
		freeCoinTimer = null;
		freetimeCoinBtn_Back = null;
		getCoinLabel = null;
		freetimeCoinBtn = null;
		instance = null;
		
		CancelInvoke("Count");
		
		MainWindow.instance.Clear();
	}
}
