/*
 * Hero unit whose death is a timed knock-out rather than a removal. Entering dying zeroes its own
 * UnitBlock and adds buff 1006. Each dying tick releases the target, counts HeroRecoverTime down
 * behind a revive time bar, and returns idle once that time is used up. Leaving dying restores the
 * HP and UnitBlock defaults, clears all buffs and removes the bar.
 */
using UnityEngine;

public class Hero : AggresiveUnit
{
    HeroReviveFXCtrl mCsReviveFXCtrl;
    float mReviveNeedTime;

    public override void Init()
    {
        base.Init();
        logic.AddLogicStart("dying", OnStartDying);
        logic.AddLogicEnd("dying", OnDyingEnd);
        // Buff 30 is always applied, then any buffs the current level mode supplies; a null array
        // adds none.
        buffResolver.AddBuff(30, ID);

        int[] modeBuffs = LevelManager.Instance.ModeHeroBuff();
        if (modeBuffs != null)
            foreach( int buffid in modeBuffs )
                buffResolver.AddBuff(buffid, ID);
    }


    void OnStartDying(string oldState)
    {
        props.SetProp<int>(UnitProperty.UnitBlock, 0);
        buffResolver.AddBuff(1006, ID);
    }

    protected override string OnDying(string state)
    {
        if (state != "dying")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnDying");
            return state;
        }

        Unit curTarget = TargetUnit;
        if (curTarget != null)
        {
            bool ignoreBlock = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
            // Unless IgnoreBlock is present and true, the target's UnitBlock count goes up by one
            // as the hero lets go of it.
            if (curTarget.props.HaveProp(UnitProperty.UnitBlock) && !ignoreBlock)
            {
                curTarget.props.SetProp<int>(UnitProperty.UnitBlock, curTarget.props.GetProp<int>(UnitProperty.UnitBlock) + 1);
            }
            TargetUnit = null;
        }

        // Without HeroRecoverTime this method keeps the hero in dying.
        if (!props.HaveProp(UnitProperty.HeroRecoverTime))
        {
            return state;
        }

        // The first dying tick switches to the death animation and resets HeroRecoverTime to its
        // default, so each knock-out waits the full time.
        if (Animation != "death")
        {
            Animation = "death";
            props.SetPropertyToDef(UnitProperty.HeroRecoverTime);
        }

        float needWaitTime = props.GetProp<float>(UnitProperty.HeroRecoverTime);
        float curWaitTime = needWaitTime - Time.deltaTime;
        props.SetProp<float>(UnitProperty.HeroRecoverTime, curWaitTime);

        if( mCsReviveFXCtrl == null )
        {
            IsoRenderer csReviveFX = VFXPlayer.Play("FX_HeroRevive", Position, Quaternion.identity, false);
            mCsReviveFXCtrl = csReviveFX.RenderObj.GetComponent<HeroReviveFXCtrl>();

            // The total time is captured once, together with the FX, so the bar fills as 1 -
            // remaining/total; for example, 5 s total with 2.5 s left gives 0.5.
            mReviveNeedTime = needWaitTime;
        }

        mCsReviveFXCtrl.SetTimeBarValue(1.0f - curWaitTime/mReviveNeedTime);

        float revealTime = 0.5f;
        // Fires on the single tick where the countdown crosses 0.5 s.
        if( needWaitTime > revealTime && curWaitTime <= revealTime )
        {
            VFXPlayer.Play("FX_tower_spawn", Position, Quaternion.Euler(Rotation), false);
        }

        if (curWaitTime <= 0)
        {
            return "idle";
        }

        return state;
    }

    void OnDyingEnd(string newState)
    {
        props.SetPropertyToDef(UnitProperty.HP);
        props.SetPropertyToDef(UnitProperty.UnitBlock);
        buffResolver.ClearAllBuff();

        AudioManager.Instance.Play("Hero_Generic_Recover");

        mCsReviveFXCtrl.DestroyTimeBar();
        mCsReviveFXCtrl = null;
    }

    public override bool isLogicTransitionValid(string fromState, string toState)
    {
        // A dying hero cannot transform; every other transition is allowed.
        if (fromState == "dying" && toState == "transform")
        {
            return false;
        }
        return true;
    }
}
