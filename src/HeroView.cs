/*
 * Hero portrait slot. InitViewUseHero stores the hero, loads its portrait and shows the slot;
 * NotHaveHero loads a placeholder and hides the slot. RefreshSelectSprite swaps the rim between
 * its normal and selected sprite names. Update turns that sprite name into a 120 or 100 pixel rim
 * and, while the hero trains, fills the slider with the training percent across the hero's ability
 * IDs.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
public class HeroView : MonoBehaviour
{
    private HeroBase hero = null;
    public UISprite backgroundPic;
    public UISprite selectSprite;
    public UISlider trainingSprite;
    public int currentheroID_int;

    private string normalSpriteName = "UI_Rim_Gold";
    private string selectSpriteName = "UI_Rim_Selected";
    private string noTrainSpriteName = "mon-img54";
    private string trainingSpriteName = "mon-img80";

    public HeroBase GetHero()
    {
        return hero;
    }

    void Start()
    {
        trainingSprite.sliderValue = 0;
    }

    void Update()
    {
        if (selectSprite.spriteName == selectSpriteName)
        {
            selectSprite.width = 120;
            selectSprite.height = 120;
        }
        else 
        {
            selectSprite.width = 100;
            selectSprite.height = 100;
        }
        if (hero != null && TrainingManager.Instance.isHeroTraining(hero.heroTowerID))
        {
            // The ability dictionary keys are copied into an array because caculateTrainPercent
            // takes an int[].
            int[] keys = new int[hero.abilityDic.Keys.Count];
            hero.abilityDic.Keys.CopyTo(keys, 0);
           float p = TrainingManager.Instance.caculateTrainPercent(keys);
           // Only a positive percent is written, so a zero result keeps the last shown value until
           // training ends and the slider resets to 0.
           if (p > 0)
           {
               trainingSprite.sliderValue = p;
           }
        }
        else
        {
           trainingSprite.sliderValue = 0;
        }
        if (hero != null)
        {
            currentheroID_int = hero.modelID;
        }
    }

    public void RefreshSelectSprite(int selectID)
    {
        if (hero != null)
        {
            // Matching is by heroTowerID; with no hero set, the rim is left unchanged.
            if (hero.heroTowerID != selectID)
            {
                selectSprite.spriteName = normalSpriteName;
            }
            else
            {
                selectSprite.spriteName = selectSpriteName;
            }
        }
    }

    public void InitViewUseHero(HeroBase hero)
    {
        this.hero = hero;
        backgroundPic.atlas = UnityEngine.Resources.Load(Const.AtlasPath + hero.GetAtlasName(), typeof(UIAtlas)) as UIAtlas;
        backgroundPic.spriteName = hero.GetSpriteName();

        selectSprite.enabled = true;
        this.gameObject.SetActive(true);
    }

    public void NotHaveHero()
    {
        Debug.Log(Const.AtlasPath + Const.IconAtlasName);
        backgroundPic.atlas = UnityEngine.Resources.Load(Const.AtlasPath + Const.IconAtlasName, typeof(UIAtlas)) as UIAtlas;
        backgroundPic.spriteName = Const.UnidentifiyMonsterName;
        hero = null;
        selectSprite.enabled = true;
        // The placeholder sprite and rim are set before the object is deactivated, so they are
        // ready if the slot is shown again.
        this.gameObject.SetActive(false);
    }
}
