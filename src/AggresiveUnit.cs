/*
 * A unit driven by a string-keyed state machine. Init registers a handler for each state, along
 * with property-change callbacks, skills, a mover and invisibility masks, and then starts the unit
 * in "spawn". Each frame handler takes the current state name and returns the next one, so the
 * returned string is what moves the unit between states. Targeting works through a UnitBlock
 * counter kept on each target. Claiming a target decrements it, releasing one increments it, and
 * SearchTarget passes over units whose counter has reached zero. Death starts from the HP
 * callback, which switches the unit to "dying". OnLogicChangeCallback then keeps it there unless
 * the new state is "idle".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AggresiveUnit : Unit
{
    /// <summary>
    /// Radius VisibilityCheck searches for units of TargetCamp; any such unit inside it reveals an
    /// invisible unit.
    /// </summary>
    protected float inviDetectDistance = 4;
    /// <summary>
    /// Countdown for the death animation, loaded on the first "dying" frame and reduced every frame
    /// after.
    /// </summary>
    private float dieAnimTimer;
    /// <summary>
    /// Effect started when stun begins, kept so StopStunVFX can stop and destroy it when stun ends.
    /// </summary>
    private IsoRenderer stuneParticle;
    private Unit transUnit;
    /// <summary>
    /// Set in Init when Camp overlaps the invisible layers; only such units ever switch visibility
    /// in VisibilityCheck.
    /// </summary>
    protected bool invisibility;
    /// <summary>
    /// Camp without its invisible bits, used whenever the unit must be visible, such as when
    /// leaving idle or when revealed.
    /// </summary>
    protected int noInviMask;
    /// <summary>
    /// Camp's invisible bits only, after Init narrows it; for example, Monsters|Invisible gives
    /// Invisible here and Monsters in noInviMask.
    /// </summary>
    protected int inviMask;
    /// <summary>
    /// Copied to the unit spawned on death, but only in gate mode and for one type ID.
    /// </summary>
    public int towerOrder;

    /// <summary>
    /// Half-second countdown for the "swing" state, set in OnStartSwing.
    /// </summary>
    private float swingTimer;

    public AggresiveUnit()
    {

    }

    public override void Init()
    {
        // The base set-up runs before any handler or callback below is registered.
        base.Init();
        // AddLogic binds a state name to a per-frame handler that returns the next state;
        // AddLogicStart and AddLogicEnd bind hooks that receive the old state name.
        logic = new Logic();
        logic.AddLogic("idle", OnIdle);
        logic.AddLogic("track", OnTracking);
        logic.AddLogic("skillCasting", OnSkillCasting);
        logic.AddLogic("dying", OnDying);
        logic.AddLogicStart("dying", OnStartDying);
        logic.AddLogic("SelfDestroy", OnSelfDestroy);
        logic.AddLogic("stunned", OnStunned);
        logic.AddLogic("frozen", OnFrozen);
        logic.AddLogic("swing", OnSwing);
        logic.AddLogic("spawn", OnSpawn);
        logic.AddLogic("MoveTo", OnMoveTo);
        logic.AddLogicStart("swing", OnStartSwing);
        logic.AddLogicStart("stunned", OnStartStunned);
        logic.AddLogicStart("spawn", OnStartSpawn);
        logic.AddLogicEnd("stunned", OnEndStunned);
        logic.AddLogicEnd("idle", OnEndIdle);
        logic.AddLogic("transform", OnTransform);
        logic.AddLogicStart("transform", OnStartTransform);
        
        // IsUnitDied acts as the filter, so UnitDiedCallback runs only when HP crosses from above
        // zero to zero or below.
        props.AddPropChangeCallbacks(UnitProperty.HP, IsUnitDied, UnitDiedCallback);
        // Any change of target clears the skill caster's combo state.
        props.AddPropChangeCallbacks(UnitProperty.TargetID, OnTargetChangeDetect, OnTargetChangeCallback);
        props.AddPropChangeCallbacks(UnitProperty.Animation, OnWalkAnimDetect, OnWalkAnimCallback);
        // No detector is given; OnLogicChangeCallback itself decides whether to keep the requested
        // state.
        props.AddPropChangeCallbacks(UnitProperty.LogicState, null, OnLogicChangeCallback);

        // Every unit begins in "spawn", which OnSpawn leaves once SpawnTime runs out or at once if
        // there is none.
        LogicState = "spawn";

        skillCaster = new SkillCaster();
        skillCaster.owner = this;
        if (props.HaveProp(UnitProperty.DefaultSkills, false))
        {
            int[] skills = props.GetProp<int[]>(UnitProperty.DefaultSkills);
            foreach (int skill in skills)
            {
                skillCaster.AddDefSkill(skill);
            }
        }

        if (props.HaveProp(UnitProperty.SpecialSkills, false))
        {
            int[] skills = props.GetProp<int[]>(UnitProperty.SpecialSkills);
            foreach (int skill in skills)
            {
                skillCaster.AddSpecSkill(skill);
            }
            // Special skills start in cooldown, and UseSpecialSkill only picks skills whose
            // LogicState is empty, so none can fire on the first frame.
            foreach(Skill skill in skillCaster.specialSkills)
            {
                skill.LogicState = "skillColdDown";
            }
        }

        if (props.HaveProp(UnitProperty.CommandSkills, false))
        {
            int[] skills = props.GetProp<int[]>(UnitProperty.CommandSkills);
            foreach (int skill in skills)
            {
                skillCaster.AddCmdSkill(skill);
            }
        }

        // Handlers still check mover for null before using it.
        mover = new Mover();
        mover.Init(this);

        inviMask = Camps.NameToValue("Invisible") | Camps.NameToValue("HeroInvisible");
        invisibility = Camps.IsLayerCompatible(Camp, inviMask);
        // noInviMask has to be computed from the full invisible mask before the next line narrows
        // inviMask to Camp's bits.
        noInviMask = Camp & (~inviMask);
        inviMask = Camp & inviMask;
        if (invisibility)
        {
            // A unit that starts invisible keeps only its invisible bits until OnEndIdle or
            // VisibilityCheck reveals it.
            Camp = inviMask;
        }
    }

    protected string OnSpawn(string state)
    {
        // Without SpawnTime the spawn phase is skipped and the unit goes straight to idle.
        if (!props.HaveProp(UnitProperty.SpawnTime, false))
        {
            return "idle";
        }
        float spawnTime = props.GetProp<float>(UnitProperty.SpawnTime);
        spawnTime -= Time.deltaTime;
        // The reduced time is written back so the countdown carries across frames; for example,
        // 1.0 at a deltaTime of 0.02 lasts about 50 frames.
        props.SetProp<float>(UnitProperty.SpawnTime, spawnTime, false);
        Animation = "spawn";
        // The check is strictly below zero, so a value of exactly 0 stays in "spawn" for one more
        // frame.
        if (spawnTime < 0)
        {
            return "idle";
        }
        return state;
    }

    protected void OnStartSpawn(string state)
    {
        if (props.HaveProp(UnitProperty.SkillSfx, false))
        {
            // SkillSfx picks which row of the unit audio table is used; the spawn sound plays only
            // if that row has a Spaw entry.
            int skillsfx = props.GetProp<int>(UnitProperty.SkillSfx, false);
            AudioAdjustment adjust = UnitManager.GetUnitAudio(skillsfx, UnitAudioType.Spaw);
            if (adjust != null)
            {
                AudioManager.Instance.Play(adjust, false);
            }
        }
    }

    protected virtual string OnIdle(string state)
    {
        // A handler called under the wrong state name logs the error and returns that same name
        // unchanged.
        if (state != "idle")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnIdle");
            return state;
        }

        // Ready special skills take priority over ordinary targeting.
        if (UseSpecialSkill())
        {
            return "skillCasting";
        }

        // A unit without Range never searches for targets and skips the visibility check below.
        if (!props.HaveProp(UnitProperty.Range, false))
        {
            return "idle";
        }

        bool ignoreAttack = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
        Unit target = SearchTarget();
        if (target != null)
        {
            props.SetProp<int>(UnitProperty.TargetID, target.ID);
            // Claiming a target consumes one of its block slots; tracking, skill casting and dying
            // give the slot back when the target is let go.
            if (target.props.HaveProp(UnitProperty.UnitBlock) && !ignoreAttack)
            {
                target.props.SetProp<int>(UnitProperty.UnitBlock, target.props.GetProp<int>(UnitProperty.UnitBlock) - 1);
            }
            return "track";
        }

        // With no target, the unit walks toward TargetPos and stops within 0.1 of it.
        if (props.HaveProp(UnitProperty.TargetPos))
        {
            Vector3 tarPos = props.GetProp<Vector3>(UnitProperty.TargetPos);
            if (Vector3.Distance(Position, tarPos) < 0.1)
            {
                Animation = "idle";
            }
            else
            {
                if (mover != null)
                {
                    mover.MoveTo(tarPos);
                    Animation = "walk";
                }
            }
        }
        else
        {
            Animation = "idle";
        }

        // Runs only on frames where no target was found, since finding one returns "track" above.
        VisibilityCheck();

        return "idle";
    }

    private void OnEndIdle(string oldState)
    {
        // Leaving idle for any state drops the invisible bits, so the unit is seen while it
        // tracks, casts, moves or is stunned.
        Camp = noInviMask;
    }

    protected virtual string OnTracking(string state)
    {
        if (state != "track")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnAttack");
            return state;
        }

        // Idle is the default animation; the approach branch below switches it to walk.
        Animation = "idle";

        if (UseSpecialSkill())
        {
            return "skillCasting";
        }

        Unit target = TargetUnit;
        if (target == null)
        {
            return "idle";
        }

        // A dead target is dropped and the unit returns to idle to search again.
        if (target.HP <= 0)
        {
            TargetUnit = null;
            return "idle";
        }

        // When the caster can attack now, the attack starts and the state changes to skillCasting.
        if (skillCaster.CanAttack(target.ID))
        {
            skillCaster.Attack(target.ID);
            return "skillCasting";
        }

        // A target beyond Range is given up, and its block slot is returned before the target is
        // cleared.
        if (Vector3.Distance(target.Position, Position) > props.GetProp<float>(UnitProperty.Range))
        {
            bool ignoreAttack = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
            if (target.props.HaveProp(UnitProperty.UnitBlock) && !ignoreAttack)
            {
                target.props.SetProp<int>(UnitProperty.UnitBlock, target.props.GetProp<int>(UnitProperty.UnitBlock) + 1);
            }
            TargetUnit = null;
            return "idle";
        }

        // Reached only when the target is alive, within Range, but cannot be attacked yet, so the
        // unit closes in.
        Animation = "walk";
        if (mover != null)
        {
            mover.MoveTo(target);
        }

        return "track";
    }

    protected virtual string OnSkillCasting(string state)
    {
        if (state != "skillCasting")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnSkillCast");
            return state;
        }

        // With no skill in use, the unit returns to idle.
        Skill skill = skillCaster.CurrentUsing();
        if (skill == null)
        {
            return "idle";
        }

        // The unit faces the skill's target unit if there is one, otherwise the skill's TargetPos
        // if set.
        if (mover != null)
        {
            Unit skillTarget = skill.TargetUnit;
            if (skillTarget != null)
            {
                mover.FaceTo(skillTarget);
            }
            else if (skill.props.HaveProp(UnitProperty.TargetPos))
            {
                mover.FaceTo(skill.props.GetProp<Vector3>(UnitProperty.TargetPos));
            }
        }

        // Animation names are built from the skill name, so a skill named "fire" plays
        // "fire_prepear" and then "fire_release".
        if (skill.LogicState == "skillPrepear" && skill.props.GetProp<float>(UnitProperty.SkillPrepareTime, true) > 0)
        {
            Animation = skill.Name + "_prepear";
        }
        else if (skill.LogicState == "skillRelease" && skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, true) > 0)
        {
            // A release phase with no release animation time shows idle instead.
            if (skill.props.GetProp<float>(UnitProperty.SkillReleaseAnimTime) > 0)
            {
                Animation = skill.Name + "_release";
            }
            else
            {
                Animation = "idle";
            }
        }
        else if (skill.LogicState == string.Empty || skill.LogicState == "skillColdDown")
        {
            bool ignoreAttack = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
            // With a current target, the search only accepts a unit of strictly higher threat than
            // that target; with none, -9999 lets any unit qualify.
            int ignoreThreat = -9999;
            if (TargetUnit != null)
            {
                ignoreThreat = 0;
                if (TargetUnit.props.HaveProp(UnitProperty.ThreatLevel))
                {
                    ignoreThreat = TargetUnit.props.GetProp<int>(UnitProperty.ThreatLevel);
                } 
            }
            Unit lastTarget = SearchTarget(ignoreThreat);
            if (lastTarget != null)
            {
                // When the unit switches targets, the old target's block slot goes back (+1) and
                // the new target's is taken (-1).
                if (TargetUnit != null && TargetUnit.props.HaveProp(UnitProperty.UnitBlock) && !ignoreAttack)
                {
                    TargetUnit.props.SetProp<int>(UnitProperty.UnitBlock, TargetUnit.props.GetProp<int>(UnitProperty.UnitBlock) + 1);
                }
                if (lastTarget.props.HaveProp(UnitProperty.UnitBlock) && !ignoreAttack)
                {
                    lastTarget.props.SetProp<int>(UnitProperty.UnitBlock, lastTarget.props.GetProp<int>(UnitProperty.UnitBlock) - 1);
                }
                TargetUnit = lastTarget;
            }
            // Returns "track" even when no better target is found, so the unit keeps its current
            // one.
            return "track";
        }

        return state;
    }

    private void OnStartDying(string oldState)
    {
        // Everything in this hook, including the achievement event, happens only when DeathVFX is
        // set.
        if (props.HaveProp(UnitProperty.DeathVFX, false))
        {
            IsoRenderer effect = VFXPlayer.Play(props.GetProp<string>(UnitProperty.DeathVFX, false), Position, Quaternion.identity, false);
            int monstersMask = Camps.NameToValue("Monsters") | Camps.NameToValue("Invisible");
            Transform priceTranform = effect.RenderObj.transform.FindChild("price");
            // The orb reward label is filled in only when the effect has a "price" child and this
            // unit's camp matches Monsters or Invisible.
            if(priceTranform != null && Camps.IsLayerCompatible(this.Camp, monstersMask))
            {
                UILabel priceLabel = priceTranform.GetComponent<UILabel>();
                if (priceLabel != null)
                {
                    LevelUpMonsterTable table = (LevelUpMonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpMonsterTable);
                    LevelUpMonster monster = table.allTableDic[this.typeID];
                    // The reward comes from the monster's base orb value combined with the current
                    // level's monster level and star.
                    int monsterPrice = GlobalFormula.CalcMonsterCreateOrbNum(monster.basicCreateOrb, GameManager.currentLevelStrength.monsterLevel, GameManager.currentLevelStrength.monsterStar);
                    priceLabel.text = "+" + monsterPrice;
                }
            }

            // For this one type ID, a chest is created at the unit's render object, and in gate
            // mode it is also counted as a gate chest.
            if (this.typeID == 33500)
            {
                var renderer = this.gobj_Unit.GetComponent<IsoRenderer>();
                ChestController.Instance.CreateChest(renderer.RenderObj);
                if (GameManager.Instance.isGateMode)
                {
                    SpawnManager.Instance.AddGateChest();
                }
            }

            // 成就统计
            var conditionCamp = new AchievementCondition(AchievementConditionType.Camp, this.Camp.ToString());
            // Submits a single death event for a Unit, with the unit's camp as the only condition.
            var conditionList = new List<AchievementCondition>() { conditionCamp };
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Death, 1, conditionList); 
        }
    }


    protected virtual string OnDying(string state)
    {
        if (state != "dying")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnDying");
            return state;
        }
        // The target's block slot is returned once; clearing TargetUnit makes later dying frames
        // skip this.
        Unit tarUnit = TargetUnit;
        if (tarUnit != null)
        {
            bool ignoreAttack = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
            if (tarUnit.props.HaveProp(UnitProperty.UnitBlock) && !ignoreAttack)
            {
                tarUnit.props.SetProp<int>(UnitProperty.UnitBlock, tarUnit.props.GetProp<int>(UnitProperty.UnitBlock) + 1);
            }
            TargetUnit = null;
        }

        // Only the first dying frame sets the animation, plays the sound and loads the timer,
        // because later frames already show "death".
        if (Animation != "death")
        {
            Animation = "death";
            playDeathAudio();
     
            if (props.HaveProp(UnitProperty.DeathAnimTime, false))
            {
                dieAnimTimer = props.GetProp<float>(UnitProperty.DeathAnimTime);
            }
            else
            {
                dieAnimTimer = 0;
            }
        }
        // Without DeathAnimTime the timer starts at 0 and becomes negative here, so destruction
        // happens on the first dying frame.
        dieAnimTimer -= Time.deltaTime;

        // NeedDestroy stops a unit already marked for destruction from spawning and destroying a
        // second time.
        if (dieAnimTimer <= 0 && !NeedDestroy())
        {
            if (props.HaveProp(UnitProperty.DeathSpawn, false))
            {
                // The spawned unit takes over this unit's position and rotation.
                Unit spawnUnit = UnitManager.CreateUnit(props.GetProp<int>(UnitProperty.DeathSpawn));
                spawnUnit.Position = Position;
                spawnUnit.Rotation = Rotation;
                if (props.HaveProp(UnitProperty.PathID))
                {
                    props.SetProp<int>(UnitProperty.PathID, props.GetProp<int>(UnitProperty.PathID));
                }
                // When both units are creeps, the new one continues from the same path and node.
                if (spawnUnit is Creep && this is Creep)
                {
                    Creep spawnCp = (Creep)spawnUnit;
                    Creep cp = (Creep)this;
                    spawnCp.pathNodeIndex = cp.pathNodeIndex;
                    spawnCp.pathId = cp.pathId;
                }
                if (GameManager.Instance.isGateMode && this.typeID == 20051)
                {
                    AggresiveUnit au = spawnUnit as AggresiveUnit;
                    au.towerOrder = this.towerOrder;
                }
            }
            // Destroy runs after any death spawn has been set up, so the spawn can still read this
            // unit's state.
            Destroy();
        }
        return state;
    }

    private void playDeathAudio()
    {
        if (props.HaveProp(UnitProperty.SkillSfx, false))
        {
            int skillsfx = props.GetProp<int>(UnitProperty.SkillSfx, false);
            // Same lookup as the spawn sound, but for the Destroy entry.
            AudioAdjustment adjust = UnitManager.GetUnitAudio(skillsfx, UnitAudioType.Destroy);
            if (adjust != null)
            {
                AudioManager.Instance.Play(adjust, false);
            }
        }
    }

    string OnStunned(string state)
    {
        if (Animation != "stunned")
        {
            Animation = "stunned";
        }

        // CStateTimer is a shared countdown that is also used by "frozen" and "transform"; its
        // value is set outside these handlers.
        float timer = props.GetProp<float>(UnitProperty.CStateTimer);
        timer -= Time.deltaTime;
        props.SetProp<float>(UnitProperty.CStateTimer, timer, false);

        // For example, 0.5 at a deltaTime of 0.02 gives about 25 stunned frames, and the state
        // leaves once the timer reaches 0 or below.
        if (timer > 0)
        {
            return state;
        }
        else
        {
            return "idle";
        }
    }

    void OnStartStunned(string oldState)
    {
        // The effect is placed two units above the unit and stored so the end hook can remove it.
        stuneParticle = VFXPlayer.Play("FX_stunned", Position + Vector3.up * 2, Quaternion.identity, false);
        if (Camps.IsLayerCompatible(Camp, "Hero"))
        {
            // For heroes, attackers lose this unit as their target and UnitBlock drops to 0, so
            // SearchTarget passes over it while stunned.
            RemoveRage();
            props.SetProp<int>(UnitProperty.UnitBlock, 0);
        }
    }

    void OnEndStunned(string oldState)
    {
        if (Camps.IsLayerCompatible(Camp, "Hero"))
        {
            // The hero's block count goes back to its default when stun ends.
            props.SetPropertyToDef(UnitProperty.UnitBlock);
        }
        StopStunVFX();
    }

    string OnFrozen(string state)
    {
        if (Animation != "pause")
        {
            Animation = "pause";
        }

        // The same shared countdown as stun, with the "pause" animation.
        float timer = props.GetProp<float>(UnitProperty.CStateTimer);
        timer -= Time.deltaTime;
        props.SetProp<float>(UnitProperty.CStateTimer, timer, false);

        if (timer > 0)
        {
            return state;
        }
        else
        {
            return "idle";
        }
    }

    void OnStartSwing(string oldState)
    {
        swingTimer = 0.5f;
        // Same hero handling as on stun, because swing leads into stun.
        if (Camps.IsLayerCompatible(Camp, "Hero"))
        {
            RemoveRage();
            props.SetProp<int>(UnitProperty.UnitBlock, 0);
        }
    }

    string OnSwing(string state)
    {
        if (Animation != "idle")
        {
            Animation = "idle";
        }

        Vector3 vRot = Rotation;
        // Adds 2000 per second to the y of Rotation, which comes to about 1000 over the 0.5-second
        // swing.
        vRot.y += 2000 * Time.deltaTime;
        Rotation = vRot;
        swingTimer -= Time.deltaTime;
        if (swingTimer > 0)
        {
            return state;
        }
        else
        {
            // Swing always ends in "stunned", which then runs on whatever CStateTimer currently
            // holds.
            return "stunned";
        }
    }

    protected virtual string OnSelfDestroy(string state)
    {
        if (state != "SelfDestroy")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnSelfDestroy");
            return state;
        }

        // The handler returns its own state, so the unit stays in "SelfDestroy" after Destroy is
        // called.
        Destroy();

        return state;
    }

    protected string OnMoveTo(string state)
    {
        if (state != "MoveTo")
        {
            OutLog.Instance.LogError("Cannot run " + state + " in OnMoveTo");
            return state;
        }

        // The unit goes back to idle when it has no TargetPos, is within 0.1 of it, or has a Speed
        // below 0.1; unlike idle, it never searches for targets along the way.
        if (!props.HaveProp(UnitProperty.TargetPos))
        {
            return "idle";
        }
        Vector3 tarPos = props.GetProp<Vector3>(UnitProperty.TargetPos);
        if (Vector3.Distance(Position, tarPos) < 0.1)
        {
            return "idle";
        }
        if (props.GetProp<float>(UnitProperty.Speed) < 0.1f)
        {
            return "idle";
        }
        if (mover != null)
        {
            mover.MoveTo(tarPos);
        }
        Animation = "walk";

        VisibilityCheck();

        return state;
    }

    void OnStartTransform(string state)
    {
        if (!props.HaveProp(UnitProperty.SpawnUnit))
        {
            return;
        }

        transUnit = UnitManager.CreateUnit(props.GetProp<int>(UnitProperty.SpawnUnit));
        transUnit.Position = Position;
        transUnit.Rotation = Rotation;

        transUnit.props.SetProp<Vector3>(UnitProperty.TargetPos, Position);
        transUnit.props.SetProp<float>(UnitProperty.AttackBonus, props.GetProp<float>(UnitProperty.AttackBonus, true));

        unit_TransformTarget = transUnit;
        transUnit.isTransformer = true;
        transUnit.unit_TransformSrc = this;

        Unit realUnit = this;
        while(realUnit.isTransformer)
        {
            realUnit = realUnit.unit_TransformSrc;
        }
        realUnit.unit_TransformTarget = transUnit;

        // The original is parked far away instead of destroyed, so it can return when the
        // transform ends.
        Position = new Vector3(1000, 1000, 1000);

        if (UnitCommander.Selection == this)
        {
            UnitCommander.CancelSelection();
            UnitCommander.Selection = transUnit;
            OutLog.Instance.LogError("OnStartTransform");
        }

        buffResolver.Enabled = false;
    }

    string OnTransform(string state)
    {
        float timer = props.GetProp<float>(UnitProperty.CStateTimer);
        float newTimer = timer - Time.deltaTime;
        props.SetProp<float>(UnitProperty.CStateTimer, newTimer, false);

        if (timer > 0 && newTimer <= 0)
        {
            transUnit.LogicState = "dying";
            if (UnitCommander.Selection == transUnit)
            {
                UnitCommander.CancelSelection();
                UnitCommander.Selection = this;
                OutLog.Instance.LogError("OnTransformEnd");
            }
            return state;
        }

        if (transUnit.NeedDestroy())
        {
            OutLog.Instance.LogError(Name);
            AggresiveUnit au = (AggresiveUnit)transUnit;
            if(au.transUnit != null)
            {
                props.SetProp<float>(UnitProperty.CStateTimer, transUnit.props.GetProp<float>(UnitProperty.CStateTimer));
                transUnit = au.transUnit;
                return state;
            }
            props.SetProp<float>(UnitProperty.CStateTimer, 0);
            this.Position = transUnit.Position;
            props.SetProp<Vector3>(UnitProperty.TargetPos, transUnit.props.GetProp<Vector3>(UnitProperty.TargetPos));
            transUnit = null;
            buffResolver.Enabled = true;
            return "idle";
        }

        return state;
    }

    protected bool IsUnitDied(UnitProperty prop, object origValue, object newValue)
    {
        if (prop != UnitProperty.HP)
        {
            OutLog.Instance.LogError("IsUnitDied should always use on prop " + UnitProperty.HP);
            return false;
        }
        // A first assignment of HP never counts as a death.
        if (origValue == null)
        {
            return false;
        }
        float oriV = (float)origValue;
        float newV = (float)newValue;
        // For example, 10 to 0 counts as a death, but 0 to -5 does not, since the old value was
        // not above zero.
        if (oriV > 0 && newV <= 0)
        {
            return true;
        }
        return false;
    }

    protected bool IsUnitHurt(UnitProperty prop, object origValue, object newValue)
    {
        if (prop != UnitProperty.HP)
        {
            OutLog.Instance.LogError("IsUnitHurt should always use on prop " + UnitProperty.HP);
            return false;
        }
        if (origValue == null)
        {
            return false;
        }
        float oriV = (float)origValue;
        float newV = (float)newValue;
        // Any drop in HP counts, whatever the size.
        if (oriV > newV)
        {
            return true;
        }
        return false;
    }

    protected object UnitDiedCallback(UnitProperty prop, object origValue, object newValue, int instigator)
    {
        if (prop != UnitProperty.HP)
        {
            OutLog.Instance.LogError("UnitDiedCallback should always use on prop " + UnitProperty.HP);
            return newValue;
        }

        // The unit enters "dying" before the killer is told, and the new HP value is returned
        // unchanged.
        LogicState = "dying";
        Unit killer = UnitManager.GetUnit(instigator);
        if (killer != null)
        {
            killer.KillCallback(ID);
        }

        return newValue;
    }

    protected object UnitHurtCallback(UnitProperty prop, object origValue, object newValue, int instigator)
    {
        if (prop != UnitProperty.HP)
        {
            OutLog.Instance.LogError("UnitHurtCallback should always use on prop " + UnitProperty.HP);
            return newValue;
        }
        Unit killer = UnitManager.GetUnit(instigator);
        var killerId = 0;
        var killerName = "";
        if (killer != null)
        {
            killerId = killer.TypeID;
            killerName = killer.Name;
        }
        float oriV = (float)origValue;
        float newV = (float)newValue;
        // The damage is the old HP minus the new HP; for example, 100 to 70 logs 30.
        float value = oriV - newV;
        Debug.LogError(killer + "[" + killerId + "] ==> " + Name + "[" + TypeID + "] = " + value);
        return newValue;
    }

    private object OnLogicChangeCallback(UnitProperty prop, object origValue, object newValue, int instigator)
    {
        // Once dying, any requested state other than idle is replaced with "dying"; for example, a
        // stun during death is ignored.
        if ((string)origValue == "dying" && (string)newValue != "idle")
        {
            return "dying";
        }
        return newValue;
    }

    private bool OnTargetChangeDetect(UnitProperty prop, object origValue, object curValue)
    {
        if (prop != UnitProperty.TargetID)
        {
            OutLog.Instance.LogError("OnTargetChangeDetect can only used on " + UnitProperty.TargetID);
            return false;
        }
        if (origValue == null)
        {
            // The first target assignment counts as a change.
            return true;
        }
        return (int)origValue != (int)curValue;
    }

    private object OnTargetChangeCallback(UnitProperty prop, object origValue, object curValue, int instigator)
    {
        if (prop != UnitProperty.TargetID)
        {
            OutLog.Instance.LogError("OnTargetChangeCallback can only used on " + UnitProperty.TargetID);
            return curValue;
        }
        skillCaster.ClearComboState();
        return curValue;
    }

    protected bool OnWalkAnimDetect(UnitProperty prop, object origValue, object curValue)
    {
        if (prop != UnitProperty.Animation)
        {
            OutLog.Instance.LogError("OnWalkAnimDetect can only used on " + UnitProperty.Animation);
            return false;
        }
        string newName = (string)curValue;
        // Only a change to "walk" triggers the callback, so moving resets combos.
        return newName == "walk";
    }

    private object OnWalkAnimCallback(UnitProperty prop, object origValue, object curValue, int instigator)
    {
        if (prop != UnitProperty.Animation)
        {
            OutLog.Instance.LogError("OnWalkAnimCallback can only used on " + UnitProperty.Animation);
            return curValue;
        }
        skillCaster.ClearComboState();
        return curValue;
    }

    protected bool UseSpecialSkill()
    {
        for (int i = 0; i < skillCaster.specialSkills.Count; i++)
        {
            Skill skill = skillCaster.specialSkills[i];
            // Only ready skills, those with an empty LogicState, are considered, in list order.
            if (skill.LogicState != string.Empty)
            {
                continue;
            }
            // TargetHpRequire limits targets to living units at or below the threshold; with 50, a
            // unit at 30 qualifies and one at 0 does not.
            bool haveLimit = skill.props.HaveProp(UnitProperty.TargetHpRequire);
            float hpRequire = 0;
            if (haveLimit)
            {
                hpRequire = skill.props.GetProp<float>(UnitProperty.TargetHpRequire);
            }
            Unit[] units;
            if (haveLimit)
            {
                units = UnitManager.SearchUnit(Position, skill.Range, (x) => { return Camps.IsLayerCompatible(x.Camp, skill.TargetCamp) && x.props.HaveProp(UnitProperty.HP) && x.HP > 0 && x.HP <= hpRequire; });
            }
            else
            {
                // Without a limit, units with no HP property also count as valid targets.
                units = UnitManager.SearchUnit(Position, skill.Range, (x) => { return Camps.IsLayerCompatible(x.Camp, skill.TargetCamp) && (!x.props.HaveProp(UnitProperty.HP) || x.HP > 0); });
            }
            if (units.Length == 0)
            {
                continue;
            }
            // Skills with an apply range are cast at the unit's own position; the others aim at
            // the nearest matching unit.
            if (skill.props.HaveProp(UnitProperty.SkillApplyRange))
            {
                skillCaster.UseSkill(i, Position);
            }
            else
            {
                float minDistance = float.MaxValue;
                Unit nearestUnit = null;
                foreach (Unit u in units)
                {
                    if (Vector3.Distance(u.Position, Position) < minDistance)
                    {
                        minDistance = Vector3.Distance(u.Position, Position);
                        nearestUnit = u;
                    }
                }
                skillCaster.UseSkill(i, nearestUnit.ID);
            }
            // At most one special skill is started per call.
            return true;
        }
        return false;
    }

    protected void RemoveRage()
    {
        // Monster-camp units never clear attackers aimed at them.
        if (Camps.IsLayerCompatible(Camp, "Monsters"))
        {
            return;
        }
        // UnitManager is asked for the units whose TargetUnit is this unit, and each of them has
        // its target cleared.
        Unit[] units = UnitManager.SearchUnit(new Vector3(0, 0, 0), 0, (x) => { return x.TargetUnit == this; });
        foreach (Unit u in units)
        {
            u.TargetUnit = null;
        }
    }

    private void VisibilityCheck()
    {
        // Only units flagged invisible in Init take part.
        if (this.invisibility)
        {
            Unit[] us = UnitManager.SearchUnit(Position, inviDetectDistance, (x) =>
            {
                return x.props.HaveProp(UnitProperty.Camp) && Camps.IsLayerCompatible(x.Camp, TargetCamp);
            });
            if (us.Length > 0)
            {
                // Any unit of TargetCamp within inviDetectDistance reveals this unit.
                Camp = noInviMask;
            }
            else
            {
                // With none nearby, the unit hides again, drops the attackers that targeted it and
                // restores its default block count.
                Camp = inviMask;
                RemoveRage();
                props.SetPropertyToDef(UnitProperty.UnitBlock);
            }
        }
    }

    private void StopStunVFX()
    {
        // Clearing the reference makes a second call do nothing.
        if (stuneParticle != null)
        {
            stuneParticle.RenderObj.GetComponent<ParticleAutoDestroy>().StopLooping();
            GameObject.Destroy(stuneParticle.gameObject);
            stuneParticle = null;
        }
    }

    /// <summary>
    /// Returns the living, unblocked unit in Range and TargetCamp with the highest threat, nearest
    /// first on ties; only units above ignoreThreat qualify, and the result is null if none does.
    /// </summary>
    private Unit SearchTarget(int ignoreThreat = -9999)
    {
        float range = props.GetProp<float>(UnitProperty.Range);
        bool ignoreAttack = props.HaveProp(UnitProperty.IgnoreBlock) && props.GetProp<bool>(UnitProperty.IgnoreBlock);
        Unit[] units = UnitManager.SearchUnit(Position, range);
        Unit target = null;
        float minDis = float.MaxValue;
        int Threat = ignoreThreat;
        foreach (Unit u in units)
        {
            // Both this unit's TargetCamp and the candidate's Camp must exist for a camp match.
            if (!props.HaveProp(UnitProperty.TargetCamp) || !u.props.HaveProp(UnitProperty.Camp))
            {
                continue;
            }
            if (!Camps.IsLayerCompatible(TargetCamp, u.Camp))
            {
                continue;
            }
            if (u.HP <= 0)
            {
                continue;
            }
            // Units whose block count is used up are skipped unless this unit has IgnoreBlock.
            if (!ignoreAttack && u.props.HaveProp(UnitProperty.UnitBlock) && u.props.GetProp<int>(UnitProperty.UnitBlock) <= 0)
            {
                continue;
            }
            int curThreat = 0;
            if (u.props.HaveProp(UnitProperty.ThreatLevel))
            {
                curThreat = u.props.GetProp<int>(UnitProperty.ThreatLevel);
            }
            // A higher threat always wins over distance; for example, threat 1 at distance 8 beats
            // threat 0 at distance 3.
            if (curThreat > Threat)
            {
                minDis = Vector3.Distance(u.Position, Position);
                target = u;
                Threat = curThreat;
            }
            else if (curThreat > ignoreThreat && curThreat == Threat)
            {
                float curDis = Vector3.Distance(u.Position, Position);
                if (curDis < minDis)
                {
                    minDis = curDis;
                    target = u;
                }
            }
        }
        return target;
    }
}
