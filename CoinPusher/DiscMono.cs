/*
 * Spins this object about its y axis each frame at Config.float_DiscRotateSpeed degrees per
 * second, and lets other code pause the spin or briefly change its speed. stopRotate polls the x
 * Euler angle every 0.02 s until its floor is 0, 90 or 270, then halts the spin and schedules
 * normalRotate after Config.DiscWaitTime. speedUp and speedDown set a new speed and schedule that
 * same reset.
 */
using UnityEngine;

public class DiscMono : MonoBehaviour {

	public static DiscMono instance;
	private bool isRotateNormal = true;
	
	void Awake(){
		instance = this;
	}
	private Vector3 rotateVector = new Vector3(0, 0, 0);
	void Update () {
		if (isRotateNormal) {
			rotateVector.y = Config.float_DiscRotateSpeed * Time.deltaTime;
			transform.Rotate (rotateVector);
		}		
	}
	
	public void stopRotate(){
		// While paused, isRotateNormal is false, so stop and speed requests are ignored until
		// normalRotate runs.
		if(!isRotateNormal){
			return;
		}
		InvokeRepeating("calculateEulerAngles", 0f, 0.02f);
	}
	private void normalRotate(){
		isRotateNormal = true;
		Config.float_DiscRotateSpeed = Config.float_DiscRotateSpeedNormal;
	}
	private void calculateEulerAngles(){
		int value = (int)System.Math.Floor(this.transform.eulerAngles.x);
		if(value == 0 || value == 90 || value == 270){
			isRotateNormal = false;
			CancelInvoke("calculateEulerAngles");
			// A pending speed change's normalRotate would end the pause early.
			CancelInvoke("normalRotate");
			Invoke("normalRotate", Config.DiscWaitTime);
		}
	}
	public void speedUp(){
		if(!isRotateNormal){
			return;
		}
		Config.float_DiscRotateSpeed = Config.float_DiscRotateSpeedUp;
		Invoke("normalRotate", Config.DiscWaitTime);
	}
	public void speedDown(){
		if(!isRotateNormal){
			return ;
		}
		Config.float_DiscRotateSpeed = Config.float_DiscRotateSpeedDown;
		Invoke("normalRotate", Config.DiscWaitTime);
	}
	public void stopRotateIm(){
		isRotateNormal = false;
	}
	public void startRotateIm(){
		isRotateNormal = true;
	}
}
