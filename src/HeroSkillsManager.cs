/*
 * Writes level-start values into the shared unit property templates before a level runs. Init
 * first readies PropModifySystem, then sets ally tower stats from the towers saved in PlayerPrefs
 * and monster stats from the level's strength row (or the gate wave's). Last it sets hero stats
 * from equipment plus the ability modifiers collected by addHeroAbilitysForIngame, so that method
 * must run before Init for its modifiers to apply. refreshMonsterDiffInGateMode repeats the
 * monster step for a new gate strength row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class HeroSkillsManager
{
    private static Dictionary<int, List<SkillLevelInfo>> heros = null;

    /// <summary>
    /// -1 means unset; any other value is written into the value of buff 156 when heroes are
    /// initialised.
    /// </summary>
    public static int WukongTransform = -1;

    /// <summary>
    /// 缓存存放有修改属性加成ID的ArrayList
    /// </summary>
    private static ArrayList propsModifiesAry = new ArrayList();

    public static void Init()
    {
        InitData();
        // Readied before any step below reads or applies prop modifiers.
        PropModifySystem.Init();

        InitAllies();
        InitMonsters(InitLevelInfo.levelID, InitLevelInfo.LevelModeToInt(InitLevelInfo.levelModel));
        InitHeros();
    }

    /// <summary>
    /// Adds each learned ability's modifier IDs to the static list that InitHeros applies, and sets
    /// hero model visuals from equipped abilities.
    /// </summary>
    public static void addHeroAbilitysForIngame(int[] heroIDs)
    {
        HeroTable heroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        HeroAbilityTable skillTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);
        // Ability IDs that map to a unit visual when equipped.
        List<int> equipments = new List<int>(heroTable.equip2unitvisualDict.Keys);
        int visualId = -1;
        //设置英雄眼前形象的影响
        for (int i = 0; i < heroIDs.Length; i++)
        {
            HeroBase hero = heroTable.GetHeroBaseByHeroID(heroIDs[i]);
            // visualId is reset for each hero, so a hero with no mapped equipment keeps its own visual.
            visualId = -1;
            foreach (KeyValuePair<int, HeroAbilityInfo> info in hero.abilityDic)
            {
                //这个技能已经被学习
                if (info.Value.learnedLevel > 0)
                {
                    //已经被选中或者是自身技能
                    if (info.Value.isEquiped || info.Value.heroAbilityID < 100)
                    {
                        //把每个技能的modifyID给存进去
                        for (int j = 0; j <= info.Value.learnedLevel; j++)
                        {
                            // Levels 0 through learnedLevel inclusive are all collected, so
                            // learnedLevel 2 looks up levels 0, 1 and 2. Only learned abilities
                            // that are equipped or have an ID below 100 reach this point.
                            HeroAbility skill = skillTable.GetHeroAbilityByIDandLevel(info.Value.heroAbilityID, j);
                            if (skill != null && skill.propModifyIDs != null)
                                propsModifiesAry.AddRange(skill.propModifyIDs);
                        }
                    }
                }
                int kid = info.Key;
                // If several equipped abilities map to visuals, the last one in dictionary order
                // wins.
                if(equipments.Contains(kid) && hero.abilityDic[kid].isEquiped)
                {
                    visualId = heroTable.equip2unitvisualDict[kid];
                }
            }
            if(visualId != -1)
            {
                // The visual is set on both the false and the true variant of the hero model's
                // base props.
                Props props = UnitManager.GetOrigProps(hero.modelID);
                if (props == null)
                {
                    OutLog.Instance.LogError("Cannot find unit in Units.txt with ID " + hero.modelID);
                    // Returns, so heroes later in the array are not processed.
                    return;
                }
                props.SetProp(UnitProperty.VisualID, visualId, false);
                props.SetProp(UnitProperty.VisualID, visualId, true);
            }
        }
    }

    private static void InitData()
    {

    }

    private static void InitHeros()
    {
        //<英雄ID，被使用了的modifyID的集合>
        Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
        HeroTable heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
        HeroEquipmentTable eTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
        // Heroes handled here are fixed to IDs 1 to 4.
        int[] heroIDs = { 1, 2, 3, 4 };
        int[] unitIDs = { 10100, 10200, 10300, 10500 };

        //更新非PropModify的属性值，这些值不进入cache
        for (int i = 0; i < heroIDs.Length; i++)
        {
            dic.Add(heroIDs[i], new List<int>());

            MainHero hero = heroTable.GetHeroBaseByHeroID(heroIDs[i]) as MainHero;
            // Weapon and armour must exist in the equipment table, since the dictionary indexer
            // throws otherwise.
            HeroEquipment suit = eTable.allTableDic[hero.weaponID];
            HeroEquipment armor = eTable.allTableDic[hero.armorID];

            #region 更新伤害信息
            if (hero.PMID_ATK !=0)
            {
                float modif_v = 0;
                // The first modifier under the hero's ID is overwritten in place with the computed
                // value.
                PropModify atkmodify = PropModifySystem.GetPropModifysByID(hero.PMID_ATK)[0];
                float heirloom_base_v = hero.Dmg_Value;
                //套装攻击影响
                LevelUpProperty pro_type = suit.GetProperty(LevelUpProperty.PropertyType.ATK);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                //铠甲攻击影响
                pro_type = armor.GetProperty(LevelUpProperty.PropertyType.ATK);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                // Attack is (base damage + weapon ATK + armour ATK) × 0.1, so 100 + 20 + 10 gives
                // 13.
                atkmodify.Value = (heirloom_base_v + modif_v) * 0.1f;
                dic[heroIDs[i]].Add(hero.PMID_ATK);
            }
            #endregion
            #region 更新hp信息
            if (hero.PMID_HP != 0)
            {
                float modif_v = 0;
                PropModify atkmodify = PropModifySystem.GetPropModifysByID(hero.PMID_HP)[0];
                float heirloom_base_v = hero.HP_Value;
                //套装生命影响
                LevelUpProperty pro_type = suit.GetProperty(LevelUpProperty.PropertyType.HP);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                //铠甲生命影响
                pro_type = armor.GetProperty(LevelUpProperty.PropertyType.HP);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                // HP uses the unscaled sum of base HP and equipment HP.
                atkmodify.Value = heirloom_base_v + modif_v;
                dic[heroIDs[i]].Add(hero.PMID_HP);
            }
            #endregion
            #region 更新生命恢复
            if (hero.PMID_HPREGEN != 0)
            {
                float modif_v = 0;
                PropModify atkmodify = PropModifySystem.GetPropModifysByID(hero.PMID_HPREGEN)[0];
                // Regeneration has no hero base value, only equipment bonuses.
                float heirloom_base_v = 0;
                //套装恢复影响
                LevelUpProperty pro_type = suit.GetProperty(LevelUpProperty.PropertyType.REGEN);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                //铠甲恢复影响
                pro_type = armor.GetProperty(LevelUpProperty.PropertyType.REGEN);
                if (pro_type != null)
                {
                    modif_v += pro_type.value;
                }
                atkmodify.Value = heirloom_base_v + modif_v;
                dic[heroIDs[i]].Add(hero.PMID_HPREGEN);
            }
            #endregion
        }

        // Ability modifiers collected earlier are applied before each hero's own attack, HP and
        // regen modifiers.
        foreach (int id in propsModifiesAry)
        {
            PropModifySystem.ApplyModifications(id);

        }
        // dic holds, per hero, the modifier IDs just set, in the order attack, HP, regen.
        foreach (int i in dic.Keys)
        {
            foreach (int propModifyID in dic[i])
            {
                PropModifySystem.ApplyModifications(propModifyID);
            }
        }

        if (WukongTransform != -1)
        {
            BuffResolver.buffDataDict[156].Value = WukongTransform;
        }
    }

    private static void InitAllies()
    {
        LevelUpAllyTable tower_table =  Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable) as LevelUpAllyTable;
        LevelUpAlly data;
        LevelUpProperty prop;
        List<int> towerlist = new List<int>();
        string os;
        int i;
        // Reads the PlayerPrefs keys allytower0 to allytower3; only positive values count as tower
        // IDs, and IDs missing from the level-up table are skipped below.
        for(i = 0;i < 4;++i)
        {
            os = "allytower" + i;
            if (PlayerPrefs.HasKey(os))
            {
                int k = PlayerPrefs.GetInt(os);
                if (k > 0)
                    towerlist.Add(k);
            }
        }
        foreach (int id in towerlist)
        {
            if (tower_table.allTableDic.ContainsKey(id))
            {
                data = tower_table.allTableDic[id];
                prop = data.GetProperty(LevelUpProperty.PropertyType.ATK);
                Dictionary<int, Props> d = PreLoader.instance.m_PropsDict;
                if(prop != null)
                {
                    // Each tower ID sets three prop entries at offsets 11, 21 and 31 with factors
                    // 1, 1.5 and 2, on both variants, so an ATK of 40 gives bonuses of 4, 6 and 8.
                    // These entries must exist in the preload dictionary, because the indexer
                    // throws otherwise.
                    d[data.id + 11].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, false);
                    d[data.id + 11].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, true);
                    d[data.id + 21].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f * 1.5f, false);
                    d[data.id + 21].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f * 1.5f, true);
                    d[data.id + 31].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f * 2f, false);
                    d[data.id + 31].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f * 2f, true);
                }
                prop = data.GetProperty(LevelUpProperty.PropertyType.HP);
                if (prop != null)
                {
                    // HP uses the same offsets and factors without the 0.1 scale.
                    d[data.id + 11].SetProp<float>(UnitProperty.HP, prop.value, false);
                    d[data.id + 11].SetProp<float>(UnitProperty.HP, prop.value, true);
                    d[data.id + 21].SetProp<float>(UnitProperty.HP, prop.value * 1.5f, false);
                    d[data.id + 21].SetProp<float>(UnitProperty.HP, prop.value * 1.5f, true);
                    d[data.id + 31].SetProp<float>(UnitProperty.HP, prop.value * 2f, false);
                    d[data.id + 31].SetProp<float>(UnitProperty.HP, prop.value * 2f, true);
                }
            }
        }
    }
    //传入参数，进入到第几关，几星
    private static void InitMonsters(int level, int difficult)
    {
        LevelUpMonsterTable mon_table = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpMonsterTable) as LevelUpMonsterTable;
        LevelUpMonster data;
        LevelUpProperty prop;
        LevelStrengthTable level_table = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelStrengthTable) as LevelStrengthTable;
        LevelStrengthData strd = level_table.GetMonsterStreng(level, difficult);
        // Gate mode replaces the level row with the gate difficulty row for the entry wave.
        if (GameManager.Instance.isGateMode)
        {
            GateDiffTable gt_diff_table = Configurations.Instance.GetTabelByTabelType(ConfigType.GateDiffTable) as GateDiffTable;
            int wave_index = GameManager.Instance.entryGateWaveIndex;
            strd = gt_diff_table.getGateStrengthData(GateEntryController.selectedGateName, wave_index);
        }
        // Published for other code through GameManager.currentLevelStrength.
        GameManager.currentLevelStrength = strd;
        MonsterTable mon_tb = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
        AllyTowerTable tower_table = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;

        foreach (int id in mon_tb.GetAllMonster().Keys)
        {
            if (mon_table.allTableDic.ContainsKey(id))
            {
                // Only IDs that have level-up data and are not ally towers are rescaled.
                if (tower_table.GetAllyTowerByID(id) == null)
                {
                    //下面这一段，用来设置怪物生命和攻击属性的
                    data = mon_table.allTableDic[id];
                    // Upgrade changes the shared table entry to the target level and star before
                    // its properties are read.
                    data.Upgrade(strd.monsterLevel, strd.monsterStar);
                    prop = data.GetProperty(LevelUpProperty.PropertyType.ATK);
                    if (prop != null)
                    {
                        // The attack bonus is the ATK value × 0.1 and HP is used as is, each
                        // written to both variants.
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, false);
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, true);
                    }
                    prop = data.GetProperty(LevelUpProperty.PropertyType.HP);
                    if (prop != null)
                    {
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.HP, prop.value, false);
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.HP, prop.value, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the same rescaling as InitMonsters with the given strength row;
    /// GameManager.currentLevelStrength is left unchanged.
    /// </summary>
    public static void refreshMonsterDiffInGateMode(LevelStrengthData gateStrengthData)
    {
        MonsterTable mon_tb = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
        AllyTowerTable tower_table = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
        LevelUpMonsterTable mon_table = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpMonsterTable) as LevelUpMonsterTable;
        LevelUpMonster data;
        LevelUpProperty prop;
        foreach (int id in mon_tb.GetAllMonster().Keys)
        {
            if (mon_table.allTableDic.ContainsKey(id))
            {
                if (tower_table.GetAllyTowerByID(id) == null)
                {
                    //下面这一段，用来设置怪物生命和攻击属性的
                    data = mon_table.allTableDic[id];
                    data.Upgrade(gateStrengthData.monsterLevel, gateStrengthData.monsterStar);
                    prop = data.GetProperty(LevelUpProperty.PropertyType.ATK);
                    if (prop != null)
                    {
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, false);
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.AttackBonus, prop.value * 0.1f, true);
                    }
                    prop = data.GetProperty(LevelUpProperty.PropertyType.HP);
                    if (prop != null)
                    {
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.HP, prop.value, false);
                        PreLoader.instance.m_PropsDict[id].SetProp<float>(UnitProperty.HP, prop.value, true);
                    }
                }
            }
        }

    }
}
