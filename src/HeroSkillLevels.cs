using System.Collections.Generic;

[System.Serializable]
public class HeroSkillLevels
{
	//usage: load from / to Json
	//usage: store info
	public int HeroID;
	/// <summary>
	/// Indexed by skill, one level per skill.
	/// </summary>
	public List<int> SkillLevels;        //each level start from 0
}
