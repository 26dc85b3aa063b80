/*
 * Shows the player's XP progress toward four crowns, each unlocked at an XP threshold. Start fills
 * the thresholds and labels and darkens every crown. CheckUnloack then lights the crowns already
 * reached, fills the slider for the current band and scrolls the view to it. Show3D toggles a
 * spinning, enlarged copy of a tapped crown, which Update turns each frame while it is shown. The
 * Google sign-in state picks the leaderboard or the sign-in button, both in Start and in
 * signInCallback, and Clear tears the window down and drops that callback.
 */
using UnityEngine;

/// <summary>
/// This class impletement the logic of GradeWindow.
/// </summary>
public class GradeWindow : MonoBehaviour
{
	/// <summary>
	/// The xp needed to unlock each crown.
	/// </summary>
	private float[] unlockCrownArray;	
	/// <summary>
	/// The model3_ d.
	/// </summary>
	private GameObject model3D;
	/// <summary>
	/// The is show3_ d.
	/// </summary>
	private bool isShow3D;
	
	/// <summary>
	/// The fore ground.
	/// </summary>
	public GameObject foreGround;
	Vector3 modelScale = new Vector3(2.5f,2.5f,2.5f);
	public GameObject[] crowns;
	public UISlider[] sliders;
	public UILabel[] xpLabel;
	public Transform modelPos;
	public UILabel islandLabel;
	public GameObject scrollView;
	public GameObject paopao;
	public GameObject piaohua;

	public GameObject btn_LeaderBoard;
	
	public GameObject btn_Google;
	
	public Animation island;
	
	/// <summary>
	/// Black here also has alpha 0, so locked crowns are dark and see-through; reached crowns get
	/// opaque white.
	/// </summary>
	Color black = new Color(0,0,0,0);
	Color trueColor = new Color(1,1,1,1);
	
	
	Vector3 rotateAngel = new Vector3(0,0,0);
	/// <summary>
	/// Taken from crown 0 in Start and used for every copy in Show3D, so all copies start facing
	/// the same way.
	/// </summary>
	Quaternion objectEulerBase;
	float maxXP;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
		// Width over height is compared exactly: 768 by 1024 gives 0.75 and raises the copy's
		// scale from 2.5 to 4, while other ratios keep 2.5.
		double scale = Screen.width*1.0/Screen.height;
		if (scale == 0.75)
		{
			modelScale.x = 4;
			modelScale.y = 4;
			modelScale.z = 4;
		}

		paopao.renderer.sortingOrder = 5;
		piaohua.renderer.sortingOrder = 5;
		// The array follows crowns.Length, but four thresholds are written, so crowns needs at
		// least four entries, and sliders and xpLabel at least as many as crowns.
		unlockCrownArray = new float[crowns.Length];
		
		unlockCrownArray[0] = 10000;
		unlockCrownArray[1] = 250000;
		unlockCrownArray[2] = 450000;
		unlockCrownArray[3] = 1000000;
		

		for (int i = 0;i < crowns.Length;i++)
		{
			crowns[i].renderer.material.color = black;
			xpLabel[i].text = unlockCrownArray[i].ToString();
		}
		
		CheckUnloack();
		island["Ani_Island"].wrapMode=WrapMode.Loop;
		objectEulerBase = crowns[0].transform.rotation;

		// Clear removes this handler; after Start, sign-in changes reach the buttons through
		// signInCallback.
		NativeBridge.getInstance().GooglePlusLoginCallback += signInCallback;

		if (NativeBridge.getInstance().Authenticated)
		{
			btn_LeaderBoard.SetActive (true);
			btn_Google.SetActive (false);
		}
		else
		{
			btn_LeaderBoard.SetActive (false);
			btn_Google.SetActive (true);
		}
	}

	private void Update()
	{
		if(isShow3D) {
			model3D.transform.Rotate( 0, 0, 1 );
		}
	}
	
	/// <summary>
	/// Shows the model3D.
	/// </summary>
	public void Show3D()
	{
		// Each call flips the state, so calls must alternate: the first creates a copy and the
		// next destroys it.
		isShow3D = !isShow3D;
		foreGround.SetActive(isShow3D);
		if(isShow3D)
		{
			int showModelIndex =0;
			// The pressed button's name picks the crown; any name other than Btn1 to Btn4 falls
			// back to crown 0.
			switch(UICamera.currentTouch.current.name)
			{
			case "Btn1":
				showModelIndex = 0;
				break;
			case "Btn2":
				showModelIndex = 1;
				break;
			case "Btn3":
				showModelIndex = 2;
				break;
			case "Btn4":
				showModelIndex = 3;	
				break;
			}
			
			model3D = Instantiate(crowns[showModelIndex] ,modelPos.position, objectEulerBase) as GameObject ;
			model3D.transform.localScale = modelScale;
			model3D.transform.parent = modelPos;
			
			// Only the copy's root is moved to layer 11; its children keep their layers.
			model3D.layer = 11;
			
		}
		else
		{
			Destroy(model3D.gameObject);
		}
		
	}
	
	/// <summary>
	/// Checks the unloack.
	/// </summary>
	private void CheckUnloack()
	{
		float xp = DataCenter.getInstance().getTotalXpCount();
		// islandXp keeps the total while xp is shifted into the current band; crowns are lit and
		// the label is filled from the total.
		float islandXp = xp;
		int index =0;
		// Only x is kept from the scroll view; y is set per band, and band 1 leaves it at 0.
		Vector3 scrollVector =new Vector3(scrollView.transform.position.x ,0, 0);
		// Picks the current band, where XP is counted from the previous threshold over the band's
		// width. Example: 300000 XP gives index 2 and a slider value of 50000/200000, 0.25. Above
		// 1000000 the slider shows full on crown 3.
		if(xp <= unlockCrownArray[0]&&xp >= 0)
		{
			index = 0;
			maxXP = unlockCrownArray[0];
			scrollVector.y = 130;
		}else if(xp <= unlockCrownArray[1]&& xp > unlockCrownArray[0])
		{
			index = 1;
			maxXP = unlockCrownArray[1] - unlockCrownArray[0];
			xp =xp - unlockCrownArray[0];
		}else if(xp <= unlockCrownArray[2]&& xp > unlockCrownArray[1])
		{
			index = 2;
			maxXP = unlockCrownArray[2] - unlockCrownArray[1];
			xp =xp - unlockCrownArray[1];
			scrollVector.y = -1000;
		}else if(xp <= unlockCrownArray[3]&& xp > unlockCrownArray[2])
		{
			index = 3;
			maxXP = unlockCrownArray[3] - unlockCrownArray[2];
			xp =xp - unlockCrownArray[2];
			scrollVector.y = -2700;
		}else if(xp > unlockCrownArray[3])
		{
			index = 3;
			maxXP = unlockCrownArray[3];
			xp = maxXP;
			scrollVector.y = -3300;
		}
		
		for (int i = 0; i < crowns.Length; i++)
		{
			if(i==index)
			{
				sliders[i].gameObject.SetActive(true);
			}
			else
			{
				sliders[i].gameObject.SetActive(false);
			}
			// Compared against the total, so at exactly 10000 XP crown 0 is lit and its band-0
			// slider is full.
			if(islandXp >= unlockCrownArray[i])
			{
				crowns[i].renderer.material.color = trueColor;
			}
		}
		
		sliders[index].value = xp/maxXP;
		islandLabel.text = islandXp.ToString();
		

		SpringPanel.Begin (scrollView, scrollVector, 5.0f);
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		model3D = null;
		foreGround = null;
		modelPos = null;
		islandLabel = null;
		scrollView = null;
		paopao = null;
		piaohua = null;

		island = null;
		
		// Destroys the scene's crown objects themselves; entries are nulled but the array keeps
		// its length, so the second loop still runs crowns.Length times.
		for (int i = 0; i < crowns.Length; i++) 
		{
			Destroy(crowns[i].gameObject);
			crowns[i] = null;
			xpLabel[i] = null;
		}
		
		for (int i = 0; i < crowns.Length; i++)
		{
			sliders[i] = null;
		}
		MainWindow.instance.Clear();

		NativeBridge.getInstance().GooglePlusLoginCallback -= signInCallback;
	}

	public void OnClickLeaderBoard()
	{
		NativeBridge.getInstance ().showLeaderboardUI ();
	}

	public void OnClickGoogle()
	{
		NativeBridge.getInstance ().signIn ();
	}
	/// <summary>
	/// Same mapping as Start: true shows the leaderboard and hides sign-in, false does the reverse.
	/// </summary>
	public void signInCallback(bool result)
	{
		if (result)
		{
			btn_LeaderBoard.SetActive (true);
			btn_Google.SetActive (false);
		}
		else
		{
			btn_LeaderBoard.SetActive (false);
			btn_Google.SetActive (true);
		}
	}
}
