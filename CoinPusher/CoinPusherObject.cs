/*
 * Each pooled board object carries a category, number and type that choose its appear sound, its
 * landing sound, whether it gets a particle, and what it pays out. OnCollisionEnter plays one
 * landing sound per enable when the object first touches the under board, and a player-dropped
 * coin also raises the purple combo. OnTriggerEnter handles the dead box and the get box. It
 * returns the object to ObjectPool and reports to CoinPush, UIcenter, DataCenter and other
 * singletons, and a get-box prize, collection or bonus item also spawns a 3D number. OnEnable
 * creates the particle child and OnDisable destroys it.
 */
using UnityEngine;

/// <summary>
/// A pooled object on the board. OnEnable resets the per-use flags each time it comes out of the
/// pool.
/// </summary>
public class CoinPusherObject : MonoBehaviour 
{
    //coin pusher object members
    public int category;
    public int number;
    public int type;

    /// <summary>
    /// These six values are set only by the constructor. getPosition, getRotation and setTransform
    /// read them, while the single-axis getters read the live transform instead.
    /// </summary>
    private float px;
    private float py;
    private float pz;
    private float rx;
    private float ry;
    private float rz;

    private UIcenter uiCenter;

    private GameObject mainCamera;
    private LedLightMono ledLightScript;
    private CoinPush coinPushScript;

    /// <summary>
    /// Becomes true on the first under board contact, which blocks any further landing sound.
    /// CoinPush.Shake throws only objects with this flag set, and OnEnable clears it for each
    /// reuse.
    /// </summary>
    public bool fallenSoundFlag = false;
    public bool appearSoundFlag = false;
    /// <summary>
    /// CoinPush.Update sets this on a player-dropped coin, and OnCollisionEnter reads it to decide
    /// whether the landing counts toward the purple combo.
    /// </summary>
    public bool isPushCoin = false;
    

    //logical part
    private GameObject partical;
    /// <summary>
    /// Holds the last state passed to ShowPartical, but only while a particle exists.
    /// </summary>
    private bool isShowPartical = true;

    //Constructor for create newer
    public CoinPusherObject(int ca, int nu,int ty, float p_x, float p_y, float p_z, float r_x, float r_y, float r_z)
    {
        category = ca;
        number = nu;
        type = ty;
        px = p_x;
        py = p_y;
        pz = p_z;
        rx = r_x;
        ry = r_y;
        rz = r_z;
    }

    //Methed for save and load
    public int getCategory()
    {
        return category;
    }

    public int getNumber()
    {
        return number;
    }

    public int getType()
    {
        return type;
    }

    /// <summary>
    /// The single-axis getters report where the object is now, so saving records its live pose
    /// rather than the constructor values.
    /// </summary>
    public float getPositionX()
    {
        return transform.position.x;
    }

    public float getPositionY()
    {
        return transform.position.y;
    }

    public float getPositionZ()
    {
        return transform.position.z;
    }

    public float getRotationX()
    {
        // Unity returns Euler angles normalized to the 0 to 360 range, so an angle set as -90
        // reads back as 270.
        return transform.localEulerAngles.x;
    }

    public float getRotationY()
    {
        return transform.localEulerAngles.y;
    }

    public float getRotationZ()
    {
        return transform.localEulerAngles.z;
    }

    /// <summary>
    /// Returns the stored constructor values, not the live transform.
    /// </summary>
    public Vector3 getPosition()
    {
        return new Vector3(px, py, pz);
    }

    public Vector3 getRotation()
    {
        return new Vector3(rx, ry, rz);
    }

    /// <summary>
    /// Moves the object back to the pose stored by the constructor.
    /// </summary>
    public void setTransform()
    {
        transform.position = new Vector3(px, py, pz);
        transform.localEulerAngles = new Vector3(rx, ry, rz);
    }
    

    public void PlayAppearSound()
    {
        // Nothing here sets this flag to true, so this return only applies if other code sets it.
        if (appearSoundFlag) {
            return;
        }
        // Coin has no case here, so coins play no appear sound, which matches CoinPush.BornObject
        // returning coins before it calls this method.
        switch ((ObjectCategory)this.category) {
            case ObjectCategory.Prize:
                SoundCenter.getInstance().Play(SoundLiabry.prize_appear.ToString());
                break;
            case ObjectCategory.BonusItem:
                SoundCenter.getInstance().Play(SoundLiabry.bonusitem_appear.ToString());
                break;
            case ObjectCategory.Collection:
                SoundCenter.getInstance().Play(SoundLiabry.collection_appear.ToString());
                break;
            case ObjectCategory.Font3D:
                SoundCenter.getInstance().Play(SoundLiabry.font3d_appear.ToString());
                break;
        }
    }
    

    //private system auto method
    void OnEnable()
    {
        fallenSoundFlag = false;
        appearSoundFlag = false;
        isPushCoin = false;
        // Coins and 3D numbers never get a particle effect; the other categories get a new one on
        // every enable, and OnDisable destroys it.
        if (category == (int)ObjectCategory.Coin ||
            category == (int)ObjectCategory.Font3D) {
            return;
        }
        // ShowPartical skips its work when no particle exists, as on the first enable.
        ShowPartical(true);
        // The particle starts at the object's pose. Parenting it below makes it follow the object
        // and lets OnDisable find it again.
        partical = (GameObject)Instantiate(ObjectPool.instance.objectPartical, transform.position, transform.rotation);

        //Put partical to Gameobject
        partical.transform.parent = transform;
        
    }

    void OnDisable()
    {
        // Coins and 3D numbers never create a particle, so the null check covers them.
        if (partical != null) {
            Destroy(partical);
        }
    }

    //Collision system
    void OnCollisionEnter(Collision collision)
    {
        ObjectCategory gmoType = (ObjectCategory)this.category;
        switch (gmoType)  {
            case ObjectCategory.Coin:
                // Only the first contact with an UnderBoard-tagged collider counts. Later bounces
                // within the same enable play nothing.
                if (!fallenSoundFlag && collision.collider.tag == "UnderBoard")
                {
                    fallenSoundFlag = true;
                    SoundCenter.getInstance().Play(SoundLiabry.coin_board.ToString());
                    // The combo counts only when a ComboEvent exists, and only for coins the
                    // player dropped, not spawned bonus coins.
                    if (isPushCoin && ComboEvent.instance != null) {
                        ComboEvent.instance.IncreasePurple();
                    }
                }
                break;

            // Every category except Coin plays the other_board sound.
            default:
                if (!fallenSoundFlag && collision.collider.tag == "UnderBoard")
                {
                    fallenSoundFlag = true;
                    SoundCenter.getInstance().Play(SoundLiabry.other_board.ToString());
                }
                break;
        }
    }
    //Trigger system
    void OnTriggerEnter(Collider other)
    {
        // The dead box returns the object to the pool and feeds the LED result to CoinPush.
        if (other.tag == "DeadBox")
        {
            // The LED result is fetched and passed to CoinPush before pooling, so the refund and
            // the colour action happen even though the object leaves the board right after.
            int lightColor = LedLightMono.instance.lightHit();
            CoinPush.instance.ObjectGenerateControl(lightColor);
            ObjectPool.instance.objectEnPool(gameObject);
            if (ComboEvent.instance != null) {
                ComboEvent.instance.IncreaseYellow();
            }
            // Returning here means the get box check is never reached for a dead-box hit.
            return;
        }
        if (other.tag == "GetBox")
        {
            // A category with no case below passes through the get box without being pooled or
            // paying anything.
            switch ((ObjectCategory)category)  {
                case ObjectCategory.Font3D:
                    // The active check stops a second trigger from pooling or rewarding the same
                    // object twice.
                    if (!gameObject.activeSelf) {
                        return;
                    }
                    ObjectPool.instance.objectEnPool(gameObject);
                    break;
                case ObjectCategory.Coin:
                    // Progress equals the coin's face value, so Coin_15 adds 15. An unlisted
                    // number adds nothing, but the coin still plays the sound and returns to the
                    // pool. Coins have no active check.
                    switch ((CoinNumber)number)
                    {
                        case CoinNumber.Coin_1:
                            UIcenter.getInstance().Increase_Progress(1);
                            break;
                        case CoinNumber.Coin_5:
                            UIcenter.getInstance().Increase_Progress(5);
                            break;
                        case CoinNumber.Coin_10:
                            UIcenter.getInstance().Increase_Progress(10);
                            break;
                        case CoinNumber.Coin_15:
                            UIcenter.getInstance().Increase_Progress(15);
                            break;
                        case CoinNumber.Coin_20:
                            UIcenter.getInstance().Increase_Progress(20);
                            break;
                    }
                    SoundCenter.getInstance().Play(SoundLiabry.coin_getbox.ToString());
                    ObjectPool.instance.objectEnPool(gameObject);
                    break;
                case ObjectCategory.Prize:
                    if (!gameObject.activeSelf) {
                        return;
                    }
                    ObjectPool.instance.objectEnPool(gameObject);
                    // A count of 1 records a single captured prize.
                    CoinPusherObjectData prize = new CoinPusherObjectData(category,number,type,1);
                    DataCenter.getInstance().savePrize(prize);
                    // Each captured prize spawns a floating 3D number, which itself returns to the
                    // pool when it later reaches the get box.
                    CoinPush.instance.Born3DFont((int)Font3DNumber.Font_Prize);
                    break;
                case ObjectCategory.Collection:
                    if (!gameObject.activeSelf) {
                        return;
                    }
                    // Collection number 0 also opens the items window.
                    if (number == 0 && MainWindow.instance != null) {
                        MainWindow.instance.BuildWindowByName("ItemsWindow");
                    }

                    ObjectPool.instance.objectEnPool(gameObject);
                    CoinPusherObjectData cdata = new CoinPusherObjectData(category, number, type, 1);
                    // A true result means the collection unlocked something, so the unlock window
                    // is shown.
                    if (DataCenter.getInstance().saveCollection(cdata))
                    {
                        UIcenter.getInstance().BuildUnlockLevelWindow();
                    }
                    ObjectPool.instance.objectEnPool(gameObject);
                    CoinPush.instance.Born3DFont((int)Font3DNumber.Font_Collection);
                    break;
                // Bonus items pay at once when they reach the get box. Nothing about them is saved
                // here.
                case ObjectCategory.BonusItem:
                    if (!gameObject.activeSelf) {
                        return;
                    }
                    ObjectPool.instance.objectEnPool(gameObject);
                    CoinPush.instance.Born3DFont((int)Font3DNumber.Font_BonusItem);
                    // The number decides the reward: coins, progress, LED lights, disc speed, a
                    // bonus meter step, a shake or diamonds. An unlisted number pays nothing after
                    // pooling.
                    switch ((BonusItemNumber)number)
                    {
                        case BonusItemNumber.BigCoin_5:
                            UIcenter.getInstance().Increase_Coin(5);
                            break;
                        case BonusItemNumber.BigCoin_10:
                            UIcenter.getInstance().Increase_Coin(10);
                            break;
                        case BonusItemNumber.BigCoin_15:
                            UIcenter.getInstance().Increase_Coin(15);
                            break;
                        case BonusItemNumber.XpCoin_5:
                            UIcenter.getInstance().Increase_Progress(5);
                            break;
                        case BonusItemNumber.XpCoin_10:
                            UIcenter.getInstance().Increase_Progress(10);
                            break;
                        case BonusItemNumber.XpCoin_15:
                            UIcenter.getInstance().Increase_Progress(15);
                            break;
                        case BonusItemNumber.LightOn_Blue:
                            LedLightMono.instance.blueLightTurnOn();
                            break;
                        case BonusItemNumber.LightOn_Red:
                            LedLightMono.instance.redLightTurnOn();
                            break;
                        // Shake throws the landed objects on the board and also vibrates the
                        // handheld device.
                        case BonusItemNumber.Shake:
                            CoinPush.instance.Shake();
                            Handheld.Vibrate();
                            break;
                        case BonusItemNumber.SpeedDown:
                            DiscMono.instance.speedDown();
                            break;
                        case BonusItemNumber.SpeedUp:
                            DiscMono.instance.speedUp();
                            break;
                        case BonusItemNumber.Stop:
                            DiscMono.instance.stopRotate();
                            break;
                        // A step that brings the meter to its maximum makes CoinPush queue twice
                        // the maximum in coins and start the big bonus lights.
                        case BonusItemNumber.Bouns_5:
                            CoinPush.instance.addBonusNumber(5);
                            break;
                        case BonusItemNumber.Bouns_10:
                            CoinPush.instance.addBonusNumber(10);
                            break;
                        case BonusItemNumber.Bouns_15:
                            CoinPush.instance.addBonusNumber(15);
                            break;
                        case BonusItemNumber.Bouns_20:
                            CoinPush.instance.addBonusNumber(20);
                            break;
                        // The diamond colours pay 1, 3, 5, 7 and 9 diamonds, in that order.
                        case BonusItemNumber.Diamond_Yellow:
                            UIcenter.getInstance().Increase_Diamon(1);
                            break;
                        case BonusItemNumber.Diamond_Red:
                            UIcenter.getInstance().Increase_Diamon(3);
                            break;
                        case BonusItemNumber.Diamond_Purple:
                            UIcenter.getInstance().Increase_Diamon(5);
                            break;
                        case BonusItemNumber.Diamond_Green:
                            UIcenter.getInstance().Increase_Diamon(7);
                            break;
                        case BonusItemNumber.Diamond_Blue:
                            UIcenter.getInstance().Increase_Diamon(9);
                            break;
                    }
                    break;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "CheckBall")
        {
            // Inside the check-ball zone the velocity is set every physics step, so the object
            // creeps at -0.5 on z.
            rigidbody.velocity = new Vector3(0, 0, -0.5f);
        }
    }

    //Partical
    public void ShowPartical(bool trueOrFalse)
    {
        // When no particle exists, isShowPartical keeps its old value.
        if (partical != null)
        {
            isShowPartical = trueOrFalse;
            partical.SetActive(isShowPartical);
        }
    }
}
