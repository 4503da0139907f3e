/*
 * Loads the game's tab-separated config tables from text resources under Const.TextTableConfigPath
 * and keeps their rows for lookup by id, gate name, wave or level; a few plain row types and
 * ScriptableObject tables sit beside them. Each LoadTable reads its TextAsset, passes the whole
 * text and the table name to UserDataUpdater.instance.JumpTableMD5Error, then reads line by line,
 * splitting each line on tabs. A row that throws while parsing is caught and logged, and the rest
 * of the file still loads. DefaultDataTable's rows are applied later by InitDefaultData, which
 * writes starting coin, gem and collected-monster counts into TempleData and the database.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// One row of the default data table; id and value stay strings until InitData parses them for the
/// row's type.
/// </summary>
public class DefaultDataTemplate {
    public defaultDataEnume dataType;
    public string id;
    public string value;
    /// <summary>
    /// The database is opened before the write and closed after it, so applying n rows opens and
    /// closes it n times. A Resource row with id 0 sets coin and id 1 sets gem: the row "Resource,
    /// 1, 200" sets gem to 200. Any other resource id is only logged.
    /// </summary>
    public void InitData() {
        DataBaseManager.instance.OpenDB();
        if (dataType == defaultDataEnume.Resource) {
            if (int.Parse(id) == 0) {
                TempleData.Instance.SetResource(StoreType.Coin, int.Parse(value));
            } else if (int.Parse(id) == 1) {
                TempleData.Instance.SetResource(StoreType.Gem, int.Parse(value));
            } else {
                OutLog.Instance.LogError("id:" + id);
            }

        } else if (dataType == defaultDataEnume.Monster) {

            // The generic table lookup is cast to MonsterTable to reach GetMonsterByid.
            MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
            Monster monster = table.GetMonsterByid(int.Parse(id));
            monster.collectNum = int.Parse(value);
            // CollectedMonster takes a map of monster id to count, so a single row is wrapped in a
            // one-entry dictionary.
            Dictionary<int, int> dataDic = new Dictionary<int, int>();
            dataDic.Add(int.Parse(id), int.Parse(value));
            DataBaseManager.instance.CollectedMonster(dataDic);
        }
        DataBaseManager.instance.CloseDB();
    }
}

/// <summary>
/// Rows are kept in file order, and InitDefaultData applies them in that same order.
/// </summary>
public class DefaultDataTable:TableBase {
   private  List<DefaultDataTemplate> defaultDataList=new List<DefaultDataTemplate>();
   public void InitDefaultData(){ 
        foreach(DefaultDataTemplate template in defaultDataList){
              template.InitData();
        }
   }

   /// <summary>
   /// Only a row whose three columns all parse is added. A failed row is logged with whatever
   /// fields were set before the failure.
   /// </summary>
   public override void LoadTable(){
        tableName="DefaultDataTable";
        string tablePath = Const.TextTableConfigPath+tableName;
        TextAsset text = (TextAsset)Resources.Load(tablePath,typeof(TextAsset));
        string allText = text.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName,allText);
        using (System.IO.StringReader reader = new System.IO.StringReader(allText))
        {
            string line = null;
            bool isHeadLine = true;
            int lineNum = 0;


            while ((line = reader.ReadLine()) != null)
            {
                DefaultDataTemplate defaultData = new DefaultDataTemplate();
                lineNum++;
                try
                {

                    // Lines starting with "//" are skipped, but lineNum was already counted for
                    // them.
                    if (line.StartsWith("//"))
                        continue;
                    string[] splits = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    isHeadLine = false;
                    if (isHeadLine)
                    {
                        isHeadLine = false;
                        continue;
                    }
                    // Column 0 holds the integer value of defaultDataEnume, and columns 1 and 2
                    // hold the id and the value.
                    defaultData.dataType = (defaultDataEnume)int.Parse(splits[0]);
                    defaultData.id = splits[1];
                    defaultData.value = splits[2];

                        defaultDataList.Add(defaultData);

                }
                catch
                {
                    OutLog.Instance.LogError(tableName + " has exception Id" + defaultData.dataType + "," + defaultData.id);
                }

            }
        }
   }
}

/// <summary>
/// Parses a role cell of the form "role" or "role,face". For "2,1", role becomes (DialogRole)2 and
/// the sprite becomes roleSpriteNames[2]. Face index 1 is looked up only when that role is WuKong
/// or Pigsy. An empty or null cell leaves Nobody with empty names.
/// </summary>
public struct RoleSpriteInfo
{
	public DialogRole role;
	public string roleSpriteName;
	public string roleFaceName;
	public RoleSpriteInfo(string roleString)
	{
		role = DialogRole.Nobody;
		roleSpriteName = string.Empty;
		roleFaceName = string.Empty;
		if(!string.IsNullOrEmpty(roleString))
		{
			string[] split = roleString.Split(new char[]{','});
			// The role index is used both as the enum value and as an index into roleSpriteNames,
			// so it must lie within that array.
			int roleIndex = int.Parse(split[0]);
			role = (DialogRole)roleIndex;
			roleSpriteName = DialogTable.roleSpriteNames[roleIndex];
			// A face is read only when the cell has exactly two parts. A face index of 0 leaves
			// roleFaceName empty.
			if(split.Length == 2)
			{
				int faceIndex = int.Parse(split[1]);
				if(faceIndex != 0)
				{
					if(role == DialogRole.WuKong)
						roleFaceName = DialogTable.WukongFaceSpriteNames[faceIndex];
					else if(role == DialogRole.Pigsy)
						roleFaceName = DialogTable.PigsyFaceSpriteNames[faceIndex];

				}
			}

		}
	}
}

/// <summary>
/// Holds one gate's dialogs, grouped by wave number in the order they were loaded.
/// </summary>
public class GateDialogDict
{
	public Dictionary<int,List<DialogContent>> wavesDialogDict = new Dictionary<int, List<DialogContent>>();
	
	/// <summary>
	/// Returns a new array, so callers cannot change the stored list. A wave with no dialog gives
	/// null.
	/// </summary>
	public DialogContent[] getDialogArray(int wave)
	{
		if(wavesDialogDict.ContainsKey(wave))
		{
			return wavesDialogDict[wave].ToArray();
		}
		else
		{
			return null;
		}
	}

}

public class DialogContent
{
	public int id;
	public string gateName;
	public int waveNum;
	public string titleText;

	/// <summary>
	/// Two role slots per dialog. A slot whose row cell gives Nobody keeps the struct's default
	/// value.
	/// </summary>
	public RoleSpriteInfo[] roleInfos = new RoleSpriteInfo[2];

	public DialogDirection direction;
	public string dialogText;
	
}



/// <summary>
/// Loads the MKDialogue table into two levels of grouping: gate name, then wave number.
/// </summary>
public class DialogTable:TableBase
{
	private Dictionary<string,GateDialogDict> allDialogDict = new Dictionary<string, GateDialogDict>();
	
	/// <summary>
	/// The face arrays are indexed by the face index of RoleSpriteInfo. Index 0 is empty in each
	/// array, matching "no face".
	/// </summary>
	public static string[] roleSpriteNames = new string[] {string.Empty,"cut_MK0","bajie01","shaseng01","cut_sanzang0","guanyin"};
	public static string[] WukongFaceSpriteNames = new string[] {string.Empty,"cut_MK1","cut_MK2"};
	public static string[] PigsyFaceSpriteNames = new string[] {string.Empty,"bajie02","bajie03"};

    /// <summary>
    /// Returns null for a gate that has no dialog rows.
    /// </summary>
    public GateDialogDict getGateDialogs(string gateName)
    {
        if (allDialogDict.ContainsKey(gateName))
        {
            return allDialogDict[gateName];
        }
        else
        {
            return null;
        }
    }
    public override void LoadTable()
    {
        tableName = "MKDialogue";
        string tablePath = Const.TextTableConfigPath + tableName;
        TextAsset text = (TextAsset)Resources.Load(tablePath, typeof(TextAsset));
        string allText = text.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, allText);
        using (System.IO.StringReader reader = new System.IO.StringReader(allText))
        {
            string line = null;
            bool isHeadLine = true;
            while ((line = reader.ReadLine()) != null)
            {
                // The first line is the header and is skipped.
                if (isHeadLine)
                {
                    isHeadLine = false;
                    continue;
                }
                DialogContent dialog = new DialogContent();
                try
                {
                    // Every data line is logged as a warning before it is parsed.
                    Debug.LogWarning("line " + line);
                    string[] words = line.Split(new string[] { "\t" }, StringSplitOptions.None);

                    dialog.id = int.Parse(words[0]);
                    dialog.gateName = words[1];
                    dialog.waveNum = int.Parse(words[2]);
                    dialog.titleText = words[3];

                    // Columns 4 and 5 are the two role cells, column 6 the DialogDirection as an
                    // integer, and column 7 the text.
                    RoleSpriteInfo roleInfo1 = new RoleSpriteInfo(words[4]);
                    RoleSpriteInfo roleInfo2 = new RoleSpriteInfo(words[5]);
                    if (roleInfo1.role != DialogRole.Nobody)
                        dialog.roleInfos[0] = roleInfo1;
                    if (roleInfo2.role != DialogRole.Nobody)
                        dialog.roleInfos[1] = roleInfo2;
                    dialog.direction = (DialogDirection)(int.Parse(words[6]));

                    dialog.dialogText = words[7];

                    // Because dialogs are added in file order, getDialogArray returns them in that
                    // order.
                    AddDialog(dialog.gateName, dialog.waveNum, dialog);
                }
                catch
                {
                    Debug.LogError("load Dialog Table Error");
                }


            }
        }
    }
	/// <summary>
	/// Creates the gate entry and the wave list on first use, so rows may arrive in any order.
	/// </summary>
	private void AddDialog(string gateName,int wave,DialogContent dialog)
	{
		if(!allDialogDict.ContainsKey(gateName))
		{
			allDialogDict.Add(gateName,new GateDialogDict());
		}
		
		if(!allDialogDict[gateName].wavesDialogDict.ContainsKey(wave))
		{
			allDialogDict[gateName].wavesDialogDict.Add(wave,new List<DialogContent>());
		}
		allDialogDict[gateName].wavesDialogDict[wave].Add(dialog);
		
	}
	
}
/// <summary>
/// An asset-held table of equipment and their fragments, searched linearly on each call.
/// </summary>
public class EquipMentTable : ScriptableObject
{
    public List<EquipMentTableCell> equipMentList;
    public List<Fragment> fragmentList;

    /// <summary>
    /// Returns the first entry with the id. When none matches, it logs and returns null.
    /// </summary>
    public EquipMentTableCell GetEquipMentByID(int equipid)
    {
        foreach (EquipMentTableCell each in equipMentList)
        {

            if (each.eid == equipid)
            {
                return each;
            }
        }
        OutLog.Instance.LogError("not find equipment by id : " + equipid);
        return null;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the table.
    /// </summary>
    public List<EquipMentTableCell> GetAllEquipMents()
    {
        return equipMentList;
    }

    /// <summary>
    /// Builds a new list of the fragments whose eid matches, in list order; it is empty when none
    /// match.
    /// </summary>
    public List<Fragment> GetAllFragmentByEquipID(int eid)
    {
        List<Fragment> returnList = new List<Fragment>();
        foreach (Fragment fragment in fragmentList)
        {
            if (fragment.eid == eid)
            {
                returnList.Add(fragment);
            }
        }
        return returnList;
    }

    public List<Fragment> GetFragmentsByEquipmentID(int eid)
    {
        List<Fragment> returnList = new List<Fragment>();
        foreach (Fragment fragment in fragmentList)
        {
            if (fragment.eid == eid)
                returnList.Add(fragment);
        }
        return returnList;
    }

    /// <summary>
    /// Returns the eid of the first fragment with this fragment id, or 0 after logging when none is
    /// found.
    /// </summary>
    public int GetEquipmentByFragmentId(int fragmentId)
    {
        foreach (Fragment each in fragmentList)
        {
            if (each.fragmentid == fragmentId)
            {
                return each.eid;
            }
        }
        OutLog.Instance.LogError("have not find this fragment id:" + fragmentId);
        return 0;
    }
}
public class ExperienceAndLevel
{
    public int id;
    public int level;
    public int experience;
}
/// <summary>
/// Not a TableBase. Rows are keyed by their level column, not by their id.
/// </summary>
public class ExperienceAndLevelTable
{
    private string tableName = "ExperienceAndLevel";
    private Dictionary<int, ExperienceAndLevel> allTablecellDic = new Dictionary<int, ExperienceAndLevel>();
    /// <summary>
    /// A level with no row throws KeyNotFoundException, which is caught here, logged and turned
    /// into 0.
    /// </summary>
    public int GetExperienceByLevel(int level)
    {
        int experience = 0;
        try
        {
            experience = allTablecellDic[level].experience;
        }
        catch
        {
            OutLog.Instance.LogError("table error " + tableName + ", level:" + level);
            experience = 0;
        }
        return experience;
    }
    public void LoadTable()
    {
        string tablePath = Const.TextTableConfigPath + tableName;
        TextAsset text = (TextAsset)Resources.Load(tablePath, typeof(TextAsset));
        string allText = text.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, allText);
        using (System.IO.StringReader reader = new System.IO.StringReader(allText))
        {
            string line = null;
            bool isHeadLine = false;

            while ((line = reader.ReadLine()) != null)
            {
                ExperienceAndLevel data = new ExperienceAndLevel();
                try
                {
                    string[] splits = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    if (isHeadLine)
                    {
                        isHeadLine = false;
                        continue;
                    }
                    data.id = int.Parse(splits[0]);
                    data.level = int.Parse(splits[1]);
                    data.experience = int.Parse(splits[2]);
                    // Add throws on a repeated level; the throw is caught and logged, so the first
                    // row for a level is the one kept.
                    allTablecellDic.Add(data.level, data);
                }
                catch
                {
                    OutLog.Instance.LogError(tableName + " has exception when read table  id " + data.id);
                }

            }
        }
    }
}
/// <summary>
/// Holds the experience needed per level as a serialized list; Init only checks the list's order.
/// </summary>
public class ExperienceTable : ScriptableObject
{
    [SerializeField]
    private List<int> updateExperienceList;

    public void Init()
    {
        TestExperienceList();
    }

    /// <summary>
    /// Logs each index whose value is lower than the one before it. For [10, 20, 15], index 2 is
    /// logged.
    /// </summary>
    private void TestExperienceList()
    {
        for (int i = 0; i < updateExperienceList.Count; i++)
        {
            if (i != 0)
            {
                int pre = updateExperienceList[i - 1];
                int cur = updateExperienceList[i];
                if (cur < pre)
                {
                    OutLog.Instance.LogError("TestExperienceList Error :" + i);
                }
            }
        }
    }

    /// <summary>
    /// Levels are 1-based: level 1 reads entry 0. Only levels below Count are answered, so with 5
    /// entries, levels 1 to 4 read entries 0 to 3. Level 5 or higher logs and returns 100000000.
    /// </summary>
    public int GetUpgradeExperience(int level)
    {
        if (level < updateExperienceList.Count)
        {
            return updateExperienceList[level - 1];
        }
        else
        {
            OutLog.Instance.LogError("GetUpgradeExperience  level beyond ");
            return 100000000;
        }
    }
}
[System.Serializable]
public class LevelAndExperience
{
    public int level;
    public int experience;
}
/// <summary>
/// One side of a card fight: its uuid, the queue it draws cards from, and its hero card.
/// </summary>
public class FighterModel {
    private string uuid;
    private Queue cardQueue;

    private NetCard heroCard;

    /// <summary>
    /// Cards come off the front of the queue, and null is returned once the queue is empty.
    /// </summary>
    public NetCard DrawCard()
    {
        if(cardQueue.Count > 0)
        {
            return (NetCard)cardQueue.Dequeue();
        }
        return null;
    }

    public void BeAttacked(Vector2 pos, NetCard card)
    {
        
    }

    /// <summary>
    /// uuid must be set before SetCards runs, because SetCards compares it with the local player's
    /// uuid.
    /// </summary>
    public void InitFighterModel(string uuid,Queue cardQueue)
    {
        this.uuid = uuid;
        SetCards(cardQueue);
    }
    void SetCards(Queue cardQueue)
    {
        // The queue is kept by reference, so each DrawCard also removes the card from the queue
        // the caller passed in.
        this.cardQueue = cardQueue;
        // The local player gets card 1 as hero; any other uuid gets card 8.
        if(uuid.Equals(NetPlayer.Instance.GetPlayerUUID()))
        {
            SetHeroCard(Tables.Instance.GetNetCardByID(1));
        }
        else
        {
            SetHeroCard(Tables.Instance.GetNetCardByID(8));
        }

    }

    public void SetHeroCard(NetCard card)
    {
        heroCard = card;
    }

    public NetCard GetHeroCard()
    {
        return heroCard;
    }

    public string GetUUID()
    {
        return uuid;
    }
}

/// <summary>
/// One row of the Luckydraw table: a prize's quality, type, quantity and draw weight.
/// </summary>
public class GatchaTemplate
{
    public int id;
    public GatchaQuality quality ;
    public GatchaType gatchaType;
    public int qty;
    public int weight;
}

public class GatchaTable : TableBase
{ 
    public  List<GatchaTemplate> gatchaDatas = new List<GatchaTemplate>();
    /// <summary>
    /// Starts at 1, and each loaded row adds its weight: rows weighing 10, 30 and 60 give 101.
    /// </summary>
    int totalWeight = 1;
 
	public int GetTotalWeight()
    { 
        return totalWeight;
    }
 
    /// <summary>
    /// UnityEngine.Random.Range with ints excludes the upper bound, so the roll lies between 0 and
    /// totalWeight - 2. The method walks the rows and returns the first whose running weight sum
    /// reaches the roll. With weights 10, 30 and 60 (total 101), a roll of 25 passes the sum 10 and
    /// stops at 40, giving the second row.
    /// </summary>
    public GatchaTemplate RandomGetGatcha()
    {
        int random = UnityEngine.Random.Range(0, totalWeight - 1);
        int totalRange = 0;
        foreach (GatchaTemplate template in gatchaDatas)
        {
            totalRange += template.weight;
            if (totalRange >= random)
            {
                return template;
            }
        }
        // If no running sum reaches the roll, the first row is returned after logging.
        OutLog.Instance.LogError("RandomGetGatcha out of range");
        return gatchaDatas[0];
    }
 

    public override void LoadTable()
    {
        tableName = "Luckydraw";
        string tablePath = Const.TextTableConfigPath + tableName;
        TextAsset text = (TextAsset)Resources.Load(tablePath, typeof(TextAsset));
        string allText = text.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, allText);
        using (System.IO.StringReader reader = new System.IO.StringReader(allText))
        {
            string line = null;
            bool isHeadLine = true;
            int lineNum = 0;


            while ((line = reader.ReadLine()) != null)
            {
                GatchaTemplate card = new GatchaTemplate();
                lineNum++;
                try
                {
                    string[] splits = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    if(splits.Length ==0)
                    {
                        //empty line
                        continue;
                    }
                    isHeadLine = false;
                    if (isHeadLine)
                    {
                        isHeadLine = false;
                        continue;
                    }


                    card.id = int.Parse(splits[0]); 
                    card.quality = (GatchaQuality)int.Parse(splits[1]);
                    // Column 2 holds the GatchaType by its name, while column 1 holds the quality
                    // as an integer.
                    card.gatchaType = (GatchaType)System.Enum.Parse(typeof(GatchaType),splits[2]);
                    card.qty = int.Parse(splits[3]);
                    card.weight = int.Parse(splits[4]);
                    
                        // The weight is added only after every column has parsed, so a failed row
                        // changes neither the total nor the list.
                        totalWeight += card.weight;
                        gatchaDatas.Add(card);
                     
                }
                catch(System.Exception e)
                {
                    OutLog.Instance.LogError(tableName + " has exception Id" + card.id+"exception:"+e.ToString());
                }

            }
        }
    }

}
/// <summary>
/// One gate's strength entries. Each key is the 1-based wave at which that strength begins.
/// </summary>
public class GateStrength
{
    public Dictionary<int, LevelStrengthData> gateDiffDict = new Dictionary<int, LevelStrengthData>();

    /// <summary>
    /// Returns the last key met while enumerating that is at most waveIndex + 1, or 1 if there is
    /// none. With keys 1, 4 and 8 enumerated in that order, wave index 5 (wave 6) gives 4.
    /// </summary>
    public int FindCurrentDiff(int waveIndex)
    {
        int currentDiff = 1;
        var keys = gateDiffDict.Keys;
        foreach (var dic in gateDiffDict)
        {
            var key = dic.Key;
            if (key <= waveIndex + 1)
            {
                currentDiff = key;
            }
        }
        return currentDiff;
    }

    /// <summary>
    /// waveIndex is 0-based, so index 3 reads key 4. It returns null when no entry starts exactly
    /// at that wave.
    /// </summary>
    public LevelStrengthData getGateDiffByWaveIndex(int waveIndex)
    {

        int index = waveIndex + 1;
        if (gateDiffDict.ContainsKey(index))
        {
            return gateDiffDict[index];
        }
        return null;
    }
}


public class GateDiffTable:TableBase
{
    private Dictionary<string, GateStrength> allTableDic = new Dictionary<string, GateStrength>();


    /// <summary>
    /// FindCurrentDiff gives the starting wave key, and 1 is subtracted because the lookup adds it
    /// back: wave index 5 gives key 4, then index 3, then key 4's data. A gate name that was never
    /// loaded throws KeyNotFoundException.
    /// </summary>
    public LevelStrengthData getGateStrengthData(string gateName, int waveIndex)
    {
        int currentDiff = allTableDic[gateName].FindCurrentDiff(waveIndex);
        return getGateStrengthDataByWaveIndex(gateName, currentDiff - 1);

    }

    /// <summary>
    /// True only for the wave at which a new strength entry begins.
    /// </summary>
    public bool hasDiffChange(string gateName, int waveIndex)
    {

        return allTableDic[gateName].gateDiffDict.ContainsKey((waveIndex + 1));
    }

    private LevelStrengthData getGateStrengthDataByWaveIndex(string gateName, int waveIndex)
    {
        return allTableDic[gateName].getGateDiffByWaveIndex(waveIndex);
    }

    public override void LoadTable()
    {
        tableName = "GateDiff";
        string tablePath = Const.TextTableConfigPath + tableName;
        TextAsset text = (TextAsset)Resources.Load(tablePath, typeof(TextAsset));
        string allText = text.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, allText);
        using (System.IO.StringReader reader = new System.IO.StringReader(allText))
        {
            string line = null;
            bool isHeadLine = true;
            while ((line = reader.ReadLine()) != null)
            {
                if (isHeadLine)
                {
                    isHeadLine = false;
                    continue;
                }
                try
                {
                    // Column 1 is the gate name, column 2 the starting wave key, and column 3
                    // holds "level,star,bomb".
                    string[] words = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    string gateName = words[1];
                    if (!allTableDic.ContainsKey(gateName))
                    {
                        allTableDic.Add(gateName, new GateStrength());
                    }
                    int difficulty = int.Parse(words[2]);

                    LevelStrengthData dataCell = new LevelStrengthData();
                    // "3,2,1" gives monster level 3, star 2 and bombStrength 1. Fewer than three
                    // numbers throws, and the row is skipped.
                    int[] strenthens = ToIntArray(words[3]);
					dataCell.monsterLevel = strenthens[0];
					dataCell.monsterStar = strenthens[1];
					dataCell.bombStrength = strenthens[2];
		
                    GateStrength gateDifficulties = allTableDic[gateName];
                    // A repeated wave key for the same gate throws on Add and is logged, so the
                    // first entry for that key is kept.
                    gateDifficulties.gateDiffDict.Add(difficulty, dataCell);
                }
                catch
                {
                    Debug.LogError(tableName + " has exception");
                    OutLog.Instance.LogError(tableName + " has exception");
                }
            }
        }
    }

    /// <summary>
    /// Trims the cell and splits it on commas. An empty cell yields one empty part, and parsing
    /// that part throws.
    /// </summary>
    private int[] ToIntArray(string s)
    {
        string[] stringArray = s.Trim().Split(new char[] { ',' });
        int[] intArray = new int[stringArray.Length];

        for (int i = 0; i < stringArray.Length; i++)
        {
            intArray[i] = int.Parse(stringArray[i]);
        }
        return intArray;
    }
}
/// <summary>
/// One row of GateTable: a gate's scene, map texts, icons, achievement targets and the waves listed
/// in saveWavesArray.
/// </summary>
public class GateConfig
{
    public int ID;
    public string Scene;
    public int HeroSlots;
    public int NLID;
    public string MapName;
    public string MapDesc;
    public string wmIcon;
    public string wmAtlas;
    public string[] Ambience;
    public string NotifyText;
    public string TextureName;
    public Rect textureUV;
    public string[] Achievement_Icons;
    public string Achievement_Atlas;
    public int Achievement_Score;
    public int Achievement_Waves;
    public int OrbNum;
    public int[] saveWavesArray;

    public List<GateRewardData> rewardList = new List<GateRewardData>();

    private Dictionary<int, List<RedeemItem>> rewardWaveDict = new Dictionary<int, List<RedeemItem>>();
}
public class GateTable:TableBase
{
	private List<GateConfig> allGateList = new List<GateConfig>();

    public static int[] gatesUnlockCondition = new int[] { 4, 6, 10, 14, 17, 22 };

	/// <summary>
	/// Indexes by load position, not by the ID column. The result matches the ID only while rows
	/// are listed from 0 with no gaps and every row parsed.
	/// </summary>
	public GateConfig GetGateConfigByGateID(int gateID)
	{
		if(allGateList.Count > gateID)
		{
			return allGateList[gateID];
		}
		else
		{
			OutLog.Instance.LogError("not have this gate config ,gate id = "+gateID);
			return null;
		}
	}
	
	public override void LoadTable()
	{
		tableName = "GateTable";
		string tablePath = Const.TextTableConfigPath + tableName;
		TextAsset text = (TextAsset)Resources.Load(tablePath,typeof(TextAsset));
		string allText = text.text;
		UserDataUpdater.instance.JumpTableMD5Error(tableName,allText);
		using (System.IO.StringReader reader = new System.IO.StringReader(allText))
		{
			string line = null;
			bool isHeadLine = true;
			while((line = reader.ReadLine()) != null)
			{
				if(isHeadLine)
				{
					isHeadLine = false;
					continue;
				}
				
				GateConfig gateConfig = new GateConfig();
				try
				{
					string[] words = line.Split(new string[]{"\t"},StringSplitOptions.None);
					gateConfig.ID = int.Parse(words[0]);
					gateConfig.Scene = words[1];
					gateConfig.HeroSlots = int.Parse(words[2]);
					gateConfig.NLID = int.Parse(words[3]);
					gateConfig.MapName = words[4];
					gateConfig.MapDesc = words[5];
					gateConfig.wmIcon = words[6];
					gateConfig.wmAtlas = words[7];
					// Ambience entries are separated by ';', while achievement icons and the wave
					// list use ','.
					gateConfig.Ambience = words[8].Split(new char[]{';'});
					gateConfig.NotifyText = words[9];
					gateConfig.TextureName = words[10];

                    // Columns 11 to 14 are x, y, width and height, with '.' as the decimal point
                    // whatever the device's culture.
                    gateConfig.textureUV = new Rect(ParseFloat(words[11]), ParseFloat(words[12]), ParseFloat(words[13]), ParseFloat(words[14]));

                    // Columns 15 to 19 are not read by this loader.
                    gateConfig.Achievement_Icons = words[20].Split(new char[]{','});
					gateConfig.Achievement_Atlas = words[21];
					gateConfig.Achievement_Score = int.Parse(words[22]);
					gateConfig.Achievement_Waves = int.Parse(words[23]);
					gateConfig.OrbNum = int.Parse(words[24]);
					gateConfig.saveWavesArray = ToIntArray(words[25]);



					// A gate is added only after all its columns have parsed, so a failed row also
					// shifts the positions that GetGateConfigByGateID relies on.
					allGateList.Add(gateConfig);
					
				}
				catch
				{
					Debug.LogError(tableName + " has exception Id" + gateConfig.ID);
					OutLog.Instance.LogError(tableName + " has exception Id" + gateConfig.ID);
				}
				
			}
		}
	}
	/// <summary>
	/// Parses "wave,item,count" groups separated by ';'. For example, "3,101,2;5,7,1" adds two
	/// records of the given type. An empty or null string adds nothing, and a malformed group
	/// throws to the caller.
	/// </summary>
	private void addRewardDataList(List<GateRewardData> list, string rewardString,RedeemItemType type)
    {
		if(string.IsNullOrEmpty(rewardString))
		{
			return;
		}
        string[] rewardArray = rewardString.Trim().Split(new char[] { ';' });
        foreach (string each in rewardArray)
        {
			
            string[] rewardCell = each.Split(new char[]{','});
            GateRewardData rewarddata = new GateRewardData();
            rewarddata.waveNum = int.Parse(rewardCell[0]);
            rewarddata.itemID = int.Parse(rewardCell[1]);
			rewarddata.count = int.Parse(rewardCell[2]);
			rewarddata.itemType = type;
            list.Add(rewarddata);
        }
    }

	/// <summary>
	/// Reads a comma list such as "5,10,15" into integers, trimming the cell first.
	/// </summary>
	private int[] ToIntArray(string s){
		string[] stringArray = s.Trim().Split(new char[]{','});
		int[]	intArray =new int[stringArray.Length]; 
		
		for(int i=0;i< stringArray.Length;i++)
		{
			intArray[i] = int.Parse(stringArray[i]);
		}
		return intArray;
	}
	}
