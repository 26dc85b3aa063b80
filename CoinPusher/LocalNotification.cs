/*
 * Wraps a Java notification plugin object behind one lazily created shared instance. Callers get
 * the instance, call Init to create the Java object, set text and timing with setNotify, then
 * start or stop the alarm notifications. Any call made before Init does nothing.
 */
using UnityEngine;

public class LocalNotification {
	private AndroidJavaObject notifier;
	
	public LocalNotification() {
	}
	private static volatile LocalNotification instance = null;
	private static readonly object lockHelper = new object();
	/// <summary>
	/// The unlocked check skips locking once the instance exists. The second check inside the lock
	/// stops two racing threads from each creating one.
	/// </summary>
	public static LocalNotification getInstance() {
		if (instance == null)
		{
			lock(lockHelper)
			{
				if (instance == null)
				{
					instance = new LocalNotification();
				}
			}
		}
		return instance;
	}

	public void Init(){
		// Repeated Init calls keep the first Java object.
		if(notifier != null){
			return;
		}
		notifier = new AndroidJavaObject("com.renvetia.localnotification.NotificationPlugin");
	}
	
	public void setNotify (string title, string content, int firstNotificationMinutes, int nextNotificationIntervalMinutes) {
		if(notifier == null){
			return;
		}
		// Both times are in minutes and are passed unchanged to the Java method.
		notifier.Call ("SetNotifyAppearance", title, content, firstNotificationMinutes, nextNotificationIntervalMinutes);
	}
	
	public void StartNotify(){
		if(notifier == null){
			return;
		}
		notifier.Call ("StartAlarmNotify");
	}
	
	public void StopNotify(){
		if(notifier == null){
			return;
		}
		notifier.Call ("StopAlarmNotify");
	}
}
