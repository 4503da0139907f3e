using System.Collections.Generic;

/// <summary>
/// The card battle player's cards (NetPlayer): how many of each card id are held, and the ids of
/// the defence deck.
/// </summary>
public class PlayerCardsInfo
{
    public Dictionary<int, int> haveCards = new Dictionary<int, int>();
    public List<int> defenceCards = new List<int>();
}
