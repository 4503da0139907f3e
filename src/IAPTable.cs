using System.Collections.Generic;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// The in-app purchase items, from IAPTable. Column: 0 store position id.
    /// </summary>
    public class IAPTable : TableBase
    {
        private List<IAPData> allData = new List<IAPData>();

        public override void LoadTable()
        {
            tableName = "IAPTable";
            ReadRows(tableName, true, delegate(string[] columns)
            {
                IAPData data = new IAPData();
                data.id = int.Parse(columns[0]);
                allData.Add(data);
            });
        }
    }
}
