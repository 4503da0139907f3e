/*
 * Drives one skill button's look from the SkillInfo record held by SkillButtonManager, which owns
 * the cooldown and cost state; this script only reads that record each frame. Update returns early
 * until the skill ID is registered, so nothing is drawn before SetupBtn or InitSkill adds it.
 * ShowClickTag and SkillEnterCD act only when the given ID matches this button's skill.
 */
using UnityEngine;

public class HeroSkillButton : MonoBehaviour 
{
	[SerializeField]
	private int curSkillID ;
	
	[SerializeField]
	private UIButton	csUIButton ;
	
	[SerializeField]
	private UISprite	sprite_Icon ;
	
	[SerializeField]
	private UISprite	sprite_CDCover ;
	
	[SerializeField]
	private UILabel 	label_NeedOrb ;
	
	[SerializeField]
	private UISprite	sprite_OrbCover ;
	
	[SerializeField]
	private GameObject	obj_ClickTag ;
	
	[SerializeField]
	private Animation	anim_CDOver ;
	
	[SerializeField]
	private UISprite	sprite_CDOver ;
	
	/// <summary>
	/// Static, so every button shares it; only the button bound to skill 10142 writes it, setting
	/// it false while that skill cools down.
	/// </summary>
	public static bool heroSkillActive = true ;
	
	private SkillButtonManager.SkillInfo	si ;
	
	private GameObject	obj_CDCover ;
	private GameObject	obj_OrbCover ;
	private GameObject	obj_CDOver ;
	
	void Start () 
	{
		obj_CDCover = sprite_CDCover.gameObject ;
		obj_OrbCover = sprite_OrbCover.gameObject ;
		obj_CDOver = sprite_CDOver.gameObject ;
	}
	
	private bool	isWait ;
	private int 	tagSkillID ;
	
	void Update () 
	{
		si = SkillButtonManager.instance.GetSkillInfo(curSkillID) ;		
				
		if ( si == null ) 
		{
			return ;
		}
		
		if ( si.isOrbEnough )
		{
			obj_OrbCover.SetActive(false) ;
			
			csUIButton.isEnabled = true;
			label_NeedOrb.text = "[FFFFFF]"+si.needOrb.ToString() ;
		}
		else
		{
			obj_OrbCover.SetActive(true) ;
			
			csUIButton.isEnabled = false ;
			label_NeedOrb.text = "[FF0000]"+si.needOrb.ToString() ;
		}
				
		// The cover fill falls from 1 to 0 as the cooldown runs out, e.g. curCD 3 of maxCD 6 gives
		// 0.5.
		sprite_CDCover.fillAmount = si.curCD / si.maxCD ;
		
		if ( curSkillID == 10142 )
		{
			if ( si.curCD > 0 )
			{
				heroSkillActive = false ;
			}
			else 
			{
				heroSkillActive = true ;
			}
		}
		
		// Runs after the orb check, so a running cooldown overrides the enable set above; once
		// ready, the button follows orb sufficiency again. isCDOver is true only for the tick on
		// which the manager's countdown reached zero.
		if ( si.curCD > 0 ) 
		{
			csUIButton.isEnabled = false ;
		}
		else 
		{
			csUIButton.isEnabled = si.isOrbEnough ;
			
			if ( si.isCDOver )
			{
				obj_CDOver.SetActive(true);
				anim_CDOver.PlayQueued("Skill.CDover");
				
				Debug.LogError("obj_CDOver") ;
			}
		}
		
		// Hides the click tag when the last ShowClickTag call was for another skill ID, as happens
		// after SetupBtn rebinds this button.
		if ( obj_ClickTag.activeSelf )
		{
			if ( curSkillID != tagSkillID )
			{
				obj_ClickTag.SetActive(false) ;
			}
		}
	}
	
	public void SetupBtn ( int _skillID, string _sprite, 
				float _price, float _cd, float _maxCD ) 
	{
		curSkillID = _skillID ;
		sprite_Icon.spriteName = _sprite ;
		sprite_CDCover.spriteName = _sprite ;
		sprite_OrbCover.spriteName = _sprite ;
		
		SkillButtonManager.SkillInfo csSkill = SkillButtonManager.instance.GetSkillInfo(_skillID) ;
		
		// Registers defaults only for unknown IDs; an existing entry keeps its own cooldown and
		// cost, so _cd, _maxCD and _price are ignored then.
		if ( csSkill == null ) 
		{
			csSkill = new SkillButtonManager.SkillInfo() ;
			csSkill.skillID = _skillID ;
			csSkill.curCD = _cd ;
			csSkill.maxCD = _maxCD ;
			csSkill.needOrb = _price ;
			csSkill.isOrbEnough = _price < GameManager.Instance.Gold ;
			
			SkillButtonManager.instance.InsertSkill( _skillID, csSkill ) ;
		}
	}
	
	public void ShowButton ( bool show ) 
	{
		gameObject.SetActive(show) ;
		
		if ( !show  )
		{
			obj_ClickTag.SetActive(false) ;
		}
	}
	
	public void ShowClickTag ( int skillID, bool show ) 
	{
		if ( skillID == curSkillID ) 
		{
			isWait = show ;
			tagSkillID = skillID ;
			obj_ClickTag.SetActive( show ) ;
		}
	}
	
	public void SkillEnterCD ( int skillID )
	{
		if ( skillID == curSkillID )
		{
			SkillButtonManager.instance.RestartCD( curSkillID ) ;
		}
	}
}
