/*
 * Drives a rotating level-select wheel. InitBtn places one button per scene, plus lock overlays
 * for locked scenes and a final coming-soon button, around the wheel pivot at angerOfBtn spacing,
 * then turns the wheel to the saved "JumpToLevel" index. sorter is the selected index. Update
 * turns horizontal drags into wheel rotation and picks the button nearest the center point. On
 * release it steps to a neighbour or snaps back through ResetPos, which finally refreshes the
 * theme sprites and the arrow buttons through UpdateTheme and CheckButton.
 */
using UnityEngine;

public class PieMenu : MonoBehaviour 
{
    public static PieMenu instance;

    public GameObject btnsPreb;
	public GameObject lockPreb;
    public GameObject center;
    public Camera uicamere;
    public UIPanel window;
    public UILabel levelLabel;
	public GameObject collectionLabel;
	public GameObject questionMark;
    public UISprite piace;
    public GameObject GM;
	public UISprite leftLace;
	public UISprite rightLace;
	public UISprite title;
	public UISprite circle;
	
	public GameObject btn_Next;//when sorter to max or 5,dispear it;
	public GameObject btn_Last;//when sorter to 0,dispear it;


    /// <summary>
    /// Degrees between neighbouring buttons around the pivot; the wheel's settled angle is sorter
    /// times this value.
    /// </summary>
    public float angerOfBtn = 60;           /////////do not change

    /// <summary>
    /// sorter is the selected button index; oldSorter holds the index at the start of a touch or
    /// step, and the release logic compares the two.
    /// </summary>
    private int oldSorter = 1, sorter ;             /////////do not change
	/// <summary>
	/// Length of the btns and locks arrays; maxShowBtn/2+1 also caps effectiveBtnNum.
	/// </summary>
	public int maxShowBtn = 5;						/////////should change when add level!
	/// <summary>
	/// Index of the coming-soon button, one past the last playable button placed on the wheel.
	/// </summary>
	private int effectiveBtnNum;                    /////////do not change
	private GameObject [] btns;						/////////do not change
	private GameObject [] locks;					/////////do not change
	private float rotateSpeed;              /////////do not change
	private float radius;                   /////////do not change
	
	private Vector3 centerPos;              /////////do not change
	
	/// <summary>
	/// Smallest screen distance to centerPos found so far while picking the nearest button.
	/// </summary>
	private float LastDis;                  /////////do not change
	
	/// <summary>
	/// True while a step started by an arrow or a swipe is snapping; Update ignores touches until
	/// ResetPos clears it.
	/// </summary>
	private bool isClickBtn = false;        /////////do not change
	/// <summary>
	/// Set once a drag has rotated the wheel, so the release logic only runs after real movement.
	/// </summary>
	private bool isCanMove = false;         /////////do not change
	/// <summary>
	/// Becomes true when the finger has moved more than 200 pixels horizontally from where the
	/// touch began.
	/// </summary>
	private bool isCanDrag = false;

	private string prefix = "coin-pusher_levels";

	private float btnScale;                /////////do not change
	
	/// <summary>
	/// Degrees of wheel rotation per pixel of finger movement; Start overrides it by aspect ratio.
	/// </summary>
	private float moveSpeed = 0.04f; 
    private float moveX;                    /////////do not change
    
    private float beginTime;                /////////do not change
    private float beginTouchX;              /////////do not change
    private float endTouchX;                /////////do not change

    void Awake()
    {
        instance = this;
    }

    void InitBtn(float btnScale)
    {
		//set the btn number!
		int max = DataCenter.getInstance().getSceneAmount();
		// Clamps the count to maxShowBtn/2+1, which is 3 for the default 5. With 2 scenes,
		// effectiveBtnNum is 2, and the buttons are 0 and 1 plus the coming-soon button at index
		// 2.
		max = max<maxShowBtn/2+1?max:maxShowBtn/2+1;
		effectiveBtnNum = max;
		for (int i=0; i<DataCenter.getInstance().getSceneAmount(); i++)
        {
            btns[i] = (GameObject)Instantiate(btnsPreb, center.transform.position, btnsPreb.transform.rotation);
            (btns[i].GetComponent("UIButton") as UIButton).onClick.Add(new EventDelegate(GM.GetComponent<GM_Level>(), "OnClickLevel"));
            SetButtonSprite(btns[i], "-", i);
            btns[i].transform.parent = this.transform;
            
            btns[i].transform.localScale = new Vector3(btnScale, btnScale, btnScale);
            
            // Orbits the button around the wheel pivot by -angle*i, then turns it back by the same
            // amount so it stays upright; button 2 ends up 120 degrees around the wheel.
            btns[i].transform.RotateAround(transform.position, new Vector3(0.0f, 0.0f, 1.0f), -angerOfBtn * i);
            btns[i].transform.Rotate(new Vector3(0.0f, 0.0f, angerOfBtn * i));


            if (!DataCenter.getInstance().isSceneUnlock(i))
            {
				// Each lock's click calls a method on LevelWindow named by the one-based level, so
				// index 1 calls OnClickLock_Level2.
				locks[i] = (GameObject)Instantiate(lockPreb, center.transform.position, btnsPreb.transform.rotation);
				(locks[i].GetComponent("UIButton") as UIButton).onClick.Add(new EventDelegate(LevelWindow.instance, "OnClickLock_Level"+(i+1)));
				
                locks[i].transform.parent = this.transform;

                locks[i].transform.localScale = new Vector3(btnScale, btnScale, btnScale);

                locks[i].transform.RotateAround(transform.position, new Vector3(0.0f, 0.0f, 1.0f), -angerOfBtn * i);
                locks[i].transform.Rotate(new Vector3(0.0f, 0.0f, angerOfBtn * i));

                locks[i].transform.GetChild(1).GetComponent<UILabel>().text = CoinPusherCurrency.VG_UNLOCK_INDIA_TEMPLE_GOOD.Description;
            }
        }

		//Change this when add scenes.
		btns[effectiveBtnNum] = (GameObject)Instantiate(btnsPreb, center.transform.position, btnsPreb.transform.rotation);
		SetButtonSprite(btns[effectiveBtnNum], "-", effectiveBtnNum);
		btns[effectiveBtnNum].transform.parent = this.transform;
		btns[effectiveBtnNum].transform.localScale = new Vector3(btnScale, btnScale, btnScale);
		btns[effectiveBtnNum].transform.RotateAround(transform.position, new Vector3(0.0f, 0.0f, 1.0f), -angerOfBtn * effectiveBtnNum);
		btns[effectiveBtnNum].transform.Rotate(new Vector3(0.0f, 0.0f, angerOfBtn * effectiveBtnNum));

		// Starts at the index saved under "JumpToLevel", or at 0 with the key created when it is
		// absent.
		if(PlayerPrefs.HasKey("JumpToLevel"))
		    sorter = PlayerPrefs.GetInt("JumpToLevel");
		else
        {
		    sorter = 0;
            PlayerPrefs.SetInt("JumpToLevel", 0);
        }
        // Turning the wheel by sorter*angle brings the selected button to where index 0 was
        // placed, at the center point.
        this.transform.Rotate(new Vector3(0.0f, 0.0f, sorter * angerOfBtn));
        // The buttons and the coming-soon button after them are turned back upright.
        for (int i = 0; i < effectiveBtnNum + 1; i++)
        {
            // Rotating the parent tilts each child, so every button and lock is reset to zero
            // world rotation.
            btns[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			if(locks[i] != null)
			{
				locks[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			}
        }
    }


    void Start () 
	{		
		//set the Screen adaptation
		double aspect = (Screen.width * 1.0 / Screen.height);
		// The scale and drag speed are picked by exact aspect match: 3:4 gives 0.9 and 0.03, and
		// other ratios give 1.1 and 0.05.
		btnScale = 1.0f;
		
		if (aspect == 0.75) 
		{
			btnScale = 0.9f;
            moveSpeed = 0.03f;
		}
		else if (aspect == 0)
		{
			moveSpeed = 0.08f;
			btnScale = 1.1f;
		}
		else 
		{
			moveSpeed = 0.05f;
			btnScale=1.1f;
		}
		
		// Both arrays are sized to maxShowBtn, and InitBtn fills them, so the allocation must come
		// first.
		btns = new GameObject[maxShowBtn];
		locks = new GameObject[maxShowBtn];
        InitBtn(btnScale);
       
        // Screen position of the center point, used as the target for selection and snapping.
        centerPos = uicamere.WorldToScreenPoint(center.transform.position);
        UpdateTheme();
		CheckButton();
        // The radius is the screen-space distance between the wheel pivot and the center point.
        radius = Mathf.Abs(uicamere.WorldToScreenPoint(transform.position).y - centerPos.y);
    }
	
	// Update is called once per frame
	void Update () 
	{    
		if(Input.touchCount > 0)
		{
            // A new touch cancels any running snap and records where the gesture began and from
            // which selection.
            if ((Input.GetTouch(0).phase == TouchPhase.Began) && !isClickBtn)
			{
                CancelInvoke("ResetPos");
                oldSorter = sorter;
                beginTime = Time.time;
                beginTouchX = Input.GetTouch(0).position.x;
                endTouchX = Input.GetTouch(0).position.x;
            }
        }

		if(Input.touchCount > 0)
		{
             if ((Input.GetTouch(0).phase == TouchPhase.Moved) && !isClickBtn)
			 {
                endTouchX = Input.GetTouch(0).position.x;
                if (!isCanDrag)
                {
                    // Horizontal distance is measured from the touch start, not per frame, so slow
                    // drags also count once they pass 200 pixels.
                    if (Mathf.Abs(beginTouchX - endTouchX) > 200)
                    {
                        isCanDrag = true;
                    }
                }
                
                if (isCanDrag)
                {
                    isCanMove = true;
                
                    // The highlight is hidden and its fade-in is stopped while dragging.
                    piace.color = new Color(199, 172, 102, 0);
                    CancelInvoke("ShowPiace");

                    LastDis = Vector3.Distance(uicamere.WorldToScreenPoint(btns[0].transform.position), centerPos);

                    moveX = Input.GetTouch(0).deltaPosition.x;
                    // With a moveSpeed of 0.05, a 10-pixel move turns the wheel by -0.5 degrees
                    // and each button by +0.5, keeping the buttons upright.
                    transform.Rotate(new Vector3(0.0f, 0.0f, -moveX) * moveSpeed);

					for (int i = 0; i < effectiveBtnNum + 1; i++)
                    {
                        btns[i].transform.Rotate(new Vector3(0.0f, 0.0f, moveX) * moveSpeed);
						if(locks[i] != null)
						{
							locks[i].transform.Rotate(new Vector3(0.0f, 0.0f, moveX) * moveSpeed);
						}
					
						// The nearest button to centerPos becomes sorter. The check uses <=, so on
						// a tie the later index wins, and the theme updates as the selection
						// changes.
						if (Vector3.Distance(uicamere.WorldToScreenPoint(btns[i].transform.position), centerPos) <= LastDis)
                        {
                            LastDis = Vector3.Distance(uicamere.WorldToScreenPoint(btns[i].transform.position), centerPos);
                            sorter = i;
                            UpdateTheme();
                            CheckButton();
                        }
                    }
                }
            }
        }

		if(Input.touchCount > 0)
		{
            if ((Input.GetTouch(0).phase == TouchPhase.Ended) && !isClickBtn)
            {
                Debug.Log("beginTouchX=" + beginTouchX.ToString() + "endTouchX= " + endTouchX.ToString() + " Cha = " + Mathf.Abs(beginTouchX - endTouchX).ToString());
                isCanDrag = false;
                if (isCanMove)
                {
                    // The release steps only when the selection changed or the swipe took under
                    // 1.1 s. The last frame's movement gives the direction, and the step happens
                    // only if the drag has not already passed a button that way. A drag that
                    // already changed sorter snaps to it through ResetPos instead.
                    if ((sorter != oldSorter) || ((Time.time - beginTime) < 1.1f))
                    {
                        if ((moveX > 0) && (sorter > (oldSorter - 1)))
                        {
                            OnChicklastLevel();
                        }
                        else if ((moveX < 0) && (sorter < (oldSorter + 1)))
                        {
                            OnChickNextLevel();
                        }
                        else
                        {
                            InvokeRepeating("ResetPos", 0, 0.005f);
                        }
                    }
                    else
                    {
                        InvokeRepeating("ResetPos", 0, 0.005f);
                    }

                    isCanMove = false;
                }
            }
        }

	}
    
    /// <summary>
    /// Called every 0.005 s. Each call turns the wheel 1 degree toward bringing btns[sorter] to the
    /// center and resets the buttons upright. Once that button lies within 30 pixels horizontally
    /// of centerPos, the repeat stops, the wheel angle is set exactly, input is unblocked, the
    /// highlight fades in, and the theme and arrows refresh.
    /// </summary>
    public void ResetPos()
    {
		 rotateSpeed = 1.0f;
            
		 // A button right of center turns the wheel positively, which moves it back toward the
		 // middle.
		 float dir = (uicamere.WorldToScreenPoint(btns[sorter].transform.position).x > centerPos.x) ? 1.0f : -1.0f;
		transform.Rotate(new Vector3(0.0f, 0.0f, dir * rotateSpeed));

		for (int i = 0; i < effectiveBtnNum + 1; i++) 
		{
			btns[i].transform.eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
			if(locks[i] != null)
			{
				locks[i].transform.eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
			}
		}
		
			LastDis = Vector3.Distance (uicamere.WorldToScreenPoint (btns [sorter].transform.position), centerPos);
		if (uicamere.WorldToScreenPoint(btns[sorter].transform.position).x < (centerPos.x + 30))
        {
			if(uicamere.WorldToScreenPoint(btns[sorter].transform.position).x >  (centerPos.x - 30))
            {
                CancelInvoke("ResetPos");
				transform.eulerAngles = new Vector3(0.0f, 0.0f, sorter * angerOfBtn);
                
                isClickBtn = false;
				InvokeRepeating("ShowPiace", 0, 0.005f); // 显示

				for (int i = 0; i < effectiveBtnNum + 1; i++)
                {
                    btns[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
					if(locks[i] != null)
					{
						locks[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
					}
                }
                UpdateTheme();
                CheckButton();

                Debug.Log(sorter);
            }
        }
    }
    
    /// <summary>
    /// Clamped at the coming-soon index; when clamped, oldSorter becomes the index before it, so
    /// the pair still reads as one step forward.
    /// </summary>
    public void OnChickNextLevel()
    {
        if (!isClickBtn)
        {
            piace.color = new Color(199, 172, 102, 0);
            CancelInvoke("ShowPiace");
            
            oldSorter = sorter;
            sorter = sorter + 1;
   
			if (sorter > effectiveBtnNum)
            {
                sorter = effectiveBtnNum;
                oldSorter = effectiveBtnNum-1;
            }
            LastDis = Vector3.Distance(uicamere.WorldToScreenPoint(btns[sorter].transform.position), centerPos);
            
            InvokeRepeating("ResetPos", 0, 0.005f);

            // Blocks touch handling until ResetPos finishes the snap.
            isClickBtn = true;
        }
    }
    
    public void OnChicklastLevel()
    {
        if (!isClickBtn)
        {
            piace.color = new Color(199, 172, 102, 0);
            CancelInvoke("ShowPiace");

            oldSorter = sorter;
            sorter = sorter - 1;
            // Clamped at 0; when clamped, oldSorter becomes 1, so the pair reads as one step back.
            if (sorter < 0)
            {
                sorter = 0;
                oldSorter = 1;
            }
            LastDis = Vector3.Distance(uicamere.WorldToScreenPoint(btns[sorter].transform.position), centerPos);
            
            InvokeRepeating("ResetPos", 0, 0.005f);

            isClickBtn = true;
        }
    }

    public void UpdateTheme()
    {
        int max = DataCenter.getInstance().getSceneAmount();
        // An index equal to the scene count is the coming-soon slot: the collection count is
        // hidden and the comingsoon sprites with a question mark are shown.
        if (sorter != max)
        {
			collectionLabel.SetActive(true);
			levelLabel.gameObject.SetActive(true);
			questionMark.SetActive(false);

            // Sprite names use the one-based index, so sorter 0 gives
            // "coin-pusher_levels_title-1".
            leftLace.spriteName = prefix+"_g+-button-" + (sorter + 1).ToString();
            rightLace.spriteName = prefix+"_g+-button-" + (sorter + 1).ToString();
            title.spriteName = prefix+"_title-" + (sorter + 1).ToString();
    		circle.spriteName = prefix+"_down-" + (sorter + 1).ToString();
            
			SetButtonSprite(btn_Next, "_right-", sorter);
            SetButtonSprite(btn_Last, "_left-", sorter);
            
            levelLabel.text = DataCenter.getInstance().getCurrentCollectionAmount(sorter) + "/" + DataCenter.getInstance().getMaxCollectionAmount(sorter);
        }
        else
        {
			collectionLabel.SetActive(false);
			levelLabel.gameObject.SetActive(false);
			questionMark.SetActive(true);

            leftLace.spriteName = prefix+"_g+-button-comingsoon";
			rightLace.spriteName = prefix+"_g+-button-comingsoon";
			title.spriteName = prefix+"_title-comingsoon";
    		circle.spriteName = prefix+"_down-comingsoon";
            
			SetButtonSprite(btn_Next, "_right-", max);
			SetButtonSprite(btn_Last, "_left-", max);
            
            levelLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Builds prefix+suffix+one-based index, or prefix+suffix+"comingsoon" when index equals the
    /// scene count; the sprite and every button state get the same name, so hover and press look
    /// identical.
    /// </summary>
    private void SetButtonSprite(GameObject btn, string suffix, int index)
    {
        if (index != DataCenter.getInstance().getSceneAmount())
        {
            (btn.GetComponent("UISprite") as UISprite).spriteName = prefix + suffix + (index + 1).ToString();
            (btn.GetComponent("UIButton") as UIButton).hoverSprite = prefix + suffix + (index + 1).ToString();
            (btn.GetComponent("UIButton") as UIButton).pressedSprite = prefix + suffix + (index + 1).ToString();
            (btn.GetComponent("UIButton") as UIButton).normalSprite = prefix + suffix + (index + 1).ToString();
        }
        else
        {
            (btn.GetComponent("UISprite") as UISprite).spriteName = prefix + suffix + "comingsoon";
            (btn.GetComponent("UIButton") as UIButton).hoverSprite = prefix + suffix + "comingsoon";
            (btn.GetComponent("UIButton") as UIButton).pressedSprite = prefix + suffix + "comingsoon";
            (btn.GetComponent("UIButton") as UIButton).normalSprite = prefix + suffix +"comingsoon";
        }
    }
	
	//when sorter to max or 5,dispear the nextButton;
	//when sorter to 0,dispear it;
	public void CheckButton()
	{
		// Both arrows are shown first, then the next arrow is hidden on the last slot and the
		// previous arrow on the first.
		btn_Last.SetActive(true);
		btn_Next.SetActive(true);
		if(sorter == effectiveBtnNum)
		{
			btn_Next.SetActive(false);
		}
		if(sorter == 0)
		{
			btn_Last.SetActive(false);
		}

	}

    public void ShowPiace()
    {
		if(piace == null)
		{
			return;
		}
        // Each call raises alpha by 0.25 while keeping the RGB fixed at 199,172,102 scaled to the
        // 0–1 range; the repeat stops once the computed alpha exceeds 255.
        float number = piace.color.a + 0.25f;
        piace.color = new Color(199 / 255f, 172 / 255f, 102 / 255f, number);

        if (number > 255)
        {
            CancelInvoke("ShowPiace");
        }
    }

	public int GetSorter()
	{
		return sorter;
	}
	
	public void UnlockLevel(int UnlockLevelIndex)
	{
		// Removing the overlay and clearing its slot makes every later loop over locks skip that
		// index.
		Destroy(locks[UnlockLevelIndex]);
		locks[UnlockLevelIndex] = null;
	}
	
	public void Clear()
	{
		btnsPreb = null;
		lockPreb = null;
		center = null;
		uicamere = null;
		window = null;
		levelLabel = null;
		piace = null;
		GM = null;
		leftLace = null;
		rightLace = null;
		title = null;
		circle = null;
		btn_Next = null;
		btn_Last = null;
		collectionLabel = null;
		questionMark = null;
		// Both arrays have the same length, so one loop clears them.
		for(int i=0;i<btns.Length;i++)
		{
			btns[i] = null;
			locks[i] = null;
		}
		// The level window is cleared next, and the static instance is released last.
		LevelWindow.instance.Clear();
		instance = null;
	}
}
