/*
 * Base bridge whose members do nothing, while its query methods and Authenticated return true.
 * None of its members are virtual, so a call made through a P1818Bridge reference runs these
 * bodies even when the object is a NativeBridge. NativeBridge members with matching signatures
 * only hide these.
 */
using System;

public class P1818Bridge
{
    /// <summary>
    /// Takes one string, while NativeBridge declares its own two-string purchasedCallback that
    /// hides this field.
    /// </summary>
    public Action<string> purchasedCallback = a => { };
    
    public P1818Bridge()
    {
    }

    public void start()
    {
    }

    public void awake()
    {
    }

    //-----------广告部分------------
    public void showInterstitialBegan()
    {
    }

    public void showInterstitialMiddle()
    {
    }

    public void showInterstitialEnd()
    {
    }
    /// <summary>
    /// Never invokes callback, so a caller waiting on it gets no result.
    /// </summary>
    public void showVideoAds(Action<bool> callback)
    {
    }

    public bool isVideoAdsReady()
    {
        return true;
    }

    //-----------内购部分--------------

    public void buyItem(string itemID,string payload)
    {
    }

    //------------登录分享-----------

    public bool Authenticated
    {
        get { return true; }
    }

    public void signIn(Action<bool> mAuthCallback)
    {
    }

    public void signOut()
    {
    }

    public void showLeaderboardUI()
    {
    }

    public void submitScoreToLeaderboard(int totalXpCount, Action<bool> callback)
    {
    }

    /// <summary>
    /// These versions take the data buffer by ref, and the save also takes a play time.
    /// NativeBridge's versions use its own gameData field instead.
    /// </summary>
    public void saveGameToCloud(string filename, ref System.Text.StringBuilder data, TimeSpan time, Action<bool> callback)
    {
    }

    public void loadGameFromCloud(string filename, ref System.Text.StringBuilder data, Action<bool> callback)
    {
    }

    //----------------推送----------

    public void startLocalNotification(string title, string content, int firstMinutes, int nextInterval)
    {

    }

    public void stopLocalNotification()
    {
        
    }

    public void setJpushCallback(Action<string> callback)
    {
    }

    public void JpushRecieveMessage(string msg)
    {
    }

    //-------------------视频录制，默认返回true-------------------
    public bool isRecordingSupport()
    {
        return true;
    }

    public bool isRecordingFinished()
    {
        return true;
    }

    public bool isRecording()
    {
        return true;
    }

    public void openEveryplay()
    {
    }

    public void startRecording()
    {
    }

    public void stopRecording()
    {
    }

    public void playLastRecording()
    {
    }

    public void shareRecording()
    {
    }
}
