/*
 * Runs the ring of lamps under the "LEDLight" object. Normally one lamp is lit, and the light
 * steps to the next lamp every Config.time_LedLampRuning seconds. lightHit reports a colour as an
 * int: in Normal mode it blinks the current lamp and returns that lamp's index; in red or blue
 * mode it blinks that colour's group of four lamps and returns that colour; in any other mode it
 * returns yellow. Red or blue mode can only be entered from Normal. It lights a fixed group and
 * ends after Config.LedLightBonusItemShiningTime coin pushes, reported through
 * CoinPush.instance.CoinPushDelegate. allLightShining blinks every lamp and then returns to Normal
 * via backToNormal.
 */
using UnityEngine;

public class LedLightMono : MonoBehaviour {

	public static LedLightMono instance;
	private GameObject[] LEDS;										//获取所有LED节点
	private LedLampMono[] LEDLAMPS;									//获得所有灯光的LedLampMono脚本
	private int index;												//记录当前点亮的灯索引
	private int maxCount;											//Led灯数目
	private LightRuningType lightType;								//灯光模式
	private int redOrBlueLightBunusTime = 0;										//count红蓝灯持续时间
	private float waittime = 1.2f;

	void Awake(){
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		GameObject obj = GameObject.Find("LEDLight");
		// Lamps are indexed in child order. The red and blue groups use indexes up to 21, so the
		// ring needs at least 22 children.
		maxCount = obj.transform.childCount;

		LEDS = new GameObject[maxCount];
		LEDLAMPS = new LedLampMono[maxCount];
		
		for(int i=0;i<maxCount; i++){
			LEDS[i] = obj.transform.GetChild(i).gameObject;
			LEDLAMPS[i] = (LedLampMono)LEDS[i].GetComponent("LedLampMono");
		}
		// Cancelling first keeps a single repeating chase.
		CancelInvoke("lightRuning");
		InvokeRepeating("lightRuning", 0f, Config.time_LedLampRuning);
	}
	
	//流水跑
	private void lightRuning(){
		
		LedLampMono ledlamp = LEDLAMPS[index];
		ledlamp.turnOff();
		// Wraps round the ring: with 24 lamps, index 23 steps to 0.
		index = (index == maxCount-1) ? 0 : index + 1;
		ledlamp = LEDLAMPS[index];
		ledlamp.turnOn();
		
	}

	//遮挡后
	public int lightHit(){
		switch(lightType){
		case LightRuningType.Normal:
			LedLampMono ledlamp = LEDLAMPS[index];
			int type = ledlamp.lightHit ();
			playLightHitSound(type);
			return type;
		case LightRuningType.RedLight:
			playLightHitSound((int)LedLightColor.Red_3);
			return redLightShining ();
		case LightRuningType.BlueLight:
			playLightHitSound((int)LedLightColor.Blue_N);
			return blueLightShining ();
		}
		playLightHitSound((int)LedLightColor.Yellow_1);
		return (int)LedLightColor.Yellow_1;
	}

	//红蓝灯
	public void redLightTurnOn(){
		if(lightType != LightRuningType.Normal){
			return;
		}
		// coinPushCallback removes this subscription when the bonus ends, and the Normal check
		// above keeps it to one subscription per bonus.
		CoinPush.instance.CoinPushDelegate += coinPushCallback;
		redLight ();
	}
	public void blueLightTurnOn(){
		if(lightType != LightRuningType.Normal){
			return;
		}
		CoinPush.instance.CoinPushDelegate += coinPushCallback;
		blueLight ();
	}
	
	public void allLightShining(){
		CancelInvoke("lightRuning");
		LedLampMono ledlamp = LEDLAMPS[index];
		ledlamp.turnOff();
		for(int i=0; i<maxCount; ++i){
			ledlamp = LEDLAMPS[i];
			ledlamp.lightHit(Config.bigBonusShiningStep);
		}
		lightType = LightRuningType.AllLight;
		// Returns to the chase after bigBonusShiningStep × time_LedMaxShining seconds plus
		// waittime. Until then lightType stays AllLight, so lightHit answers yellow and red or
		// blue bonuses are refused.
		Invoke ("backToNormal", Config.bigBonusShiningStep * Config.time_LedMaxShining + waittime);
	}
	
	private void coinPushCallback(){
		redOrBlueLightBunusTime++;
		if(redOrBlueLightBunusTime >= Config.LedLightBonusItemShiningTime){
			CoinPush.instance.CoinPushDelegate -= coinPushCallback;
			// Restart the chase and cancel any pending redLight or blueLight. Either of those
			// would otherwise relight its group and set the bonus mode again after the bonus has
			// ended.
			CancelInvoke("lightRuning");
			InvokeRepeating("lightRuning", 0f, Config.time_LedLampRuning);
			lightType = LightRuningType.Normal;
			redOrBlueLightBunusTime = 0;
			CancelInvoke("redLight");
			CancelInvoke("blueLight");
		}
	}
	private void redLight(){
		
		CancelInvoke("lightRuning");
		
		// Switch off the chase lamp first so that only the group stays lit.
		LedLampMono ledlamp = LEDLAMPS[index];
		ledlamp.turnOff();
		
		ledlamp = LEDLAMPS[0];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[6];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[12];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[18];		
		ledlamp.turnOn ();		
		
		lightType = LightRuningType.RedLight;
	}
	private void blueLight(){
		
		CancelInvoke("lightRuning");
		
		LedLampMono ledlamp = LEDLAMPS[index];
		ledlamp.turnOff();
		
		ledlamp = LEDLAMPS[3];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[9];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[15];		
		ledlamp.turnOn ();
		
		ledlamp = LEDLAMPS[21];		
		ledlamp.turnOn ();
		
		lightType = LightRuningType.BlueLight;
	}
	
	private int redLightShining(){
		
		LedLampMono ledlamp = LEDLAMPS[0];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[6];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[12];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[18];		
		ledlamp.lightHit ();
		// After the blink, redLight relights the group steadily, so red mode lasts until the push
		// count ends it.
		Invoke ("redLight", Config.shiningStep * Config.time_LedMaxShining + waittime);
		
		return (int)LedLightColor.Red_3;
	}
	private int blueLightShining(){
		
		LedLampMono ledlamp = LEDLAMPS[3];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[9];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[15];		
		ledlamp.lightHit ();

		ledlamp = LEDLAMPS[21];		
		ledlamp.lightHit ();
		Invoke ("blueLight", Config.shiningStep * Config.time_LedMaxShining + waittime);
		return (int)LedLightColor.Blue_N;
	}
	
	//恢复正常
	private void backToNormal(){
		
		CancelInvoke("lightRuning");
		
		InvokeRepeating("lightRuning", 0.2f, Config.time_LedLampRuning);
		lightType = LightRuningType.Normal;
	}
	
	public void stopRunning(){
		CancelInvoke("lightRuning");
		// The stopped state uses AllLight, so lightHit gives yellow and bonus modes are refused
		// until startRunning is called.
		lightType = LightRuningType.AllLight;
	}
	public void startRunning(){
		CancelInvoke("lightRuning");
		InvokeRepeating("lightRuning", 0f, Config.time_LedLampRuning);
		lightType = LightRuningType.Normal;
	}
	
	private void playLightHitSound(int index){
		switch(index){
		case (int)LedLightColor.Red_3:
			SoundCenter.getInstance().Play(SoundLiabry.deadbox_red.ToString());
			break;
		case (int)LedLightColor.Blue_N:
			SoundCenter.getInstance().Play(SoundLiabry.deadbox_blue.ToString());
			break;
		case (int)LedLightColor.Yellow_1:
			SoundCenter.getInstance().Play(SoundLiabry.deadbox_yellow.ToString());
			break;
		}
	}
}
