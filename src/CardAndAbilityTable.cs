/*
 * Loads link rows (link id, card id, ability id, level) from a tab-separated text asset into a
 * dictionary keyed by link id. It answers which links belong to a given card.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 猴子能力的等级记录 和 关系表
/// </summary>
public class CardAndAbility
{
    public int cardAndAbilityID;
    public int cardID;
    public int abilityID;
    public int level;
}

public class CardAndAbilityTable
{
    string tableName = "CardAndAbilityTable";
    Dictionary<int, CardAndAbility> atableDic = new Dictionary<int, CardAndAbility>();
	
    /// <summary>
    /// Scans every link on each call. Returns a new list in dictionary enumeration order, which is
    /// empty when the card has no links.
    /// </summary>
    public List<CardAndAbility> GetAllAbilityByCardID(int cardid)
    {
        List<CardAndAbility> abilityList = new List<CardAndAbility>();
        foreach(KeyValuePair<int, CardAndAbility> cardAndAbility in atableDic)
        {
            if (cardAndAbility.Value.cardID == cardid)
            {
                abilityList.Add(cardAndAbility.Value);
            }
        }
        return abilityList;
    }

    public void LoadTable()
    {
        string tableConfigPath = Const.TextTableConfigPath + tableName;
        TextAsset file = (TextAsset)Resources.Load(tableConfigPath, typeof(TextAsset));
        string sqls = file.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, sqls);

        using (StringReader sr = new StringReader(sqls))
        {
            string line;
            bool firstLine = true;
            while ((line = sr.ReadLine()) != null)
            {
                CardAndAbility cardAbility = new CardAndAbility();
                try
                {
                    // A row needs four columns. Fewer throw IndexOutOfRange, and the row is logged
                    // and skipped.
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    cardAbility.cardAndAbilityID = int.Parse(paraValues[0]);
                    cardAbility.cardID = int.Parse(paraValues[1]);
                    cardAbility.abilityID = int.Parse(paraValues[2]);
                    cardAbility.level = int.Parse(paraValues[3]);
                    // The dictionary is keyed by cardAndAbilityID, so one ability may map to
                    // several cards.
                    atableDic.Add(cardAbility.cardAndAbilityID, cardAbility);
                }
                catch
                {
                    // The logged abilityID is 0 if the failure happened before column 2 was
                    // parsed.
                    OutLog.Instance.LogError(tableName + " has exception card.cardId" + cardAbility.abilityID);
                }
            }
        }
    }
}
