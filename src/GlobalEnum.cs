/*
 * Declares resource categories and item kinds, and maps each item to its category through a fixed
 * list of comparisons.
 */
using UnityEngine;

public class GlobalEnum
{
    public enum ResourceType
    {
        Money,
        Potion,
        Bomb,
        Other
    };

    public enum ResourceItem
    {
        Coin,
        Gem,
        RedPotion,
        BluePotion,
        Scroll,
        Key,
        SourStone,
        Ore
    };
    public static ResourceType GetResourceType(ResourceItem item)
    {
    
        if (item == ResourceItem.Coin || item == ResourceItem.Gem)
        {
            return ResourceType.Money;
        }
        else if (
            item == ResourceItem.RedPotion ||
            item == ResourceItem.BluePotion ||
            item == ResourceItem.Scroll ||
            item == ResourceItem.Key ||
            item == ResourceItem.SourStone ||
            item == ResourceItem.Ore
            )
        {
            return ResourceType.Money;
        }
        else
        {
            // Reached only by a value outside the eight named items, such as an out-of-range
            // integer cast to ResourceItem.
            return ResourceType.Other;
        }

    }
}
