/*
 * Animates one 2D coin spawned by ComboEvent.FlyCoin. It grows by 1 per axis every 0.03 s while
 * physics throws it upward. After its first hit on an "UnderBoard" collider, it waits 0.2 to 0.5
 * s, drops its rigidbody and eases toward ComboEvent.target. On arrival it destroys itself and
 * adds one coin.
 */
using UnityEngine;

public class ComboCoinBody : MonoBehaviour {
	
	private bool firstHit;
	private bool startFly;
    public Vector3 startScale = new Vector3(20,20,20);
    public Vector3 finishScale = new Vector3(80,80,80);
	private Vector3 detlePos = new Vector3(0,0,0);
	private Vector3 detleScale = new Vector3(0,0,0);
	
	private Vector3 targetPos ;
	private Vector2 force ;
	
	
	
	void Start () {
		// The target is read once, so the coin flies to where the target was at spawn.
		targetPos = ComboEvent.instance.target.position;
		InvokeRepeating("TweenScale", 0, 0.03f);
		force = new Vector2(Random.Range(-10f,10f), 0);
	}
	
	void OnCollisionEnter2D(Collision2D c){
		// firstHit makes later bounces on the board schedule nothing more.
		if(c.collider.tag == "UnderBoard" && !firstHit){
			firstHit = true;
			Invoke("StartFlyCoin", Random.Range(0.2f, 0.5f));
		}
	}
	
	void Update () {
		if(startFly){
			
			// Each frame moves the coin deltaTime*5 of the remaining distance, about 8% at 60 fps,
			// so it slows as it nears the target.
			detlePos.x = Mathf.Lerp(transform.position.x, targetPos.x, Time.deltaTime * 5.0f);
			detlePos.y = Mathf.Lerp(transform.position.y, targetPos.y, Time.deltaTime * 5.0f);
			detlePos.z = Mathf.Lerp(transform.position.z, targetPos.z, Time.deltaTime * 5.0f);
			transform.position = detlePos;
			
			// Arrival counts from 0.005 below the target's height, since the easing only
			// approaches the target.
			if(transform.position.y >= targetPos.y-0.005f){
				Destroy(gameObject);
				UIcenter.getInstance().Increase_Coin(1);
				startFly = false;
			}
		}
	}

	private void TweenScale(){
		Vector3 t = transform.localScale;
		t.x ++;
		t.y ++;
		t.z ++;
		transform.localScale = t;
		// FlyCoin sets the scale to 0, so with finishScale 80 growth stops at 79 after 79 ticks.
		if(t.x + 1>= finishScale.x)
			CancelInvoke("TweenScale");
	}
	
	private void StartFlyCoin(){
		startFly = true;
		Destroy(rigidbody2D);
	}
}
