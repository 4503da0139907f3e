/*
 * Loads card rows (id, name, type, attack, speed, hp, sprite, atlas, model, animation name and
 * effect time) from a tab-separated text asset into a dictionary keyed by card id. Lookups return
 * a fresh copy rather than the stored entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 闪卡本身的数据
/// </summary>
public class Card
{
    public int cardId;
    public string cardName;
    public int cardType;
    public int attack;
    public int speed;
    public int hp;
    public string srpiteName;
    public string atlasName;
    public int modelID;
    public string animationName;
    public float animationEfectTime;
}

/// <summary>
/// 闪卡本身的数据的  配置表
/// </summary>
public class CardTable
{
    string tableName = "CardTable";
    Dictionary<int, Card> allCardDic = new Dictionary<int, Card>();

    /// <summary>
    /// Builds a new Card on each call. Every field is a value type or a string, so callers can
    /// change stats without affecting the table. A missing id throws KeyNotFoundException, which is
    /// caught, logged with Log, and turned into a null result.
    /// </summary>
    public Card GetCardByTableID(int cardid)
    {
        Card card;
        try
        {
            card = allCardDic[cardid];
            Card newCard = new Card();
            newCard.cardId = card.cardId;
            newCard.cardName = card.cardName;
            newCard.cardType = card.cardType;
            newCard.attack = card.attack;
            newCard.speed = card.speed;
            newCard.hp = card.hp;
            newCard.srpiteName = card.srpiteName;
            newCard.atlasName = card.atlasName;
            newCard.modelID = card.modelID;
            newCard.animationName = card.animationName;
            newCard.animationEfectTime = card.animationEfectTime;

            return newCard;
        }
        catch
        {
            OutLog.Instance.Log("get Card in table error, cardid:" + cardid);
            card = null;
        }
        return card;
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
            bool firstLine = true;
            while ((line = sr.ReadLine()) != null)
            {
                Card card = new Card();
                try
                {
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    // A row needs columns 0 to 10. A shorter row or a non-numeric value throws,
                    // and the catch drops the row.
                    card.cardId = int.Parse(paraValues[0]);
                    card.cardName = paraValues[1];
                    card.cardType = int.Parse(paraValues[2]);
                    card.attack = int.Parse(paraValues[3]);
                    card.speed = int.Parse(paraValues[4]);
                    card.hp = int.Parse(paraValues[5]);
                    card.srpiteName = paraValues[6];
                    card.atlasName = paraValues[7];
                    card.modelID = int.Parse(paraValues[8]);
                    card.animationName = paraValues[9];
                    // float.Parse uses the invariant culture, so decimals in the file use a dot
                    // whatever the device locale.
                    card.animationEfectTime = float.Parse(paraValues[10], CultureInfo.InvariantCulture);
                    // A repeated cardId throws here, so the first row with that id is the one
                    // kept.
                    allCardDic.Add(card.cardId, card);
                }
                catch
                {
                    OutLog.Instance.LogError(tableName + " has exception card.cardId" + card.cardId);
                }
            }
        }
    }
}
