/*
 * A Skill is a Unit that runs one cast through three timed logic states: preparation, release and
 * cooldown. Each state handler subtracts Time.deltaTime from a timer held in props and returns
 * either its own state or the next one. Init registers the handlers and a release-start sound, and
 * it copies the buff IDs. During release, ApplySkill runs on the frame the apply timer crosses
 * zero. It may spawn a unit tied to the Owner, and it applies every buff either to all units in an
 * area or to a single target. The cast ends by returning an empty state, which is also the state
 * Init sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//<summary>
//Logic     skillPrepear     skillRelease     skillColddown
//Function                                toNext
//                          Elapsed         Elapsed
//                          Apply           Apply
//Condition targetUnit      skillReleased   skillCD over
//                          released
//</summary>

public class Skill:Unit {

	/// <summary>
	/// Buff IDs copied from the SkillBuff property in Init; ApplySkill applies each one to each
	/// target, and ContainSkillBuffID searches this list.
	/// </summary>
	List<int> buffList=new List<int>();

	public Skill() {
	}

	// Use this for initialization	
	public override void Init () {
		base.Init();
		logic=new Logic();
		logic.AddLogic("skillPrepear",		new LogicUpdate(OnSkillPrepear));
		logic.AddLogic("skillRelease",		new LogicUpdate(OnSkillRelease));
		logic.AddLogic("skillColdDown",		new LogicUpdate(OnSkillColdDown));

		logic.AddLogicStart("skillRelease",	new LogicCallback(OnReleaseStart));

		// Starting with no state; OnSkillColdDown and the dying-owner branch of OnSkillPrepear
		// return the same empty state when a cast is over.
		LogicState=String.Empty;

		if(props.HaveProp(UnitProperty.SkillBuff,false)) {
			foreach(int i in props.GetProp<int[]>(UnitProperty.SkillBuff,false))
				buffList.Add(i);
		}
		// With no animation time configured, the release time is used, and it is written under
		// both flag values so either lookup finds it.
		if(!props.HaveProp(UnitProperty.SkillReleaseAnimTime,false)) {
			float currTime=props.GetProp<float>(UnitProperty.SkillReleaseTime,false);
			props.SetProp<float>(UnitProperty.SkillReleaseAnimTime,currTime,true);
			props.SetProp<float>(UnitProperty.SkillReleaseAnimTime,currTime,false);
		}
	}

	public bool ContainSkillBuffID(int buffID) {
		return buffList.Contains(buffID);
	}

	/// <summary>
	/// Counts SkillPrepareTime down each frame and moves to release once it is missing or not
	/// positive. For example, 0.1 with deltaTime 0.05 needs two decrements, and release starts on
	/// about the third frame. If the owner is dying, the skill destroys itself and leaves with an
	/// empty state.
	/// </summary>
	string OnSkillPrepear(string state) {
		if(state!="skillPrepear") {
			OutLog.Instance.LogError("Cannot run state "+state+"in OnSkillPrepear.");
			return state;
		}

		if(Owner!=null && Owner.LogicState=="dying") {
			Destroy();
			return String.Empty;
		}
		
		if(!props.HaveProp(UnitProperty.SkillPrepareTime,false) ||props.GetProp<float>(UnitProperty.SkillPrepareTime,false)<=0f) {
			return "skillRelease";
		}

		float prepareTime=props.GetProp<float>(UnitProperty.SkillPrepareTime,false);
		props.SetProp<float>(UnitProperty.SkillPrepareTime,prepareTime-Time.deltaTime,false);
		return state;
	}

	/// <summary>
	/// Registered as the start callback of skillRelease, so the spawn sound plays once when release
	/// begins rather than every frame.
	/// </summary>
	void OnReleaseStart(string oldState) {
		if(props.HaveProp(UnitProperty.SkillSfx,false)) {
			int sfxID=props.GetProp<int>(UnitProperty.SkillSfx,false);
			AudioAdjustment sfx=UnitManager.GetUnitAudio(sfxID,UnitAudioType.Spaw);
			if(sfx!=null) AudioManager.Instance.Play(sfx, false, String.Empty);
		}
	}

	/// <summary>
	/// Each frame decrements the release, apply and animation timers, then tests whether a timer
	/// crossed zero this frame: its old value is at least 0 and its new value is at most 0. With
	/// apply time 0.03 and deltaTime 0.05, the first frame sees 0.03 then -0.02 and applies. The
	/// next frame starts at -0.02 and does not apply again. A timer that starts negative never
	/// fires.
	/// </summary>
	string OnSkillRelease(string state) {
		if(state!="skillRelease") {
			OutLog.Instance.LogError("Cannot run state "+state+"in OnSkillRelease");
			return state;
		}
		float releaseTime=props.GetProp<float>(UnitProperty.SkillReleaseTime,false);
		releaseTime-=Time.deltaTime;
		props.SetProp<float>(UnitProperty.SkillReleaseTime,releaseTime,false);

		float applyTime=props.GetProp<float>(UnitProperty.SkillApplyTime,false);
		float nextApplyTime=applyTime-Time.deltaTime;
		props.SetProp<float>(UnitProperty.SkillApplyTime,nextApplyTime,false);

		float animTime=props.GetProp<float>(UnitProperty.SkillReleaseAnimTime,false);
		float nexAnimTime=animTime-Time.deltaTime;
		props.SetProp<float>(UnitProperty.SkillReleaseAnimTime,nexAnimTime,false);

		// An area effect with its own SkillVfxTime plays on the frame that timer crosses zero,
		// independent of when the skill is applied.
		if(props.HaveProp(UnitProperty.SkillVfxTime,false)
		&& props.HaveProp(UnitProperty.AoeVfx,false)
		&& props.HaveProp(UnitProperty.TargetPos,false)) {
			float vfxTime=props.GetProp<float>(UnitProperty.SkillVfxTime,false);
			float nextVfxTime=vfxTime-Time.deltaTime;
			props.SetProp<float>(UnitProperty.SkillVfxTime,nextVfxTime,false);
			if(nextVfxTime<=0 && vfxTime>=0) {
				string aoeVfx=props.GetProp<string>(UnitProperty.AoeVfx,false);
				VFXPlayer.Play(aoeVfx, props.GetProp<Vector3>(UnitProperty.TargetPos,false),
				                Quaternion.identity,false);
			}
		}

		if(nextApplyTime<=0 && applyTime>=0) {
			ApplySkill();
			// Without a separate VFX delay, the area effect plays on the same frame as the apply.
			if(!props.HaveProp(UnitProperty.SkillVfxTime,false)
			&& props.HaveProp(UnitProperty.AoeVfx,false)
			&& props.HaveProp(UnitProperty.TargetPos,false)) {
				string aoeVfx=props.GetProp<string>(UnitProperty.AoeVfx,false);
				VFXPlayer.Play(aoeVfx, props.GetProp<Vector3>(UnitProperty.TargetPos,false),
				                Quaternion.identity,false);
			}
		}
		// Checked after the apply step, so if release and apply time run out on the same frame the
		// skill is still applied before cooldown.
		if(releaseTime<=0)
			return "skillColdDown";
		return state;
	}

	/// <summary>
	/// A missing SkillCDTime counts as 0, so cooldown lasts one frame, writes -deltaTime and ends
	/// the cast.
	/// </summary>
	string OnSkillColdDown(string state) {
		if(state!="skillColdDown") {
			OutLog.Instance.LogError("Cannot run state "+state+"in OnSkillColdDown");
			return state;
		}

		float cdTime=0;
		if(props.HaveProp(UnitProperty.SkillCDTime,false))
			cdTime=props.GetProp<float>(UnitProperty.SkillCDTime,false);
		cdTime-=Time.deltaTime;
		props.SetProp<float>(UnitProperty.SkillCDTime,cdTime,false);

		if(cdTime<=0)  return String.Empty;
		return state;
	}
	
	/// <summary>
	/// Runs in two independent parts. First, if SpawnUnit is set, a unit is created at the Owner's
	/// pose, inherits its AttackBonus, is added to the Owner's Slaves and is given a target. Then,
	/// unless the buff list is empty, the buffs are applied by area when SkillApplyRange is set, or
	/// otherwise to TargetID.
	/// </summary>
	void ApplySkill() {
		//Aoe
		//No-Aoe
		//Can only be applied to Single UnitTarget

		if(props.HaveProp(UnitProperty.SpawnUnit,false)) {
			Unit newUnit=UnitManager.CreateUnit(props.GetProp<int>(UnitProperty.SpawnUnit,false));
			if(Owner!=null) {
				newUnit.Position=Owner.Position;
				newUnit.Rotation=Owner.Rotation;
				if(newUnit.props.HaveProp(UnitProperty.AttackBonus,false)
				&& Owner.props.HaveProp(UnitProperty.AttackBonus,false)) {
					newUnit.props.SetProp<float>(UnitProperty.AttackBonus,
					                             Owner.props.GetProp<float>(UnitProperty.AttackBonus,false),
					                             false);
				}
			}
			// In gate mode, towerOrder is copied from owner to spawned tower, or from an owning
			// Tower to a spawned unit of TypeID 20000 only.
			if(GameManager.Instance.isGateMode) {
				if(newUnit is Tower && Owner!=null) {
					Tower tNewUinit=newUnit as Tower;
					AggresiveUnit tOwner=Owner as AggresiveUnit;		
					tNewUinit.towerOrder=tOwner.towerOrder;
				} else if(Owner is Tower) {
					if(newUnit.TypeID==20000) {
						Tower tOwner=Owner as Tower;
						AggresiveUnit tNewUnit=newUnit as AggresiveUnit;
						tNewUnit.towerOrder=tOwner.towerOrder;
					}
				}
			}
			// Rebuilds the Owner's Slaves array with the new ID at the end. An absent or empty
			// array becomes a single element, and [5,7] with new ID 9 becomes [5,7,9].
			if(Owner!=null) {
				int[] originSlaves;
				if(!Owner.props.HaveProp(UnitProperty.Slaves,false)
				|| Owner.props.GetProp<int[]>(UnitProperty.Slaves,false).Length==0) {
					originSlaves=new int[]{newUnit.ID};
				} else {
					originSlaves=Owner.props.GetProp<int[]>(UnitProperty.Slaves,false);
					List<int> tList=new List<int>();
					foreach(int i in originSlaves)
						tList.Add(i);
					tList.Add(newUnit.ID);
					originSlaves=tList.ToArray();
				}
				Owner.props.SetProp<int[]>(UnitProperty.Slaves,originSlaves,false);
			}
			
			// TargetID takes precedence over TargetPos. With a TargetID whose unit is gone, the
			// spawned unit gets no target at all.
			if(props.HaveProp(UnitProperty.TargetID,false)) {
				Unit tTargetUnit=TargetUnit;
				if(tTargetUnit!=null) {
					newUnit.TargetUnit=tTargetUnit;
					newUnit.props.SetProp<Vector3>(UnitProperty.TargetPos,tTargetUnit.Position,false);
				}
			} else if(props.HaveProp(UnitProperty.TargetPos,false)) {
				newUnit.props.SetProp<Vector3>(UnitProperty.TargetPos,
				                               props.GetProp<Vector3>(UnitProperty.TargetPos,false),
				                               false);
			}
		}

		// With no buffs, only the spawn part above runs.
		if(buffList.Count==0)
			return;
		
		if(props.HaveProp(UnitProperty.SkillApplyRange,false)) {
			if(!props.HaveProp(UnitProperty.TargetPos,false)) {
				OutLog.Instance.LogError("You should assign targetPos for a aoe skill.");
				return;
			}
			if(!props.HaveProp(UnitProperty.TargetCamp,false)) {
				OutLog.Instance.LogError("You should assign TargetCamp for a aoe skill.");
				return;
			}

			Vector3 targetPos=props.GetProp<Vector3>(UnitProperty.TargetPos,false);
			float range=props.GetProp<float>(UnitProperty.SkillApplyRange,false);
			int targetCamp=props.GetProp<int>(UnitProperty.TargetCamp,false);

			// Only units that have a Camp property compatible with TargetCamp are hit. Every buff
			// goes to every hit unit with CreatorID as its source, so two targets and three buffs
			// make six ApplyBuffTo calls.
			Unit[] targets=UnitManager.SearchUnit(targetPos,range,
			                                      delegate(Unit x) {
														return x.props.HaveProp(UnitProperty.Camp,false)
														 &&Camps.IsLayerCompatible(x.Camp,targetCamp);
													});

			foreach(Unit u in targets) {
				foreach(int i in buffList) {
					UnitManager.ApplyBuffTo(i,u.ID,props.GetProp<int>(UnitProperty.CreatorID,false));
				}
			}
		} else //单体技能
		{
			// The single-target branch needs TargetID. It does nothing if that unit can no longer
			// be resolved.
			if(!props.HaveProp(UnitProperty.TargetID,false)) {
				OutLog.Instance.LogError("You should assign target ID for a no-aoe skill.");
				return;
			}
			if(TargetUnit==null)
				return;
			
			foreach(int i in buffList) {
				UnitManager.ApplyBuffTo(i,
				                        props.GetProp<int>(UnitProperty.TargetID,false),
				                        props.GetProp<int>(UnitProperty.CreatorID,false));			
			}
		}
	}

	public float Range {
		get {
			if(!props.HaveProp(UnitProperty.Range,false)) {
				OutLog.Instance.LogError("This Unit don't have Range Property.");
				return 0f;
			}
			return props.GetProp<float>(UnitProperty.Range,false);
		}
		set {
			props.SetProp<float>(UnitProperty.Range,value, false);
		}
	}

	/// <summary>
	/// The cost type is stored as the enum member's name and parsed on each read, so a stored name
	/// that is not a UnitProperty member makes Enum.Parse throw. A missing property logs an error
	/// and falls back to MP.
	/// </summary>
	public UnitProperty CostType {
		get {
			if(!props.HaveProp(UnitProperty.SkillCostType,false)) {
				OutLog.Instance.LogError("This Unit don't have Property "+UnitProperty.SkillCostType);
				return UnitProperty.MP;
			}
			return (UnitProperty)Enum.Parse(typeof(UnitProperty),props.GetProp<string>(UnitProperty.SkillCostType,false));
		}
		set {
			props.SetProp<string>(UnitProperty.SkillCostType,value.ToString(),false);
		}
	}

	/// <summary>
	/// Unlike Range and CostType, a missing cost is silently 0.
	/// </summary>
	public float Cost {
		get {
			if(!props.HaveProp(UnitProperty.SkillCost,false)) {
				return 0f;
			}
			return props.GetProp<float>(UnitProperty.SkillCost,false);
		}
		set {
			props.SetProp(UnitProperty.SkillCost,value,false);
		}
	}

	/// <summary>
	/// Resolved through UnitManager from CreatorID on every access, so it yields null once the
	/// owner is gone. Setting null stores -1.
	/// </summary>
	public Unit Owner {
		get {
			if(!props.HaveProp(UnitProperty.CreatorID,false)) {
				OutLog.Instance.LogError("This Unit don't have CreatorID Property");
				return null;
			}
			int ownerID=props.GetProp<int>(UnitProperty.CreatorID,false);

			Unit u=UnitManager.GetUnit(ownerID);
			return u;
		}
		set {
			if(value==null) 
				props.SetProp<int>(UnitProperty.CreatorID,-1,false);
			else
				props.SetProp<int>(UnitProperty.CreatorID,value.ID,false);
		}
	}

	/// <summary>
	/// True only when the property exists and is true; the same holds for WriteOwnerTarget and
	/// ApplyToOwner below.
	/// </summary>
	public bool NeedPoint {
		get {
			return props.HaveProp(UnitProperty.NeedPoint,false)
				&& props.GetProp<bool>(UnitProperty.NeedPoint,false);
		}
	}

	public bool WriteOwnerTarget {
		get {
			return props.HaveProp(UnitProperty.WriteOwnerTarget,false)
				&& props.GetProp<bool>(UnitProperty.WriteOwnerTarget,false);
		}
	}

	public bool ApplyToOwner {
		get {
			return props.HaveProp(UnitProperty.ApplyToSelf,false)
				&& props.GetProp<bool>(UnitProperty.ApplyToSelf,false);
		}
	}
}
