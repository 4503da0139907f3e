/*
 * A Trap is a Unit with idle and explode logic and one default skill. While idle, it snaps to
 * TargetPos and watches its Range for units compatible with TargetCamp, or waits for its LifeTime
 * to run out. Either event casts the skill on itself and switches to explode. While exploding, it
 * plays the explode animation during the skill's release and destroys itself once the skill is
 * idle or cooling down.
 */
using UnityEngine;
using System;

public class Trap:Unit {
	public Trap() {
	}
	
	public override void Init () {
		base.Init();
		logic=new Logic();
		logic.AddLogic("idle",		new LogicUpdate(OnIdle));
		logic.AddLogic("explode",	new LogicUpdate(OnExplode));			
		LogicState="idle";
		
		skillCaster=new SkillCaster();
		skillCaster.owner=this;
		// Only the first entry of DefaultSkills is added.
		if(props.HaveProp(UnitProperty.DefaultSkills,false))
			skillCaster.AddDefSkill(props.GetProp<int[]>(UnitProperty.DefaultSkills,false)[0]);
	}

	string OnIdle(string state) {
		if(state!="idle") {
			OutLog.Instance.LogError("Cannot run "+state+" in OnIdle");
			return state;
		}
		// The position is re-synced to TargetPos every idle frame, so changing TargetPos moves the
		// trap.
		if(props.HaveProp(UnitProperty.TargetPos,false) && props.GetProp<Vector3>(UnitProperty.TargetPos,false)!=Position) {
			Position=props.GetProp<Vector3>(UnitProperty.TargetPos,false);
		}
		
		float range=props.GetProp<float>(UnitProperty.Range,false);
		Unit []units=UnitManager.SearchUnit(Position,range,
		                                     delegate(Unit u){return Camps.IsLayerCompatible(u.Camp,TargetCamp);});
		// Any single compatible unit in range triggers the trap, and this check runs before the
		// lifetime countdown on the same frame.
		if(units.Length>0) {
			skillCaster.Attack(ID);
			return "explode";
		}
		if(props.HaveProp(UnitProperty.LifeTime,false)) {
			float lifeTime=props.GetProp<float>(UnitProperty.LifeTime,false);
			lifeTime-=Time.deltaTime;
			props.SetProp<float>(UnitProperty.LifeTime,lifeTime,false);
			if(lifeTime<0) {
				//Time is up
				skillCaster.Attack(ID);
				return "explode";
			}
		}
		return state;
	}
	string OnExplode(string state) {
		if(state!="explode") {
			OutLog.Instance.LogError("Cannot run "+state+" in OnSkillCast");
			return state;
		}
		// While the current skill is still preparing, neither branch runs, so the trap keeps its
		// explode state and waits.
		Skill trapSkill=skillCaster.CurrentUsing();
		if(trapSkill.LogicState=="skillRelease") {
			Animation="explode";
		} else if(trapSkill.LogicState==string.Empty || trapSkill.LogicState=="skillColdDown") {
			Destroy();
		}
		
		
		return state;
	}
}
