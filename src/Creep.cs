/*
 * Drives an enemy unit along one of the level's paths and lets it steal lotus units from TangShen.
 * Each idle tick moves toward Pathes[pathId][pathNodeIndex] and advances the index once the unit
 * is within 0.1 of that node. Past the last node, the PathEndBehavior property chooses between
 * escaping, looping or plain idling. When TangShen is within LotusDetectRange, still has MP and
 * the creep has spare LotusCapacity, the state becomes "takeLotus": its start hook spawns the
 * lotuses, and its tick waits out TakeLotusTime before going back to idle. An HP change callback
 * turns a death into orbs, kill value and score.
 */
using UnityEngine;
using System.Collections.Generic;


public class Creep:AggresiveUnit
{
    public int monsterId;

    public int pathId;
    public int pathNodeIndex;

    //-----------------------------
    bool isAttackTang;
    bool isTakedLotus;

    List<Unit> lotuses = new List<Unit>();

    /// <summary>
    /// Shared by every creep, so the chain-kill check compares against the latest death of any
    /// creep, not only this one.
    /// </summary>
    static float lastCreepDeathTime = 0;

    public override void Init()
    {
        base.Init();

        isAttackTang = false;
        isTakedLotus = false;

        // CreepDiedCallback runs whenever the IsUnitDied detector accepts an HP change.
        props.AddPropChangeCallbacks(UnitProperty.HP,
                                     new PropChangeDetector(IsUnitDied),
                                     new PropChangeCallback(CreepDiedCallback));

        // The start hook spawns the lotuses once on entry to takeLotus; the per-tick handler only
        // counts time down.
        logic.AddLogic("takeLotus", OnTakingLotus);
        logic.AddLogicStart("takeLotus", OnStartTakingLotus);
        logic.AddLogicStart("skillCasting", OnStartSkillCasting);
    }

    void OnStartSkillCasting(string state)
    {
        if(TargetUnit != null)
        {
            if (TargetUnit.TypeID == LevelManager.Instance.TangShen.TypeID)
            {
                isAttackTang = true;
            }
        }

    }
    protected override string OnIdle(string state)
    {
        if (state != "idle")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnIdle");
            return state;
        }

        List<Vector3> pathNodes = LevelManager.Instance.Pathes[pathId];
        // A pathNodeIndex past the end of the list means the creep has passed its final node.
        if (pathNodeIndex >= pathNodes.Count)
        {
            // With no PathEndBehavior the creep escapes. Its orb value still goes into
            // totalKillValue, but no orbs are added. It is destroyed, and each lotus it carries is
            // switched to "reached", which in Lotus removes the lotus and costs a GamePoint.
            if (!props.HaveProp(UnitProperty.PathEndBehavior))
            {
                //Level Up Calculate
                LevelUpMonsterTable idSearchTbl = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpMonsterTable) as LevelUpMonsterTable;
                LevelUpMonster levelUpMonstrTabel = idSearchTbl.allTableDic[typeID];

                int totalGetGem = GlobalFormula.CalcMonsterCreateOrbNum(levelUpMonstrTabel.basicCreateOrb, 
                                                                          GameManager.currentLevelStrength.monsterLevel, 
                                                                          GameManager.currentLevelStrength.monsterStar);

                GameManager.Instance.totalKillValue += totalGetGem;

                Destroy();
                foreach (Unit lotus in lotuses)
                {
                    lotus.LogicState = "reached";
                }
                return state;
            }
            else
            {
                string endBehavior = props.GetProp<string>(UnitProperty.PathEndBehavior);
                if ( endBehavior == "circle")
                {
                    // Looping restarts at node 0, and returning at once skips the movement and
                    // lotus checks for this tick.
                    pathNodeIndex = 0;
                    return state;
                }
                else if(endBehavior == "idle")
                {
                    return base.OnIdle(state);
                }
            }
        }
        else
        {
            mover.MoveTo(pathNodes[pathNodeIndex]);
        }

        // The index advances only when the creep is within 0.1 of the node; the next tick then
        // issues MoveTo toward the following node.
        float dist = Vector3.Distance(Position, pathNodes[pathNodeIndex]);
        if (dist < 0.1f)
        {
            pathNodeIndex++;
        }

        Unit TangSeng = LevelManager.Instance.TangShen;
        float tangSengDist = Vector3.Distance(Position, TangSeng.Position);
        // A missing LotusCapacity leaves the capacity at 0, so such creeps never enter takeLotus.
        int lotusCapacity = 0;
        if (props.HaveProp(UnitProperty.LotusCapacity))
        {
            lotusCapacity = props.GetProp<int>(UnitProperty.LotusCapacity);
        }
        if (lotuses.Count < lotusCapacity
            && LevelManager.Instance.LotusDetectRange > tangSengDist
            && TangSeng.MP > 0)
        {
            return "takeLotus";//to make the logic more aligned with the whole thing.
        }
        else
        {
            state = base.OnIdle(state);
            if (state == "idle")
            {
                Animation = "walk";
            }
        }
        return state;
    }

    void OnStartTakingLotus(string state)
    {
        TakeLotus();
    }

    string OnTakingLotus(string state)
    {
        if (!props.HaveProp(UnitProperty.TakeLotusTime))
        {
            return "idle";
        }
        // TakeLotusTime is used up in place on the unit's props, so it acts as the remaining wait;
        // once it drops below zero the creep returns to idle.
        float curTime = props.GetProp<float>(UnitProperty.TakeLotusTime);
        string curAnim = props.GetProp<string>(UnitProperty.TakeLotusAnim);
        curTime -= Time.deltaTime;
        props.SetProp<float>(UnitProperty.TakeLotusTime, curTime);

        if (curTime < 0)
        {
            return "idle";
        }
        if (Animation != curAnim)
        {
            Animation = curAnim;
            AudioManager.Instance.Play("Gameplay_TS_LoseLotus");
        }
        mover.FaceTo(LevelManager.Instance.TangShen);

        return state;
    }

    void TakeLotus()
    {
        // Spawns lotuses until the count reaches capacity or TangShen's MP is no longer above
        // zero.
        int lotusMax = props.GetProp<int>(UnitProperty.LotusCapacity);
        while (LevelManager.Instance.TangShen.MP > 0 &&
            lotuses.Count < lotusMax)
        {
            Unit lotus = UnitManager.CreateUnit(10541);
            lotus.props.SetProp<int>(UnitProperty.CreatorID, ID);
            lotus.Position = LevelManager.Instance.TangShen.Position + Vector3.up;
            lotus.Rotation = LevelManager.Instance.TangShen.Rotation;
            // Both the plain and the true-flagged CStateTimer entries are set to TakeLotusTime;
            // Lotus divides one by the other to get its flight progress.
            float takeTime = props.GetProp<float>(UnitProperty.TakeLotusTime);
            lotus.props.SetProp<float>(UnitProperty.CStateTimer, takeTime);
            lotus.props.SetProp<float>(UnitProperty.CStateTimer, takeTime, true);
            lotuses.Add(lotus);
            // Clears the TangSeng bit from TargetCamp, so after taking lotuses this creep stops
            // choosing TangSeng's camp as a target.
            TargetCamp &= ~Camps.NameToValue("TangSeng");
            isTakedLotus = true;
        }
    }

    object CreepDiedCallback(UnitProperty prop, object origValue, object newValue, int instigator)
    {
        if (prop!= UnitProperty.HP)
        {
            OutLog.Instance.LogError("UnitDiedCallback should always use on prop " + UnitProperty.HP);
            return newValue;
        }

        // Only units with KillValue pay out. The amount comes from the monster's basicCreateOrb
        // scaled by the current level strength, not from KillValue itself.
        if (props.HaveProp(UnitProperty.KillValue))
        {
            //Level Up Calculate
            LevelUpMonsterTable idSearchTbl = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpMonsterTable) as LevelUpMonsterTable;
            LevelUpMonster levelUpMonstrTabel = idSearchTbl.allTableDic[typeID];

            int totalGetGem = GlobalFormula.CalcMonsterCreateOrbNum(levelUpMonstrTabel.basicCreateOrb, 
                                                                      GameManager.currentLevelStrength.monsterLevel, 
                                                                      GameManager.currentLevelStrength.monsterStar);


            GameManager.Instance.AddOrb(totalGetGem);
            GameManager.Instance.totalKillValue += totalGetGem;
            
            float gainScore = totalGetGem;

            float curTime = Time.time;
            // Deaths less than 0.1 s apart double the score. For example, a death at 10.00 s
            // followed by one at 10.05 s means the second death gains 2 × its orbs.
            bool isChainKill = (curTime - lastCreepDeathTime) < 0.1f ;
            lastCreepDeathTime = curTime;

            gainScore *= (isChainKill? 2 :1);
            GameManager.Instance.totalScore += gainScore;
            GameManager.Instance.totalKillCount++;
            if (GameManager.Instance.isGateMode)
                GameManager.Instance.checkScoreAchievement();
        }
        return newValue;
    }
}
