/*
 * Cycles the global Time.timeScale through gear values on button clicks and exposes itself through
 * a static instance set in Awake. Two gears cycle unless TempleData reports gems spent, which
 * unlocks the third. On the tutorial level, the button is greyed out and disabled.
 */
using UnityEngine;


public class InGame_SpeedSwitch : MonoBehaviour 
{
	public static InGame_SpeedSwitch instance ;
	
	void Awake ()
	{
		instance = this ;
		
		if( TempleData.Instance.GetCostGems() > 0 ) speedGearCount = 3;
	}
	
	[SerializeField]
	private UISprite	sprite_SpeedIcon ;
	
	[HideInInspector]
	public int	curSpeedGear = 0 ;
	
	[HideInInspector]
	public float curSpeed = 1f ;
	[HideInInspector]
	public int speedGearCount = 2 ;
	
	private float[] gearValues = new float[] { 1, 1.5f, 2 } ;
	private string[] mSpeedIconName = new string[] { "Icon_speed1", "Icon_speed2", "Icon_speed3" };
	
	private string nowAppName;
	
	
	void Start () 
	{
		Time.timeScale = curSpeed ;
		
		nowAppName = Application.loadedLevelName;
		if(nowAppName =="Level_tuto"){
			sprite_SpeedIcon.color = new Color(161/255.0f, 161 /255.0f, 161/255.0f);
			gameObject.GetComponent<UIButton>().enabled = false;
		}
	}
	
	public void OnSpeedBtnClick ()
	{
		// Wraps by the gear count: with two gears, clicks go 0, 1, 0, giving speeds 1, 1.5, 1;
		// with three gears, they go 0, 1, 2, 0.
		curSpeedGear = ( ++ curSpeedGear ) % speedGearCount ;
		curSpeed = gearValues[ curSpeedGear ] ;
		
		sprite_SpeedIcon.spriteName = mSpeedIconName[ curSpeedGear ] ;
		
		Time.timeScale = curSpeed ;
	}
	
	public void SetSpeed ( int speedIndex )
	{
		curSpeedGear = speedIndex % speedGearCount;
		curSpeed = gearValues[ curSpeedGear ] ;
		
		sprite_SpeedIcon.spriteName = mSpeedIconName[ curSpeedGear ] ;
		
		Time.timeScale = curSpeed ;
	}
}
