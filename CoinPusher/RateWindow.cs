/*
 * Rate prompt that opens the rating through NativeBridge and, when Clear runs, stores a remind
 * flag in PlayerPrefs under "isRemindRate".
 */
using UnityEngine;
public class RateWindow : MonoBehaviour {
	public GameObject btn_DontRemind;
	public GameObject btn_Remind;

	/// <summary>
	/// Written on Clear; OnClickRemind sets it to 0 and OnClickDontRemind sets it back to 1.
	/// </summary>
	int isRemindMe = 1;
	// Use this for initialization
	void Start () {
		btn_DontRemind.SetActive (false);
	}

	public void Clear()
	{
		PlayerPrefs.SetInt("isRemindRate",isRemindMe);
		PlayerPrefs.Save();
		btn_DontRemind = null;
		btn_Remind = null;
		if(UIcenter.getInstance() != null)
		{
			UIcenter.getInstance().ClearRateWindow();
		}
	}
	public void OnClickYes()
	{
		NativeBridge.getInstance().rateGame();
	}
	public void OnClickDontRemind()
	{
		btn_Remind.SetActive(true);
		btn_DontRemind.SetActive(false);
		isRemindMe = 1;
	}

	public void OnClickRemind()
	{
		btn_Remind.SetActive(false);
		btn_DontRemind.SetActive(true);
		isRemindMe = 0;
	}
}
