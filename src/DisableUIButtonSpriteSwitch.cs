using UnityEngine;

/// <summary>
/// disable the UIButton's sprite switch so that disposing the NGUI resource can not impact on this item
/// </summary>
public class DisableUIButtonSpriteSwitch : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		var btn = GetComponent<UIButton>();
		if( btn != null )
		{
			btn.normalSprite = string.Empty;
		}
	}

}
