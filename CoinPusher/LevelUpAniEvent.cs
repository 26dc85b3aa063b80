/*
 * Relays ShowPlay calls to the singleton LeverUpWindow's ShowPlayBtn.
 */
using UnityEngine;

//用于监听事件
public class LevelUpAniEvent : MonoBehaviour {
	
	
	
	
	public void ShowPlay () {
		LeverUpWindow.instance.ShowPlayBtn();
	}
}
