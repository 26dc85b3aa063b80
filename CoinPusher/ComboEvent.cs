/*
 * Keeps a combo meter. Each IncreaseYellow adds one hit, up to 128, fills the yellow slider and
 * pops the hit counter. Past thresholds of 32, 64 and 128 it shows one of three combo buttons with
 * a growing coin payout. StartFlyCoin spawns a particle and a burst of 2D coins, either the payout
 * or externalCallNumber, and resets the meter after a full payout. IncreasePurple clears the
 * yellow meter and hides the buttons. ComboCoinBody reads the static instance for its fly target.
 */
using UnityEngine;

public class ComboEvent : MonoBehaviour {
	public static ComboEvent instance;
	
	private const int kedu_Y1 = 32;
	private const int kedu_Y2 = 64;
	private const int kedu_Y3 = 128;
	private const int kedu_P1 = 3;
	private const int kedu_P2 = 6;
	private const int kedu_P3 = 12;
	
	public GameObject comboParticalPrb;
	private GameObject partical;
	
	public UISlider water_Yellow;
	public UISlider water_Purlue;
	public GameObject coin2DPrb;
	
	public Transform target;
	public Transform bornPos;
	
	public UILabel hitLabel;
	public UILabel coinLabel;
	public GameObject hit;
	private UISprite hitSprite;
	
	public GameObject[] comboBtn;
	
	private float peilv_Y1 = 0.5f;
	private float peilv_Y2 = 1f;
	private float peilv_Y3 = 2f;
	
	private int song_P1 = 1;
	private int song_P2 = 2;
	private int song_P3 = 3;
	
	private int canGetCoinNum = 0;
	private int num_getin = 0 ;
	private int num_getout = 0;
	
	private Vector3 startScale = new Vector3(0f,0f,0f);
	private Vector2 force = new Vector2(0f, 0f);
	
	private Vector3 startScale_Hit = new Vector3(2f, 2f, 2f);
	private Vector3 middleScale_Hit = new Vector3(1.5f, 1.5f, 1.5f);
	private Vector3 finishScale_Hit = new Vector3(1f, 1f, 1f);
	private Color hitHideColor = new Color(0, 0, 0, 0);
	private Color hitShowColor = new Color(1, 1, 1, 1);
	
	private bool isFullYellow;
	private bool isFullPurple;
	
	//yellow full combo btn show
	public UISprite light;
	public Animation combo;
	
	private UISprite lightSprite;
	private bool isShowBtn;
	private int invokeTimes = -1;
	private float step = 7;
	
	private Vector3 scale = new Vector3(0.1f, 0.1f, 0.1f);
	private Color lightColor = new Color(1, 1, 1, 0);
	
	public int externalCallNumber;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		hitLabel.text = string.Empty;
		coinLabel.text = string.Empty;
		comboBtn[0].SetActive(false);
		comboBtn[1].SetActive(false);
		comboBtn[2].SetActive(false);
		light.gameObject.SetActive(false);
		
		hitSprite = hit.GetComponent(typeof(UISprite))as UISprite;
		hitSprite.color = hitHideColor;
		
		EmptyYellow();
		EmptyPurple();
		
            combo["Ani_Combo"].wrapMode = WrapMode.Loop;
	}
	//刷新进度条
	//吃金币增大黄条进度，吃筹码增大紫条进度
	public void IncreaseYellow(){
		// 128 hits is the top of the meter; further hits change nothing.
		if(num_getin >= kedu_Y3)
			return;
		num_getin ++ ;
		/*多次连击显示combo按钮先紫条抽奖*/
		if(isFullPurple){
			
			OnClickGetCoin();
		}
		// Example payouts: 40 hits gives button 0 and 20 coins (times 0.5); 64 to 127 hits gives
		// button 1 at one coin per hit; 128 gives button 2 and 256 coins. Below 32 no case
		// matches.
		switch(num_getin/kedu_Y1)
		{
			case 1:ShowButton(0);canGetCoinNum = (int)(num_getin * peilv_Y1);coinLabel.text = canGetCoinNum.ToString();isFullYellow = true;break;
			case 2:
			case 3:ShowButton(1);canGetCoinNum = (int)(num_getin * peilv_Y2);coinLabel.text = canGetCoinNum.ToString();isFullYellow = true;break;
			case 4:ShowButton(2);canGetCoinNum = (int)(num_getin * peilv_Y3);coinLabel.text = canGetCoinNum.ToString();isFullYellow = true;break;
		}
		water_Yellow.value = (float)num_getin/kedu_Y3;
		// Every yellow hit resets the purple meter.
		EmptyPurple();
		
		hitSprite.color = hitShowColor;
		hit.transform.localScale = startScale_Hit;
		// The counter pops from 2 to 1.5 to 1 in two 0.02 s steps. The hide timer restarts on each
		// hit, so the counter fades 2 s after the last hit.
		Invoke("makeHitScale1", 0.02f);
		CancelInvoke("hideHitLabel");
		Invoke("hideHitLabel", 2);
		
		hitLabel.text =string.Empty + num_getin;
	}
	public void IncreasePurple(){
		EmptyYellow();
		hitSprite.color = hitHideColor;
		
		ShowButton(-1);
	}
	
	public void EmptyYellow(){
		num_getin = 0;
		hitSprite.color = hitHideColor;
		coinLabel.text = string.Empty;
		water_Yellow.value = (float)num_getin/kedu_Y3;
	}
	public void EmptyPurple(){
		num_getout = 0;
		water_Purlue.value = (float)num_getout/kedu_P3;
	}
	private void makeHitScale1(){
		hit.transform.localScale = middleScale_Hit;
		Invoke("makeHitScale2", 0.02f);
	}
	private void makeHitScale2(){
		hit.transform.localScale = finishScale_Hit;
	}
    private void hideHitLabel(){
		hitSprite.color = hitHideColor;
    }
	
	//点击按钮获得所有金币
	public void StartFlyCoin(){
		// A particle still shown from an earlier call goes first, and its removal is not left pending.
		Destroy(partical);
		CancelInvoke("DeletePartical");
		// The particle is parented to bornPos and removed by DeletePartical after 1 s.
		partical = (GameObject)Instantiate(comboParticalPrb, bornPos.position, comboParticalPrb.transform.rotation);
		partical.transform.parent = bornPos;
		/*外部调用生成金币一次后置位externalCallNumber=0，
		 * 按钮点击方式执行时externalCallNumber为0
		 * */
		if(externalCallNumber != 0)
		{
			FlyCoin(externalCallNumber);
			externalCallNumber = 0;
		}
		else{
			
			FlyCoin(canGetCoinNum);
			if(isFullYellow){
				EmptyYellow();
				EmptyPurple();
				ShowButton(-1);
				isFullYellow = false;
			}
		}
		
		Invoke("DeletePartical", 1f);
		
	}
	private void DeletePartical(){
		Destroy(partical);
	}

	public void OnClickGetCoin(){
		combo.Play("Ani_Combo");
	}
	
	
	public void FlyCoin(int numOfCoin) {
        // Instantiate a new coin body, and set it up
		for(int i = 0; i < numOfCoin;i++){
			force.x = Random.Range(-100f, 100f);
			force.y = Random.Range(300f, 500f);
			// Spawned at this object's position with zero scale, then parented to bornPos.
			// ComboCoinBody grows it from there.
			GameObject tempCoin = (GameObject)Instantiate(coin2DPrb, transform.position, coin2DPrb.transform.rotation);
			tempCoin.transform.parent = bornPos.transform;
			tempCoin.transform.localScale = startScale;
			tempCoin.rigidbody2D.AddForce(force);
		}
    }
	
	
	//显示combodouble按钮
	/*(-1)是隐藏
	 * (0-2)是显示2，3,4倍按钮
	*/
	public void ShowButton(int index){
		// -1 hides all three buttons and the light and stops the pulse. Any other index shows only
		// that button. The pulse restarts only when no button was already showing, so switching
		// buttons keeps the running pulse.
		if(index == -1){
			for(int i = 0; i < 3; i ++){
				comboBtn[i].SetActive(false);
				light.gameObject.SetActive(false);
				isShowBtn = false;
				CancelInvoke("scaleBtn");
            }
		}
		else{
			for(int i = 0; i < 3; i ++){
				if(index == i){
					comboBtn[index].SetActive(true);
				}
				else{
					comboBtn[i].SetActive(false);
				}
			}
			light.gameObject.SetActive(true);
			lightSprite = light;
			if(!isShowBtn){
				invokeTimes = -1;
				scale.x = 0.1f;
				scale.y = 0.1f;
				lightColor.a = 0;
				lightSprite.color = lightColor;
				InvokeRepeating("scaleBtn", 0, 0.1f);
				isShowBtn = true;
			}
		}
	}
	/// <summary>
	/// With step 7, ticks 0 to 6 grow the light from 0.1 to 1.0 and raise its alpha from 0 to 0.6.
	/// Ticks 7 to 13 reverse this, and tick 14 resets the count, so one pulse takes 1.5 s at 0.1 s
	/// per tick.
	/// </summary>
	private void scaleBtn(){
		invokeTimes++;
		if(invokeTimes < step){
			scale.x += 0.9f/step;
			scale.y += 0.9f/step;
			lightColor.a += 0.6f/step;
		}
		else if(invokeTimes >= step && invokeTimes < step*2){
			scale.x -= 0.9f/step;
			scale.y -= 0.9f/step;
			lightColor.a -= 0.6f/step;
		}
		else if(invokeTimes == step*2){
			invokeTimes = -1;
		}
		lightSprite.color = lightColor;
		light.transform.localScale = scale;
	}
}
