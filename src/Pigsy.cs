/*
 * Hero variant that heals by eating while idle and gains a buff when its HP is high. A countdown
 * armed from StartRegenTime runs only while the hero is idle, hurt and not losing HP. When it
 * expires, it adds the eat buff and plays "eat"; that breaks the idle condition on the next tick,
 * which re-arms the countdown.
 */
using UnityEngine;

public class Pigsy : Hero {

    float originalHP = 0;
    /// <summary>
    /// float.MaxValue marks an unarmed countdown, which never ticks.
    /// </summary>
    float timer = float.MaxValue;

    int eatBuff = 1030;
    int highHpBuff = 1032;

    public override void Init()
    {
        base.Init();
        logic.AddLogicEnd("idle", OnIdleEnd);
        props.AddPropChangeCallbacks(UnitProperty.HP, new PropChangeDetector(HPFullDetector), new PropChangeCallback(HPFullCallback));
    }

    protected override string OnIdle(string state)
    {
        string ret = base.OnIdle(state);
        if(ret == "idle" && Animation == "idle" && HP < MaxHP && HP >= originalHP)
        {
            //if not eaten, timer keep ticking
            if (timer != float.MaxValue)
            {
                timer -= Time.deltaTime;
            }

            if(timer < 0)
            {
                buffResolver.AddBuff(eatBuff, ID);
                Animation = "eat";

                originalHP = HP;
            }
        }
        else
        {
            if(props.HaveProp(UnitProperty.StartRegenTime))
                timer = props.GetProp<float>(UnitProperty.StartRegenTime);
            originalHP = HP;
        }

        return ret;
    }

    void OnIdleEnd(string state)
    {
        if (props.HaveProp(UnitProperty.StartRegenTime))
            timer = props.GetProp<float>(UnitProperty.StartRegenTime);
    }

    bool HPFullDetector(UnitProperty prop, object origValue, object curValue)
    {
        float currHp = (float)curValue;
        float hpMax = props.GetProp<float>(UnitProperty.HP, true);

        // For example, 160 of 200 HP is 0.8, which is above 0.75; this triggers only when Level is
        // above 0.
        return (currHp / hpMax > 0.75f && props.HaveProp(UnitProperty.Level) && props.GetProp<int>(UnitProperty.Level) > 0);
    }

    object HPFullCallback(UnitProperty prop, object origValue, object curValue, int instigator)
    {
        buffResolver.AddBuff(highHpBuff, ID);
        return curValue;
    }
}
