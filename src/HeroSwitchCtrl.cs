/*
 * Builds up to three hero switch buttons from the heroes LevelManager holds and keeps them in step
 * with unit selection. mHerosSrc keeps the spawned units, while mHeros tracks each one's current
 * transform target; both are index-aligned with csButtons. Clicks therefore select the transformed
 * unit, and icons follow transformations. When the selected hero changes, its button is enlarged
 * and swapped by name into the first slot, and HeroSwitchSortBtns then lays the buttons out in
 * name order.
 */
using UnityEngine;
using System.Collections.Generic ;

public class HeroSwitchCtrl : MonoBehaviour 
{
	[SerializeField]
	private HeroSwitchButton[]	csButtons ;
	
	[SerializeField]
	private GameObject	gobj_HeroHP ;
	
	[SerializeField]
	private UIGrid		grid_Buttons ;
	
	[SerializeField]
	private HeroSwitchSortBtns	csSortBtns ;
	
	/// <summary>
	/// Three parallel lists whose index i matches csButtons[i]; Start is the only place that fills
	/// them.
	/// </summary>
	private List< int > mHeroIDs = new List< int >(); 
	private List< Unit > mHerosSrc = new List< Unit >(); 
	private List< Unit > mHeros = new List< Unit >(); 
	
	private SkillAndResourceTable skillandResrouceTable ;
	
	void Start () 
	{
		skillandResrouceTable = (SkillAndResourceTable)Configurations.Instance.GetTabelByTabelType(ConfigType.SkillAndResourceTable) ;
		
		// Heroes are added in fixed ID order and skipped when absent, so a missing hero shifts
		// later heroes to lower indexes.
		if ( GetHeroByID( 10100 ) != null ) 
		{
			mHeroIDs.Add( 10100 ) ;
			mHeros.Add( GetHeroByID( 10100 ) ) ;
			mHerosSrc.Add( GetHeroByID( 10100 ) ) ;
		}
		
		if ( GetHeroByID( 10200 ) != null ) 
		{
			mHeroIDs.Add( 10200 ) ;
			mHeros.Add( GetHeroByID( 10200 ) ) ;
			mHerosSrc.Add( GetHeroByID( 10200 ) ) ;
		}
		
		if ( GetHeroByID( 10300 ) != null )
		{
			mHeroIDs.Add( 10300 ) ;
			mHeros.Add( GetHeroByID( 10300 ) ) ;
			mHerosSrc.Add( GetHeroByID( 10300 ) ) ;
		}
		
		InitHeros( mHeroIDs );
		gobj_HeroHP.SetActive( false ) ;
	}
	
	private Unit 	mHeroSelection ;
	private Unit	selectionTemp ;
	
	void Update () 
	{
		selectionTemp = null ;
		
		for ( int i = 0; i < mHeros.Count; i ++ )
		{
			// Refreshes the icon when a hero's transform target changes, using the target's TypeID
			// for the sprite lookup.
			if ( mHeros[ i ] != mHerosSrc[ i ].unit_TransformTarget ) 
			{
				mHeros[ i ] = mHerosSrc[ i ].unit_TransformTarget ;
				
				csButtons[ i ].SetIcon( GetHeroSpriteName( mHeros[ i ].TypeID ) ) ;
			}
			
			if ( UnitCommander.Selection != null && 
					mHeros[ i ] == UnitCommander.Selection ) 
			{
				// Records the source unit, not the transformed one, so mHeroSelection stays stable
				// across transformations.
				selectionTemp = mHerosSrc[ i ] ;
			}
		}
		
		if ( selectionTemp != null )
		{
			if ( mHeroSelection != selectionTemp ) 
			{
				SortHeroButtons( selectionTemp ) ;
				
				mHeroSelection = selectionTemp ;
				
				gobj_HeroHP.SetActive( true ) ;
			}
		}
		else 
		{
			if ( mHeroSelection != null ) 
			{
				SortHeroButtons( null ) ;
				// selectionTemp is null on this branch, so this clears the stored selection.
				mHeroSelection = selectionTemp ;
				
				gobj_HeroHP.SetActive( false ) ;
			}
		}
	}
	
	
	public void InitHeros ( List< int > heroIDs ) 
	{
		foreach ( HeroSwitchButton btn in csButtons )
		{
			btn.ShowButton( false ) ;
		}
		
		for ( int i = 0; i < heroIDs.Count; i ++ ) 
		{
			csButtons[i].ShowButton( true ) ;
			
			csButtons[i].btnIndex = i ;
			csButtons[i].heroID = heroIDs[ i ] ;
				
			csButtons[i].SetIcon( GetHeroSpriteName( heroIDs[ i ] ) ) ;
			
			// In gate mode, heroes in lockedHeroDict stay hidden until unlockHero shows them
			// again.
			if( GameManager.Instance.isGateMode && ( LevelManager.Instance.lockedHeroDict.ContainsKey( heroIDs[ i ] ) ) )
				csButtons[ i ].ShowButton( false ) ;
		}
		
		csSortBtns.SortButtons() ;
	}
	
	public void unlockHero ( int heroID ) 
	{
		foreach ( HeroSwitchButton btn in csButtons )
		{
			if ( btn.heroID == heroID ) 
			{
				btn.ShowButton( true ) ;
				btn.SetIcon( GetHeroSpriteName( heroID ) ) ;
				
				csSortBtns.SortButtons() ;
				
				break ;
			}
		}
	}
	
	public void OnButtonClick ( GameObject go ) 
	{
		foreach ( HeroSwitchButton heroBtn in csButtons )
		{
			if ( heroBtn.gobj_Button == go ) 
			{
				// btnIndex matches the mHeros index set in InitHeros, so this selects the hero's
				// current transformed unit.
				UnitCommander.Selection = mHeros[ heroBtn.btnIndex ] ;
				break ;
			}
		}
	}
	
	private string GetHeroSpriteName ( int typeID ) 
	{
		SkillAndResource sr = skillandResrouceTable.GetSkillAndResourceByCmdType( typeID ) ;
		
		// Unknown types give an empty sprite name rather than null.
		return ( sr == null ? string.Empty : sr.spriteName ) ;
	}
	
	private Unit GetHeroByID ( int heroID ) 
	{
		if ( heroID == 10100 ) return LevelManager.Instance.Wukong ;
		else if ( heroID == 10200 ) return LevelManager.Instance.Pigsy ;
		else if ( heroID == 10300 ) return LevelManager.Instance.Sandy ;
		
		return null ;
	}
	
	private void SortHeroButtons ( Unit selection ) 
	{
		if ( selection == null ) 
		{
			for ( int i = 0; i < mHerosSrc.Count; i ++ ) 
			{
				csButtons[ i ].tf_Button.localScale = Vector3.one ;
			}
						
			csSortBtns.SortButtons() ;
		}
		else 
		{
			for ( int i = 0; i < mHerosSrc.Count; i ++ ) 
			{
				if ( selection == mHerosSrc[ i ] ) 
				{
					// Finds the button whose object name sorts first, e.g. names "B1" and "A2"
					// give index 1. Swapping names with that button makes SortButtons place the
					// selected button at position zero.
					int firstIndex = 0 ;
					for ( int j = 1; j < csButtons.Length; j ++ )
					{
						if ( string.Compare( csButtons[ j ].tf_Button.name, 
								csButtons[ firstIndex ].tf_Button.name ) < 0 ) 
						{
							firstIndex = j ;
						}
					}
					
					csButtons[ i ].tf_Button.localScale = Vector3.one * 1.25f ;
					
					if ( i != firstIndex )
					{
						string tempName = csButtons[ i ].tf_Button.name ;
						csButtons[ i ].tf_Button.name = csButtons[ firstIndex ].tf_Button.name ;
						csButtons[ firstIndex ].tf_Button.name = tempName ;
					}
				}
				else 
				{
					csButtons[ i ].tf_Button.localScale = Vector3.one ;
				}
			}
			
			
			csSortBtns.SortButtons() ;
		}
	}
}
