/*
 * Builds the hero screen from the player's stored hero roster and ability levels, and keeps one
 * hero selected. Start runs in a required order: tutorial setup, then the database load, which
 * selects the first loaded hero, then the list view, and finally the selection mark, which reads
 * the hero chosen during the load. The hero list, the ability-level map and the selected hero are
 * shared state that ReloadView, SelectHero and UpdateHeroInfo all read or change. Choosing a hero
 * pushes its data into the info panel and the ability list.
 */
using UnityEngine;
using System.Collections.Generic;
public class HeroViewController : MonoBehaviour
{
    public HerolistView heroListView;
    private List<HeroBase> heroBaseList = new List<HeroBase>();
    /// <summary>
    /// Player's learned ability levels, keyed by ability ID; LoadPlayerAbilityData refreshes it on
    /// every load.
    /// </summary>
    private Dictionary<int, DataBaseManager.HeroAbilityLevel> heroAbilityLevel;
    public HeroTowerInfo heroTowerInfo;
    public HeroAbilityList heroAbilityList;
    private HeroBase selectHero;

    void Start()
    {
        InitTutorials();
        LoadDataFromDB();
        InitView();
        // selectHero must already be set here; LoadDataFromDB sets it while loading the first
        // hero.
        RefreshSelectMark(selectHero.heroTowerID);
    }
    
    public void ReloadView()
    {
        // Emptying the list first stops LoadDataFromDB from returning early, so the roster is read
        // again; selectHero is kept, so the current selection stays.
        heroBaseList.Clear();
        LoadDataFromDB();
        InitView();
    }
    
    void Update()
    {
    
    }
        
    /// <summary>
    /// During the first-time tutorial, disables every child BoxCollider except the one on the
    /// object named "TrainAbility", so that is the only control left clickable.
    /// </summary>
    private void InitTutorials()
    {
        if (TempleData.Instance.IsFTUE)
        {
            BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider bc in boxColliders)
            {
                if (bc.gameObject.name.Equals("TrainAbility"))
                {
                    continue;
                }
                
                bc.enabled = false;
            }
        }
    }

    /// <summary>
    /// Click handler: the clicked object's parent carries the HeroView. Clicking the already
    /// selected hero skips the panel rebuild, but the mark is still refreshed.
    /// </summary>
    private void SelectHero(GameObject go)
    {
        HeroView heroView = go.transform.parent.GetComponent<HeroView>();
        HeroBase hero = heroView.GetHero();
        if (hero != null && hero != selectHero)
        {
            UpdateHeroInfo(hero);
        }
        RefreshSelectMark(selectHero.heroTowerID);
    }
    
    private void RefreshSelectMark(int selectID)
    {
        heroListView.RefreshMarkSpriteBySelectID(selectID);
    }
    
    private void UpdateHeroInfo(HeroBase hero)
    {
        selectHero = hero;
        heroTowerInfo.InitHeroInfo(selectHero);
        InitHeroAbilityList(selectHero.abilityDic);
        
        // Only the hero with tower ID 1 gets the special-ability section; every other hero has it
        // cleared.
        if (hero.heroTowerID==1)
        {
            heroAbilityList.InitSpecialAbility();
        }else
        {
            heroAbilityList.NotHasSpecialAbility();
        }
    }
    
    private void InitHeroAbilityList(Dictionary<int, HeroAbilityInfo> abilityDic)
    {
        heroAbilityList.InitAbilityView(selectHero.heroTowerID, abilityDic);
    }

    private void InitView()
    {
        heroListView.InitView(heroBaseList);
    }
    
    private void LoadPlayerAbilityData()
    {
        DataBaseManager.instance.OpenDB();
        heroAbilityLevel = DataBaseManager.instance.SelectAbilityLevel();
        DataBaseManager.instance.CloseDB();
    }
    
    /// <summary>
    /// Ability levels are refreshed first, so the early return below still leaves fresh levels in
    /// the map.
    /// </summary>
    private void LoadDataFromDB()
    {
        LoadPlayerAbilityData();
        if (heroBaseList.Count>0)
        {
            return;
        }
        heroBaseList.Clear();
        DataBaseManager.instance.OpenDB();
        List<DataBaseManager.HeroIDAndLevel> selectedHeros = DataBaseManager.instance.SelectHeros();
        DataBaseManager.instance.CloseDB();
        HeroTable ht = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        foreach (DataBaseManager.HeroIDAndLevel info in selectedHeros)
        {
            Debug.Log(info.heroID);
            HeroBase temp = ht.GetHeroBaseByHeroID(info.heroID);
            // Each ability starts at learned level 0 and takes the saved level when the player has
            // one. For example, if the map holds ability 5 at level 3, ability 5 gets learned
            // level 3; in both branches unlockLevel becomes the hero's level.
            foreach (int i in temp.abilityDic.Keys)
            {
                temp.abilityDic[i].learnedLevel = 0;
                if (heroAbilityLevel.ContainsKey( i))
                {
                    temp.abilityDic[i].learnedLevel = heroAbilityLevel[i].learnedLevel;
                    temp.abilityDic[i].unlockLevel = info.level;
                }
                else
                {
                        temp.abilityDic[i].learnedLevel = 0;
                        temp.abilityDic[i].unlockLevel = info.level;
                }
            }
            // Selects the first hero from the roster only while nothing is selected yet.
            if (selectHero == null)
            {
                UpdateHeroInfo(temp);
            }
            heroBaseList.Add(temp);
        }
    }
    private void DelegateOldContent()
    {
        Destroy(this.gameObject);
    }
}
