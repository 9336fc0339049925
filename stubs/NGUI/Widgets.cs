// Stand-ins for NGUI's widgets: each holds the values that the scripts set (text, sprite name,
// fill, button state, anchor offset). Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public float fillAmount = 1;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public string normalSprite = "";
	public string pressedSprite = "";
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}
