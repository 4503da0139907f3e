using System.Collections.Generic;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// The loading screen's tips, from TipsTable. Columns: 0 id, 1 text key.
    /// </summary>
    public class TipsTable : TableBase
    {
        private Dictionary<int, string> tipsDic = new Dictionary<int, string>();

        public override void LoadTable()
        {
            tableName = "TipsTable";
            ReadRows(tableName, true, delegate(string[] columns)
            {
                tipsDic.Add(int.Parse(columns[0]), columns[1]);
            });
        }
    }
}
