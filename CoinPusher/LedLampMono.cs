/*
 * One LED lamp: turnOn shows the material for its colour index and turnOff shows a blank one. A
 * hit calls shining every step seconds, which toggles the lamp and stops after it has gone off
 * Config.time_LedMaxShining times, resetting the count.
 */
using UnityEngine;

public class LedLampMono : MonoBehaviour {

	public Material Color_R;
	public Material Color_B;
	public Material Color_Y;
	public Material Color_NULL;
	
	public int index;
	private int shiningTime = 0;
	
	private bool isLampOn = false;
	
	
	public void turnOn(){
		// An index other than the three colours leaves the material as it was.
		switch(index){
		case (int)LedLightColor.Red_3:
			gameObject.renderer.material = Color_R;
			break;
		case (int)LedLightColor.Blue_N:
			gameObject.renderer.material = Color_B;
			break;
		case (int)LedLightColor.Yellow_1:
			gameObject.renderer.material = Color_Y;
			break;			
		}
	}
	public void turnOff(){
		gameObject.renderer.material = Color_NULL;
	}
	
	public int lightHit(){
		InvokeRepeating("shining", Config.shiningStep, Config.shiningStep);
		return index;
	}
	public void lightHit(float step){
		InvokeRepeating("shining", step, step);		
	}
	
	private void shining(){
		
		if(isLampOn){
			turnOff ();
			isLampOn = false;
			shiningTime++;
			if(shiningTime >= Config.time_LedMaxShining){
				CancelInvoke("shining");
				shiningTime = 0;
			}
		}
		else{
			turnOn();
			isLampOn = true;
		}
		
	}
}
