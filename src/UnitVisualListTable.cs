using System.Collections.Generic;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// One unit model of the UnitVisuals bundle, by its name there.
    /// </summary>
    public class UnitVisualCell
    {
        public string unitVisualName;
    }

    /// <summary>
    /// The unit models PreLoader loads from the UnitVisuals bundle, from UnitVisualList. Column: 0
    /// model name.
    /// </summary>
    public class UnitVisualListTable : TableBase
    {
        private List<UnitVisualCell> allData = new List<UnitVisualCell>();

        public List<UnitVisualCell> GetAllData()
        {
            return allData;
        }

        public override void LoadTable()
        {
            tableName = "UnitVisualList";
            ReadRows(tableName, true, delegate(string[] columns)
            {
                UnitVisualCell cell = new UnitVisualCell();
                cell.unitVisualName = columns[0].Trim();
                if (cell.unitVisualName.Length == 0)
                {
                    throw new System.FormatException("empty model name");
                }
                allData.Add(cell);
            });
        }
    }
}
