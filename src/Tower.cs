/*
 * A Tower is an AggresiveUnit that summons slave units through its special skills and prices its
 * upgrade and sell commands. SetupUpgradeCmd, run at Init, on level-up and on a forced level,
 * reprices cmdSkills[0] and cmdSkills[3] from LevelUpAllyTable. It also resets the spawn timer and
 * slave scale and destroys existing slaves. OnIdle then respawns at once by casting special skill
 * index level. Skill.ApplySkill records the spawned unit in this tower's Slaves. When no slave is
 * alive, a gravestone with a time bar shows the countdown to the next summon. OnSelfDestroy
 * removes effects and sends slaves to dying.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Tower:AggresiveUnit {

	public int level;
	public int towerId;
	private bool summoned;
	float spawnCD;
	float spawnTimer;

	IsoRenderer prepearParSpawn;
	IsoRenderer upgradeReadyPar;

	AggresiveUnit  mGraveStoneUnit ;
	IsoRenderer mGraveStoneIsoRenderer;
	GraveStoneFXCtrl mCsGraveStoneFX;
	Vector3 slaveScale=new Vector3(1,1,1);
	Vector3 outPos=new Vector3(99999,99999,99999);

	public Tower() {
	}

	/// <summary>
	/// Slave IDs that UnitManager no longer resolves are dropped, and an empty result is null, so
	/// destroyed slaves make the tower count as unsummoned.
	/// </summary>
	public Unit[] Slaves {
		get {
			if(!props.HaveProp(UnitProperty.Slaves,false))
				return null;
			int[] slaveIDs=props.GetProp<int[]>(UnitProperty.Slaves,false);
			if(slaveIDs.Length==0)
				return null;
			List<Unit> sl=new List<Unit>();
			foreach(int i in slaveIDs) {
				Unit u=UnitManager.GetUnit(i);
				if(u==null) continue;
				sl.Add(u);
			}
			if(sl.Count==0) return null;
			return sl.ToArray();
		}
	}

	public override void Init () {
		base.Init();
		logic.AddLogic("levelup",new LogicUpdate(OnLevelUp));
		SetupUpgradeCmd();
	}

	/// <summary>
	/// The levelup state runs once: it raises the level, reprices commands and returns to idle.
	/// </summary>
	string OnLevelUp(string state) {
		level++;
		SetupUpgradeCmd();
		return "idle";
	}

	public void ForceSetupTowerLevelInGateMode(int towerLevel)
	{
		level = towerLevel;
		SetupUpgradeCmd();
	}

	void SetupUpgradeCmd() {
		LevelUpAllyTable curTable = (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);
		LevelUpAlly info = curTable.allTableDic[towerId];
		int tLevel = props.GetProp<int>(UnitProperty.Level, false);

        // Past the Level property, or with no higher special skill, the upgrade command becomes
        // TypeID 20003 with cost float.MaxValue, so it never becomes affordable in OnIdle.
        if (level > tLevel || level >= skillCaster.specialSkills.Count-1)
        {
            Skill tSkill = skillCaster.cmdSkills[0];
			tSkill.TypeID = 20003;
			tSkill.Cost = float.MaxValue;
        }
        else
        {
            Skill skillLevelUp = skillCaster.specialSkills[level + 1];
            if (!skillLevelUp.props.HaveProp(UnitProperty.SpawnUnit, false))
            {
                OutLog.Instance.LogError("Every special skill of Ally tower should have a spawn unit. Unit " + skillLevelUp.ID + " don't have one.");
                return;
            }

            int tUpgradeTowerType = skillLevelUp.props.GetProp<int>(UnitProperty.SpawnUnit, false);
            Props tUpgradeTowerProperty = UnitManager.GetOrigProps(tUpgradeTowerType);
            Skill skillUpgrade = skillCaster.cmdSkills[0];

            // Upgrade cost is curBuildCost times 1.5 at level 0 and 3 at level 1, otherwise 1;
            // curBuildCost 100 at level 0 gives ceil(150) = 150.
            float tMultiValue = 1f;
            if (level == 0)
            {
                tMultiValue = 1.5f;
            }
            else if (level == 1)
            {
                tMultiValue = 3f;
            }

            skillUpgrade.Cost = Mathf.Ceil(info.curBuildCost * tMultiValue);
        }

		//Sell
        Skill sell = skillCaster.cmdSkills[3];
        
		int tCurTowerType = skillCaster.specialSkills[level].props.GetProp<int>(UnitProperty.SpawnUnit, false);
		Props tCurTowerProperty = UnitManager.GetOrigProps(tCurTowerType);

		if(tCurTowerProperty.HaveProp(UnitProperty.KillValue,false)) {
            // The sell command gets a negative cost of build cost times refund factor times -0.8,
            // rounded up toward zero. Build cost 100 gives -80 at level 0 and -200 at level 1.
            float tRefundMultiValue = 1f;
            if (level == 0)
            {
                tRefundMultiValue = 1f;
            }
            else if (level == 1)
            {
                tRefundMultiValue = 2.5f;
            }
            else if (level == 2)
            {
                tRefundMultiValue = 5.5f;
            }

            sell.Cost = Mathf.Ceil(info.curBuildCost * tRefundMultiValue * -0.8f);

		} else  {
			sell.Cost = 0;
        }
		
		//塔子的攻速与程式也有些相关.
		spawnCD = skillCaster.specialSkills[level].props.GetProp<float>(UnitProperty.SkillCDTime,true);
		spawnTimer = 0;

		if(level == 0) {
			slaveScale = new Vector3(1f,1f,1f);
		} else if(level == 1) {
			slaveScale = new Vector3(1.15f,1.15f,1.15f);
		} else if(level == 2) {
			slaveScale = new Vector3(1.3f,1.3f,1.3f);
		}

		// Old slaves are destroyed and the list cleared, so a level change always leads to a fresh
		// summon.
		if(Slaves!=null) {
			foreach(Unit u in Slaves) {
				if(u!=null) u.Destroy();
			}
		}

		props.SetProp<int[]>(UnitProperty.Slaves,new int[]{},false);
	}

	protected override string OnIdle(string state) {
		Skill cmdUpgrade = skillCaster.cmdSkills[0];
		// The upgrade-ready effect appears when the upgrade is affordable and slaves exist. It is
		// removed when the upgrade becomes unaffordable or the slaves are gone.
		if (cmdUpgrade.Cost <= GameManager.Instance.Gold && upgradeReadyPar == null)
		{
			if (Slaves != null)
			{
				upgradeReadyPar = VFXPlayer.Play("upgrate", Position, Quaternion.identity,false);
			}
		}
		else if (cmdUpgrade.Cost > GameManager.Instance.Gold && upgradeReadyPar != null || upgradeReadyPar != null && Slaves == null)
		{
			DestroyPar(upgradeReadyPar);
		}

		// Every idle frame with live slaves clears summoned, so losing them later starts a
		// countdown; their scale and the mode's tower buffs are reapplied each frame.
		if(Slaves!=null) {
			summoned=false;
			foreach(Unit u in Slaves) {
				if(u!=null) {
					u.Scale=slaveScale;
					
					//模式中增加tower的special buff
					int[] modeBuff = LevelManager.Instance.ModeTowerBuff();
					if(modeBuff != null) {
						foreach(int buffId in modeBuff) 
						{
							u.buffResolver.AddBuff (buffId, ID);
						}
					}
				}
			}
		} else {
			if(!summoned) {
				// summoned is set at cast time, while the slave appears later when the skill
				// applies, so the countdown only runs after slaves have existed and died.
				if(spawnTimer>0) {
					spawnTimer-=Time.deltaTime;
					if(mGraveStoneUnit==null)
					{
						// The gravestone unit and its effect are created once per countdown and
						// reused on later frames.
						mGraveStoneUnit=(UnitManager.CreateUnit(34200) as AggresiveUnit);//GraveStone
						mGraveStoneUnit.Position=Position;
						mGraveStoneUnit.Rotation=Vector3.zero;
						IsoRenderer graveStoneIsoRenderer = VFXPlayer.Play("FX_GraveStone",Position,Quaternion.identity,false);
						mGraveStoneIsoRenderer=graveStoneIsoRenderer;
						mCsGraveStoneFX=graveStoneIsoRenderer.RenderObj.GetComponent<GraveStoneFXCtrl>();
						// Selection moves to the gravestone while it stands and back to the tower
						// when it is removed.
						if(UnitCommander.Selection==this) UnitCommander.Selection=mGraveStoneUnit;
					}

					// The time bar fills as 1 - spawnTimer/spawnCD; a 10 second interval with 4
					// seconds left shows 0.6.
					mCsGraveStoneFX.SetTimeBarValue(1f-spawnTimer/spawnCD);
				}
				if(spawnTimer<=0)
				{
                        VFXPlayer.Play(level >= 1?"towerlevelup":"FX_tower_spawn",Position,Quaternion.Euler(Rotation), false);
					// Special skill index level is cast here and the timer restarts, so the next
					// summon waits a full interval after the slaves are lost.
					skillCaster.UseSkill(level, Position);
					summoned=true;
					spawnTimer=spawnCD;

					if(prepearParSpawn!=null) {
						DestroyPar(prepearParSpawn);
					}
					if(mGraveStoneUnit!=null)
					{
						if(UnitCommander.Selection==mGraveStoneUnit) UnitCommander.Selection=this;
						mGraveStoneUnit.Destroy();
						mGraveStoneUnit=null;
						mCsGraveStoneFX.DestroyTimeBar();
						DestroyPar(mGraveStoneIsoRenderer);
					}
				}
			}
		}
		return state;
	}

	protected override string OnSelfDestroy(string state) {
		if(state!="SelfDestroy") {
			OutLog.Instance.LogError("Cannot run "+state+" in OnSelfDestroy");
			return state;
		}
		
		Destroy();

		if(mGraveStoneUnit!=null)
		{
			mGraveStoneUnit.Destroy();
			mGraveStoneUnit=null;
			mCsGraveStoneFX.DestroyTimeBar();
			DestroyPar(mGraveStoneIsoRenderer);
		}

		if(upgradeReadyPar != null)
			DestroyPar(upgradeReadyPar);

		if(prepearParSpawn!=null) {
			DestroyPar(prepearParSpawn);
		}

		Unit[] slaves=Slaves;
		string destroyMessage=string.Empty;
		if(slaves!=null) {
			// Slaves of the type spawned by the last command skill are spared; all others are sent
			// to dying.
			int finalSpawnType=-1;
			if(skillCaster.cmdSkills.Count>0)
				finalSpawnType=skillCaster.cmdSkills[skillCaster.cmdSkills.Count-1].
					props.GetProp<int>(UnitProperty.SpawnUnit,false);
			foreach(Unit u in slaves) {
				if(finalSpawnType==u.TypeID)
					continue;
				u.LogicState="dying";
				destroyMessage+=u.TypeID+"("+UnitManager.getUnitCountByType(u.TypeID)+")#"+u.ID+",";
			}
		}
		
		return state;
	}

	/// <summary>
	/// Clears the selection if the gravestone is selected, stops the particle loop, then destroys
	/// the effect's GameObject.
	/// </summary>
	void DestroyPar(IsoRenderer parRenderer) {
		if(UnitCommander.Selection==mGraveStoneUnit) UnitCommander.Selection=null;
		parRenderer.RenderObj.GetComponent<ParticleAutoDestroy>().StopLooping();
		Object.Destroy(parRenderer.gameObject);
		parRenderer=null;
	}
}
