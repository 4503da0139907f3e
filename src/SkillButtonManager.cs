/*
 * Keeps the shared SkillInfo for every registered skill, keyed by skill ID and reached through a
 * static instance set in Awake and cleared in OnDestroy. Each unpaused LateUpdate counts cooldowns
 * down and recomputes orb sufficiency from the current gold. HeroSkillButton reads these same
 * records to draw its buttons.
 */
using UnityEngine;
using System.Collections.Generic ;

public class SkillButtonManager : MonoBehaviour 
{	
	private static SkillButtonManager ins ;
	
	public static SkillButtonManager instance
	{
		get { return ins ; }
	}
	
	[SerializeField]
	private HeroSkillButton[]	csSkillBtns ;
	
	private Dictionary< int, SkillInfo > skillDict = new Dictionary<int, SkillInfo>();
	
	void Awake ()
	{
		ins = this ;
	}
	
	
	
	void LateUpdate () 
	{
		if ( GameManager.Instance.Paused ) 
		{
			return ;
		}
		
		float currOrb = GameManager.Instance.Gold ;
		
		foreach ( SkillInfo si in skillDict.Values ) 
		{
			if ( si.curCD > 0 )
			{
				// isCDOver becomes true only on the tick the countdown crosses zero; the next tick
				// takes the else branch and clears it. curCD can go slightly negative, e.g. 0.01
				// minus 0.016 gives -0.006.
				si.curCD -= Time.deltaTime ;
				si.isCDOver = si.curCD <= 0 ;
			}
			else 
			{
				si.isCDOver = false ;
			}
			
			si.isOrbEnough = currOrb >= si.needOrb ;
		}
	}
	
	void OnDestroy ()
	{
		ins = null ;
	}
	
	public void InitSkill ( int skillID, float curCD, float maxCD, int needOrb )
	{
		if ( !skillDict.ContainsKey( skillID ) ) 
		{
			SkillInfo csSkill = new SkillInfo() ;
			csSkill.skillID = skillID ;
			csSkill.curCD = curCD ;
			csSkill.maxCD = maxCD ;
			csSkill.needOrb = needOrb ;
			csSkill.isOrbEnough = GameManager.Instance.Gold >= needOrb ;
			
			skillDict.Add( skillID, csSkill ) ;
		}
		else 
		{
			// Re-initialising an existing ID only resets its current cooldown; the max cooldown
			// and cost keep their first values.
			skillDict[skillID].curCD = curCD ;
		}
	}
	
	public void ShowButton ( int btnPos, bool show )
	{
		csSkillBtns[ btnPos ].gameObject.SetActive( show ) ;
	}
	
	public bool SetCD ( int skillID, float curCD )
	{
		if ( !skillDict.ContainsKey( skillID ) ) 
		{
			return false ;
		}
		
		skillDict[ skillID ].curCD = curCD ;
		return true ;
	}
	
	public SkillInfo GetSkillInfo ( int skillID ) 
	{
		if ( !skillDict.ContainsKey( skillID ) ) 
		{
			return null ;
		}
		
		return skillDict[ skillID ] ;
	}
	
	public void InsertSkill ( int skillID, SkillInfo si ) 
	{
		// Throws on a duplicate ID, unlike InitSkill; SetupBtn calls GetSkillInfo before calling
		// this.
		skillDict.Add( skillID, si ) ;
	}
	
	public void RestartCD ( int skillID ) 
	{
		if ( !skillDict.ContainsKey( skillID ) )
		{
			return ;
		}
		
		skillDict[ skillID ].curCD = skillDict[ skillID ].maxCD ;
	}
	
	public class SkillInfo 
	{
		public int 		skillID ;
		public float	needOrb ;
		public float	maxCD ;
		public float	curCD ;
		
		public bool isOrbEnough ;
		public bool isCDOver ;
	}
}
