/*
 * Lets the player browse item maps in a scroll view and inspect single items as spinning 3D
 * models. Each frame Update treats the map nearest the center transform as the current one and
 * refreshes the next and last buttons from it; the buttons spring the scroll view one cell over.
 * Items the saved collection counts mark as collected lose their mask sprite and gain a particle
 * effect. Show3D toggles a pooled item copy in the foreground and hides navigation while it is up.
 * Banner ads are hidden in Start and may come back in Clear.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Items window.
/// Perform button click events and show model.
/// </summary>
public class ItemsWindow : MonoBehaviour
{
    /// <summary>
    /// The is show3_ d.
    /// </summary>
    private bool isShow3D;
    /// <summary>
    /// The fore ground.
    /// </summary>
    private GameObject foreGround;
    /// <summary>
    /// The model3_ d.
    /// </summary>
    private GameObject model3D;
    /// <summary>
    /// The maps.
    /// </summary>
    public GameObject[] maps;
    /// <summary>
    /// The show model index.
    /// </summary>
    private int showModelIndex = -1;
    /// <summary>
    /// Gets the model scale.
    /// </summary>
    /// <value>
    /// The model scale.
    /// </value>
    public Vector3 modelScale = new Vector3(5f,5f,5f);

    public Transform modelPos;

    public UISprite[] collectionMash;

    public GameObject[] collectionParticle;

    public GameObject scrollView;

    public float scroolViewBaseX;

    public float scroolViewBaseY;

    /// <summary>
    /// The btn_ next.
    /// </summary>
    public GameObject btn_Next;
    /// <summary>
    /// The btn_ last.
    /// </summary>
    public GameObject btn_Last;
    /// <summary>
    /// The center.
    /// </summary>
    public Transform center;
    /// <summary>
    /// 图片前缀.
    /// </summary>
    private string prefix = "coin-pusher_levels";

    private int showMapIndex;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Only an exact 0.75 ratio or 0 shifts the maps up; every other screen leaves the factor
        // at 0.
        double scale = Screen.width*1.0/Screen.height;
        float factor = 0;
        if (scale == 0.75) 
        {
            factor = 0.2f;
        }
        else if(scale == 0)
        {
            factor = 0.7f;
        }
        for (int i = 0;i < maps.Length; i++) 
        {
            maps[i].transform.Translate(0,factor,0);
        }

        for (int i = 0;i < collectionParticle.Length; i++) 
        {
            collectionParticle[i].renderer.sortingOrder = 4;
        }

        // ForeGround is a child of this window and starts hidden; Show3D shows it together with
        // the model.
        foreGround = transform.FindChild("ForeGround").gameObject;
        foreGround.SetActive(false);
        // Cell width is the distance one button press scrolls the view.
        gridWidth = scrollView.transform.FindChild("UIGrid").GetComponent<UIGrid>().cellWidth;
        gridHeight = scrollView.transform.FindChild("UIGrid").GetComponent<UIGrid>().cellHeight;

        // x comes from the local position and y from the world position lowered by 160;
        // OnClickLast and OnClickNext build their target from both.
        scroolViewBaseX = scrollView.transform.localPosition.x;
        scroolViewBaseY = scrollView.transform.position.y-160;

        OnUpdateMashAndParticle ();
        NativeBridge.getInstance().hidBannerAds();
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if(isShow3D)
        {
            model3D.transform.Rotate( 0, 0, 2 );
        }

        // Starts from map 0, and with <= a tie goes to the later index.
        float temp = Vector3.Distance(center.position,maps[0].transform.position);
        for(int i=0;i < maps.Length;i++)
        {
            if(Vector3.Distance(center.position,maps[i].transform.position) <= temp)
            {
                temp = Vector3.Distance(center.position,maps[i].transform.position);
                showMapIndex = i;
            }
        }
        // Runs every frame, so a button's change to showMapIndex lasts only until the scrolling
        // maps bring another map nearest the center.
        UpdateTheme();
    }
    
    /// <summary>
    /// Shows the model3D.
    /// </summary>
    public void Show3D()
    {
        isShow3D = !isShow3D;
        foreGround.SetActive(isShow3D);
        if(isShow3D)
        {
            // The pressed button's name is the key the pool uses to return the prefab.
            GameObject pre = ObjectPool.instance.getObjectPrefab(UICamera.currentTouch.current.name);
            model3D = Instantiate(pre,modelPos.position, pre.transform.rotation ) as GameObject ;
            model3D.GetComponent<CoinPusherObject>().ShowPartical(false);
            model3D.transform.localScale = modelScale;
            // Parented under foreGround so it hides with it; the rigidbody is removed so physics
            // no longer moves the display copy.
            model3D.transform.parent = foreGround.transform;

            Destroy(model3D.rigidbody);
            
            model3D.layer = 11;

            // Only direct children get layer 11; deeper descendants keep theirs.
            if(model3D.transform.childCount!=0)
            {
                for(int i = 0 ; i < model3D.transform.childCount ; i++)
                {
                    model3D.transform.GetChild(i).gameObject.layer = 11;
                }
            }

            // While the model is shown CheckButton returns early, so the per-frame UpdateTheme
            // does not bring these buttons back.
            btn_Last.SetActive(false);
            btn_Next.SetActive(false);
        }
        else
        {
            Destroy(model3D.gameObject);
            btn_Last.SetActive(true);
            btn_Next.SetActive(true);
        }
    }

    public void OnClickLast()
    {
        if(showMapIndex == 0)
        {
            return;
        }

        showMapIndex --;
        UpdateTheme();
        // Target x moves one cell left per map: with gridWidth 400 and showMapIndex 2, x is the
        // base minus 800.
        Vector3 v = new Vector3 (gridWidth*(-showMapIndex)+scroolViewBaseX,scroolViewBaseY,scrollView.transform.position.z);
        SpringPanel.Begin (scrollView, v, 5.0f);
    }
    
    public void OnClickNext()
    {
        if(showMapIndex == maps.Length-1)
        {
            return;
        }

        showMapIndex ++;
        UpdateTheme();
        Vector3 v = new Vector3 (gridWidth*(-showMapIndex)+scroolViewBaseX,scroolViewBaseY,scrollView.transform.position.z);
        SpringPanel.Begin (scrollView, v, 5.0f);
    }

    Dictionary<int, int> collectionDic = null;
    
    float gridWidth;
    float gridHeight;

    void OnUpdateMashAndParticle()
    {
        collectionDic = DataCenter.getInstance().loadCollections ();
        for(int i=0;i<collectionMash.Length;i++)
        {
            int count;
            // A missing key leaves count at 0, so an item with no entry counts as not collected.
            collectionDic.TryGetValue(i,out count);
            if(count>0)
            {
                // Clearing the atlas removes the mask image over a collected item;
                // collectionParticle needs at least as many entries as collectionMash.
                collectionMash[i].atlas = null;
                collectionParticle[i].SetActive(true);
            }
            else
            {
                collectionParticle[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Update button and other information
    /// </summary>
    public void UpdateTheme()
    {
        SetButtonSprite(btn_Next,"_right-", showMapIndex);
        
        SetButtonSprite(btn_Last,"_left-", showMapIndex);
        
        CheckButton();
    }
    
    private void SetButtonSprite(GameObject btn, string suffix, int index)
    {
        // Index 0 with "_right-" gives coin-pusher_levels_right-1; all four states get the same
        // name, so hover and press show no other sprite.
        btn.GetComponent<UISprite>().spriteName = prefix + suffix + (index + 1).ToString();
        btn.GetComponent<UIButton>().hoverSprite= prefix + suffix + (index + 1).ToString();
        btn.GetComponent<UIButton>().pressedSprite = prefix + suffix + (index + 1).ToString();
        btn.GetComponent<UIButton>().normalSprite = prefix + suffix + (index + 1).ToString();
    }
    
    public void CheckButton()
    {
        if(isShow3D)
        {
            return;
        }
        btn_Last.SetActive(true);
        btn_Next.SetActive(true);
        // Next hides at index 1 and Last at index 0; on any other index both stay visible.
        if( showMapIndex == 1)
        {
            btn_Next.SetActive(false);
        }
        if(showMapIndex == 0)
        {
            btn_Last.SetActive(false);
        }
    }


    
    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        foreGround = null;
        model3D = null;
        maps = null;
        modelPos = null;
        collectionMash = null;
        collectionParticle = null;
        scrollView = null;
        btn_Next = null;
        btn_Last = null;
        center = null;

        if(MainWindow.instance != null)
        {
            MainWindow.instance.Clear();
        }
        // The banner returns outside scene 0 or past Config.BANNER_ADS_START_LEVEL, undoing the
        // hide done in Start.
        if(DataCenter.getInstance().getCurrentSceneNumber() != 0 || DataCenter.getInstance().getCurrentLevelNumber() > Config.BANNER_ADS_START_LEVEL )
        {
            NativeBridge.getInstance ().showBannerAds ();
        }

    }
}
