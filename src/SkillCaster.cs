/*
 * Keeps a unit's skills and starts casts. Command skills cost gold and must pass the UseCmdPrepear
 * gate on state, gold and cooldown. Special skills are picked by index, and default skills serve
 * Attack; noDependSkills holds the default skills that no other default skill names as its next
 * combo. Every cast ends in StartSkill, which puts the skill in its prepare state, restores its
 * timing properties to defaults and records it in lastUsedSkill. Attack reads lastUsedSkill to
 * continue a combo until ClearComboState resets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCaster
{
    public Unit owner;

    #region Private Variables.
    private List<Skill> noDependSkills = new List<Skill>();
    private List<Skill> defaultSkills = new List<Skill>();
    #endregion

    #region Public Fileds
    public List<Skill> specialSkills = new List<Skill>();
    public List<Skill> cmdSkills = new List<Skill>();
    #endregion

    #region Command Skills
    /// <summary>
    /// Uses the last command skill at the owner's position. Returns false when that skill needs a
    /// target point, otherwise true even if the gate refuses the cast. Throws when cmdSkills is
    /// empty.
    /// </summary>
    public bool UseDTCmd()
    {
        Skill moveSkill = cmdSkills[cmdSkills.Count - 1];

        if(moveSkill.props.GetProp<bool>(UnitProperty.NeedPoint))
            return false;
        
        UseCmd(moveSkill);
        return true;
    }

    public void UseCmd(int index)
    {
        UseCmd(cmdSkills[index]);
    }

    public void UseCmdBySkillID(int skID, Vector3 position){
        int index = -1;
        // Scans the whole list, so with duplicate IDs the last match is used.
        for(int i=0; i<cmdSkills.Count; i++){
            Skill s = cmdSkills[i];
            if(s.TypeID == skID)
                index = i;
        }
        if(index != -1){
            Skill s = cmdSkills[index];
            this.UseCmd(s, position);
        }
        else{
            OutLog.Instance.LogError("Can't find cmd skill with ID " + skID);
        }
    }

    public void UseCmd(Skill skill, Vector3 position)
    {
        if(!UseCmdPrepear(skill))
            return;
        
        UseSkill(skill, position);
    }

    public bool UseCmd(Skill skill)
    {
        if(!UseCmdPrepear(skill))
            return false;
        
        UseSkill(skill, skill.Owner.Position);
        return true;
    }

    private bool UseCmdPrepear(Skill skill){

        // State and cooldown checks come before the gold deduction, so a refused cast costs
        // nothing; gold is taken only once every check has passed.
        if (owner.LogicState == "dying" || owner.LogicState == "stunned" || owner.LogicState == "swing" || owner.LogicState == "frozen")
            return false;

        if(GameManager.Instance.Gold < skill.Cost){
            OutLog.Instance.LogError("Gold is not enough.");
            return false;
        }

        if (skill.LogicState == "skillColdDown")
        {
            OutLog.Instance.LogError("Skill is still in cd. ID = " + skill.props.GetProp<int>(UnitProperty.TypeID));
            return false;
        }

        // A missing skill owner is only logged, and the cast goes on.
        if(skill.Owner == null)
            OutLog.Instance.LogError("Skill's owner should not be null.");
        
        // Uses this caster's owner field, not skill.Owner.
        if(skill.ApplyToOwner)
            skill.TargetUnit = owner;

        owner.LogicState = "skillCasting";
        GameManager.Instance.Gold -= skill.Cost;

        return true;
    }

    public Skill GetMoveCmd()
    {
        foreach (Skill sk in this.cmdSkills)
            if (sk.Name == "move")
                return sk;

        return null;
    }
    #endregion

    #region Special Skills
    public void UseSkill(int index, int recieverID)
    {
        UseSkill(specialSkills[index], recieverID);
    }

    public void UseSkill(int index, Vector3 Position)
    {
        UseSkill(specialSkills[index], Position);
    }

    public void UseSkill(Skill skill, int recieverID)
    {
        // A skill with SkillApplyRange is aimed at the receiver's position rather than at the unit
        // itself.
        if(skill.props.HaveProp(UnitProperty.SkillApplyRange))
        {
            UseSkill(skill, UnitManager.GetUnit(recieverID).Position);
            return;
        }
        else
        {
            Unit reciever = UnitManager.GetUnit(recieverID);
            if(skill.ApplyToOwner)
                reciever = skill.Owner;

            skill.TargetUnit = reciever;
            // Skills that spawn a unit also get the receiver's position as TargetPos.
            if(skill.props.HaveProp(UnitProperty.SpawnUnit)){
                skill.props.SetProp<Vector3>
                    (UnitProperty.TargetPos, reciever.Position);
            }
            StartSkill(skill);
        }
    }

    public void UseSkill(Skill skill, Vector3 position)
    {
        // ApplyToOwner aims at the skill owner's position and ignores position.
        if(skill.ApplyToOwner){
            skill.props.SetProp<Vector3>(UnitProperty.TargetPos, skill.Owner.Position);
        }else{
            skill.props.SetProp<Vector3>(UnitProperty.TargetPos, position);
        }
        if(skill.WriteOwnerTarget && skill.Owner != null)
            skill.Owner.props.SetProp<Vector3>(UnitProperty.TargetPos, position);
        // TargetCamp is copied from the caster only when the skill has no current value, so the
        // camp set on the first cast stays for later casts.
        if(owner != null && !skill.props.HaveProp(UnitProperty.TargetCamp))
            skill.TargetCamp = owner.TargetCamp;
        StartSkill(skill);
    }

    /// <summary>
    /// Each SetPropertyToDef restores a timing property to its default, so values changed during a
    /// previous cast start fresh; a property without a default is left as it is.
    /// </summary>
    private void StartSkill(Skill skill)
    {
        skill.LogicState = "skillPrepear";
        skill.props.SetPropertyToDef(UnitProperty.SkillPrepareTime);
        skill.props.SetPropertyToDef(UnitProperty.SkillReleaseTime);
        skill.props.SetPropertyToDef(UnitProperty.SkillApplyTime);
        skill.props.SetPropertyToDef(UnitProperty.SkillCDTime);
        skill.props.SetPropertyToDef(UnitProperty.SkillReleaseAnimTime);
        skill.props.SetPropertyToDef(UnitProperty.SkillVfxTime);
        lastUsedSkill = skill;
    }
    #endregion

    #region Default Skills

    public bool CanAttack(int targetID)
    {
        Unit target = UnitManager.GetUnit(targetID);
        Vector3 mPos = owner.Position;
        // Both units must be inside the map, and the target must be strictly closer than the
        // longest default skill range. With no default skills that range is 0, and this returns
        // false.
        if (!PathFind.IsPositionInMap(new Vector2(mPos.x, owner.Position.z)))
            return false;
        
        Vector3 tPos = target.Position;
        if (!PathFind.IsPositionInMap(new Vector2(tPos.x, target.Position.z)))
            return false;

        return DefaultSkillRange > IsoUtility.HoritalDistance(target.Position, owner.Position);
    }

    /// <summary>
    /// Longest Range among default skills, raised in AddDefSkill.
    /// </summary>
    private float DefaultSkillRange = 0f;
    private Skill lastUsedSkill = null;

    public void ClearComboState()
    {
        lastUsedSkill = null;
    }

    public Skill CurrentUsing()
    {
        return lastUsedSkill;
    }

    public void Attack(int targetID)
    {
        Unit target = UnitManager.GetUnit(targetID);
        float distance = IsoUtility.HoritalDistance(target.Position, owner.Position);
        Skill comboSkill = null;
        // A combo follow-up is used only if the last skill names one, it is among the default
        // skills, and its range reaches the target (Range >= distance).
        if (lastUsedSkill != null && lastUsedSkill.props.HaveProp(UnitProperty.NextComboSkill))
        {
            int nextComboID = lastUsedSkill.props.GetProp<int>(UnitProperty.NextComboSkill);
            comboSkill = defaultSkills.Find(x => {
                return x.TypeID == nextComboID;});
        }
        if (comboSkill == null || comboSkill.Range < distance)
        {
            // Otherwise picks among starter skills that reach strictly beyond distance, at random
            // among those tied for the shortest range. With ranges 1.5, 1.5 and 3 at distance 1, t
            // = 2 and Random.Range(0, 2), whose upper bound is exclusive, picks one of the two 1.5
            // skills. At distance 2 only the 3 remains, t = -1 and the whole list is used. At
            // least one starter must reach, or the indexing throws.
            List<Skill>availibleNdSkills = noDependSkills.FindAll(x => { return x.Range > distance; });
            availibleNdSkills.Sort((x, y) => { return x.Range.CompareTo(y.Range); });
            int t = availibleNdSkills.FindIndex(x => { return x.Range > availibleNdSkills[0].Range; });
            Skill skill = availibleNdSkills[Random.Range(0, t != -1 ? t : availibleNdSkills.Count)];
            UseSkill(skill, targetID);
        }
        else
        {
            UseSkill(comboSkill, targetID);
        }
    }

    public void AddDefSkill(int skillID)
    {
        Skill sk = createSkill(skillID);
        defaultSkills.Add(sk);
        if (sk.Range > DefaultSkillRange)
            DefaultSkillRange = sk.Range;

        {
            // noDependSkills is rebuilt on each add because the new skill can be a follow-up of an
            // earlier one, or the reverse. With A naming B as next combo and C on its own, the
            // result is A and C.
            noDependSkills.Clear();
            foreach (Skill sk_foo in defaultSkills)
            {
                if (defaultSkills.Find(x => { return x.props.HaveProp(UnitProperty.NextComboSkill) && x.props.GetProp<int>(UnitProperty.NextComboSkill) == sk_foo.TypeID; }) == null)
                    noDependSkills.Add(sk_foo);
            }
        }
    }
    #endregion


    public void AddSpecSkill(int skillID)
    {
        Skill sk = createSkill(skillID);
        // The current SkillCDTime starts at SkillStartCD; StartSkill resets it to the default on
        // each cast.
        if(sk.props.HaveProp(UnitProperty.SkillStartCD))
            sk.props.SetProp<float>(UnitProperty.SkillCDTime, 
                                    sk.props.GetProp<float>(UnitProperty.SkillStartCD));
        specialSkills.Add(sk);
    }
    
    public void AddCmdSkill(int skillID)
    {
        Skill sk = createSkill(skillID);
        cmdSkills.Add(sk);
    }

    private Skill createSkill(int skillID){
        // skillID must create a Skill; otherwise the as cast yields null and the next line throws.
        Skill sk = UnitManager.CreateUnit(skillID) as Skill;
        // CreatorID is the owner's ID, or -1 when there is no owner.
        if(owner != null)
            sk.props.SetProp<int>(UnitProperty.CreatorID, owner.ID);
        else
            sk.props.SetProp<int>(UnitProperty.CreatorID, -1);
        return sk;
    }

    public void Destroy()
    {
        foreach (Skill sk in defaultSkills)
            sk.Destroy();

        foreach (Skill sk in specialSkills)
            sk.Destroy();
    }
}
