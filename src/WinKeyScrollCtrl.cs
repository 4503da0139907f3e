/*
 * Shows a key or scroll reward icon. ShowIcon enables the icon's alpha, position, scale and
 * rotation tweens to animate it in. ShowGotIcon sets the icon to white and enables the owned
 * sprite without animation.
 */
using UnityEngine;

public class WinKeyScrollCtrl : MonoBehaviour 
{
	public UISprite spriteIcon;
	public UISprite spriteGot;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each J key press replays the reveal tweens.
		if (Input.GetKeyDown (KeyCode.J)) {
			ShowIcon();
		}
	}

	public void ShowIcon()
	{
		TweenAlpha ta = spriteIcon.GetComponent<TweenAlpha>();
		ta.enabled = true;
		TweenPosition tp =spriteIcon.GetComponent<TweenPosition>();
		tp.enabled = true;
		TweenScale ts = spriteIcon.GetComponent<TweenScale>();
		ts.enabled = true;
		TweenRotation tr = spriteIcon.GetComponent<TweenRotation>();
		tr.enabled = true;
	}

	public void ShowGotIcon()
	{
		spriteIcon.color = Color.white;

		spriteGot.enabled = true;
	}
}
