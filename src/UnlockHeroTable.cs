using System.Collections.Generic;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// The level whose win unlocks each hero, from UnlockHerosTable. Columns: 0 hero id, 1 level id.
    /// </summary>
    public class UnlockHeroTable : TableBase
    {
        private Dictionary<int, int> unlockLevelDic = new Dictionary<int, int>();

        public override void LoadTable()
        {
            tableName = "UnlockHerosTable";
            ReadRows(tableName, true, delegate(string[] columns)
            {
                unlockLevelDic.Add(int.Parse(columns[0]), int.Parse(columns[1]));
            });
        }
    }
}
