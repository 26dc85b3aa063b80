/*
 * Relays this component's Unity lifecycle to the NativeBridge singleton: awake, then start, and
 * quit on destroy.
 */
using UnityEngine;
using UMGameAnalyticsForAndroid;

public class Bridge : MonoBehaviour 
{	
	public Bridge()
	{
	}
	
	void Start ()
	{
		NativeBridge.getInstance().start();
	}
	
	void Awake ()
	{
		NativeBridge.getInstance().awake();
	}
	
	void OnDestroy()
	{
		NativeBridge.getInstance().quit();
	}
}
