using UnityEngine;

/// <summary>
/// A projectile shot in a straight line. It flies over the ground at its Speed toward where its
/// target was when the skill fired (its TargetPos, or the way it faces when it has none) and keeps
/// going past that point; it does not follow the target. The first live unit of its TargetCamp
/// that comes within reach of its default skill is hit with that skill, and like every projectile
/// it goes once that cast is done; with no hit it goes once it has flown its Range or its LifeTime
/// runs out.
/// </summary>
public class DirectionProj : Projectile
{
    Vector3 direction;
    float flownDistance;

    public override void Init()
    {
        base.Init();
        logic.AddLogic("track", OnFlying);
        logic.AddLogicStart("track", OnStartFlying);
    }

    /// <summary>
    /// The spawning skill sets Position, Rotation and TargetPos after Init, so the direction is
    /// taken on the first update.
    /// </summary>
    void OnStartFlying(string oldState)
    {
        direction = Vector3.zero;
        if (props.HaveProp(UnitProperty.TargetPos, false))
        {
            direction = props.GetProp<Vector3>(UnitProperty.TargetPos, false) - Position;
            direction.y = 0;
        }
        if (direction.sqrMagnitude < 1e-4f)
        {
            direction = Quaternion.Euler(Rotation) * Vector3.forward;
            direction.y = 0;
        }
        direction.Normalize();
        Rotation = Quaternion.LookRotation(direction, Vector3.up).eulerAngles;
        flownDistance = 0f;
    }

    string OnFlying(string state)
    {
        if (props.HaveProp(UnitProperty.LifeTime, false))
        {
            float lifeTime = props.GetProp<float>(UnitProperty.LifeTime, false) - Time.deltaTime;
            props.SetProp<float>(UnitProperty.LifeTime, lifeTime, false);
            if (lifeTime < 0)
            {
                Destroy();
                return string.Empty;
            }
        }

        float step = Speed * Time.deltaTime;
        Position += direction * step;
        flownDistance += step;

        Unit hit = null;
        float nearest = float.MaxValue;
        Unit[] units = UnitManager.SearchUnit(Position, 0, delegate(Unit u)
        {
            return u != this && u.props.HaveProp(UnitProperty.Camp) && Camps.IsLayerCompatible(u.Camp, TargetCamp)
                && u.props.HaveProp(UnitProperty.HP) && u.HP > 0;
        });
        foreach (Unit u in units)
        {
            float distance = IsoUtility.HoritalDistance(u.Position, Position);
            if (distance < nearest && skillCaster.CanAttack(u.ID))
            {
                nearest = distance;
                hit = u;
            }
        }
        if (hit != null)
        {
            skillCaster.Attack(hit.ID);
            return "skillCasting";
        }

        if (props.HaveProp(UnitProperty.Range, false) && flownDistance >= props.GetProp<float>(UnitProperty.Range, false))
        {
            Destroy();
            return string.Empty;
        }
        return state;
    }
}
