/*
 * Static holder of one hidden bomb unit whose command skills cast the bombs. Init creates the
 * unit, sets its attack bonus from the level's strength data (or the gate wave's) and records the
 * bomb IDs from the bomb table. Use and UseBombBySkillID dereference that unit, so Init must run
 * first. Use also lowers the owned count in the bomb table entry and saves the new count to the
 * database.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombManager
{
    static int bombUnitID = 11000;
    static Unit bombUnit = null;

    /// <summary>
    /// Replaced by initBombCount with one entry per bomb in the table, in dictionary order.
    /// </summary>
    static int[] _BombIDList = new int[4];

    public static int ReviveSkillID
    {
        get
        {
            return 10543;
        }
    }

    /// <summary>
    /// Returns a fresh copy of the first four IDs, so callers cannot change the stored list.
    /// </summary>
    public static int[] BombIDList
    {
        get
        {
            int[] toReturn = new int[4];
            System.Array.Copy(_BombIDList, toReturn, 4);

            return toReturn;
        }
    }

    public static void Init()
    {
        bombUnit = UnitManager.CreateUnit(bombUnitID);

        bombUnit.Position = Vector3.zero;

        LevelStrengthTable lst =(LevelStrengthTable) Configurations.Instance.GetTabelByTabelType(ConfigType.LevelStrengthTable);
        LevelStrengthData lsd = lst.GetMonsterStreng(InitLevelInfo.levelID, InitLevelInfo.LevelModeToInt(InitLevelInfo.levelModel));

        // In gate mode the strength row comes from the gate difficulty table at the wave the run
        // was entered at, replacing the level row.
        if(GameManager.Instance.isGateMode)
        {
            GateDiffTable gdt = Configurations.Instance.GetTabelByTabelType(ConfigType.GateDiffTable) as GateDiffTable;
            int index = GameManager.Instance.entryGateWaveIndex;
            lsd = gdt.getGateStrengthData(GateEntryController.selectedGateName, index);
        }

       

        // bombStrength is a percentage: 150 gives an attack bonus of 1.5.
        bombUnit.props.SetProp(UnitProperty.AttackBonus, lsd.bombStrength * 0.01f);

        if(bombUnit == null)
        {
            OutLog.Instance.LogError("Cannot init create unit " + bombUnitID);

        }else
        {
           

			bombUnit.Position = Vector3.zero;
		}

		initBombCount();

        // Logs when there are more bomb IDs than command skills on the unit, because Use casts the
        // skill at the bomb's list position.
        if (BombIDList.Length > bombUnit.skillCaster.cmdSkills.Count)
        {
            OutLog.Instance.LogError("Length of bomb count list is not equal to count of Bombs.");
        }
    }

    private static void initBombCount()
    {
        BombTable bTb = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
        Dictionary<int, Bomb> bombs = bTb.GetAllBombs();

        _BombIDList = new int[bombs.Count];

        int i = 0;
        foreach (int bombID in bombs.Keys)
        {
            _BombIDList[i++] = bombID;
        }
    }

    public static int getCount(int id)
    {
		BombTable bTb = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
        Bomb bomb = bTb.GetBombByID(id);
        if(bomb != null)
        {
            return bomb.own;
        }

        return 0;
    }

	public static void Use(int bombId, int consumeCount = 1)
	{
		// The bomb's position in BombIDList is the command-skill index cast below, so the list
		// order must match the unit's skill order.
		int id = System.Array.IndexOf(BombIDList, bombId); // 0-based index of list

		if(System.Array.IndexOf(BombIDList, bombId) < 0)
			OutLog.Instance.LogError("Only have  " + BombIDList.Length + " bombs, but bombId =" + bombId + " is error.");

		int count = getCount(bombId);

		if(count <= 0)
			OutLog.Instance.LogError("Bomb is not enough. Plz check the bomb count.");

		bombUnit.skillCaster.UseCmd(id);

        BombTable bTb = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
        Bomb bmb = bTb.GetBombByID(bombId);
        // The owned count lives on the table entry, and the new value is written straight to the
        // database.
        bmb.own -= consumeCount;

        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveBombData(bmb.bombID, bmb.own);
        DataBaseManager.instance.CloseDB();

		DataAnalysisManager.Instance.OnItemUse("Item_" + bombId.ToString(), 1);
	}	

    //new use bomb function, use skillID instead of bombID
    public static void UseBombBySkillID(int skillID, LogicCallback endcb = null)
    {
        // Casts at the hero's current position; the bomb count is not changed here.
        bombUnit.skillCaster.UseCmdBySkillID(skillID, LevelManager.Instance.TangShen.Position);

        if(endcb != null)
            bombUnit.skillCaster.CurrentUsing().logic.AddLogicEnd("skillRelease",endcb);        
    }

    public static void InitTutorialBombUp(float value)
    {
        bombUnit = UnitManager.CreateUnit(bombUnitID);

        LevelStrengthTable lst = (LevelStrengthTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelStrengthTable);
        LevelStrengthData lsd = lst.GetMonsterStreng(InitLevelInfo.levelID, InitLevelInfo.LevelModeToInt(InitLevelInfo.levelModel));

        // Unlike Init, value is applied without the 0.01 scale, so a caller passes 0.01 to get the
        // same bonus Init sets.
        bombUnit.props.SetProp(UnitProperty.AttackBonus, lsd.bombStrength * value);
    }

    public static void refreshBombAttackBonusInGateMode(LevelStrengthData gateStrengthData)
    {
        // A null strength row leaves the current bonus unchanged.
        if(gateStrengthData != null)
            bombUnit.props.SetProp(UnitProperty.AttackBonus, gateStrengthData.bombStrength * 0.01f);
    }
}
