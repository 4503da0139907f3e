using System.Collections.Generic;

/// <summary>
/// One menu item inside a temple entrance: its label and the prefab of its content panel under
/// Const.TempleContantsProfabPath.
/// </summary>
public class TempleItemTemplate
{
    public int id;
    public int enterID;
    public string itemName;
    public string ProfabName;
}

/// <summary>
/// The temple's menu items, from TempleItemTable. Columns: 0 item id, 1 entrance id, 2 label, 3
/// content prefab. Loaded without the table check, as TempleEnterTable.
/// </summary>
public class TempleItemTable : TableBase
{
    private List<TempleItemTemplate> allItems = new List<TempleItemTemplate>();

    /// <summary>
    /// The entrance's items in file order, as a new list; empty for an entrance with none.
    /// </summary>
    public List<TempleItemTemplate> GetItemsByEnter(int enterID)
    {
        List<TempleItemTemplate> items = new List<TempleItemTemplate>();
        foreach (TempleItemTemplate item in allItems)
        {
            if (item.enterID == enterID)
            {
                items.Add(item);
            }
        }
        return items;
    }

    public override void LoadTable()
    {
        tableName = "TempleItemTable";
        ReadRows(tableName, false, delegate(string[] columns)
        {
            TempleItemTemplate item = new TempleItemTemplate();
            item.id = int.Parse(columns[0]);
            item.enterID = int.Parse(columns[1]);
            item.itemName = columns[2];
            item.ProfabName = columns[3];
            allItems.Add(item);
        });
    }
}
