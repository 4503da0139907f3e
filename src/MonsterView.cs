/*
 * Draws one monster cell: an icon, a rarity rim that doubles as the selection frame, a "new"
 * marker, a number background with two labels and, for collected allies, a level label and a star
 * grid. SetMonster decides what to show from TempleData.templeEnterID (2 or 4), whether the
 * monster is identified or collected, and its MonsterType. It may also make this cell the initial
 * selection of a MonsterViewController or AllyManagementUiControl found among its parents.
 * SetSelectSprite loads the LevelUpAlly row into tableCell, which RefreshStarAndNumView then
 * reads, so the rim must be set before stars are drawn. Update sizes the rim each frame from its
 * sprite name.
 */
using UnityEngine;

public class MonsterView : MonoBehaviour 
{
    private Monster monster;
    public UISprite iconSprite;
    private UISlider progressBar;
    public UISprite selectSprite;
    public UISprite numBgSprite;
    public UILabel num1Label;
    public UILabel num2Label;
    public GameObject newicon;
    public int currentmonsterID = 0;
    private LevelUpAllyTable levelUpAllyTable = null;
    private AllyTowerTable allyTowerTable = null;
    /// <summary>
    /// Level-up ally row for the current monster, filled by SetSelectSprite when templeEnterID is
    /// 4; until then it is a default-constructed row.
    /// </summary>
    private LevelUpAlly tableCell = new LevelUpAlly();

	// Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update () 
    {
        // The selected rim is drawn at 146 pixels and every other rim at 125.
        if (selectSprite.spriteName == "UI_Rim_Selected")
		{
			selectSprite.width = 146;
			selectSprite.height = 146;
		}
		else 
		{
			selectSprite.width = 125;
			selectSprite.height = 125;
		}
	}

    public void RefreshNum()
    {
		if(monster.monsterType == MonsterType.TowerMonster)
        {
        }
		
    }
	public void  getcurrentmonster(int  monsterID)
	{
		// The database is opened and closed around this access. A viewState of 0 hides the "new"
		// marker and is saved back as 1.
		DataBaseManager.instance.OpenDB ();
		MonsterSeenInfo monsterinfo = DataBaseManager.instance.GetMonsterSeenData(monsterID);
		if(monsterinfo.viewState == 0)//icon已经显示过
		{
			newicon.SetActive(false); 
			//修改数据库
			monsterinfo.viewState = 1;
			DataBaseManager.instance.SetMonsterSeenData(monsterinfo);
		}
		DataBaseManager.instance.CloseDB ();
	}

    public void SetMonster(Monster monster)
    {
        // The rim is hidden first, so a null monster leaves a hidden cell with no rim.
        selectSprite.enabled = false;
        if (monster == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.monster = monster;
        selectSprite.enabled = true;
		this.iconSprite.atlas = UnityEngine.Resources.Load(Const.AtlasPath + monster.atlasName ,typeof(UIAtlas)) as UIAtlas;
		if(this.iconSprite.atlas == null)
		{
			OutLog.Instance.LogError("iconSprite.atlas == null monster id "+ monster.monsterID);
		}
        if (monster == null)
        {
            selectSprite.spriteName = "UI_Rim_Grey";
        }
        else
        {
            // SetSelectSprite must run here, before the branches below, because it loads the
            // tableCell that RefreshStarAndNumView reads.
            SetSelectSprite();
        }

        // With templeEnterID 2, identified monsters and type None show their own sprite, and the
        // "new" marker follows the stored viewState. Any other monster gets the unidentified
        // sprite, loses its collider and number widgets, and returns early.
        if (TempleData.Instance.templeEnterID == 2)
        {
            if (TempleData.Instance.HasIdentifyTheMonster(monster.monsterID) || monster.monsterType == MonsterType.None)
            {
                iconSprite.spriteName = monster.spriteName;
                //查询数据库
                DataBaseManager.instance.OpenDB();
                MonsterSeenInfo data = DataBaseManager.instance.GetMonsterSeenData(monster.monsterID);
                DataBaseManager.instance.CloseDB();
                currentmonsterID = monster.monsterID;
                if (data != null && data.viewState == 0)
                {
                   	  newicon.SetActive(true);
                }	
                else
                {	
                 	  newicon.SetActive(false);
                }
            }
            else
            {
                iconSprite.spriteName = Const.UnidentifiyMonsterName;
                //点击停止
                this.GetComponent<BoxCollider>().enabled = false;
                numBgSprite.enabled = false;
                num1Label.enabled = false;
                num2Label.enabled = false;
                return;
            }
        }
        else if (TempleData.Instance.templeEnterID == 4)
        {
            // With templeEnterID 4, a monster that is identified or of type None, CannotBeSeen or
            // TowerMonster shows its sprite and stars only if its ally is collected. Every other
            // case gets the unidentified sprite and returns early in the same way.
            if (TempleData.Instance.HasIdentifyTheMonster(monster.monsterID)
                || monster.monsterType == MonsterType.None || monster.monsterType == MonsterType.CannotBeSeen || monster.monsterType == MonsterType.TowerMonster)
            {
                if (CollectedAllyManager.IsAllyCollectedByMonsterId(monster.monsterID))
                {
                    iconSprite.spriteName = monster.spriteName;
                    currentmonsterID = monster.monsterID;
                    RefreshStarAndNumView();
                }
                else 
                {
                    iconSprite.spriteName = Const.UnidentifiyMonsterName;
                    //点击停止
                    this.GetComponent<BoxCollider>().enabled = false;
                    numBgSprite.enabled = false;
                    num1Label.enabled = false;
                    num2Label.enabled = false;
                    return;
                }
            }
            else
            {
                iconSprite.spriteName = Const.UnidentifiyMonsterName;
                //点击停止
                this.GetComponent<BoxCollider>().enabled = false;
                numBgSprite.enabled = false;
                num1Label.enabled = false;
                num2Label.enabled = false;
                return;
            }
        }
        // Tower and CannotBeSeen monsters become the initial selection when the parent controller
        // for the current templeEnterID has no selection yet. Other templeEnterID values skip
        // selection and only set the number background.
        if (monster.monsterType == MonsterType.TowerMonster || monster.monsterType == MonsterType.CannotBeSeen)
        {
            if (TempleData.Instance.templeEnterID == 2)
            {
                MonsterViewController monsterViewController = NGUITools.FindInParents<MonsterViewController>(this.gameObject);
                if (monsterViewController.selectedMonsterView == null)
                {
                    monsterViewController.RefreshMonsterData(this);
                    SetIsSelected(true);
                }
            }
            else if (TempleData.Instance.templeEnterID == 4)
            {
                AllyManagementUiControl allyManagement = NGUITools.FindInParents<AllyManagementUiControl>(this.gameObject);
                if (allyManagement.curMonsterDefault == null)
                {
                    allyManagement.RefreshMonsterData(monster, this, false);
                    SetIsSelected(true);
                }
            }

            num1Label.enabled = false;
            num2Label.enabled = false;
            numBgSprite.enabled = true;
            numBgSprite.spriteName = "hero-img28";
        }
        else if(monster.monsterType == MonsterType.TransformMonster)
        {
            // TransformMonster cells always go through MonsterViewController, whatever
            // templeEnterID is.
            MonsterViewController monsterViewController = NGUITools.FindInParents<MonsterViewController>(this.gameObject);
            if (monsterViewController.selectedMonsterView == null)
            {
                monsterViewController.RefreshMonsterData(this);
                SetIsSelected(true);
            }

            num1Label.enabled = true;
            num2Label.enabled = true;
            numBgSprite.enabled = true;
            numBgSprite.spriteName = "hero-img27";
            TransformTable transTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
            TransFormTemplate trans = transTable.GetTransformMonsterID(monster.monsterID);
            // Without a transform row, the whole cell is made unclickable and invisible.
            if (trans == null)
            {
                OutLog.Instance.LogError("trans == null monster id " + monster.monsterID);
                this.GetComponent<BoxCollider>().enabled = false;
                iconSprite.enabled = false;
                selectSprite.enabled = false;
                numBgSprite.enabled = false;
                num1Label.enabled = false;
                num2Label.enabled = false;
                return;
            }
            // The labels receive collectNum and the first entry of levelNums (for example 3 and
            // 10) before all three number widgets are disabled.
            int num2 = trans.levelNums[0];
            num1Label.text = monster.collectNum.ToString();
            num2Label.text = num2.ToString();

            numBgSprite.enabled = false;
            num1Label.enabled = false;
            num2Label.enabled = false;
        }
        else if (monster.monsterType == MonsterType.OnlySee || monster.monsterType == MonsterType.HeroMonster)
        {
            numBgSprite.enabled = false;
            num1Label.enabled = false;
            num2Label.enabled = false;
        }
		else if(monster.monsterType == MonsterType.None)
		{
			Debug.LogWarning("monster.monsterType == MonsterType.None");
            numBgSprite.enabled = false;
            num1Label.enabled = false;
            num2Label.enabled = false;
		}
    }

    void OnClick()
    {
    }
    public void SetIsSelected(bool yes)
    {
        // Deselecting restores the rarity rim, or "frame_gray" when no monster is set.
        if (yes == true)
        {
            selectSprite.spriteName = "UI_Rim_Selected";
        }
        else
        {
            if (monster == null)
            {
                selectSprite.spriteName = "frame_gray";
            }
            else
            {
                SetSelectSprite();
            }
        }
    }
    public Monster GetMonster()
    {
        return monster;
    }
    public void SetProgress(float progress)
    {
    }

    public void Hide()
    {
        // The rim sprite is reset before it is hidden, so a later show starts from the unselected
        // frame.
        this.gameObject.SetActive(false);
        if (monster == null)
        {
            selectSprite.spriteName = "frame_gray";
        }
        else
        {
            SetSelectSprite();
        }
        selectSprite.enabled = false;
    }

    private void SetSelectSprite()
    {
        // Tables are loaded once per view on first use. The dictionary lookup below throws
        // KeyNotFoundException when the ally key has no row.
        if (TempleData.Instance.templeEnterID == 4)
        {
            if (levelUpAllyTable == null)
            {
                levelUpAllyTable =
                    (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);
            }
            if (allyTowerTable == null)
            {
                allyTowerTable =
                    (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
            }
            int allyKey = allyTowerTable.GetAllyKeyByMonsterID(monster.monsterID);

            tableCell = levelUpAllyTable.allTableDic[allyKey];
            // Collected allies take the rim for their LevelUpAlly star count and also get stars
            // drawn; others use the monster's own Rarity.
            if (CollectedAllyManager.IsAllyCollectedByMonsterId(monster.monsterID))
            {
                selectSprite.spriteName = UISupport.GetSpriteNameByRarity(tableCell.star);
                RefreshStarAndNumView();
            }
            else
            {
                selectSprite.spriteName = UISupport.GetSpriteNameByRarity(monster.Rarity);
            }
        }
        else
        {
            selectSprite.spriteName = UISupport.GetSpriteNameByRarity(monster.Rarity);
        }
    }

    public void RefreshStarAndNumView() 
    {
        bool exit = false;
        GameObject childTable = null, lvlObj = null;
        // Only direct children are scanned; if several hold a UITable, the last one found is used.
        foreach (Transform child in this.gameObject.transform)
        {
            if(child.GetComponent<UITable>()!=null){
                exit = true;
                childTable = child.gameObject;
            }
            if (child.name == "totalLabel")
            {
                lvlObj = child.gameObject;
            }
            
        }
        if (lvlObj != null)
        {
            lvlObj.SetActive(true);
            lvlObj.GetComponent<UILabel>().text = tableCell.level.ToString();
        }
        // The star grid prefab is created only when no child UITable exists, so repeated calls
        // reuse one grid.
        if (!exit)
        {
            childTable = (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load("Profabs/UI/Grid_Stars"));
        }
        childTable.transform.parent = this.gameObject.transform;
        childTable.transform.localPosition = new Vector3(-50, -50, 0);
        childTable.transform.localScale = new Vector3(1, 1, 1);
        int count = 0;
        // Children are counted in order: with star 3 and five star objects, the first three show
        // and the last two hide.
        foreach (Transform child in childTable.transform)
        {
            if (count < tableCell.star)
            {
                child.gameObject.SetActive(true);
            }
            else 
            {
                child.gameObject.SetActive(false);
            }
            count++;
        }
        // Setting repositionNow makes the UITable lay out its visible children again.
        childTable.GetComponent<UITable>().repositionNow = true;
    }
}
