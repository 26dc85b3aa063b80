/*
 * Loads the scene named by Config.loadName asynchronously after one frame; on the first run it
 * loads level selection instead.
 */
using UnityEngine;
using System.Collections;

public class GM_Loading : MonoBehaviour {

	void Start () {
		if(Config.isFirstLoad){
			Config.loadName = "SelectLevel";
			Config.isFirstLoad = false;
		}

		StartCoroutine(loadScene());
	}
	
	private AsyncOperation async = null; 

	IEnumerator loadScene(){
		yield return new WaitForEndOfFrame();  
		async = Application.LoadLevelAsync(Config.loadName);  	
		yield return async;
	}
}
