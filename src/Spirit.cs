/*
 * A Spirit is an AggresiveUnit that drifts while idle and has a limited life while tracking. While
 * idle, it picks a random horizontal direction every two seconds and slerps from the previous
 * direction toward the new one as it moves. While tracking, LifeTime counts down to dying. After a
 * cast returns to track, a spirit that has a LifeTime destroys itself.
 */
using UnityEngine;

public class Spirit:AggresiveUnit {

	float changeDirTimer;
	float changeTime;
	
	Vector3 curDir=Vector3.zero;
	Vector3 tarDir=Vector3.zero;
	Vector3 lastDir=Vector3.zero;

	public Spirit() {	
	}

	public override void Init () {
		base.Init();
	}

	protected override string OnIdle(string state) {
		string baseIdle=base.OnIdle(state);
		//圣灵的动画不想该了（白色、活性强问题较大）
		if(Animation=="idle")
			Animation=string.Empty;
		
		if(baseIdle!="idle")
			return baseIdle;

		//為了模拟幽靈開始的時候，飄移方向突變所做的設計
		//每幾秒就跟隨機方向, 最終逼近

		changeDirTimer-=Time.deltaTime;
		if(changeDirTimer<=0) {
			lastDir=tarDir;
			// Both bounds are 2, so the change period is always 2 seconds.
			changeTime=Random.Range(2,2f);
			changeDirTimer=changeTime;
			tarDir=new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
			tarDir.Normalize();
		}

		// The slerp factor grows from 0 to 1 across the period; 0.5 seconds after a change the
		// timer is 1.5, giving (2-1.5)/2 = 0.25.
		curDir=Vector3.Slerp(lastDir,tarDir,(changeTime-changeDirTimer)/changeTime);
		Position+=curDir*Speed*Time.deltaTime;
		Animation="walk";
		return baseIdle;
	}

	//傻瓜：idle状态下播walk动画，track状态下播idle动画。所以，关闭動畫
	protected override string OnTracking(string state) {
		if(props.HaveProp(UnitProperty.LifeTime,false)) {
			float lifeTime=props.GetProp<float>(UnitProperty.LifeTime,false);
			lifeTime-=Time.deltaTime;
			props.SetProp<float>(UnitProperty.LifeTime,lifeTime,false);
			if(lifeTime<0) {
				return "dying";
			}
		}

		return base.OnTracking(state);
	}

	protected override string OnSkillCasting(string state) {
		string newState= base.OnSkillCasting(state);
		if(newState=="track") {
			// A spirit with a LifeTime is destroyed as soon as its cast finishes and it would go
			// back to tracking.
			if(props.HaveProp(UnitProperty.LifeTime,false)) {
				//이미 한방기술을 쓰고 track step이면 죽는다
				Destroy();
			}
		}
		return newState;
	}
}
