/*
 * Drives the level-select window: Google sign-in and sign-out buttons, and a confirm-and-buy flow
 * that unlocks scene 1 with an in-game purchase. Awake publishes the instance. Start shows the
 * button that matches the current sign-in state and subscribes to purchase and sign-in events,
 * which OnDestroy removes. OnClickLock_Level2 stores the item id and opens the confirm window,
 * OnClickYes buys the item or opens the diamonds window, and the purchase callback performs the
 * unlock.
 */
using UnityEngine;
/// <summary>
/// This class impletement the logic of LevelWindow.
/// </summary>
public class LevelWindow : MonoBehaviour
{
    /// <summary>
    /// The sure window.
    /// </summary>
    public GameObject sureWindow;

    public GameObject DiamondsWindow;

    public GameObject btn_Google;
    public GameObject btn_SignOut;

    public static LevelWindow instance;

    public UILabel dimamondLabel;

    private string itemid;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        if (NativeBridge.getInstance().Authenticated)
        {
            btn_SignOut.SetActive (true);
             btn_Google.SetActive (false);
        }
        else
        {
            btn_SignOut.SetActive (false);
            btn_Google.SetActive (true);
        }


        NativeBridge.getInstance().purchasedCallback += buyItemCallbackDelegate;

        NativeBridge.getInstance().GooglePlusLoginCallback += signInCallback;
    }

    void OnDestroy()
    {
        NativeBridge.getInstance().purchasedCallback -= buyItemCallbackDelegate;
        NativeBridge.getInstance().GooglePlusLoginCallback -= signInCallback;
    }

    private void buyItemCallbackDelegate(string descriptioin, string payload)
    {
        // OnClickYes passes the item id as the payload as well, so the payload names what was
        // bought.
        if (payload == CoinPusherCurrency.VG_UNLOCK_INDIA_TEMPLE_GOOD.ItemId) 
        {
            CallBack_Unlock_Level2 ();
        }

        // Runs after every purchase, not only the unlock.
        DataCenter.getInstance ().refreshDiamondAmount ();
        UIcenter.getInstance ().UpdateAll ();
    }

    /// <summary>
    /// Raises the click yes event.
    /// </summary>
    public void OnClickYes()
    {
        // itemid must first be set by OnClickLock_Level2; when the player can't afford it, the
        // confirm window closes and the diamonds window opens.
        if(NativeBridge.getInstance ().canAfford (itemid))
        {
            NativeBridge.getInstance ().buyItem(itemid, itemid);
        }
        else
        {
            sureWindow.SetActive(false);
            DiamondsWindow.SetActive(true);
        }
    }
    
    /// <summary>
    /// Raises the click no event.
    /// </summary>
    public void OnClickNo()
    {
        sureWindow.SetActive(false);
        DiamondsWindow.SetActive(false);
    }

    public void OnClickShop()
    {
        OnClickNo();
        UIcenter.getInstance().BuildWindowByName("ShopWindow");
    }
    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        sureWindow = null;
        DiamondsWindow = null;
        instance = null;
    }

    public void OnClickLock_Level2()
    {
        itemid = CoinPusherCurrency.VG_UNLOCK_INDIA_TEMPLE_GOOD.ItemId;
        dimamondLabel.text=CoinPusherCurrency.VG_UNLOCK_INDIA_TEMPLE_GOOD.Description;
        sureWindow.SetActive(true);
    }

    public void CallBack_Unlock_Level2()
    {
        sureWindow.SetActive(false);
        DataCenter.getInstance().unlockScene (1);
        PieMenu.instance.UnlockLevel (1);
    }

    public void OnClickSignIn()
    {
        NativeBridge.getInstance ().signIn ();
    }
    public void OnClickSigOut()
    {
        NativeBridge.getInstance ().signOut ();

        // Updates the buttons right away instead of waiting for a sign-in event.
        signInCallback (false);
    }

    public void signInCallback(bool result)
    {
        if (result)
        {
            btn_SignOut.SetActive (true);
            btn_Google.SetActive (false);
            // Only a successful sign-in checks whether the game needs an update.
            MainScript.instance.ifNeedUpdateGame();
        }
        else
        {
            btn_SignOut.SetActive (false);
            btn_Google.SetActive (true);
        }
    }
}
