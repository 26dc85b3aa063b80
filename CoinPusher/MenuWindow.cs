/*
 * Handles the in-game menu: the sound toggle, rating and sharing through NativeBridge, help and
 * other windows through MainWindow, and returning to level selection. Sound on/off lives in
 * SoundCenter. Start mirrors it onto the two buttons, and SetSoundState flips it, updates the
 * buttons, enables or disables the main camera's AudioListener and saves the new state.
 */
using UnityEngine;

public class MenuWindow : MonoBehaviour 
{

    public GameObject btn_SoundOpen;
    public GameObject btn_SoundClose;

	private AudioListener audioListener;
	
	// Use this for initialization
	void Start () 
	{
		// Requires an object tagged MainCamera that carries an AudioListener before this Start
		// runs; audioListener is used by SetSoundState.
		audioListener = (AudioListener)GameObject.FindGameObjectWithTag("MainCamera").GetComponent("AudioListener");
        btn_SoundClose.SetActive(!SoundCenter.getInstance().soundState);
        btn_SoundOpen.SetActive(SoundCenter.getInstance().soundState);
	}


    public void SetSoundState()
    {
         SoundCenter.getInstance().soundState = !SoundCenter.getInstance().soundState;

         Debug.Log("AudioListener enabled was" + SoundCenter.getInstance().soundState);
         btn_SoundClose.SetActive(!SoundCenter.getInstance().soundState);
         btn_SoundOpen.SetActive(SoundCenter.getInstance().soundState);

		 audioListener.enabled = SoundCenter.getInstance().soundState;
         
         // bool.ToString stores "True" or "False" under "SoundState"; Save writes the preferences
         // immediately.
         PlayerPrefs.SetString("SoundState", SoundCenter.getInstance().soundState.ToString());
         
         PlayerPrefs.Save();
    }

    public void GetSoundState()
    {
    
    }

    public void OnClickRate()
    {
        NativeBridge.getInstance().rateGame();
    }

    public void OnClickShare()
    {
        NativeBridge.getInstance().shareGame();
    }

    public void OnClickHelp()
    {
        MainWindow.instance.BuildWindow();
    }

    /// <summary>
    /// Drops this menu's references, then closes the current popup through MainWindow.
    /// </summary>
    public void Clear()
    {
        btn_SoundOpen = null;
        btn_SoundClose = null;
		audioListener = null;
		
		MainWindow.instance.Clear();
    }
	
	public void OnClickWindowBtn()
	{
		MainWindow.instance.BuildWindow();
	}
	
	public void OnClickReturn()
	{
		// User data is saved before Config.loadName is set and the scene named "Loading" is
		// loaded.
		DataCenter.getInstance().saveUserData ();
		Config.loadName = "SelectLevel"; 
		Application.LoadLevel ("Loading");
	}
}
