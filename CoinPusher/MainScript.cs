//=======================================
//主场景脚本
//=======================================
using UnityEngine;

public class MainScript : MonoBehaviour
{	
	/// <summary>
	/// Guards ifNeedUpdateGame so the cloud load is requested only once per MainScript instance.
	/// </summary>
	private bool alreadyUpdated= false;
	
	public static MainScript instance;	
	private bool isShowQuitWindow;
	
	void Awake(){
		instance = this;
	}

	void Start ()
	{	
		DataCenter.getInstance().start();
		ResourcesCenter.getInstance();
		NativeBridge.getInstance().showInterstitialBegan();
	}
	
	/// <summary>
	/// Handles the Android back key outside the Loading scene. If a window is open, a prize window
	/// is closed first, otherwise all windows are cleared. With no window open, the key toggles the
	/// quit window, tracked by isShowQuitWindow.
	/// </summary>
	void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyDown(KeyCode.Escape)){
				if(Application.loadedLevelName != "Loading" && Application.isPlaying){
					if(UIcenter.getInstance() != null){
						if(UIcenter.getInstance().isHaveWindow()){							
							if(PrizeWindow.instance){
								PrizeWindow.instance.Clear();
							}
							else{
								UIcenter.getInstance().Clear();
							}
						}
						else{
							if(!isShowQuitWindow){
								UIcenter.getInstance().BuildQuitWindow();
								isShowQuitWindow = true;
							}
							else{
								UIcenter.getInstance().ClearQuitWindow();
								isShowQuitWindow = false;
							}
						}
					}
				}
			}
		}		
	}
	
	private void saveGameDataCallback(bool result){
	}
	
	void OnApplicationPause(bool isPause){
		DataCenter.getInstance().pause(isPause);
		if(isPause == false){
			UIcenter.getInstance().UpdateAll();
		}
	}
	
	void OnDestroy(){
		DataCenter.getInstance().quit();
	}	
	/// <summary>
	/// Offers the update window only if the cloud save's total XP exceeds the local total. While
	/// the Loading scene is active, it retries in 5 s through buildUpdateDataWindow, which runs
	/// this check again.
	/// </summary>
	public void updateGameCallback(bool result){
		if(result){
			int totalXpCount = DataCenter.getInstance().getTotalXpCount();
			string jsonGameData = NativeBridge.getInstance().gameData.ToString();
			// An empty payload means there is no cloud save to compare.
			if(jsonGameData == null || jsonGameData == string.Empty){
				return ;
			}
			else{
				Config.XPCOUNT_IN_CLOUD = DataCenter.getInstance().getSavegameTotalXpCount (jsonGameData);		// 用于判断是否弹出更新数据
			}			
			
			if(Config.XPCOUNT_IN_CLOUD > totalXpCount){
				if(Application.loadedLevelName != "Loading"){
					UIcenter.getInstance().BuildUpdateDataWindow();
				}
				else{
					Invoke("buildUpdateDataWindow", 5f);
				}
			}
		}
	}
	private void buildUpdateDataWindow(){
		updateGameCallback(true);
	}
	public void ifNeedUpdateGame(){
		if(alreadyUpdated == false) {
			NativeBridge.getInstance().loadGameFromCloud(P1818Config.SAVEDATA_USERPROFILE, updateGameCallback);
			alreadyUpdated = true;
		}
	}	
	/// <summary>
	/// Replaces local data with the cloud JSON, closes the updating window, then goes through the
	/// Loading scene to level selection.
	/// </summary>
	public void updateGame(){
		
		string jsonGameData = NativeBridge.getInstance().gameData.ToString();
		DataCenter.getInstance().jsonStringToGameData(jsonGameData);

		UIcenter.getInstance().ClearUpdatingWindow();

		Config.loadName= "SelectLevel";
		Application.LoadLevel("Loading");
		
	}
}
