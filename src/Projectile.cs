/*
 * Homing projectile that starts in "track" and chases TargetUnit at a fixed height of 1. It
 * destroys itself when its LifeTime runs out, when the target is missing or dead, or when it
 * cannot attack and the target is farther than Range. Once it can attack, it casts and switches to
 * skillCasting; when that casting would go back to "track", it is destroyed instead.
 */
using UnityEngine;

public class Projectile : AggresiveUnit {

    public override void Init()
    {
        base.Init();
        logic.AddLogic("idle", OnIdle);
        logic.AddLogic("skillCasting", OnSkillCasting);
        logic.AddLogic("track", OnTracking);
        LogicState = "track";
    }

    string OnIdle(string state)
    {
        // Idle with no target leaves nothing to act on, so the projectile removes itself.
        if (TargetUnit == null)
        {
            Destroy();
            return string.Empty;
        }
        return base.OnIdle(state);
    }

    string OnSkillCasting(string state)
    {
        string ret = base.OnSkillCasting(state);
        if (ret == "track")
        {
            Destroy();
            return string.Empty;
        }
        else
        {
            return ret;
        }
    }

    string OnTracking( string state)
    {
        if (state != "track")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnTracking");
            return state;
        }

        if (props.HaveProp(UnitProperty.LifeTime))
        {
            float lifeTime = props.GetProp<float>(UnitProperty.LifeTime);
            lifeTime -= Time.deltaTime;
            props.SetProp(UnitProperty.LifeTime, lifeTime);
            if (lifeTime < 0)
            {
                Destroy();
                return string.Empty;
            }
        }

        Unit curTarget = TargetUnit;

        if (curTarget == null)
        {
            Destroy();
            return string.Empty;
        }
        if (curTarget.HP <= 0)
        {
            TargetUnit = null;
            Destroy();
            return string.Empty;
        }
        if (mover != null)
        {
            mover.MoveTo(curTarget);
            mover.FaceTo(curTarget);

            // The height is pinned to y = 1 after each move, so the projectile flies level.
            Position = new Vector3(Position.x, 1, Position.z);
        }

        if (skillCaster.CanAttack(curTarget.ID))
        {
            skillCaster.Attack(curTarget.ID);
            return "skillCasting";
        }
        else
        {
            // Uses horizontal distance only, so height differences do not count against Range.
            if (IsoUtility.HoritalDistance(curTarget.Position, Position) > props.GetProp<float>(UnitProperty.Range))
            {
                Destroy();
                return string.Empty;
            }
        }

        return "track";
    }
}
