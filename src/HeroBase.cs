/*
 * Holds runtime hero data. HeroAbilityInfo tracks one ability's state for a hero. HeroBase holds
 * identity, level and abilities keyed by ID; its virtual accessors return null or 0 unless
 * MainHero or MonsterHero override them. MainHero finds its display model by letting an equipped
 * skin ability replace the base model ID, then, for four model IDs, adding the star of a fixed
 * equipment entry. MonsterHero finds its model through the monster table.
 */
using System.Collections.Generic;
using UnityEngine;


public class HeroAbilityInfo
{
    public int index;
    public int heroAbilityID;
    public int unlockLevel; //解锁等级
    public int learnedLevel; //学习等级

    public bool isUnlock;   //是否解锁
    public bool isFTUE;     //是指是否新获取
    public bool isEquiped;  //是否装备
}

public class HeroBase
{
    public int heroTowerID;    // 英雄塔的ID 
    public string heroName;

    public int  modelID;
    public int level;           // 等级, 与技能有关联, 会影响ability 

    /// <summary>
    /// Keyed by ability ID; MainHero.GetModelTransform reads isEquiped from these entries.
    /// </summary>
    public Dictionary<int, HeroAbilityInfo> abilityDic = new Dictionary<int, HeroAbilityInfo>();
    public virtual string GetAtlasName()
    {
        return null;
    }
    public virtual string GetSpriteName()
    {
        return null;
    }

    public virtual Transform GetModelTransform()
    {
        return null;
    }

    public virtual int GetModelID()
    {
        return 0;
    }

}

/**
 * 玩家英雄数据
 * */
public class MainHero : HeroBase
{
    public string spriteName;
    public string atlasName;

    public float hpAdd;
    public float atkAdd;
    public float speedAdd;
    public float blockAdd;

    public Symbols HP_Icon_Symbols;
    public int HP_Value;
    public Symbols HP_SlotA_Symbols;
    public Symbols HP_SlotB_Symbols;

    public Symbols Dmg_Icon_Symbols;
    public int Dmg_Value;
    public Symbols Dmg_SlotA_Symbols;
    public Symbols Dmg_SlotB_Symbols;

    public Symbols Spd_Icon_Symbols;
    public string Spd_Value;

    public Symbols Block_Icon_Symbols;
    public Symbols Type_Icon_Symbols;
    public string Block_Value;

    public string heroTypeValue;

    public int weaponID;    //武器轮盘的ID
    public int armorID;     //防具轮盘的ID

    public int PMID_ATK;     //附加属性的防具乘数ID
    public int PMID_HP;      //附加属性的防具乘数ID
    public int PMID_HPREGEN;//附加属性的防具乘数ID
    public override string GetSpriteName()
    {
        return spriteName;
    }

    public override string GetAtlasName()
    {
        return atlasName;
    }

    public override int GetModelID()
    {
        return modelID;
    }

    //英雄的作战装备ID
    private int heroEquipmentId;
    

    /// <summary>
    /// Rebuilds the model ID on every call from modelID, the equipped abilities and the equipment
    /// table. It keeps nothing except heroEquipmentId.
    /// </summary>
    public override Transform GetModelTransform()
    {
        //HeroTable有一个，存储有关皮肤的信息的字典：equip2unitvisualDict = new Dictionary<int, int>();
        //通过这个字典，存储的信息，可以知道应该使用什么模型
        HeroTable heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;

        //有关皮肤的表中的内容
        List<int> abilityIDList = new List<int>(heroTable.equip2unitvisualDict.Keys);

        //模型ID 
        int curModelID = modelID;

        // Each equipped ability that is also a key of equip2unitvisualDict replaces the model ID.
        // When several match, the last in dictionary enumeration wins.
        foreach (int id in abilityDic.Keys)
        {
            if (abilityIDList.Contains(id) && abilityDic[id].isEquiped)
            {
                //字典，里面包含着皮肤ID（key），visualignWeapon（value）
                //这个作战装备关于 皮肤的信息
                curModelID = heroTable.equip2unitvisualDict[id];
            }
        }

        //作战装备
        HeroEquipmentTable heroEquipmentTable;

        //当前英雄正在使用的作战装备
        HeroEquipment curHeroEquip;

        Transform modelTransform;

        // Only these four model IDs set the equipment ID; any other uses the model without an
        // equipment star.
        switch (curModelID)
        {
            // The match uses the ID after the skin step, so a skin that maps to one of these IDs
            // also gets the star offset.
            case 10100://monkeykin
                heroEquipmentId = 201;
                break;
            case 10200://pigseng
                heroEquipmentId = 202;
                break;
            case 10300://sandraking
                heroEquipmentId = 203;
                break;
            case 10500://speshailizt
                heroEquipmentId = 204;
                break;
            default:
                // Any other ID loads its visual at once and skips the equipment lookup.
                return UnitManager.GetModelPrefabeOfVisual(curModelID);
        }
        //作战装备DBC文件
        heroEquipmentTable = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
        curHeroEquip = new HeroEquipment();
        //装备信息
        curHeroEquip = heroEquipmentTable.allTableDic[heroEquipmentId];

        // Stars 1 to 3 add that number to the ID: 10200 with star 2 loads visual 10202. Any other
        // star value loads the ID unchanged.
        switch (curHeroEquip.star)
        {
            case 1:
                curModelID = curModelID + 1;

                break;
            case 2:
                curModelID = curModelID + 2;

                break;
            case 3:
                curModelID = curModelID + 3;

                break;
        }
        modelTransform = UnitManager.GetModelPrefabeOfVisual(curModelID);

        return modelTransform;
    }

}

/**
 * 挑战关卡的怪物
 * **/
public class MonsterHero : HeroBase
{
    public string spriteName;
    public string atlasName;

    public int monsterID;

    public override string GetSpriteName()
    {
        return spriteName;
    }

    public override string GetAtlasName()
    {
        return atlasName;
    }

    public override int GetModelID()
    {
        return modelID;
    }
    
    /// <summary>
    /// Uses the monster's modelID from MonsterTable, not this object's modelID, and loads it
    /// through GetModelPrefabeOfUnit rather than the visual loader.
    /// </summary>
    public override Transform GetModelTransform()
    {
        MonsterTable mt = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        Monster monster = mt.GetMonsterByid(monsterID);
        Transform modelTransform = UnitManager.GetModelPrefabeOfUnit(monster.modelID);
        return modelTransform;
    }

}
