/// <summary>
/// Train one list view.
/// 用此组建,负责创建一个列表的时间列表
/// </summary>
using UnityEngine;

//有一个SkillsCell的列表,在Grid中
public class TrainOneListView : MonoBehaviour {

    /// <summary>
    /// Parent object that receives the ability level cells.
    /// </summary>
    public GameObject Grid;
    public UIGrid gridScripts;

	// Use this for initialization
    private HeorProperty heroPropertyTable;
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Builds one row of level cells for a single ability, from level 1 up to
	/// maxAbilityLevel.abilityLevel. Levels up to the hero's current ability level are learned,
	/// those up to the level allowed at the hero's current hero level can be learned, and the rest
	/// are locked. For example, current 2, allowed 4, max 6 gives levels 1–2 learned, 3–4 learnable
	/// and 5–6 locked.
	/// </summary>
	public void InitOneListView(HeroLevelProperty nowProperty,AbilityAndLevel maxAbilityLevel,HeroType hero)
	{
        //保存现在的等级
		int nowHeroAbilityLevel = 0;
		// If the ability is missing, the current level stays 0; if it appears more than once, the
		// last match wins.
		foreach (AbilityAndLevel tempAbility in nowProperty.abilityAndLevelList)
		{
			if (tempAbility.heroAbility == maxAbilityLevel.heroAbility)
			{
				nowHeroAbilityLevel = tempAbility.abilityLevel;
			}
		}


        //保存玩家的等级
		int myHeroLevel = nowProperty.heroLevel;
        // The hero property table is loaded from Resources and initialized once per view, then
        // reused on later calls.
        if (heroPropertyTable == null)
        {
            heroPropertyTable = Resources.Load("Tables/HeroPropertyTable") as HeorProperty;
            heroPropertyTable.Init();
        }
		HeroLevelProperty myHeroProperty = heroPropertyTable.GetHeroPropertyByHeroAndLevel(hero,myHeroLevel);

        //保存玩家可以达到的等级
        int myMaxLearnableAbilityLevel = nowHeroAbilityLevel;
        // The learnable level defaults to the current level when the table entry for this hero
        // level does not list the ability.
        foreach (AbilityAndLevel tempAbility in myHeroProperty.abilityAndLevelList)
        {
            if (tempAbility.heroAbility == maxAbilityLevel.heroAbility)
            {
                myMaxLearnableAbilityLevel = tempAbility.abilityLevel;
            }
        }

        //开始逐格初始化
		for (int i =1; i<= maxAbilityLevel.abilityLevel; i++)
		{
			GameObject tempObject =  Instantiate(Resources.Load("Profabs/UI/Train/AbilityLevel")) as GameObject ;
            tempObject.transform.parent = Grid.transform;
            tempObject.transform.localScale = new Vector3(1, 1, 1);
			// Each cell is named from the ability enum text followed by its level number.
			tempObject.name = "" + maxAbilityLevel.heroAbility + i;
            TrainSkillView skillViewCs = tempObject.GetComponent<TrainSkillView>();
            
            //先得到将要初始化的abilityAndlevel
            AbilityAndLevel tempAbilityAndLevel = new AbilityAndLevel();
            tempAbilityAndLevel.heroAbility = maxAbilityLevel.heroAbility;
            tempAbilityAndLevel.abilityLevel = i;
            //根据等级判断cell的类型
            AbilityCanLearnEnum tempEnum = AbilityCanLearnEnum.Lock;
            if (i <= nowHeroAbilityLevel)
            {
                tempEnum = AbilityCanLearnEnum.HadLearned;
            }
            else if (i <= myMaxLearnableAbilityLevel)
            {
                tempEnum = AbilityCanLearnEnum.CanLearn;
            }else
            {
                tempEnum = AbilityCanLearnEnum.Lock;
            }
			
			OutLog.Instance.Log("" + maxAbilityLevel.heroAbility + " learnedLevel" + nowHeroAbilityLevel + " unlokLevel" + myMaxLearnableAbilityLevel + " max" + maxAbilityLevel.abilityLevel);

            skillViewCs.InitAbilityAndLevelCell(tempAbilityAndLevel, tempEnum);
		}

	}

}
