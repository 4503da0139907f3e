/*
 * Wukong is a Hero with a cloud jump state. Entering cloudJump resets a timer and reads TargetPos.
 * Each frame, OnCloudJump moves through JumpState by comparing that cumulative timer with fixed
 * thresholds: prepare to 0.2, rise until 0.6, float until 1.1, then move above the target and
 * descend until 1.3, and return to idle after 1.7. The landing effect at 0.8 and the jumpAoe cast
 * at 1.2 fire once, on the frame their time is crossed. Leaving cloudJump is refused while the
 * jump runs.
 */
using UnityEngine;
using System;

public class Wukong:Hero
{
	enum JumpState                                                                                                                                                                                                                                                                            
	{
		Prepare,
		Start,
		Mid,
		Down,
		End
	}

	const float prepareTime=0.2f;
	const float jumpStartTime=0.4f;
	const float jumpFloatTime=0.5f;
	const float jumpDownTime=0.2f;
	const float jumpEndTime=0.4f;
	const float landVFXTime=0.8f;
	const float aoeSkillTime=1.2f;
	const float flySpeed=200f;
	const int killBuff=1031;   
	float cloudJumpTimer=0;

	
	Skill jumpAoe;
	bool isCloudJumping=false;
	JumpState jumpState=JumpState.Start;
	Vector3 jumpTarget=Vector3.zero;
	
	public Wukong(){}

	public override void Init ()
	{
		base.Init ();
		logic.AddLogic("cloudJump",new LogicUpdate(OnCloudJump));
		logic.AddLogicStart("cloudJump",new LogicCallback(OnStartCloudJump));
		// The AoE skill is created once, and its CreatorID is set to this hero so its Owner
		// resolves back to Wukong.
		jumpAoe=(Skill)UnitManager.CreateUnit(10151);
		jumpAoe.props.SetProp<int>(UnitProperty.CreatorID,ID,false);
	}

	/// <summary>
	/// The kill buff is added only while the Level property is present and above 0.
	/// </summary>
	public override void KillCallback(int id)
	{
		if(props.HaveProp(UnitProperty.Level,false) && props.GetProp<int>(UnitProperty.Level,false)>0)
		{
			buffResolver.AddBuff(killBuff,ID);
		}

	}

	/// <summary>
	/// The base result is discarded. Only a transition out of cloudJump during an active jump
	/// returns false; all others return true.
	/// </summary>
	public override bool isLogicTransitionValid(string fromState, string toState)
	{
		base.isLogicTransitionValid (fromState, toState);
		if(fromState=="cloudJump" && isCloudJumping)
		{
			return false;
		}
		return true;
	}

	void OnStartCloudJump(string oldState)
	{
		jumpState=JumpState.Prepare;
		cloudJumpTimer=0;
		isCloudJumping=true;	
		jumpTarget=props.GetProp<Vector3>(UnitProperty.TargetPos,false);
	}
	string OnCloudJump(string state)
	{
		if(state!="cloudJump")
		{
			OutLog.Instance.LogError("Cannot run "+state+" in OnCloudJump");
			return state;
		}

		switch(jumpState)
		{
		case JumpState.Prepare:
			// The timer is exactly 0 only before the first increment, so the jump effect plays
			// once, on the first frame.
			if(cloudJumpTimer==0)
				VFXPlayer.Play("MK_jump",Position,Quaternion.identity,false);
			if(cloudJumpTimer>prepareTime)
				jumpState=JumpState.Start;
			break;
		case JumpState.Start:
			Animation="jumpstart";
			// Rising at 200 units per second for about 0.4 seconds lifts the hero about 80 units.
			Position+=Vector3.up*flySpeed*Time.deltaTime;
			if(cloudJumpTimer>0.6f)
				jumpState=JumpState.Mid;
			break;
		case JumpState.Mid:
			Animation="jumpmiddle";
			if(cloudJumpTimer>1.1f) {
				jumpState=JumpState.Down;
				// The hero jumps from the rise position to 40 units (200 × 0.2) above the target,
				// the start point of the descent.
				Position=jumpTarget+Vector3.up*flySpeed*0.2f;	
			}
			break;
		case JumpState.Down:
			// The lerp factor is (timer-1.1)/0.2, so it starts near 0 when Down is entered at 1.1
			// and the descent takes jumpDownTime.
			Position=Vector3.Lerp(jumpTarget+Vector3.up*flySpeed*0.2f,jumpTarget,(cloudJumpTimer-prepareTime-0.4f-jumpFloatTime)/jumpDownTime);
			// Below a height of 30, the landing animation plays instead of the float animation.
			if(Position.y<30) {
				Animation="jumpend";			
			} else {
				Animation="jumpmiddle";
			}
			if(cloudJumpTimer>1.30000001f)
				jumpState=JumpState.End;
			break;
		case JumpState.End:
			if(cloudJumpTimer>1.7f)
			{
				isCloudJumping=false;
				return "idle";
			}		
			break;
		}
		// The timer advances after the switch, so each phase test uses the previous frame's total.
		cloudJumpTimer+=Time.deltaTime;
		// Fires on the one frame whose old timer is at most 0.8 and whose new timer is at least
		// 0.8; for example, 0.79 plus 0.02 gives 0.81.
		if(cloudJumpTimer>=landVFXTime && cloudJumpTimer-Time.deltaTime<=landVFXTime) {
			VFXPlayer.Play("MK_jump_land2",jumpTarget,Quaternion.identity,false);
		}	
		if(cloudJumpTimer>=aoeSkillTime && cloudJumpTimer-Time.deltaTime<=aoeSkillTime) {
			skillCaster.UseSkill(jumpAoe,jumpTarget);
		}
		return state;
	}	
}
/// <summary>
/// Serializable so Unity can store and edit these three fields in the inspector.
/// </summary>
[System.Serializable]
public class MoveVisualInfo
{
	public byte showMask;
	public IsoRenderer decalRender;
	public string animName;
}
