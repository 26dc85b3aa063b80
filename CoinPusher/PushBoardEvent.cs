/*
 * Turns the XP gained since the previous call into a 3D text, using integer steps of 20: 20–39
 * gives BonusTime, 40–59 gives SuperBonus, and more gives ExtraBonus. The baseline then resets, so
 * gains under 20 are dropped.
 */
using UnityEngine;

public class PushBoardEvent : MonoBehaviour {

	private int lastProgress;
	
	void Start(){
		
		lastProgress = DataCenter.getInstance().getTotalXpCount();
		
	}
	public void PushBoardEvent1(){
		
		int dProgress = (DataCenter.getInstance().getTotalXpCount() - lastProgress)/20;
		
		switch(dProgress){
		case 0:
			break;
		case 1:
			CoinPush.instance.Born3DFont((int)Font3DNumber.Font_BonusTime);
			break;
		case 2:
			CoinPush.instance.Born3DFont((int)Font3DNumber.Font_SuperBonus);
			break;
		default:
			CoinPush.instance.Born3DFont((int)Font3DNumber.Font_ExtraBonus);
			break;
		}
		
		lastProgress = DataCenter.getInstance().getTotalXpCount();
		
	}

}
