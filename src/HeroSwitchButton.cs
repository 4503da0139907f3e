/*
 * Holds the hero ID and list index for one switch button and caches its object and transform in
 * Awake, so HeroSwitchCtrl can match clicks against them and scale or rename the button.
 */
using UnityEngine;

public class HeroSwitchButton : MonoBehaviour 
{
	public int heroID ;
	public int btnIndex ;
	
	[HideInInspector]
	public GameObject gobj_Button ;
	
	[HideInInspector]
	public Transform tf_Button ;
	
	[SerializeField]
	private UISprite sprite_Icon  ;
	
	void Awake ()
	{
		gobj_Button = this.gameObject ;
		tf_Button = this.transform ;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void ShowButton ( bool show ) 
	{
		this.gameObject.SetActive( show ) ;
	}
	
	public void SetHero ( int heroID )
	{
		this.heroID = heroID ;
	}
	
	public void SetIcon( string spriteName ) 
	{
		sprite_Icon.spriteName = spriteName ;
	}
}
