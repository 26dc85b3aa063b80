using UnityEngine;

public class RouletteDisc : MonoBehaviour {
	public Animation ani_BallFly;
	public GameObject ball;
	
	private int addTorqueTime = 0;

	// Use this for initialization
	void Start () {
		ani_BallFly["Ani_BallFly"].wrapMode = WrapMode.Once;
		ball.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(1)){
			addTorqueTime = 0 ;
			ball.renderer.enabled = true;
			CancelInvoke("AddTorque");
			InvokeRepeating("AddTorque", 0f, 0.1f);
			RouletteBall.instance.StartStillRotate();
		}
	}
	
	private void AddTorque(){			
		rigidbody.AddTorque (0,-50000,0);
		
		addTorqueTime ++;
		// Pushes 90 to 94 times, then the counter is reset and the pushes stop.
		if(addTorqueTime >= Random.Range(90,95)){
			addTorqueTime = 0;
			CancelInvoke("AddTorque");
		}
	}
}
