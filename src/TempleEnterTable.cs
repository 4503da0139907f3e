using System.Collections.Generic;

/// <summary>
/// The temple's entrances, from TempleEnterTable. Columns: 0 entrance id, 1 name key. The temple
/// tables are not in TableMD5Comfig, so they load without the table check.
/// </summary>
public class TempleEnterTable : TableBase
{
    private Dictionary<int, string> enterNameDic = new Dictionary<int, string>();

    public override void LoadTable()
    {
        tableName = "TempleEnterTable";
        ReadRows(tableName, false, delegate(string[] columns)
        {
            enterNameDic.Add(int.Parse(columns[0]), columns[1]);
        });
    }
}
