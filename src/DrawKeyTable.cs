using System.Collections.Generic;

/// <summary>
/// A lucky-draw key (a potion item): its icon, and the price of one key when the player lacks
/// some, in the cost type's currency.
/// </summary>
public class DrawKey
{
    public int id;
    public string costType;
    public int costNum;
    public string keyAtlasName;
    public string keySpriteName;
    public string costAtlasName;
    public string costSpriteName;
}

/// <summary>
/// Draw keys by the key's item id, from DrawKeyTable. Columns: 0 key id, 1 cost type (Coin or
/// Gem), 2 price of one key, 3 key atlas, 4 key sprite, 5 cost atlas, 6 cost sprite.
/// </summary>
public class DrawKeyTable : TableBase
{
    private Dictionary<int, DrawKey> allDrawKeyDic = new Dictionary<int, DrawKey>();

    /// <summary>
    /// Null for an unknown key.
    /// </summary>
    public DrawKey GetDrawKeyByID(int id)
    {
        DrawKey drawKey;
        allDrawKeyDic.TryGetValue(id, out drawKey);
        return drawKey;
    }

    public override void LoadTable()
    {
        tableName = "DrawKeyTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            DrawKey drawKey = new DrawKey();
            drawKey.id = int.Parse(columns[0]);
            drawKey.costType = columns[1];
            drawKey.costNum = int.Parse(columns[2]);
            drawKey.keyAtlasName = columns[3];
            drawKey.keySpriteName = columns[4];
            drawKey.costAtlasName = columns[5];
            drawKey.costSpriteName = columns[6];
            // A repeated id throws here, so the first row keeps it.
            allDrawKeyDic.Add(drawKey.id, drawKey);
        });
    }
}
