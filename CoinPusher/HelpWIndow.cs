using UnityEngine;

/// <summary>
/// This class impletement the logic of HelpWIndow.
/// </summary>
public class HelpWIndow : MonoBehaviour
{ 
    public GameObject helpTexture;
	// Use this for initialization
	void Start () 
	{
		// Only an exact 3:4 ratio keeps the help image at scale 1; every other screen gets 1.15 or
		// 1.2.
		double scale = Screen.width*1.0/Screen.height;
		if (scale == 0.75) 
		{
			helpTexture.transform.localScale = new Vector3 (1f, 1f, 1f);
		} else if (scale == 0) 
		{
			helpTexture.transform.localScale = new Vector3 (1.15f, 1.15f, 1.15f);
		}
		else
		{
			helpTexture.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		}
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
        helpTexture = null;
		MainWindow.instance.Clear();
	}
}
