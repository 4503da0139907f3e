/*
 * Coordinates the hero screen. After a one-frame delay it loads owned heroes from the database,
 * sorts them by heroTowerID and fills the list. It then selects the slot at _selectIndex
 * (initially the first) and pushes that hero to the info and ability controllers. A finished
 * training refreshes the hero table and reselects the same slot, and a started training refreshes
 * the ability status.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class NewHeroViewController: MonoBehaviour {
    private Dictionary<int, DataBaseManager.HeroAbilityLevel> heroAbilityLevel;
    public HeroAbilityController abilityController;
    public HeroListController heroListController;
    public HeroInfoController heroInfoController;

    private List<HeroBase> heroBaseList;

    private HeroBase selectHero;
    private int _selectIndex = 0;

    void Start() {
        heroBaseList = new List<HeroBase>();
        StartCoroutine(Init());
        TrainingManager.Instance.trainDelegate += onTrainChangeHandler;
        TrainingManager.Instance.trainStart += trainStarting;
    }

    public void onTrainChangeHandler(TrainingAbility trainAbility) {
        HeroTable heroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        heroTable.UpdateHeroAbility(true);
        _SelectHero(heroListController.heroViews[_selectIndex]);
    }

    public void trainStarting(TrainingAbility trainAbility) {
        if (abilityController != null) {
            abilityController.refreshAbilityTypeStatus();
        }
    }

    void Update() {
        
    }

    void OnDestroy() {
        TrainingManager.Instance.trainStart -= trainStarting;
        TrainingManager.Instance.trainDelegate -= onTrainChangeHandler;
    }

    public IEnumerator Init() {
        // Yielding a plain number makes Unity resume on the next frame; the value is not a
        // duration.
        yield return 60;
        LoadDataFromDB();
        heroListController.InitView(heroBaseList);
        SelectHero(heroListController.heroViews[_selectIndex].gameObject);
    }

    void LoadDataFromDB() {
        // Loads only once; later calls keep the existing list.
        if (heroBaseList.Count > 0) {
            return;
        }
        heroBaseList.Clear();
        DataBaseManager.instance.OpenDB();
        // The database is opened only around the hero query and closed before table lookups.
        List<DataBaseManager.HeroIDAndLevel> heroIDAndLevelList = DataBaseManager.instance.SelectHeros();
        DataBaseManager.instance.CloseDB();
        HeroTable heroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        heroTable.UpdateHeroAbility(true);
        foreach (DataBaseManager.HeroIDAndLevel heroIDAndLevel in heroIDAndLevelList) {
            HeroBase temHeroBase = heroTable.GetHeroBaseByHeroID(heroIDAndLevel.heroID);
            heroBaseList.Add(temHeroBase);
        }
        heroBaseList.Sort(compareFn);
    }

    int compareFn(HeroBase a, HeroBase b) {
        // Orders by heroTowerID ascending; equal IDs compare as 0.
        if (a.heroTowerID < b.heroTowerID) {
            return -1;
        } else if (a.heroTowerID > b.heroTowerID) {
            return 1;
        } else {
            return 0;
        }
    }

    void SelectHero(GameObject sender) {
        HeroView hv = NGUITools.FindInParents<HeroView>(sender);
        _SelectHero(hv);
        abilityController.RefreshTransNewPoints();
    }

    void _SelectHero(HeroView hv) {
        if (hv == null)
            return;
        
        // Remembers the slot index so training callbacks reselect the same hero.
        _selectIndex = Array.IndexOf(heroListController.heroViews, hv);
        HeroBase hb = hv.GetHero();
        this.selectHero = hb;
        // The selection mark is matched by heroTowerID, while the list slots are matched by
        // modelID.
        heroListController.RefreshMarkSpriteBySelectID(selectHero.heroTowerID);

        heroInfoController.InitHeroInfo(hb);
        abilityController.initUI(hb);
        // Refreshes equipment info again after InitHeroInfo has set the weapon and equipment keys.
        heroInfoController.HeroModelEquipInfoC();
    }

    private void DelegateOldContent() {
        // Removes the same handlers as OnDestroy, then destroys this object.
        TrainingManager.Instance.trainStart -= (trainStarting);
        TrainingManager.Instance.trainDelegate -= (onTrainChangeHandler);            
        Destroy(gameObject);
    }
	
    public void SetHeroWeapon(int weaponID)
    {
        heroInfoController.SetHeroWeapon(weaponID);
    }
}
