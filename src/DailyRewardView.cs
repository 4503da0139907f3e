/*
 * Displays one day's entry in a daily reward list in one of three states: already collected,
 * collectable now, or not yet collectable. Each state method stores the DailyReward, toggles the
 * lock and collected sprites, and calls RefreshContentSprite. That method picks the item icon from
 * a lookup chosen by reward type and fills the day and quantity labels. The collectable state also
 * enlarges the entry and shows its border.
 */
using UnityEngine;

public class DailyRewardView : MonoBehaviour 
{
    public UISprite lockSprite;
    public UISprite hadGotSprite;
    public UISprite contentSprite;
    public UISprite boundSprite;

    public UILabel dayLabel;
    public UILabel numLabel;
    
    [SerializeField]
    private GameObject gobj_ItemGlow = null;
    
    [HideInInspector]
    public DailyReward dailyReward;
    
    /// <summary>
    /// The collected state shows both the collected and lock sprites and always hides the glow.
    /// </summary>
    public void HadGot(DailyReward reward)
    {
        dailyReward = reward;
        hadGotSprite.enabled = true;
        lockSprite.enabled = true;
        RefreshContentSprite();
        gobj_ItemGlow.SetActive(false);
    }
    
    public void CanGot(DailyReward reward)
    {
        dailyReward = reward;
        hadGotSprite.enabled = false;
        lockSprite.enabled = false;

        RefreshContentSprite();

        // Scale is set to 1.1 on each axis rather than multiplied, so repeated calls do not keep
        // growing it. Neither the scale nor the border is reset by the other state methods.
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * 1.1f;

        boundSprite.enabled = true;
        // The glow rule matches CannotGot: it is shown only when the reward's day is 2, 3 or 7.
        gobj_ItemGlow.SetActive(reward.day == 2 || reward.day == 3 || reward.day == 7);
    }
    
    public void CannotGot(DailyReward reward)
    {
        dailyReward = reward;
        lockSprite.enabled = false;
        hadGotSprite.enabled = false;

        RefreshContentSprite();

        
        gobj_ItemGlow.SetActive(reward.day == 2 || reward.day == 3 || reward.day == 7);
    }
    
    /// <summary>
    /// Coin and Gem icons come from the shared sprite info dictionary keyed by itemID, while ally
    /// cards, bombs and potions use their own config tables. A type matching none of these keeps
    /// the previous icon.
    /// </summary>
    private void RefreshContentSprite()
    {
        if (dailyReward.type == DailyRewardType.Coin 
            || dailyReward.type == DailyRewardType.Gem)
        {
            contentSprite.atlas = UISupport.GetAtlasByName(GetSpriteInfoByID.AllSpriteInfoDic[dailyReward.itemID].atlasName);
            contentSprite.spriteName = GetSpriteInfoByID.AllSpriteInfoDic[dailyReward.itemID].spriteName;
        }
        else if (dailyReward.type == DailyRewardType.AllyCard)
        {
            MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);            
            Monster monster = table.GetMonsterByid(dailyReward.itemID); 
            
            contentSprite.atlas = UISupport.GetAtlasByName(monster.atlasName);
            contentSprite.spriteName = monster.spriteName;
        }
        else if (dailyReward.type == DailyRewardType.Bomb)
        {
            BombTable table = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);          
            Bomb bomb = table.GetBombByID(dailyReward.itemID);
            
            contentSprite.atlas = UISupport.GetAtlasByName(bomb.bombAtlasName);
            contentSprite.spriteName = bomb.bombSpriteName;            
        }
        else if(dailyReward.type == DailyRewardType.Potion) 
        {
            PotionTable _table=Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
            Potion _potion=_table.GetPotionByID(dailyReward.itemID);
            contentSprite.atlas=UISupport.GetAtlasByName(_potion.potionAtlasName);
            contentSprite.spriteName=_potion.potionSpriteName;
        }
        

        // The day and quantity labels are rewritten for every reward type, including types that
        // have no icon branch above.
        dayLabel.text = string.Format(TextLocalization.GetText("UI_Daily_Reward_Desc_Day_String", dailyReward.day));
        numLabel.text = string.Format(TextLocalization.GetText("UI_Daily_Reward_Desc_Qty_String", dailyReward.itemValue));
    }
}
