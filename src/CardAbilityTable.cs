/*
 * Loads ability rows (id, type, name, description, sprite, atlas) from a tab-separated text asset
 * into a dictionary keyed by ability id. GetCardAbilityByID returns the stored instance, or null
 * when the id is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 猴子的属性
/// </summary>
public class CardAbility
{
    public int abilityID;
    public int type;
    public string abilityName;
    public string discreption;
    public string spriteName;
    public string atlasName;

}

/// <summary>
/// 猴子属性的配置表
/// </summary>
public class CardAbilityTable
{
    string tableName ="CardAbilityTable";
    Dictionary<int, CardAbility> allCardAbilityDic = new Dictionary<int, CardAbility>();

    /// <summary>
    /// A missing id throws KeyNotFoundException inside the try. That is caught and logged with Log
    /// rather than LogError, and null is returned.
    /// </summary>
    public CardAbility GetCardAbilityByID(int abilityID)
    {
        CardAbility ability;
        try
        {
            ability = allCardAbilityDic[abilityID];
        }
        catch
        {
            OutLog.Instance.Log("get Card in table error, cardid:" + abilityID);
            ability = null;
        }
        return ability;
    }



    public void LoadTable()
    {
        string tableConfigPath = Const.TextTableConfigPath +tableName;


        TextAsset file = (TextAsset)Resources.Load(tableConfigPath, typeof(TextAsset));
        string sqls = file.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, sqls);

        using (StringReader sr = new StringReader(sqls))
        {
            string line;
            // No comment or header lines are skipped here. Every line is parsed, so a text header
            // fails int.Parse and is dropped by the catch.
            while ((line = sr.ReadLine()) != null)
            {
                CardAbility ability = new CardAbility();
                try
                {
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);

                    ability.abilityID = int.Parse(paraValues[0]);
                    ability.type = int.Parse(paraValues[1]);

                    ability.abilityName = paraValues[2];
                    ability.discreption= paraValues[3];
                    ability.spriteName = paraValues[4];
                    ability.atlasName = paraValues[5];
                    // A repeated ability id throws at Add, so the first row with that id is kept.
                    allCardAbilityDic.Add(ability.abilityID, ability);
                }
                catch
                {
                    OutLog.Instance.LogError(tableName + " has exception card.cardId" + ability.abilityID);
                }
            }
        }

    }
}
