/*
 * Runs the level-up popup, with one chest per reward of the level just reached. Show toggles the
 * popup: opening plays the victory sound and back-light animations, fills the labels and builds
 * chests that open one after another, and ShowPlayBtn then arms the play button. A Show call made
 * while the play button is armed grants free coins, destroys the chests, may open the rate window,
 * restarts the machine, schedules collections 10 seconds later and handles ads. The expected order
 * is Show to open, then ShowPlayBtn, then Show again.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// This class impletement the logic of LeverUpWindow.
/// </summary>
public class LeverUpWindow : MonoBehaviour
{
    /// <summary>
    /// The instance.
    /// </summary>
    public static LeverUpWindow instance;
    /// <summary>
    /// The back light.
    /// </summary>
    public Animation backLight;
    /// <summary>
    /// The label_level.
    /// </summary>
    public UILabel label_Level;
    /// <summary>
    /// The label_coin.
    /// </summary>
    public UILabel label_Coin;
    /// <summary>
    /// The btn_play.
    /// </summary>
    public GameObject btn_Play;
    /// <summary>
    /// The next animation.
    /// </summary>
    private AnimationState nextAnimation;
    /// <summary>
    /// The is show.
    /// </summary>
    private bool isShow;
    /// <summary>
    /// The is show_play.
    /// </summary>
    private bool isShowPlay;
    /// <summary>
    /// The chest prb.
    /// </summary>
    public GameObject chestPrb;
    /// <summary>
    /// The born point.
    /// </summary>
    public Transform bornPoint;
    /// <summary>
    /// The chests.
    /// </summary>
    private ArrayList chests = new ArrayList();
    /// <summary>
    /// The rewrad index.
    /// </summary>
    private int rewradIndex;
    /// <summary>
    /// The spacing factor.
    /// </summary>
    private float spacingFactor = 0.02f;
    /// <summary>
    /// The indent factor.
    /// </summary>
    private float indentFactor;
    /// <summary>
    /// The indent.
    /// </summary>
    private float indent;
    /// <summary>
    /// The spacing.
    /// </summary>
    private float spacing;
    /// <summary>
    /// The now chest index.
    /// </summary>
    private int nowChestIndex;
    /// <summary>
    /// The start scale.
    /// </summary>
    private Vector3 startScale = new Vector3(0.1f,0.1f,0.1f);
    /// <summary>
    /// The reward data.
    /// </summary>
    private RewardData[] rewardData = new RewardData[3];
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Set in Awake, before Start hides the object, so other code can reach the window while it
        // is hidden.
        instance = this;
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Exact ratio checks set chest spacing and indent; other ratios keep spacingFactor 0.02
        // and indentFactor 0.
        double scale = Screen.width*1.0/Screen.height;
        if (scale == 0.75) 
        {
            spacingFactor = 0.14f;
            indentFactor = 0.09f;
        } 
        else if (scale == 0)
        {
            spacingFactor = 0.11f;
            indentFactor = 0.06f;
        }
        
        
        backLight["Ani_LevelUp_BackLight_Born"].wrapMode = WrapMode.Once;
        btn_Play.SetActive(false);
        // isShow starts false, so the popup stays hidden until the first Show.
        this.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// Shows this instance.
    /// </summary>
    public void Show()
    {
        isShow = !isShow;
        this.gameObject.SetActive(isShow);

        if(isShow)
        {
            SoundCenter.getInstance().Play(SoundLiabry.victory.ToString());
            CreateChest();
            label_Coin.text = "*" + DataCenter.getInstance().getTotalXpCount().ToString() ;
            backLight.Play("Ani_LevelUp_BackLight_Born");
            // The looping back light is queued to start after the one-shot born animation and
            // plays at a tenth of normal speed.
            nextAnimation = backLight.PlayQueued("Ani_LevelUp_BackLight");
            nextAnimation.wrapMode = WrapMode.Loop;
            nextAnimation.time=0.0f;
            nextAnimation.normalizedTime = 0.0f;
            nextAnimation.speed = 0.1f;
            // Shows the number of the level after the current one.
            label_Level.text = (DataCenter.getInstance().getCurrentLevelNumber()+1).ToString();

            NativeBridge.getInstance().hidBannerAds();
        }
        
        // Checked after the toggle rather than in an else, so it runs on whichever Show call
        // follows ShowPlayBtn.
        if (isShowPlay)
        {
            int freecoin = DataCenter.getInstance ().getCurrentLevelFreeCoin ();
            if (freecoin > 0) 
            {
                ComboEvent.instance.externalCallNumber = freecoin;
                ComboEvent.instance.OnClickGetCoin ();
            }
            isShowPlay = false;
            btn_Play.SetActive(false);
            // Reset so the next CreateChest fills reward slots from 0.
            rewradIndex = 0;
            for(int i=0;i < chests.Count;i++)
            {
                Destroy(((GameObject)chests[i]).gameObject);
            }
            chests.Clear();

            int levelIndex = DataCenter.getInstance ().getCurrentLevelNumber ()+1;

            // The rate window needs both the level threshold and a saved isRemindRate of 1; a
            // missing key skips it.
            if(levelIndex >= Config.int_ShowRateLevle && PlayerPrefs.HasKey ("isRemindRate") && PlayerPrefs.GetInt ("isRemindRate") == 1)
            {
                UIcenter.getInstance().BuildRateWindow();
            }

            // Invoke calls by method name, so the machine's collections are generated through this
            // wrapper after 10 seconds.
            Invoke("generateCollections",10);
            CoinPush.instance.startMachine();
            NativeBridge.getInstance().showInterstitialMiddle();
            if(DataCenter.getInstance().getCurrentSceneNumber() != 0 || DataCenter.getInstance().getCurrentLevelNumber() > Config.BANNER_ADS_START_LEVEL )
            {
                NativeBridge.getInstance ().showBannerAds ();
            }
        }
    }

    private void generateCollections()
    {
        CoinPush.instance.generateCollections();
    }
    
    /// <summary>
    /// Shows the play button.
    /// </summary>
    public void ShowPlayBtn()
    {
        // Only the first call after a Show arms the button; repeat calls do nothing until Show
        // clears isShowPlay.
        if(!isShowPlay)
        {
            isShowPlay = true;
            btn_Play.SetActive(true);
        }
    }
    /// <summary>
    /// Creates the chest.
    /// </summary>
    public void CreateChest()
    {
        
        // rewardData has three slots, so at most three rewards can be filled per call; rewradIndex
        // is not reset here and relies on the closing Show.
        int prizeC =DataCenter.getInstance().getCurrentLevelPrizeUnlock();
        int bonusC = DataCenter.getInstance().getCurrentLevelBonusItemUnlock();
        int collectionC = DataCenter.getInstance().getCurrentLevelCollection();
        int coinC =  DataCenter.getInstance().getCurrentLevelFreeCoin();
        
        // Slots are filled in order: coins, then prize, bonus and collection. Coins count only
        // when above 0. For the others -1 means none, and 0 still makes a chest.
        if(coinC > 0)
        {
            rewardData[rewradIndex].ca = (int)ObjectCategory.Coin;
            rewardData[rewradIndex].nu = coinC;
            rewradIndex ++;
        }
        if (prizeC > -1) 
        {
            rewardData[rewradIndex].ca = (int)ObjectCategory.Prize;
            rewardData[rewradIndex].nu = prizeC;
            rewradIndex ++;
        }
        if (bonusC > -1) 
        {
            rewardData[rewradIndex].ca = (int)ObjectCategory.BonusItem;
            rewardData[rewradIndex].nu = bonusC;
            rewradIndex ++;
        }
        if (collectionC > -1) 
        {
            rewardData[rewradIndex].ca = (int)ObjectCategory.Collection;
            rewardData[rewradIndex].nu = collectionC;
            rewradIndex ++;
        }
        
        
        
        // With no rewards, one empty chest of category -1 opens at once; it is still added to
        // chests, so the closing Show destroys it.
        if(rewradIndex == 0 )
        {
            float factor = this.chestPrb.GetComponent<UISprite>().localSize.x/1000;
            indent = factor - 0.06f + this.spacingFactor;
            Vector3 v = bornPoint.position;
            v.x += indent;

            GameObject go = Instantiate(chestPrb, v , chestPrb.transform.rotation ) as GameObject;
            go.transform.parent = bornPoint;
            go.transform.localScale = this.startScale;
            
            rewardData[0].ca = -1;
            go.GetComponent<ChestEvent>().SetReward(rewardData[0]);
            go.GetComponent<ChestEvent>().StartOpen();
            chests.Add(go);
        }
        else   
        {
            float factor = this.chestPrb.GetComponent<UISprite>().localSize.x/1000;
            // factor is the chest sprite width over 1000. Width 200 gives factor 0.2 and spacing
            // 0.2 - 0.15 + 0.02 = 0.07, and two chests get indent 0.2 - 0.1 + 0.01 + 0 = 0.11,
            // placing them at +0.11 and +0.18 from bornPoint.
            spacing = factor - 0.15f + this.spacingFactor;
            // Each extra chest pulls the indent left by half the factor, plus a constant per chest
            // count.
            switch(rewradIndex)
            {
                case 1:
                    indent = factor - (rewradIndex-1)*(factor/2) - 0.03f + this.indentFactor;
                    break;
                case 2:
                    indent = factor - (rewradIndex-1)*(factor/2) + 0.01f + this.indentFactor;
                    break;
                case 3:
                    indent = factor - (rewradIndex-1)*(factor/2) + 0.04f + this.indentFactor;
                    break;
            }
            for(int i=0; i < rewradIndex; i++)
            {
                Vector3 v = bornPoint.position;
                v.x += indent + spacing * i;
                GameObject go = Instantiate(chestPrb, v , chestPrb.transform.rotation ) as GameObject;
                go.transform.parent = bornPoint;
                go.transform.localScale = this.startScale;
                go.GetComponent<ChestEvent>().SetReward(rewardData[i]);
                chests.Add(go);
            }
            // Opens one chest per call, the first after 0.05 s and then every 0.2 s.
            InvokeRepeating("OpenChect",0.05f,0.2f);
        }
    }
    /// <summary>
    /// Opens the chect.
    /// </summary>
    private void OpenChect()
    {
        GameObject go = (GameObject)chests[nowChestIndex];
        go.GetComponent<ChestEvent>().StartOpen();
        nowChestIndex++;
        // After the last chest the index resets and the repeat stops, so the next set starts from
        // chest 0.
        if(nowChestIndex == chests.Count)
        {
            nowChestIndex = 0;
            CancelInvoke("OpenChect");
        }
    }
}
