/*
 * Binds sound to the main camera, then on a click loads the pie menu's chosen level through the
 * loading scene, ignoring locked levels.
 */
using UnityEngine;

public class GM_Level : MonoBehaviour {

	void Start () {
		SoundCenter.getInstance().SetCamera();
	}
	
	public void OnClickLevel(){
		int level = PieMenu.instance.GetSorter();
		
		if (!DataCenter.getInstance().isSceneUnlock (level)) {
			return;
		}
		Config.loadName = "GameMain" + level.ToString();
		PlayerPrefs.SetInt("JumpToLevel", level);
		PieMenu.instance.Clear();
		DataCenter.getInstance().initScene(level);
		Application.LoadLevel("Loading");
	}

}
