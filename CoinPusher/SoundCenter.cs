/*
 * Lazily created singleton that plays named sounds at the main camera. Construction registers each
 * sound file with ResourcesCenter under its SoundLiabry name and reads the on/off setting from
 * PlayerPrefs "SoundState". SetCamera must run in each scene before Play, since it caches the
 * tagged camera's transform and applies the setting to that camera's AudioListener; GM_Level.Start
 * calls it.
 */
using UnityEngine;

public class SoundCenter{
	private Transform mainCamera;
	public bool soundState = true;
	
	private AudioListener audioListener;
	public SoundCenter(){
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.coin_board.ToString(), "Sound/coin_board");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.other_board.ToString(), "Sound/other_board");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.coin_getbox.ToString(), "Sound/coin_getbox");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.deadbox_yellow.ToString(), "Sound/deadbox_yellow");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.deadbox_red.ToString(), "Sound/deadbox_red");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.deadbox_blue.ToString(), "Sound/deadbox_blue");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.victory.ToString(), "Sound/victory");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.bonus.ToString(), "Sound/bonus");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.prize_appear.ToString(), "Sound/prize_appear");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.bonusitem_appear.ToString(), "Sound/bonusitem_appear");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.collection_appear.ToString(), "Sound/collection_appear");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.font3d_appear.ToString(), "Sound/font3d_appear");
		ResourcesCenter.getInstance().LoadSound (SoundLiabry.button.ToString(), "Sound/button");
		
		// The first run stores "True" and keeps sound on by default.
		if(!PlayerPrefs.HasKey("SoundState")){
			PlayerPrefs.SetString("SoundState","True");			
		}
		else{
			// bool.Parse accepts "True" or "False" in any case and throws on other text.
			soundState = bool.Parse(PlayerPrefs.GetString("SoundState"));			
		}
	}
	
	/// <summary>
	/// Only one instance may exist: a second constructor run would re-add the same sound names, and
	/// Dictionary.Add would throw.
	/// </summary>
	private static volatile SoundCenter instance = null;
	private static readonly object lockHelper = new object();
	public static SoundCenter getInstance() {  
		if(instance == null){
			lock(lockHelper){
				if(instance == null){
					instance = new SoundCenter();
				}
            }  
        }  
		return instance;  
    }
	
	public void SetCamera(){
		
		audioListener = (AudioListener)GameObject.FindGameObjectWithTag ("MainCamera").GetComponent("AudioListener");
		audioListener.enabled = soundState;
		mainCamera = GameObject.FindWithTag("MainCamera").transform;	
	}
	
	//============================
	//通过名字播放相应声音
	//============================
	public void Play(string name){
		if(soundState){			
			AudioClip clip = ResourcesCenter.getInstance ().GetSound (name);
			// PlayClipAtPoint makes a temporary audio source at the camera and removes it when the
			// clip ends.
			AudioSource.PlayClipAtPoint (clip, mainCamera.position);
		}
	}
}
