using System.Collections.Generic;

/// <summary>
/// One ability a card carries into a card battle, at the level the card has it.
/// </summary>
public class Ability
{
    public AbilityType type;
    public int level;
}

/// <summary>
/// A card in a card battle: a copy of its CardTable row whose hp and speed the fight changes, with
/// the abilities CardAndAbilityTable gives the card.
/// </summary>
public class NetCard
{
    public int cardID;
    public string CardName;
    public CardType type;
    public int attack;
    public int speed;
    public int hp;
    public string spriteName;
    public int modelID;
    public string animationName;
    public float animationEffectTime;
    public List<Ability> abilityList = new List<Ability>();

    public NetCard(Card card)
    {
        cardID = card.cardId;
        CardName = card.cardName;
        type = (CardType)card.cardType;
        attack = card.attack;
        speed = card.speed;
        hp = card.hp;
        spriteName = card.srpiteName;
        modelID = card.modelID;
        animationName = card.animationName;
        animationEffectTime = card.animationEfectTime;
    }
}
