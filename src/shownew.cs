/*
 * On Start, decides whether this badge object is shown, based on the buttomId of the TemptableID
 * on its parent. Tab 0 compares an unlock count left by HeroTable.UpdateHeroAbility with hero and
 * ability row counts from the database and with TransFormController's new-point count. If that
 * leaves the badge hidden, tab 0 falls back to potion ownership. Tab 2 shows the badge while the
 * summed viewState of the seen monster rows is below the number of rows. Start also gives each
 * child TransFormItem one transform template, or null when the templates run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class shownew : MonoBehaviour {

    public TemptableID tempname;
    public string itemname;
    int dbhATnum;
    int heronums;
    int herotablenum;
    int heroAibitablenum;
    int viewstatenumint;
    int newcionint;
    TransformTable transTable;
    TransFormTemplate[] transformDataList;
    TransFormItem[] itemlist;
	// Use this for initialization
	void Start () {
        transTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
        // Keeps the compounded transforms whose monster has been identified, plus the default
        // transform.
        transformDataList = (transTable.GetAllCompoundedTransform().FindAll(x => TempleData.Instance.HasIdentifyTheMonster(x.monsterID) || x == transTable.GetDefaultTransform())).ToArray();
        itemlist = gameObject.GetComponentsInChildren<TransFormItem>();
        for (int i = 0; i < itemlist.Length; i++)
        {
            if (i < transformDataList.Length)
            {
                itemlist[i].setData(transformDataList[i]);
            }
            else
            {
                itemlist[i].setData(null);
            }
        }
        newcionint = PlayerPrefs.GetInt("transformnewicon");
        tempname = transform.parent.gameObject.GetComponent<TemptableID>();
        // unlocknum is zeroed before UpdateHeroAbility(true) and read back after it, so dbhATnum
        // reflects that call and not a stale stored value.
        PlayerPrefs.SetInt("unlocknum",0);
        HeroTable tempheroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        tempheroTable.UpdateHeroAbility(true);
        dbhATnum = PlayerPrefs.GetInt("unlocknum");
        // The database is open only while the two row counts are read.
        DataBaseManager.instance.OpenDB();
        herotablenum = DataBaseManager.instance.SelectHeros().Count;
        heroAibitablenum = DataBaseManager.instance.SelectAbilityLevel().Count;
        DataBaseManager.instance.CloseDB();

        // A row count outside 1 to 4 leaves heronums at its default of 0.
        switch(herotablenum )
        {
            //由于这边是十个英雄有四个是基础的，所以在叠加进度时候 必须先加上以后的值，当有4个英雄的时候是显示的小红点需要消失
            //6
            case 1:
                heronums =6;
                break;
            //4
            case 2:
                heronums =4;
                break;
            //2
            case 3:
                heronums =2;
                break;
            //0
            case 4:
                heronums =0;
                break;
        }

        
        
        //以下判断针对parent tab buttom的变形tab（包含两个）
        int newPointsCount = TransFormController.GetNewPointsCount();
        // Example: dbhATnum 10, heroAibitablenum 3 and heronums 4 give 3 > 0, which shows tab 0.
        // Because || binds looser than &&, a positive newPointsCount shows the badge on any tab.
        if (dbhATnum - heroAibitablenum - heronums > 0 && tempname.buttomId == 0 || newPointsCount > 0)
        {
            gameObject.SetActive(true);
        }
        else if (dbhATnum - heroAibitablenum - heronums <= 0 && tempname.buttomId == 0 && newPointsCount <= 0)
        {
            gameObject.SetActive(false);
        }

        // Runs after the checks above and hides the badge on any tab when dbhATnum is at least 39
        // and there are no new points.
        if (dbhATnum >= 39 && newPointsCount <= 0)
        {
            gameObject.SetActive(false);
        }

        // Tab 2 overrides the earlier results. viewstatenumint is a field that starts at 0 and is
        // summed once here.
        if (tempname.buttomId == 2)
        {

            DataBaseManager.instance.OpenDB();
            List<MonsterSeenInfo> list = DataBaseManager.instance.GetMonsterSeenDataCollection();
            DataBaseManager.instance.CloseDB();
            foreach (var item in list)
            {
                viewstatenumint = viewstatenumint + item.viewState;
            }
            if (viewstatenumint < list.Count)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        //以下判断针对商店的新icon
        if (tempname.buttomId == 0 && !gameObject.activeSelf)
        {
            // For tab 0, this runs last and shows the badge for potions when nothing above did.
            RefreshNewPoint();        
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
    
    /// <summary>
    /// Public, so it can refresh the badge after Start as well. It shows the badge when potion 2001
    /// or 2002 has a positive owned count and hides it otherwise.
    /// </summary>
    public void RefreshNewPoint()
    {
        PotionTable _table=Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
        if (_table.GetPotionOwn(2001) > 0 || _table.GetPotionOwn(2002)>0)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
