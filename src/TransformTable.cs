using System.Collections.Generic;

/// <summary>
/// One transform of the hero into a collected monster: what unlocking it costs, the collect counts
/// of its levels, the model's scale and its stat symbols. isCompounded (unlocked), level and the
/// icon names are the player's, set after loading.
/// </summary>
public class TransFormTemplate
{
    public int id;
    public int monsterID;
    public string name;
    public string description;
    public int unlockLevel;
    public string costType;
    public int costPrice;
    public int[] levelNums;
    public float trans_x;
    public float trans_y;
    public float trans_z;

    public Symbols Dmg_Symbols;
    public string Dmg_Value;
    public Symbols Dmg_SlotA_Symbols;
    public Symbols Dmg_SlotB_Symbols;
    public Symbols Block_Symbols;
    public string Block_Value;
    public Symbols Spd_Symbols;
    public string Spd_Value;

    public bool isCompounded;
    public int level;
    public string atlasName;
    public string spriteName;
}

/// <summary>
/// Transforms keyed by id, from TransformTable. Columns: 0 id, 1 monster id, 2 name, 3
/// description, 4 the map level that opens it, 5 cost type (Gem or Coin), 6 price, 7 collect
/// counts of its levels ("a,b,c"), 8 model scale ("x,y,z"), 9-12 damage (symbol, value, slot A,
/// slot B), 13-14 block (symbol, value), 15-16 speed (symbol, value). SymbolsTable must be loaded
/// first.
/// </summary>
public class TransformTable : TableBase
{
    /// <summary>
    /// The hero ability that lets the hero transform.
    /// </summary>
    private const int transformAbilityID = 14;

    private SortedDictionary<int, TransFormTemplate> allTransformDic = new SortedDictionary<int, TransFormTemplate>();

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public TransFormTemplate GetTransformByID(int id)
    {
        TransFormTemplate template;
        allTransformDic.TryGetValue(id, out template);
        return template;
    }

    /// <summary>
    /// The transform into this monster, null when it has none.
    /// </summary>
    public TransFormTemplate GetTransformMonsterID(int monsterID)
    {
        foreach (TransFormTemplate template in allTransformDic.Values)
        {
            if (template.monsterID == monsterID)
            {
                return template;
            }
        }
        return null;
    }

    /// <summary>
    /// The transform every player starts with.
    /// </summary>
    public TransFormTemplate GetDefaultTransform()
    {
        return GetTransformByID(DefaultData.defaultTransformIDs[0]);
    }

    /// <summary>
    /// The unlocked transforms in id order, as a new list.
    /// </summary>
    public List<TransFormTemplate> GetAllCompoundedTransform()
    {
        List<TransFormTemplate> list = new List<TransFormTemplate>();
        foreach (TransFormTemplate template in allTransformDic.Values)
        {
            if (template.isCompounded)
            {
                list.Add(template);
            }
        }
        return list;
    }

    /// <summary>
    /// Unlocks the transform and saves that; pass false when the caller has the database open. An
    /// unknown id is logged and nothing is saved.
    /// </summary>
    public void buyTransfrom(int id, bool needOpenDB = true)
    {
        TransFormTemplate template = GetTransformByID(id);
        if (template == null)
        {
            OutLog.Instance.LogError("buyTransfrom: no transform " + id);
            return;
        }
        template.isCompounded = true;
        if (needOpenDB)
            DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.CompoundTransform(id);
        if (needOpenDB)
            DataBaseManager.instance.CloseDB();
    }

    public bool isTransfromAbility(int abilityID)
    {
        return abilityID == transformAbilityID;
    }

    public override void LoadTable()
    {
        tableName = "TransformTable";
        SymbolsTable symbolsTable = (SymbolsTable)Configurations.Instance.GetTabelByTabelType(ConfigType.Symbols);
        ReadRows(tableName, true, delegate(string[] columns)
        {
            TransFormTemplate template = new TransFormTemplate();
            template.id = int.Parse(columns[0]);
            template.monsterID = int.Parse(columns[1]);
            template.name = columns[2];
            template.description = columns[3];
            template.unlockLevel = int.Parse(columns[4]);
            template.costType = columns[5];
            template.costPrice = int.Parse(columns[6]);
            template.levelNums = ParseInts(columns[7]);
            float[] scale = ParseFloats(columns[8], ',');
            template.trans_x = scale[0];
            template.trans_y = scale[1];
            template.trans_z = scale[2];
            template.Dmg_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[9]));
            template.Dmg_Value = columns[10];
            template.Dmg_SlotA_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[11]));
            template.Dmg_SlotB_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[12]));
            template.Block_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[13]));
            template.Block_Value = columns[14];
            template.Spd_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[15]));
            template.Spd_Value = columns[16];
            // A repeated id throws here, so the first row keeps it.
            allTransformDic.Add(template.id, template);
        });
    }
}
