/*
 * Lotus token passed between TangShen and a creep, which is identified by CreatorID. Init replaces
 * the inherited Logic with its own states, takes one MP from TangShen and starts in "taken", which
 * slides the lotus from its spawn point to the creator over CStateTimer. In "idle" it rides behind
 * the creator and, on entry, fires up to three special skills at it. If the creator is gone or
 * dying, the lotus switches to "dying" and flies back to TangShen to return the MP; "reached"
 * destroys it and costs a GamePoint.
 */
using UnityEngine;

public class Lotus : Unit 
{
	public override void Init ()
	{
		base.Init ();
		logic = new Logic();
		logic.AddLogic ("dying", OnDying);
        logic.AddLogic("reached", OnReachedEnd);
	
		logic.AddLogic ("idle", OnIdle);
		logic.AddLogic ("taken", OnTaken);

		logic.AddLogicStart ("idle", OnStartIdle);
		logic.AddLogicStart ("dying", OnStartDying);
		logic.AddLogicStart ("taken", OnStartTaken);

		LevelManager.Instance.TangShen.MP -= 1;

        skillCaster = new SkillCaster();
        skillCaster.owner = this;
        if (props.HaveProp(UnitProperty.SpecialSkills))
        {
            int[] specSkills = props.GetProp<int[]>(UnitProperty.SpecialSkills);
            foreach(int skillId in specSkills)
            {
                skillCaster.AddSpecSkill(skillId);
            }
        }

        LogicState = "taken";		
	}

    Vector3 tangShenDir = Vector3.zero;
    float tangShenDist;
    float curFlySpeed;
    float newDist;
    Vector3 startPos = Vector3.zero;
    /// <summary>
    /// Makes sure the +100 ThreatLevel bonus goes to the creator only once per lotus, even if
    /// "taken" starts again.
    /// </summary>
    bool acquireForce = true;

	void OnStartTaken(string state)
	{
		
		startPos = Position;
        
		var creator = UnitManager.GetUnit (props.GetProp<int>(UnitProperty.CreatorID));
        if (acquireForce )
        {
            int curThreat = 0;
            if (creator.props.HaveProp(UnitProperty.ThreatLevel) )
            {
                curThreat = creator.props.GetProp<int>(UnitProperty.ThreatLevel);
            }
            creator.props.SetProp<int>(UnitProperty.ThreatLevel, curThreat + 100);
            acquireForce = false;
        }
	}

	string OnTaken(string state)
	{
		var creator = UnitManager.GetUnit(props.GetProp<int>(UnitProperty.CreatorID));
        if (creator == null || creator.LogicState == "dying")
            return "dying";
		
		//-----------------------
		float takeTime = props.GetProp<float>(UnitProperty.CStateTimer);
		takeTime -= Time.deltaTime;
		props.SetProp<float>(UnitProperty.CStateTimer, takeTime);
		// Progress is 1 minus remaining over initial time. For example, 2 s initial with 1.5 s
		// left gives 0.25 of the way from startPos to the creator's current position.
		float interp = 1.0f - takeTime / props.GetProp<float>(UnitProperty.CStateTimer, true);
        
		Position = Vector3.Lerp (startPos, creator.Position, interp);
		Rotation = new Vector3 (Rotation.x, Rotation.y + Time.deltaTime * RotSpeed, Rotation.z);
		
		// The near-1 threshold means the float timer does not have to land exactly on zero.
		if (interp > 0.99999f)
			return "idle";
		else
			return state;
	}

	string OnIdle(string state)
	{
		Unit creator = UnitManager.GetUnit(props.GetProp<int>(UnitProperty.CreatorID));
        if (creator == null || creator.LogicState == "dying")
            return "dying";
        

        // Places the lotus one unit behind the creator's facing and half a unit up, spinning at
        // 200 degrees per second.
        Vector3 lotusPos = Quaternion.Euler(creator.Rotation) * Vector3.back;

        Position = creator.Position + lotusPos + Vector3.up * 0.5f;

        Vector3 lotusRotation = Rotation;
        lotusRotation.y += Time.deltaTime * 200.0f;
        Rotation = lotusRotation;

        return state;
	}

    void OnStartIdle(string state)
    {
        if (skillCaster.specialSkills.Count > 0)
        {
            skillCaster.UseSkill(0, props.GetProp<int>(UnitProperty.CreatorID));
        }
        if(skillCaster.specialSkills.Count > 1)
        {
            skillCaster.UseSkill(1, props.GetProp<int>(UnitProperty.CreatorID));
        }
        if (skillCaster.specialSkills.Count > 2)
        {
            skillCaster.UseSkill(2, props.GetProp<int>(UnitProperty.CreatorID));
        }
    }

	void OnStartDying(string state)
	{
		tangShenDir = LevelManager.Instance.TangShen.Position - Position;
		// The distance is measured before y is zeroed, so it includes height.
		tangShenDist = tangShenDir.magnitude;
		tangShenDir.y = 0;
		tangShenDir.Normalize ();
		startPos = Position;
	}

	string OnDying (string state)
	{
		float tangShenMaxMP = LevelManager.Instance.TangShen.props.GetProp<float> (UnitProperty.MP,true);
		
		// If TangShen's MP is already at its max, the lotus disappears without returning anything.
		if(LevelManager.Instance.TangShen.MP >= tangShenMaxMP)
		{
			Destroy();
			
			return string.Empty;
		}

		// Speed acts as an acceleration here: fly speed grows each tick and the distance travelled
		// is the running sum, so the lotus speeds up toward TangShen. At 90% of the distance it
		// restores one MP.
		curFlySpeed += Speed * Time.deltaTime;
		newDist += Time.deltaTime * curFlySpeed;

		Position = Vector3.Lerp(startPos,LevelManager.Instance.TangShen.Position,newDist / tangShenDist);
		Rotation = new Vector3 (Rotation.x, Rotation.y + Time.deltaTime * RotSpeed, Rotation.z);
		
		if(newDist / tangShenDist >0.9f)
		{
			LevelManager.Instance.TangShen.MP += 1;

            AudioManager.Instance.Play("Gameplay_TS_GainLotus");
			Destroy();
			
			return string.Empty;
		}
		return "dying";
	}

    string OnReachedEnd(string state)
	{
		Destroy ();
		GameManager.Instance.GamePoint -= 1;
		return string.Empty;
	}
}
