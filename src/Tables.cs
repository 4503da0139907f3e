using System.Collections.Generic;

/// <summary>
/// The card battle's view of the loaded card tables: the cards the player picks a deck from, and
/// fresh battle cards by card id.
/// </summary>
public class Tables
{
    private static Tables instance;

    public static Tables Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Tables();
            }
            return instance;
        }
    }

    /// <summary>
    /// The ids of the cards the player can put in a deck: the player's cards as NetPlayer keeps them
    /// (PlayerCardsInfo.defenceCards).
    /// </summary>
    public List<int> myCardList = new List<int>(NetPlayer.Instance.GetPlayerCardsInfo().defenceCards);

    /// <summary>
    /// A new card for each call, so a fight's damage never reaches the table or another card.
    /// Null for an id CardTable doesn't have. An ability id CardAbilityTable doesn't have is left
    /// off the card.
    /// </summary>
    public NetCard GetNetCardByID(int cardID)
    {
        CardTable cardTable = (CardTable)Configurations.Instance.GetTabelByTabelType(ConfigType.CardTable);
        Card card = cardTable.GetCardByTableID(cardID);
        if (card == null)
        {
            return null;
        }
        NetCard netCard = new NetCard(card);

        CardAndAbilityTable cardAndAbilityTable = (CardAndAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.CardAndAbilityTable);
        CardAbilityTable abilityTable = (CardAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.CardAbilityTable);
        foreach (CardAndAbility cardAndAbility in cardAndAbilityTable.GetAllAbilityByCardID(cardID))
        {
            CardAbility cardAbility = abilityTable.GetCardAbilityByID(cardAndAbility.abilityID);
            if (cardAbility == null)
            {
                continue;
            }
            Ability ability = new Ability();
            ability.type = (AbilityType)cardAbility.type;
            ability.level = cardAndAbility.level;
            netCard.abilityList.Add(ability);
        }
        return netCard;
    }
}
