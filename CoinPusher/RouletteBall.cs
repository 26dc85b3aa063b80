/*
 * Moves a roulette ball round the disc and reads which pocket it is over. Each physics step finds
 * the ball's angle relative to the disc's turn and maps it to an entry of numbers. It also keeps
 * the ball from dropping below a floor set by its distance from the disc, and orbits it about the
 * disc while discState is 0 or 1. StartStillRotate resets the ball. Two seconds later, state 1
 * starts StopRotate every 0.5 s, which slows the orbit, enables gravity and finally sets state 2
 * to end the orbit.
 */
using UnityEngine;

public class RouletteBall : MonoBehaviour {

	public GameObject disc;
	public int discState = 0;
	public Camera mainCamere;

	private int[] numbers = {0,27,10,25,29,12,8,19,31,18,6,21,33,16,4,23,35,14,2,0,28,9,26,30,11,7,20,32,17,5,22,34,15,3,24,36,13,1};

	private Vector3 oldPosition;
	private Vector3 newPosition = new Vector3(0,0,0);
	public int rotateSpeed = 1000;

	public static RouletteBall instance;

	void Awake(){
		instance = this;
	}

	void Start () {
		oldPosition = transform.position;
		rigidbody.useGravity = false;
	}
	void FixedUpdate () {

		// Gives the angle in degrees between a fixed reference point and the ball in the x,z
		// plane. It is counted the other way by subtracting from 360, and offset by the disc's yaw
		// so it follows the disc.
		float angle = 360 - angleBetweenCoords(0,0,0,-0.0636446f,transform.position.x,transform.position.z)*180/3.1415926f - disc.transform.eulerAngles.y;
		// Each pocket spans 360/38 degrees (about 9.47), e.g. 100 degrees is pocket index 10;
		// angles below 0 or at 360 wrap round the wheel.
		int pocket = (int)((angle % 360 + 360) / (360f / numbers.Length)) % numbers.Length;
		Debug.Log (pocket + "++++++++++" + numbers[pocket]);
		float distance = Vector3.Distance (transform.position, disc.transform.position);
		// There are three rings by distance from the disc centre, each with its own floor. A ball
		// below its ring's floor is moved to a fixed height and keeps its x and z.
		if(distance > 0.1057982f){
			if(transform.position.y < -0.02721759f){
				newPosition.y = -0.02621759f;
				newPosition.x = transform.position.x;
				newPosition.z = transform.position.z;
				transform.position = newPosition;
			}
		}
		else if(distance > 0.08317437f && distance <= 0.1057982f){
			if(transform.position.y < -0.02985884f){
				newPosition.y = -0.03085884f;
				newPosition.x = transform.position.x;
				newPosition.z = transform.position.z;
				transform.position = newPosition;
			}
		}
		else if(distance > 0.0722626085f && distance <= 0.08317437f){
			if(transform.position.y < -0.03313577f){
				newPosition.y = -0.03413577f;
				newPosition.x = transform.position.x;
				newPosition.z = transform.position.z;
				transform.position = newPosition;
			}
		}

		switch(discState){
		case 0:
			transform.RotateAround (disc.transform.position, new Vector3(0,1,0), rotateSpeed*Time.deltaTime);
			break;
		case 1:
			transform.RotateAround (disc.transform.position, new Vector3(0,1,0), rotateSpeed*Time.deltaTime);
			// The check stops FixedUpdate from restarting the timer on every step.
			if(!IsInvoking("StopRotate")){
				InvokeRepeating("StopRotate",0f,0.5f);
			}
			break;
		}
	}
	
	public void StartStillRotate(){
		CancelInvoke("StopRotate");
		rigidbody.useGravity = false;
		rotateSpeed = 1000;
		discState = 0 ;
		transform.position = oldPosition;
		Invoke("StillRotate",2f);
	}
	
	private void StillRotate(){
		instance.discState = 1;
	}
	
	private void StopRotate(){
		// Speed falls by 100 per tick from 1000 to 100 (9 ticks). The next tick turns on gravity,
		// then speed falls by 10 to 0 (10 ticks), about 9 s in all.
		if(rotateSpeed == 100){
			rigidbody.useGravity = true;
		}
		if(rotateSpeed<=100){
			rotateSpeed -= 10;
		}else{
			rotateSpeed -= 100;
		}
		if(rotateSpeed == 0){
			CancelInvoke ("StopRotate");
			discState = 2;
		}
	}

	/// <summary>
	/// Angle in radians from the first vector to the second, both from (x0,y0), in 0..2π.
	/// </summary>
	float angleBetweenCoords (float x0, float y0, float x1, float y1, float x2, float y2) {  
		float angleBetweenCoords,dist_a,dist_b;  
		float cosseno_angle1,cosseno_angle2;  
		float angle1,angle2;  
		float delta_x,delta_y;
		  
		delta_x = x1-x0;
		delta_y = y1-y0;  
		dist_a = Mathf.Sqrt (delta_x*delta_x + delta_y*delta_y);  
		 
		delta_x = x2-x0;
		delta_y = y2-y0;  
		dist_b = Mathf.Sqrt (delta_x*delta_x + delta_y*delta_y);  
		  
		cosseno_angle1 = (x1-x0) / dist_a;
		angle1 = Mathf.Acos(cosseno_angle1);  
		if ((y1-y0) < 0){ 
			angle1 = -angle1; 
		}  
		  
		cosseno_angle2 = (x2-x0) / dist_b;
		angle2 = Mathf.Acos(cosseno_angle2);  
		if ((y2-y0) < 0){ 
			angle2 = -angle2; 
		}  
		  
		angleBetweenCoords = angle2 - angle1;
		if (angleBetweenCoords < 0){ 
			angleBetweenCoords += 6.2831855f; 
		}
		if (angleBetweenCoords >= 6.2831855f){ 
			angleBetweenCoords -= 6.2831855f; 
		}
		  
		return angleBetweenCoords;  
	}
}
