using UnityEngine;

/// <summary>
/// A projectile lobbed at a spot. It leaves where its skill spawned it and comes down on the
/// TargetPos the skill gave it (the target's position at the moment of the shot), on the arc of
/// a throw at 45 degrees, moving over the ground at its Speed. It does not follow the target. On
/// landing it casts its default skill: at the target unit when it has one still within the
/// skill's reach, at the landing spot when it was aimed at a spot (an area skill then hits
/// everything around it), and at nothing when its target got away. It goes once its skill is
/// done, as a trap does.
/// </summary>
public class FallingProj : Unit
{
    Vector3 startPos;
    Vector3 landPos;
    float flightTime;
    float flownTime;

    public FallingProj()
    {
    }

    public override void Init()
    {
        base.Init();
        logic = new Logic();
        logic.AddLogic("fall", new LogicUpdate(OnFalling));
        logic.AddLogicStart("fall", new LogicCallback(OnStartFalling));
        logic.AddLogic("explode", new LogicUpdate(OnExplode));
        LogicState = "fall";

        skillCaster = new SkillCaster();
        skillCaster.owner = this;
        if (props.HaveProp(UnitProperty.DefaultSkills, false))
        {
            foreach (int skill in props.GetProp<int[]>(UnitProperty.DefaultSkills, false))
                skillCaster.AddDefSkill(skill);
        }
    }

    /// <summary>
    /// The spawning skill sets Position and TargetPos after Init, so the flight is laid out on the
    /// first update.
    /// </summary>
    void OnStartFalling(string oldState)
    {
        startPos = Position;
        landPos = props.HaveProp(UnitProperty.TargetPos, false) ? props.GetProp<Vector3>(UnitProperty.TargetPos, false) : Position;
        landPos.y = 0;
        float speed = Speed;
        float distance = IsoUtility.HoritalDistance(startPos, landPos);
        flightTime = speed > 0 ? distance / speed : 0f;
        flownTime = 0f;

        Vector3 dir = landPos - startPos;
        dir.y = 0;
        if (dir.sqrMagnitude > 1e-4f)
            Rotation = Quaternion.LookRotation(dir, Vector3.up).eulerAngles;
    }

    string OnFalling(string state)
    {
        if (state != "fall")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnFalling");
            return state;
        }

        flownTime += Time.deltaTime;
        float t = flightTime > 0 ? Mathf.Clamp01(flownTime / flightTime) : 1f;
        // A throw at 45 degrees peaks at a quarter of the ground distance, halfway along.
        float peak = IsoUtility.HoritalDistance(startPos, landPos) * 0.25f;
        Vector3 pos = Vector3.Lerp(startPos, landPos, t);
        pos.y = Mathf.Lerp(startPos.y, landPos.y, t) + 4f * peak * t * (1f - t);
        Position = pos;
        Animation = "walk";

        if (t < 1f)
            return state;

        Unit target = props.HaveProp(UnitProperty.TargetID, false) ? TargetUnit : null;
        if (target != null)
        {
            if (target.props.HaveProp(UnitProperty.HP) && target.HP > 0 && skillCaster.CanAttack(target.ID))
            {
                skillCaster.Attack(target.ID);
                return "explode";
            }
        }
        else if ((!props.HaveProp(UnitProperty.TargetID, false) || props.GetProp<int>(UnitProperty.TargetID, false) < 0)
            && skillCaster.CanAttack(ID))
        {
            skillCaster.Attack(ID);
            return "explode";
        }

        // Aimed at a unit that is gone or out of reach, or with no skill that reaches: the shot
        // misses.
        Destroy();
        return string.Empty;
    }

    string OnExplode(string state)
    {
        if (state != "explode")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnExplode");
            return state;
        }
        Skill hit = skillCaster.CurrentUsing();
        if (hit == null || hit.LogicState == string.Empty || hit.LogicState == "skillColdDown")
        {
            Destroy();
            return string.Empty;
        }
        if (hit.LogicState == "skillRelease")
            Animation = "explode";
        return state;
    }
}
