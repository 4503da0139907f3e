using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes by hero id (1 to 4, the ids the game passes around; their modelID is the unit type,
/// e.g. 10100), with the abilities each one owns and the player's learned and equipped state of
/// them, and the skin each equipment ability puts on its hero.
/// MainHeroTable columns: 0 hero id, 1 name, 2 unit type, 3 sprite, 4 atlas, 5-8 HP, attack, speed
/// and block bonus, 9-12 HP (symbol, value, slot A, slot B), 13-16 damage (the same), 17-18 speed
/// (symbol, value), 19-20 block (symbol, value), 21 type symbol, 22 type text, 23 weapon and 24
/// armour equipment ids, 25-27 the attack, HP and HP regen modify ids, 28 the ability ids
/// ("a,b,c"). MonsterHeroTable columns: 0 hero id, 1 name, 2 unit type, 3 monster id, 4 sprite,
/// 5 atlas. HeroAvatar columns: 0 equipment ability id, 1 the unit visual it shows.
/// </summary>
public class HeroTable : TableBase
{
    private Dictionary<int, HeroBase> allHeroDic = new Dictionary<int, HeroBase>();

    /// <summary>
    /// Equipment ability id to the unit visual id of the skin it gives.
    /// </summary>
    public Dictionary<int, int> equip2unitvisualDict = new Dictionary<int, int>();

    /// <summary>
    /// Null for an unknown hero.
    /// </summary>
    public HeroBase GetHeroBaseByHeroID(int heroID)
    {
        HeroBase hero;
        allHeroDic.TryGetValue(heroID, out hero);
        return hero;
    }

    /// <summary>
    /// The hero of this unit type (e.g. 10100), null when none.
    /// </summary>
    public HeroBase GetHeroBaseByUnitType(int unitType)
    {
        foreach (HeroBase hero in allHeroDic.Values)
        {
            if (hero.modelID == unitType)
            {
                return hero;
            }
        }
        return null;
    }

    /// <summary>
    /// The equipped abilities of the hero of this unit type, as a new list; empty when the unit
    /// type is no hero's.
    /// </summary>
    public List<int> GetEquipmentsByHeroUnitID(int unitType)
    {
        List<int> equipped = new List<int>();
        HeroBase hero = GetHeroBaseByUnitType(unitType);
        if (hero != null)
        {
            foreach (HeroAbilityInfo info in hero.abilityDic.Values)
            {
                if (info.isEquiped)
                {
                    equipped.Add(info.heroAbilityID);
                }
            }
        }
        return equipped;
    }

    /// <summary>
    /// Reads the player's learned levels, unlock and new flags of every hero's abilities from the
    /// database, then the equipped ones. An ability with no saved row is not learned. Pass false
    /// when the caller has the database open.
    /// </summary>
    public void UpdateHeroAbility(bool needOpenDB)
    {
        if (needOpenDB)
            DataBaseManager.instance.OpenDB();
        Dictionary<int, DataBaseManager.HeroAbilityLevel> levels = DataBaseManager.instance.SelectAbilityLevel();
        if (needOpenDB)
            DataBaseManager.instance.CloseDB();

        foreach (HeroBase hero in allHeroDic.Values)
        {
            foreach (HeroAbilityInfo info in hero.abilityDic.Values)
            {
                DataBaseManager.HeroAbilityLevel saved;
                if (levels != null && levels.TryGetValue(info.heroAbilityID, out saved))
                {
                    info.learnedLevel = saved.learnedLevel;
                    info.isUnlock = saved.isUnlock;
                    info.isFTUE = saved.isFTUE;
                }
                else
                {
                    info.learnedLevel = 0;
                    info.isUnlock = false;
                    info.isFTUE = false;
                }
            }
        }
        LoadPlayerAbilityEquipData(needOpenDB);
    }

    /// <summary>
    /// Sets each hero's equipped abilities from the saved equips. These are kept in PlayerPrefs
    /// (one list of ability ids per hero), so the database need not be open either way.
    /// </summary>
    public void LoadPlayerAbilityEquipData(bool needOpenDB)
    {
        foreach (HeroBase hero in allHeroDic.Values)
        {
            List<int> saved = new List<int>(ParseInts(PlayerPrefs.GetString(EquipKey(hero.heroTowerID), string.Empty)));
            foreach (HeroAbilityInfo info in hero.abilityDic.Values)
            {
                info.isEquiped = saved.Contains(info.heroAbilityID);
            }
        }
    }

    /// <summary>
    /// Equips the ability on the hero in place of the hero's other ability of the same type, and
    /// with needSave keeps the hero's equips. An ability the hero doesn't own is logged and nothing
    /// changes.
    /// </summary>
    public void addHeroEquip(int heroID, int abilityID, bool needSave)
    {
        HeroBase hero = GetHeroBaseByHeroID(heroID);
        if (hero == null || !hero.abilityDic.ContainsKey(abilityID))
        {
            OutLog.Instance.LogError("addHeroEquip: hero " + heroID + " has no ability " + abilityID);
            return;
        }
        HeroAbilityTable abilityTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);
        int type = abilityTable.GetAbilityType(abilityID);
        foreach (HeroAbilityInfo info in hero.abilityDic.Values)
        {
            if (info.heroAbilityID == abilityID)
            {
                info.isEquiped = true;
            }
            else if (info.isEquiped && abilityTable.GetAbilityType(info.heroAbilityID) == type)
            {
                info.isEquiped = false;
            }
        }
        if (needSave)
        {
            List<string> equipped = new List<string>();
            foreach (HeroAbilityInfo info in hero.abilityDic.Values)
            {
                if (info.isEquiped)
                {
                    equipped.Add(info.heroAbilityID.ToString());
                }
            }
            PlayerPrefs.SetString(EquipKey(heroID), string.Join(",", equipped.ToArray()));
            PlayerPrefs.Save();
        }
    }

    private static string EquipKey(int heroID)
    {
        return "HeroEquip" + heroID;
    }

    /// <summary>
    /// Reloads the skins from HeroAvatar.
    /// </summary>
    public void LoadHeroEquipVisualData()
    {
        abe = "HeroAvatar";
        equip2unitvisualDict.Clear();
        ReadRows(abe, true, delegate(string[] columns)
        {
            // A repeated ability throws here, so the first row keeps it.
            equip2unitvisualDict.Add(int.Parse(columns[0]), int.Parse(columns[1]));
        });
    }

    public override void LoadTable()
    {
        SymbolsTable symbolsTable = (SymbolsTable)Configurations.Instance.GetTabelByTabelType(ConfigType.Symbols);

        tableName = "MainHeroTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            MainHero hero = new MainHero();
            hero.heroTowerID = int.Parse(columns[0]);
            hero.heroName = columns[1];
            hero.modelID = int.Parse(columns[2]);
            hero.spriteName = columns[3];
            hero.atlasName = columns[4];
            hero.hpAdd = ParseFloat(columns[5]);
            hero.atkAdd = ParseFloat(columns[6]);
            hero.speedAdd = ParseFloat(columns[7]);
            hero.blockAdd = ParseFloat(columns[8]);
            hero.HP_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[9]));
            hero.HP_Value = int.Parse(columns[10]);
            hero.HP_SlotA_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[11]));
            hero.HP_SlotB_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[12]));
            hero.Dmg_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[13]));
            hero.Dmg_Value = int.Parse(columns[14]);
            hero.Dmg_SlotA_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[15]));
            hero.Dmg_SlotB_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[16]));
            hero.Spd_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[17]));
            hero.Spd_Value = columns[18];
            hero.Block_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[19]));
            hero.Block_Value = columns[20];
            hero.Type_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[21]));
            hero.heroTypeValue = columns[22];
            hero.weaponID = int.Parse(columns[23]);
            hero.armorID = int.Parse(columns[24]);
            hero.PMID_ATK = int.Parse(columns[25]);
            hero.PMID_HP = int.Parse(columns[26]);
            hero.PMID_HPREGEN = int.Parse(columns[27]);
            int index = 0;
            foreach (int abilityID in ParseInts(columns[28]))
            {
                HeroAbilityInfo info = new HeroAbilityInfo();
                info.index = index++;
                info.heroAbilityID = abilityID;
                hero.abilityDic.Add(abilityID, info);
            }
            hero.level = 1;
            // A repeated hero id throws here, so the first row keeps it.
            allHeroDic.Add(hero.heroTowerID, hero);
        });

        tableName = "MonsterHeroTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            MonsterHero hero = new MonsterHero();
            hero.heroTowerID = int.Parse(columns[0]);
            hero.heroName = columns[1];
            hero.modelID = int.Parse(columns[2]);
            hero.monsterID = int.Parse(columns[3]);
            hero.spriteName = columns[4];
            hero.atlasName = columns[5];
            hero.level = 1;
            allHeroDic.Add(hero.heroTowerID, hero);
        });

        LoadHeroEquipVisualData();
    }
}
