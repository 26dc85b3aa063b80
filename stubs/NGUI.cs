// Stand-in for the NGUI user-interface library: widgets, buttons and their click delegates hold what the scripts set; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class AnchorPoint : ICopy
{
	public int absolute;
	public object Copy() { return new AnchorPoint { absolute = absolute }; }
}

public class UIAtlas : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public Vector2 localSize = new Vector2(100, 100);
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
}

public class UISlider : UIWidget
{
	public float value;
}

public class UIPanel : MonoBehaviour { }

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200, cellHeight = 200;
}

public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch { public GameObject current; }
	public static bool isOverUI;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class SpringPanel : MonoBehaviour
{
	// Moves the panel to its target at once.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		go.transform.localPosition = pos;
		// NGUI's Begin adds or reuses a SpringPanel that eases toward pos by strength and returns
		// it; here nothing is added and callers get null.
		return null;
	}
}
