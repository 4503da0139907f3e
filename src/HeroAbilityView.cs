/*
 * Shows one hero ability slot: an icon from the level-1 row of the hero ability table, up to three
 * level pips, a row of lock sprites and a selection highlight. InitView stores the HeroAbilityInfo
 * and draws everything from it. HasAbilityUpgrade, RefreshLevelSpriteAndIcon and
 * ReLoadSelectSprite later reuse that stored info, so InitView has to run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroAbilityView : MonoBehaviour 
{
    private HeroAbilityTable heroAbilityTable = null;

    public UISprite abilityIcon = null;
    public List<UISprite> levelsSprite = null;
    private HeroAbilityInfo abilityInfo = null;
    public UISprite selectSprite = null;

    public List<UISprite> lockSpriteList = null;
    
    // Use this for initialization
    void Start () 
    {
        // InitView fetches the table as well, since it can run before Unity has called Start on
        // this object.
        if (heroAbilityTable == null)
        {
            heroAbilityTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);
        }
    }

    // Update is called once per frame
    void Update () 
    {
    }

    public HeroAbilityInfo GetHeroAbilityInfo()
    {
        return abilityInfo;
    }

    public void InitView(HeroAbilityInfo heroAbilityInfo)
    {
        try
        {
            this.gameObject.SetActive(true);
            abilityInfo = heroAbilityInfo;

            if (heroAbilityTable == null)
            {
                heroAbilityTable =
                    (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);
            }
            int AbilityID = heroAbilityInfo.heroAbilityID;
            int leveledLevel = heroAbilityInfo.learnedLevel;

            // Level 1 is always requested, so the icon stays the same whatever level has been
            // learned.
            HeroAbility Ability = heroAbilityTable.GetHeroAbilityByIDandLevel(AbilityID, 1);
            abilityIcon.atlas = UnityEngine.Resources.Load(Const.AtlasPath + Ability.UiatlasName,typeof(UIAtlas)) as UIAtlas;
            abilityIcon.spriteName = Ability.SpriteName;
            Debug.Log(AbilityID + " , " + Ability.SpriteName);

            Debug.LogWarning(" unlock level" + heroAbilityInfo.learnedLevel);

            // Exactly three pips are drawn, so levelsSprite needs at least three entries. For
            // example, learnedLevel 2 turns on pips 0 and 1 and hides pip 2, and learnedLevel 0
            // hides all three.
            for (int i = 0; i < 3; i++)
            {
                if (i < leveledLevel)
                {
                    levelsSprite[i].enabled = true;
                }
                else
                {
                    levelsSprite[i].enabled = false;
                }
            }
            // Each lock whose index is below unlockLevel is hidden. With unlockLevel 1 and three
            // locks, the first is hidden and the other two show.
            for (int i = 0; i < lockSpriteList.Count; i++)
            {
                UISprite lockSprite = lockSpriteList[i];
                if (i < heroAbilityInfo.unlockLevel)
                {
                    lockSprite.enabled = false;
                }
                else
                {
                    lockSprite.enabled = true;
                }
            }
            // The collider is only switched on here; nothing in this class turns it off.
            if (TempleData.Instance.IsFTUE)
            {
                GetComponent<BoxCollider>().enabled = true;
            }
        }
        catch(Exception e)
        {
            // Any exception, such as a null ability row or too few pip sprites, is logged and
            // leaves the view partly drawn.
            OutLog.Instance.LogError(e.ToString());
        }
    }

    public void HasAbilityUpgrade(int abilityId)
    {
        // Upgrades for other abilities are ignored, as is any call made while no info is held. The
        // pips are redrawn from the learnedLevel already stored, not from a new value.
        if (abilityInfo != null && abilityInfo.heroAbilityID == abilityId)
        {
            OutLog.Instance.Log("HasAbilityUpgrade," + abilityId +", level:" + abilityInfo.learnedLevel);
            RefreshSprite(abilityInfo.learnedLevel);
        }
    }

    public void RefreshSprite(int num)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < num)
            {
                levelsSprite[i].enabled = true;
            }
            else
            {
                levelsSprite[i].enabled = false;
            }
        }
    }

    public void RefreshLevelSpriteAndIcon()
    {
        InitView(abilityInfo);
        // abilityInfo is read outside any try here, so this needs an earlier InitView with
        // non-null info.
        int index = abilityInfo.learnedLevel;
        OutLog.Instance.Log("i:"+index);
        RefreshSprite(index);
    }

    public void InitViewUseDefaultData()
    {
        this.gameObject.SetActive(false);
    }

    public void ReLoadSelectSprite(int selectAbilityID)
    {
        // With -100, the highlight shows only on a view that holds no ability. Any other ID lights
        // only the view whose ability ID matches.
        if (selectAbilityID == -100 && abilityInfo == null)
        {
            selectSprite.enabled = true;
        }
        else if(selectAbilityID == -100 && abilityInfo != null)
        {
            selectSprite.enabled = false;
        }
        else if(abilityInfo != null && selectAbilityID == abilityInfo.heroAbilityID)
        {
            selectSprite.enabled = true;
        }
        else
        {
            selectSprite.enabled = false;
        }
    }
}
