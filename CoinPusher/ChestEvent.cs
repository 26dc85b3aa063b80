/*
 * Animates a level-up chest in three stages chained through InvokeRepeating: grow in, wobble, then
 * flip through the opening sprites. On the last opening frame it shows the reward given to
 * SetReward as a 3D model on the UI layer. SetReward must be called before StartOpen, and a
 * category of -1 opens an empty chest. All stages share frameNum_now and scale; each stage resets
 * the counter before scheduling the next one.
 */
using UnityEngine;

public class ChestEvent : MonoBehaviour {
	
	public UILabel label;				//宝箱格子上的标签
	public GameObject light;
	private GameObject light2;
	private int frameNum_max = 5;		//宝箱动画总帧数
	private int frameNum_now;		//宝箱动画当前帧
	/// <summary>
	/// Fixed orientation for the reward model shown in the chest.
	/// </summary>
	private Vector3 modelEuler = new Vector3(-90,195,0);
	private float modleScaleRatio = 1;
	private UISprite chestSprite;
	private int ca;
	private int num;
	
	private Vector3 scale = new Vector3(0.1f, 0.1f, 0.1f);
	private Vector3 rotateAngle = new Vector3(0,0,1);
	private Vector3 rotateAngle2 = new Vector3(0,0,-2);
	private Vector3 newPictureScaleRatio = new Vector3(1.6f, 1.6f, 1.6f);
	
	private float newPictureMoveDisX = 0.01f;
	private float newPictureMoveDisY;
	
	private bool isShowLight;
	void Start () {
		// Only an exact 4:3 screen (for example 768 by 1024) enlarges the model by 1.5 and moves
		// the badge.
		double ratio = (Screen.width * 1.0) / Screen.height;
		if(ratio == 0.75){
			modleScaleRatio = 1.5f;
			newPictureMoveDisX = 0.01f;
			newPictureMoveDisY = -0.02f;
		}
		else if(ratio == 0)  {
			modleScaleRatio = 1;
			newPictureMoveDisX = 0;
		}
		chestSprite = gameObject.GetComponent(typeof(UISprite))as UISprite;
		light.SetActive(false);
		
		// The light must have a child. That child spins the opposite way at twice the speed in
		// Update.
		light2 = light.transform.GetChild(0).gameObject;
		
		label.text = string.Empty;
	}
	
	void Update () {
		if(isShowLight){
			light.transform.Rotate(rotateAngle);
			light2.transform.Rotate(rotateAngle2);
		}
	}
	
	public void SetReward(RewardData reward){
		ca = reward.ca;
		num = reward.nu;
	}
	
	public void StartOpen(){
		// The first grow tick comes after 0.05 s; later ticks run every 0.01 s.
		InvokeRepeating("PlayAni_Show",0.05f,0.01f);
	}
	
	#region 开箱动画
	/// <summary>
	/// Scale starts at 0.1, and five ticks each add 0.2, reaching 1.1. The sixth tick resets the
	/// counter and starts the wobble after 0.5 s.
	/// </summary>
	private void PlayAni_Show(){				//开箱动画
		frameNum_now++;
		if(frameNum_now == frameNum_max+1){
			frameNum_now = 0;
			CancelInvoke("PlayAni_Show");
			InvokeRepeating("PlayAni_Scale",0.5f,0.01f);
			return ;
		}
		scale.x += 1.0f / frameNum_max;
		scale.y += 1.0f / frameNum_max;
		scale.z += 1.0f / frameNum_max;
		chestSprite.transform.localScale = scale;
	}
	private void PlayAni_Scale(){			//震动动画
		frameNum_now++;
		// Fifty ticks, 1 to 50, split into five bands of ten by (frameNum_now - 1) / 10.
		if(frameNum_now == frameNum_max * 10+1){
			frameNum_now = 0;
			CancelInvoke("PlayAni_Scale");
			InvokeRepeating("PlayAni_Open", 0.8f, 0.03f);
			return ;
		}
		// Each band changes scale per tick by its amount divided by 10: +0.5 over band 0, -0.7
		// over bands 1 and 3, +0.7 over band 2 and +0.2 over band 4. So 1.1 goes to 1.6, 0.9, 1.6,
		// 0.9 and ends back at 1.1.
		switch((frameNum_now - 1) / 10){
			
			case 0:	scale.x += 0.5f / (frameNum_max * 2); scale.y += 0.5f / (frameNum_max * 2); scale.z += 0.5f / (frameNum_max * 2);
				break;
			case 1:
			case 3:	
				scale.x -= 0.7f / (frameNum_max * 2); scale.y -= 0.7f / (frameNum_max * 2); scale.z -= 0.7f / (frameNum_max * 2);
				break;
			case 2: scale.x += 0.7f / (frameNum_max * 2); scale.y += 0.7f / (frameNum_max * 2); scale.z += 0.7f / (frameNum_max * 2);
				break;
			case 4: scale.x += 0.2f / (frameNum_max * 2); scale.y += 0.2f / (frameNum_max * 2); scale.z += 0.2f / (frameNum_max * 2);
				break;
		}
		chestSprite.transform.localScale = scale;
	}
	/// <summary>
	/// Ticks 1 to 5 show the sprites box-1 to box-5. The reward is created on tick 5, just before
	/// box-5 is shown, and the sixth tick stops the stage.
	/// </summary>
	private void PlayAni_Open(){			//Open动画
		frameNum_now++;
		if(frameNum_now == frameNum_max+1){
			frameNum_now = 0;
			CancelInvoke("PlayAni_Open");
			return ;
		}
		if(frameNum_now == frameNum_max)
			CreateReward();
		chestSprite.spriteName = "coin-pusher_level-up_box-" + frameNum_now;
	}
	#endregion
	#region 创建实物
	/// <summary>
	/// For coins, the amount goes into the label and num is set to 0, so the model below uses
	/// number 0. Other categories get a "new" badge sprite drawn at depth 20.
	/// </summary>
	private void CreateReward(){
		if(ca == -1)
			return ;
		light.SetActive(true);
		isShowLight = true;
		if(ca == (int)ObjectCategory.Coin){
			label.text = "*"+num;
			num = 0;
		}
		else{
			GameObject newPic = new GameObject("new");
			newPic.transform.parent = transform;
			newPic.transform.position = new Vector3(transform.position.x - 0.03f + newPictureMoveDisX ,transform.position.y - 0.04f + newPictureMoveDisY,-1.5f);
			newPic.transform.Rotate(new Vector3(0,0,-30));
			UISprite nPic = newPic.AddComponent(typeof(UISprite))as UISprite;
			nPic.atlas = chestSprite.atlas;
			nPic.transform.localScale = newPictureScaleRatio;
			nPic.spriteName = "coin-pusher_level-up_new";
			nPic.depth = 20;
		}
		CoinPusherObjectData tempPrizesRewardData = new CoinPusherObjectData(ca, num, 0, 0);
        GameObject prizesObject = (GameObject)Instantiate(ObjectPool.instance.getObjectPrefab(tempPrizesRewardData));
		// Multiplied onto the prefab's own scale, so a 4:3 screen gives 1.5 times it.
		prizesObject.transform.localScale *= modleScaleRatio;
        prizesObject.transform.parent = this.transform;
        prizesObject.transform.position = new Vector3(transform.position.x - 0.03f,transform.position.y + 0.05f,0.1f);
		prizesObject.transform.eulerAngles = modelEuler;

        ((CoinPusherObject)prizesObject.GetComponent("CoinPusherObject")).ShowPartical(false);
		if(ca == (int)ObjectCategory.Prize)
			prizesObject.renderer.material.mainTexture = ResourcesCenter.getInstance().GetPrizeTexure(num, 0);
		// The collider is disabled and the rigidbody removed so the model stays as a still display
		// inside the chest.
		MeshCollider meshCollider = prizesObject.GetComponent("MeshCollider") as MeshCollider ;
        if (meshCollider!=null){ meshCollider.enabled = false; }
        Destroy(prizesObject.rigidbody);
        
		// Layer 5 is Unity's built-in UI layer. Only direct children are moved to it.
		prizesObject.layer = 5;
		if(prizesObject.transform.childCount != 0)
			for(int i=0;i<prizesObject.transform.childCount;i++)
				prizesObject.transform.GetChild(i).gameObject.layer = 5;
	}
	#endregion
}
