/*
 * Manages a hero's row of ability icons plus the special transform ability, and keeps the shared
 * details panel in step with the selection. InitAbilityView fills the child HeroAbilityView slots
 * from a dictionary. ClickAbility and ClickSpecialAbility switch between the ability panel and the
 * transforms panel. ReloadSelectSprite then passes the selected ability id to every slot. The
 * clicked view is kept so HeroAbilityInfoView can refresh it through GetHeroAbilityView after a
 * training ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroAbilityList : MonoBehaviour {
    /// <summary>
    /// Filled once by GetLink from the child components.
    /// </summary>
    private HeroAbilityView[] heroAbilityViews;
    public GameObject heroAbilityInfoGo;
    public HeroAbilityInfoView heroAbilityInfoView;
    public GameObject progressBar;
    public UILabel remainderTimeText;
    public GameObject specialAbilityButton;
    public HeroSpecialAbility heroSpecialAbility;

    public GameObject transformsGo;
    public GameObject transFormsDetialGO;
    public TransformViewController transformViewController;

    private HeroAbilityInfo heroAbilityInfo;
    private HeroAbilityView clickedView;
    public HeroAbilityView transformAbilityView;
    private int selectHeroID;

    /// <summary>
    /// Guards GetLink so the child lookup runs once, whether Start or InitAbilityView comes first.
    /// </summary>
    private bool isLinked = false;

    public void InitSpecialAbility()
    {
        OutLog.Instance.Log("InitSpecialAbility");
        specialAbilityButton.SetActive(true);
        transFormsDetialGO.SetActive(false);
        heroSpecialAbility.InitView();
    }

    public void NotHasSpecialAbility()
    {
        OutLog.Instance.Log("NotHasSpecialAbility");
        specialAbilityButton.SetActive(false);
        transFormsDetialGO.SetActive(false);
    }

    public void AbilityUpgrade(int abilityID)
    {
        // Upgrade notices go to all views only while an ability is clicked and it differs from the
        // upgraded one; with nothing clicked, nothing is sent.
        if(clickedView != null && clickedView.GetHeroAbilityInfo().heroAbilityID != abilityID)
        {
            foreach ( HeroAbilityView heroAbilityView in heroAbilityViews)
            {
                heroAbilityView.HasAbilityUpgrade(abilityID);
            }
        }
    }

	public void InitAbilityView(int heroID, Dictionary<int, HeroAbilityInfo> abilityDic)
    {
        // value by key order, if you wanna be ordered by value
	    this.selectHeroID = heroID;

        GetLink();

	    int count = 0;
	    // Entries fill slots in the dictionary's enumeration order, one per slot, so it must not
	    // hold more entries than there are child views. The details panel is redrawn for each
	    // entry, so the last one enumerated ends up shown and selected.
	    foreach (int ID in abilityDic.Keys)
	    {
	        DisplayAbilityInfo(abilityDic[ID]);

	        this.heroAbilityInfo = abilityDic[ID];

	        heroAbilityViews[count].InitView(abilityDic[ID]);

	        count++;
	    }

	    // Leftover slots get default data: 2 entries with 4 views fill slots 2 and 3 this way.
	    for ( ; count < heroAbilityViews.Length; count++)
	    {
	        heroAbilityViews[count].InitViewUseDefaultData();
	    }

        ReloadSelectSprite();
	}

	// Use this for initialization
	void Start () {
        GetLink();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void GetLink()
    {
        if (isLinked)
            return;


        heroAbilityViews = GetComponentsInChildren<HeroAbilityView>();

        isLinked = true;
    }

    void ClickAbility(GameObject ability)
    {
        heroAbilityInfoGo.SetActive(true);
        transformsGo.SetActive(false);

        // Remembered so later upgrade notices and training completion refer to this view; the
        // clicked object must carry a HeroAbilityView.
        clickedView = ability.GetComponent<HeroAbilityView>();
        HeroAbilityInfo heroAbilityInfo = clickedView.GetHeroAbilityInfo();

        DisplayAbilityInfo(heroAbilityInfo);

        this.heroAbilityInfo = heroAbilityInfo;

        ReloadSelectSprite();
    }

    void ClickSpecialAbility(GameObject button)
    {
        heroAbilityInfoGo.SetActive(false);
        transformsGo.SetActive(true);
        transformViewController.InitTransformViews();
        // Clearing the selection makes ReloadSelectSprite pass -100 to every slot and to
        // transformAbilityView.
        heroAbilityInfo = null;
        ReloadSelectSprite();
    }

    void DisplayAbilityInfo(HeroAbilityInfo heroAbilityInfo)
    {
        heroAbilityInfoView.InitWantLearnedAbilityInfo(selectHeroID, heroAbilityInfo);
    }

    public HeroAbilityView GetHeroAbilityView()
    {
        return clickedView;
    }

    void ReloadSelectSprite()
    {
        // Each slot receives the selected ability id, or -100 when nothing is selected.
        foreach (HeroAbilityView _heroAbilityView in heroAbilityViews)
        {
            if (heroAbilityInfo == null)
            {
                _heroAbilityView.ReLoadSelectSprite(-100);
            }
            else
            {
                _heroAbilityView.ReLoadSelectSprite(heroAbilityInfo.heroAbilityID);
            }
        }

        // transformAbilityView gets the same id separately from the child slots.
        if (heroAbilityInfo == null)
        {
            transformAbilityView.ReLoadSelectSprite(-100);
        }
        else
        {
            transformAbilityView.ReLoadSelectSprite(heroAbilityInfo.heroAbilityID);
        }

       
    }
}
