/*
 * Reads tab-separated energy rows from a text resource, keyed by cooperator id, and then exposes
 * only the row for the current cooperator (or the "0" row) through id-keyed lookups. LoadTable
 * fills the cooperator dictionary and then calls InitAllDic, which rebuilds the id dictionary and
 * list from it. The getters return those live collections. SaveEnergy writes the owned amount and
 * timestamp to the database and then copies them onto the cached row.
 */
using System.Collections.Generic;

public class EnergyTable : TableBase
{
    private Dictionary<int, Energy> allDic = new Dictionary<int, Energy>();

    private List<Energy> allList = new List<Energy>();

    /// <summary>
    /// Holds every parsed row, keyed by its first column. A duplicate key throws inside the parse
    /// try block, so only the first row for that key is kept.
    /// </summary>
    private Dictionary<string, Energy> EnergyTableCoopIdDic = new Dictionary<string, Energy>();

    public EnergyTable()
    {
    }

    public Dictionary<int, Energy> GetAllDic()
    {
        return this.allDic;
    }

	public List<Energy> GetAllList()
    {
        return this.allList;
    }

    public Energy GetEnergyByID(int id)
    {
        if (this.allDic.ContainsKey(id))
        {
            return this.allDic[id];
        }
        return null;
    }

    public void SaveEnergy(int id, int own, string dateTime)
    {
        Energy eneryByID = this.GetEnergyByID(id);
        // An unknown id does nothing: nothing is written to the database or to the cache.
        if (eneryByID != null)
        {
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SaveEnergyData(id, own, dateTime);
            DataBaseManager.instance.CloseDB();
            // The cache is updated only after the database calls return, so an exception there
            // leaves the in-memory values unchanged.
            eneryByID.own = own;
            eneryByID.timestamp = dateTime;
        }
    }

    public override void LoadTable()
    {
        this.abe = "EnergyTable";
        string path = Const.TextTableConfigPath + this.abe;
        UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset) UnityEngine.Resources.Load(path,typeof(UnityEngine.TextAsset));
        string text = textAsset.text;
        UserDataUpdater.instance.JumpTableMD5Error(this.abe, text);
        using (System.IO.StringReader stringReader = new System.IO.StringReader(text))
        {
            string text2;
            while ((text2 = stringReader.ReadLine()) != null)
            {
                // Lines that begin with // are comments in the table text and are skipped.
                if (!text2.StartsWith("//"))
                {
                    Energy energy = new Energy();
                    try
                    {
                        // The columns are coopid, id, max, regen and price. A short row or a
                        // non-numeric field goes to the catch, which logs the error and drops that
                        // row; the logged id is 0 if parsing failed before the id column.
                        string[] array = text2.Split(new string[]
                        {
                            "\t"
                        }, System.StringSplitOptions.None);
                        energy.coopid = array[0];
                        energy.id = int.Parse(array[1]);
                        energy.max = int.Parse(array[2]);
                        energy.regen = int.Parse(array[3]);
						energy.price = int.Parse(array[4]);
                        this.EnergyTableCoopIdDic.Add(energy.coopid, energy);
                    }
                    catch
                    {
                        OutLog.Instance.LogError(this.abe + " has exception Id" + energy.id);
                    }
                }
            }
        }
        this.InitAllDic();
    }

    public void InitAllDic()
    {
        this.allDic.Clear();
        this.allList.Clear();
        // If there is no row for the current cooperator, the "0" row is used, and it must exist or
        // the indexer throws. In both branches at most one row ends up in allDic and allList.
        if (!this.EnergyTableCoopIdDic.ContainsKey(ServerManager.cooperatorID))
        {
            this.allDic.Add(this.EnergyTableCoopIdDic["0"].id, this.EnergyTableCoopIdDic["0"]);
            this.allList.Add(this.EnergyTableCoopIdDic["0"]);
        }
        else
        {
            using (Dictionary<string, Energy>.Enumerator enumerator = this.EnergyTableCoopIdDic.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Dictionary<string, Energy>.Enumerator enumerator2 = enumerator;
                    if (ServerManager.cooperatorID == enumerator2.Current.Key)
                    {
                        this.allDic.Add(this.EnergyTableCoopIdDic[enumerator2.Current.Key].id, this.EnergyTableCoopIdDic[enumerator2.Current.Key]);
                        this.allList.Add(this.EnergyTableCoopIdDic[enumerator2.Current.Key]);
                        break;
                    }
                }
            }
        }
    }
}
