using System.Collections.Generic;

namespace Template
{
    /// <summary>
    /// The options screen's links and texts of one cooperator (the publisher a build is made for):
    /// localization keys of the support, privacy, credits and about texts, and the links' keys.
    /// </summary>
    public class CoopData
    {
        public string coopID;
        public string website_string;
        public string website_URL;
        public string privacy_string;
        public string privacy_URL;
        public string Credits_String;
        public string About_String;
        public string Other_URL;
    }

    /// <summary>
    /// Cooperators' option links, from Coop_Table. Columns: 0 cooperator id, 1 support text key, 2
    /// support link key, 3 privacy text key, 4 privacy link key, 5 credits key, 6 about key, 7 the
    /// other (EULA) link key.
    /// </summary>
    public class CoopTable : TableBase
    {
        private Dictionary<string, CoopData> coopDic = new Dictionary<string, CoopData>();

        /// <summary>
        /// Null for a cooperator with no row.
        /// </summary>
        public CoopData GetCoopDic(string coopID)
        {
            CoopData data;
            coopDic.TryGetValue(coopID, out data);
            return data;
        }

        public override void LoadTable()
        {
            tableName = "Coop_Table";
            ReadRows(tableName, true, delegate(string[] columns)
            {
                CoopData data = new CoopData();
                data.coopID = columns[0];
                data.website_string = columns[1];
                data.website_URL = columns[2];
                data.privacy_string = columns[3];
                data.privacy_URL = columns[4];
                data.Credits_String = columns[5];
                data.About_String = columns[6];
                data.Other_URL = columns[7];
                // A repeated cooperator throws here, so the first row keeps it.
                coopDic.Add(data.coopID, data);
            });
        }
    }
}
