/*
 * Runs the main game screen. At start it sizes two labels by screen aspect, stores the screen
 * corners as world points, fills the coin, level, diamond and XP displays from DataCenter, and
 * schedules the record UI to be hidden five seconds later. Popup windows built through UIcenter
 * hide the coin and diamond particle objects until Clear shows them again; currentWindow is static
 * and shared with other scripts. The record panel slides up and down through repeated
 * moveRecordList calls toward a target Y. OnClickRecordBtn picks that target from
 * Config.bool_isRecording and isHaveRecord, while start, stop, share and play pass the work to
 * NativeBridge.
 */
using UnityEngine;

public class MainWindow : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake so other scripts, such as MenuWindow, can reach this component; the last
	/// one to wake replaces any earlier one.
	/// </summary>
	public static MainWindow instance;
	
	public UILabel levelBoardLabel;
	public UILabel coinBoardLabel;
	public UILabel diamonBoardLabel;
	public UILabel progressBarLabel;
    public UISlider progressBar;
    public UILabel coinBorner;
    public UILabel bonusLabel;
    public UILabel coinXNumLabel;
    public UIButton btn_getCoin;
    public GameObject partical_Coin;
    public GameObject partical_Diamond;

	public Camera uicamere;

    public GameObject Btn_Record;
    public GameObject recordList;
    public GameObject Btn_PlayBack;
    public GameObject Btn_Share;
    public GameObject Btn_Start;
    public GameObject Btn_Stop;
    public Transform middlePoint;
    public Transform finishPoint;

    /// <summary>
    /// Repeat interval in seconds for moveRecordList; each call moves the list by
    /// moveRecordListStep world units along Y.
    /// </summary>
    private float moveRecordListSpeed = 0.01f;
    private float moveRecordListStep = 0.01f;
    /// <summary>
    /// listStartY is the resting Y captured in Start, listTargetY the destination of the current
    /// slide, and listCurrentY is refreshed after each step.
    /// </summary>
    private float listStartY;
    private float listTargetY;
    private float listCurrentY;
    private bool isShowList = false;
    private bool isHaveRecord = false;
    private bool isRecording = false;
    /// <summary>
    /// Set once OnClickRecordBtn has run; the start and stop handlers do nothing before that.
    /// </summary>
    private bool isFristClickRecord = false;
    /// <summary>
    /// Either -1 (list moves down) or +1 (list moves up), chosen in OnClickRecordBtn and read by
    /// moveRecordList.
    /// </summary>
    private float moveDir;

	private Vector3 originPoint_screen;
	private Vector3 topPoint_screen;
	/// <summary>
	/// Static copies of the bottom-left and top-right screen corners in UI camera world space, so
	/// other scripts can read the visible bounds.
	/// </summary>
	public static Vector3 originPoint_world;
	public static Vector3 topPoint_world;

    public static GameObject currentWindow;
    /// <summary>
    /// Counts blink off-phases in shining; reset when a blink run starts and when it ends.
    /// </summary>
    private int bonusShiningTime;
    private bool isLedOn;

    /// <summary>
    /// Number of ShowRecordingBtn steps taken; 40 steps of 5 shift the button by 200 in total.
    /// </summary>
    private int step = 0;

	void Awake()
    {
		instance = this;
	}
	
	// Use this for initialization
	void Start () 
    {
        // Exact double comparison, so only an exact ratio matches: 768x1024 gives 0.75 and font
        // size 15, while 1080x1920 gives 0.5625 and the default 20.
        double aspect = (Screen.width * 1.0 / Screen.height);
        int maxFontsize = 20;
        if (aspect == 0.75)
        {
            maxFontsize = 15;
        }
        else if (aspect == 0)
        {
            maxFontsize = 17;
        }
        else
        {
            maxFontsize = 20;
        }
        bonusLabel.fontSize = maxFontsize;
        coinXNumLabel.fontSize = maxFontsize;
       



        // Screen origin and the opposite screen corner, converted below through the UI camera.
        originPoint_screen = new Vector3(0.0f, 0.0f, 0.0f);
		topPoint_screen = new Vector3(Screen.width * 1.0f, Screen.height * 1.0f, 0.0f);
		originPoint_world = uicamere.ScreenToWorldPoint(originPoint_screen);
		topPoint_world = uicamere.ScreenToWorldPoint(topPoint_screen);

        //Init coin count.
        coinBoardLabel.text = DataCenter.getInstance().getCoinCount() + "";
	    // The level number is stored zero-based and shown one-based, so index 0 is shown as "1".
	    levelBoardLabel.text = (DataCenter.getInstance().getCurrentLevelNumber()+1) + "";

	    //init diamond
	    diamonBoardLabel.text = DataCenter.getInstance().getDiamondCount() + "";

	    //init progress
		progressBar.value = (DataCenter.getInstance().getCurrentUserXp() * 1.0f / (DataCenter.getInstance().getCurrentPassXp() * 1.0f));
        progressBarLabel.text = DataCenter.getInstance().getCurrentUserXp() + "/" + DataCenter.getInstance().getCurrentPassXp();


        // The list's starting Y becomes its resting position, which every close returns to.
        listStartY = listCurrentY = recordList.transform.position.y;
        Btn_Record.SetActive(false);
        Invoke("CheckSupportRecording",5);
    } 


    public void BuildWindow()
    {
        // Particles are hidden only when UIcenter actually returned a window; a null result leaves
        // them as they were.
        currentWindow = UIcenter.getInstance().BuildWindow();
        if (currentWindow != null)
        {   
            partical_Coin.SetActive(false);
            partical_Diamond.SetActive(false);
        }
    }

    public void BuildWindowByName(string name)
    {
        currentWindow = UIcenter.getInstance().BuildWindowByName(name);
        if (currentWindow != null)
        {
            partical_Coin.SetActive(false);
            partical_Diamond.SetActive(false);
        }
    }
    

    /// <summary>
    /// Does nothing when no window is current, so the particles are only restored after a window
    /// was built.
    /// </summary>
    public void Clear()
    {
        if(currentWindow != null)
        {
            currentWindow = null;
            UIcenter.getInstance().Clear();
            partical_Coin.SetActive(true);
            partical_Diamond.SetActive(true);
        }
    }

    public void SetCoinBoardLabel(string str)
    {
        coinBoardLabel.text = str;
    }

    public void SetDiamonBoardLabel(string str)
    {
        diamonBoardLabel.text = str;
    }

    /// <summary>
    /// Restarts the blink count and calls shining every Config.bigBonusShiningStep seconds,
    /// starting after one interval.
    /// </summary>
    public void bonusShining()
    {
        bonusShiningTime = 0;
        InvokeRepeating("shining", Config.bigBonusShiningStep, Config.bigBonusShiningStep);
    }

    /// <summary>
    /// Alternates the label between the max bonus number and empty text. Each off-phase counts
    /// once, and the repeat stops after Config.time_LedMaxShining off-phases, leaving the label
    /// empty. With a limit of 3 and the LED off, the ticks run on, off(1), on, off(2), on, off(3),
    /// then stop.
    /// </summary>
    private void shining()
    {
        if(isLedOn)
        {
            bonusLabel.text = "";
            isLedOn = false;
            bonusShiningTime++;
            if(bonusShiningTime >= Config.time_LedMaxShining)
            {
                CancelInvoke("shining");
                bonusShiningTime = 0;
            }
        }
        else
        {
            bonusLabel.text = DataCenter.getInstance().getMaxBonusNumber().ToString();
            isLedOn = true;
        }
        
    }


    /// <summary>
    /// Toggles isShowList, then sets the target Y and buttons for three cases. While recording, the
    /// list opens to middlePoint with only Stop shown. When idle with no recording, it opens to
    /// middlePoint with Start shown. When idle with a recording, it opens to finishPoint with
    /// Share, PlayBack and Start. Closing always targets listStartY. While recording, the second
    /// if/else-if chain is skipped.
    /// </summary>
    public void OnClickRecordBtn()
    {
        isShowList = !isShowList;

        //Is recording
        if (Config.bool_isRecording)
        {
            if (isShowList)
            {
                Btn_Stop.SetActive(true);
                Btn_Start.SetActive(false);
                listTargetY = middlePoint.transform.position.y;
            }
            else
            {
                Btn_Stop.SetActive(false);
                Btn_Start.SetActive(false);
                listTargetY = listStartY;
            }
        }
        

        //Not recording and not have last recording
        if(!Config.bool_isRecording && !isHaveRecord)
        {
            if(isShowList)
            {
                listTargetY = middlePoint.transform.position.y;
                Btn_Stop.SetActive(Config.bool_isRecording);
                Btn_Start.SetActive(!Config.bool_isRecording);
            }
            else
            {
                listTargetY = listStartY;
                Btn_Share.SetActive(false);
                Btn_PlayBack.SetActive(false);
            }
        }
        //Not recording but have last recording
        else if (!Config.bool_isRecording && isHaveRecord)
        {
            if (isShowList)
            {
                listTargetY = finishPoint.transform.position.y;
                Btn_Share.SetActive(true);
                Btn_PlayBack.SetActive(true);
                Btn_Stop.SetActive(Config.bool_isRecording);
                Btn_Start.SetActive(!Config.bool_isRecording);
            }
            else
            {
                listTargetY = listStartY;
                Btn_Share.SetActive(false);
                Btn_PlayBack.SetActive(false);
                Btn_Stop.SetActive(false);
                Btn_Start.SetActive(false);
            }
        }
        
        // The direction comes from comparing target and current Y: a current Y of 0 and a target
        // of 0.5 give +1.
        moveDir = listTargetY < listCurrentY ? -1.0f : 1.0f;       
        InvokeRepeating("moveRecordList", 0.0f, moveRecordListSpeed);
        isFristClickRecord = true;
    }

    public void OnClickStartRecord()
    {
        //For avoid first click error
        if(!isFristClickRecord)
        {
           return;
        }

        // The flag is set before the buttons and the panel are updated, so OnClickRecordBtn below
        // takes its recording branch.
        Config.bool_isRecording = true;
        Btn_Start.SetActive(false);
        Btn_Stop.SetActive(true);

        if (isHaveRecord)
        {
            // Forcing isShowList to false makes the toggle in OnClickRecordBtn reopen the panel,
            // now at middlePoint with Stop, because recording is already flagged.
            isShowList = false;
            OnClickRecordBtn();
        }
        NativeBridge.getInstance().startRecording();
    }

    public void OnClickStopRecord()
    {
        //For avoid first click error
        if (!isFristClickRecord)
        {
            return;
        }

        // The flag is cleared first, and polling starts 0.1 s later, so WaitForFinishRecord sees
        // the idle state once the native side reports completion.
        Config.bool_isRecording = false;
        InvokeRepeating("WaitForFinishRecord", 0.1f, 0.1f);
        NativeBridge.getInstance().stopRecording();
    }

    public void OnClickShareRecord()
    {
        // The toggle runs first, so with the panel open, sharing also closes it.
        OnClickRecordBtn();
        NativeBridge.getInstance().shareRecording();
    }

    public void OnClickPlayRecord()
    {
        OnClickRecordBtn();
        NativeBridge.getInstance().playLastRecording();
    }
    

    /// <summary>
    /// Moves one step per call and stops once the list reaches or passes the target, so it can
    /// overshoot by up to one step. Finishing an upward move also hides Share and PlayBack.
    /// </summary>
    private void moveRecordList()
    {
        recordList.transform.Translate(0.0f , moveDir * moveRecordListStep ,0.0f);
        listCurrentY = recordList.transform.position.y;

        if (moveDir == -1.0f  && listCurrentY <= listTargetY)
        {
            CancelInvoke("moveRecordList");
        }
        else if (moveDir == 1.0f   && listCurrentY >= listTargetY)
        {
            Btn_Share.SetActive(false);
            Btn_PlayBack.SetActive(false);
            CancelInvoke("moveRecordList"); 
        }
    }
    
    /// <summary>
    /// Polled every 0.1 s after a stop. Once NativeBridge reports the recording finished, it marks
    /// that a recording exists and resets isShowList. The following OnClickRecordBtn then reopens
    /// the panel at finishPoint with Share and PlayBack, and the poll is cancelled.
    /// </summary>
    private void WaitForFinishRecord()
    {
        if(NativeBridge.getInstance().isRecordingFinished())
        {
            if(!isHaveRecord)
            {
                isHaveRecord = true;
            }

            Btn_Start.SetActive(true);
            Btn_Stop.SetActive(false);
            Btn_Share.SetActive(true);
            Btn_PlayBack.SetActive(true);
            isShowList = false;
            OnClickRecordBtn();
            CancelInvoke("WaitForFinishRecord");
        }
    }


    /// <summary>
    /// Runs five seconds after Start and hides both the record list and the record button.
    /// </summary>
    private void CheckSupportRecording()
    {
        recordList.SetActive(false);
        Btn_Record.SetActive(false);
    }

    /// <summary>
    /// Each call shifts both horizontal anchors of the record button's sprite by 5 to the left.
    /// After 40 calls the counter resets and the repeat stops.
    /// </summary>
    private void ShowRecordingBtn()
    {
        step++;
        UISprite sp = (UISprite)Btn_Record.GetComponent("UISprite");
        sp.leftAnchor.absolute -= 5;
        sp.rightAnchor.absolute -= 5;
        
        if (step >= 40)
        {
            step = 0;
            CancelInvoke("ShowRecordingBtn");
        }
    }

    /// <summary>
    /// If the app is paused mid-recording, the normal stop path runs, so polling for the finished
    /// recording continues when the app resumes.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(isPause && Config.bool_isRecording)
        {
            OnClickStopRecord();
        }
    }

}
