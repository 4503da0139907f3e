/*
 * Holds a hero ID that InGame_HeroSwitch looks up and toggles its own object's visibility.
 */
using UnityEngine;

public class InGame_HeroSwitchButton : MonoBehaviour 
{
	public int heroID ;
	public UISprite	sprite_Icon ;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void ShowButton ( bool show ) 
	{
		gameObject.SetActive( show ) ;
	}
}
