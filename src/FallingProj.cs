using UnityEngine;

/// <summary>
/// A projectile lobbed at a spot. It leaves where its skill spawned it and comes down on the
/// TargetPos the skill gave it (the target's position at the moment of the shot), on the arc of
/// a throw at 45 degrees, moving over the ground at its Speed. It does not follow the target. On
/// landing it casts its default skill: at the target unit when it has one still within the
/// skill's reach, at the landing spot when it was aimed at a spot (an area skill then hits
/// everything around it), and at nothing when its target got away. Like every projectile it goes
/// once that cast is done.
/// </summary>
public class FallingProj : Projectile
{
    Vector3 startPos;
    Vector3 landPos;
    float flightTime;
    float flownTime;

    public override void Init()
    {
        base.Init();
        logic.AddLogic("track", OnFalling);
        logic.AddLogicStart("track", OnStartFalling);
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
        flightTime = speed > 0 ? IsoUtility.HoritalDistance(startPos, landPos) / speed : 0f;
        flownTime = 0f;
        mover.FaceTo(landPos);
    }

    string OnFalling(string state)
    {
        flownTime += Time.deltaTime;
        float t = flightTime > 0 ? Mathf.Clamp01(flownTime / flightTime) : 1f;
        // A throw at 45 degrees peaks at a quarter of the ground distance, halfway along.
        float peak = IsoUtility.HoritalDistance(startPos, landPos) * 0.25f;
        Vector3 pos = Vector3.Lerp(startPos, landPos, t);
        pos.y = Mathf.Lerp(startPos.y, landPos.y, t) + 4f * peak * t * (1f - t);
        Position = pos;

        if (t < 1f)
            return state;

        Unit target = props.HaveProp(UnitProperty.TargetID, false) ? TargetUnit : null;
        if (target != null)
        {
            if (target.props.HaveProp(UnitProperty.HP) && target.HP > 0 && skillCaster.CanAttack(target.ID))
            {
                skillCaster.Attack(target.ID);
                return "skillCasting";
            }
        }
        else if ((!props.HaveProp(UnitProperty.TargetID, false) || props.GetProp<int>(UnitProperty.TargetID, false) < 0)
            && skillCaster.CanAttack(ID))
        {
            skillCaster.Attack(ID);
            return "skillCasting";
        }

        // Aimed at a unit that is gone or out of reach, or with no skill that reaches: the shot
        // misses.
        Destroy();
        return string.Empty;
    }
}
