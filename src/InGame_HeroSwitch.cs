/*
 * Shows one switch button for each hero LevelManager has spawned. Start hides every button, waits
 * a frame, then reveals the buttons with heroID 11100, 11200 or 11300 for the heroes that are
 * present. It then repositions the grid so the hidden buttons leave no gap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

public class InGame_HeroSwitch : MonoBehaviour 
{
	[SerializeField]
	private InGame_HeroSwitchButton[]	csHeroSwitchBtns ;
	
	[SerializeField]
	private UIGrid	grid_HeroSwitch ;
	
	private SkillAndResourceTable skillandResrouceTable ;
	
	IEnumerator Start () 
	{	
		skillandResrouceTable = (SkillAndResourceTable)Configurations.Instance.GetTabelByTabelType(ConfigType.SkillAndResourceTable) ;
		
		mUnit_MK = LevelManager.Instance.Wukong ;
		mUnit_PG = LevelManager.Instance.Pigsy ;
		mUnit_SD = LevelManager.Instance.Sandy ;
		
		foreach( InGame_HeroSwitchButton btn in csHeroSwitchBtns )
		{
			btn.ShowButton( false ) ;
		}
		
		// Waits one frame before showing buttons and repositioning the grid; the units were
		// already read before this point.
		yield return 1 ;
		
		if ( mUnit_MK != null )
		{
			GetSwitchBtn( 11100 ).ShowButton( true ) ;
		}
		
		if( mUnit_PG != null )
		{
			GetSwitchBtn( 11200 ).ShowButton( true ) ;
		}
		
		if( mUnit_SD != null )
		{
			GetSwitchBtn( 11300 ).ShowButton( true ) ;
		}
		
		grid_HeroSwitch.Reposition() ;
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Returns the first button with a matching heroID, or null when none matches.
	/// </summary>
	private InGame_HeroSwitchButton GetSwitchBtn ( int heroID )
	{
		foreach ( InGame_HeroSwitchButton btn in csHeroSwitchBtns ) 
		{
			if ( btn.heroID == heroID ) 
			{
				return btn ;
			}
		}
		
		return null ;
	}
	
	private Unit mUnit_MK ;
	private Unit mUnit_PG ;
	private Unit mUnit_SD ;
	
	public void OnButtonClick ( int heroID )
	{
	}
}
