using System.Collections.Generic;

/// <summary>
/// One stat symbol: its icon, and the title and description keys of its info popup. An SID of -1
/// is the empty symbol, which the views hide.
/// </summary>
public class Symbols
{
    public int SID;
    public string Title;
    public string Desc;
    public string IconName;
    public string Atlas;
}

/// <summary>
/// Symbols keyed by SID, from SymbolsTable: SID, title key, description key, icon, atlas. Loaded
/// before the tables whose rows name symbols by SID.
/// </summary>
public class SymbolsTable : TableBase
{
    private Dictionary<int, Symbols> allSymbolsDic = new Dictionary<int, Symbols>();

    /// <summary>
    /// Null for an SID with no row.
    /// </summary>
    public Symbols GetSymbolsBySID(int sid)
    {
        Symbols symbols;
        allSymbolsDic.TryGetValue(sid, out symbols);
        return symbols;
    }

    public override void LoadTable()
    {
        tableName = "SymbolsTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            Symbols symbols = new Symbols();
            symbols.SID = int.Parse(columns[0]);
            symbols.Title = columns[1];
            symbols.Desc = columns[2];
            symbols.IconName = columns[3];
            symbols.Atlas = columns[4];
            // A repeated SID throws here, so the first row keeps it.
            allSymbolsDic.Add(symbols.SID, symbols);
        });
    }
}
