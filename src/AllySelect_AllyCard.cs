/*
 * A selectable card in the ally selection list that shows one AllyTower: its icon, a rarity rim, a
 * level and stars taken from the LevelUpAlly entry with the same towerID, and a buy price. Clicks
 * and buy requests are passed to the owning AllySelect_AllyCardsMgr. RefreshCard sets the overlays
 * from the tower's selected, inUse and Num values.
 */
using UnityEngine;

public class AllySelect_AllyCard : MonoBehaviour {
	
	public int towerID;
	public AllyTower allyTower;
	public AllySelect_AllyCardsMgr csCardsMgr;

	[SerializeField] UISprite sprite_Icon;
	[SerializeField] UISprite sprite_Rim;
	[SerializeField] UILabel label_Num;
	[SerializeField] GameObject gobj_Selected;
	[SerializeField] GameObject gobj_AddSprite;
	[SerializeField] GameObject gobj_InUseSprite;
	[SerializeField] GameObject gobj_ArrowUp;
	[SerializeField] GameObject gobj_Cancel;
	[SerializeField] GameObject gobj_BuyButton;
	[SerializeField] UILabel label_BuyPrice;
    [SerializeField]
    UISprite sprite_BuyCostIcon;

    GameObject mGO;
    bool mSelected;
    bool mIsInUse;
    // Use this for initialization
    void Start () 
	{
        mGO = gameObject;
    }
	
	// Update is called once per frame
	void Update () 
	{
	}
	

	public void SetAllyTower(AllyTower ally)
	{
        AllyTowerTable allyTable = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        LevelUpAllyTable levelTable = (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);

        // Looked up by towerID in allTableDic; both the star count and the level come from this
        // entry.
        LevelUpAlly levelData = levelTable.allTableDic[ally.towerID];
        allyTower = ally;

		towerID = ally.towerID;
		sprite_Icon.spriteName = ally.spriteName;
		sprite_Rim.spriteName = UISupport.GetSpriteNameByRarity(levelData.star);
		label_Num.text = levelData.level.ToString();



        GameObject gobj_Grid_Stars = null;
        bool isFindGrid_Stars = false;
        // A child carrying a UITable is taken as the star grid, the last one found if there are
        // several. Otherwise the Grid_Stars prefab is loaded and attached.
        foreach (Transform child in this.gameObject.transform)
        {
            if (child.GetComponent<UITable>() != null)
            {
                isFindGrid_Stars = true;
                gobj_Grid_Stars = child.gameObject;
            }
            
        }
        if (!isFindGrid_Stars)
        {
            gobj_Grid_Stars = Instantiate(Resources.Load("Profabs/UI/Grid_Stars")) as GameObject;
        }

        gobj_Grid_Stars.transform.parent = this.gameObject.transform;
        gobj_Grid_Stars.transform.localPosition = new Vector3(-50f, -50f, 0f);
        gobj_Grid_Stars.transform.localScale = new Vector3(1f, 1f, 1f);

        int starPos = 0;
        // Children are visited in order, so with 3 stars and 5 star sprites, the first three are
        // shown and the last two are hidden.
        foreach (Transform child in gobj_Grid_Stars.transform)
        {

            if (starPos < levelData.star)
            {

                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);

            }
            starPos++;
        }

        gobj_Grid_Stars.GetComponent<UITable>().repositionNow = true;
        // Only "Gem" changes the cost icon; other cost types keep the template's icon.
        if (ally.costType == "Gem")
		{
			sprite_BuyCostIcon.spriteName = "mapgem";
		}
		label_BuyPrice.text = ally.costNum.ToString();
		
		RefreshCard();
	}
	
	public void OnCardClick()
	{
		csCardsMgr.OnCardClick(allyTower);
	}
	
	public void OnBuyClick()
	{
		csCardsMgr.OnAllyBuyRequest(allyTower);
	}
	
	public void RefreshCard()
	{
		// There is nothing to show before SetAllyTower has assigned a tower.
		if (allyTower == null)
		{
			return;
		}
		
		gobj_AddSprite.SetActive(allyTower.Num == 0);

		// When the card is selected, the buy button appears only when none are owned. An in-use
		// tower shows the cancel button and the in-use mark, while an unused one shows the up
		// arrow only when at least one is owned. When the card is not selected, only the in-use
		// mark reflects the tower.
		if (allyTower.selected)
		{
			gobj_Selected.SetActive(true);
			
			if (allyTower.Num == 0)
			{
				gobj_BuyButton.SetActive(true);
			}
			else
			{
				gobj_BuyButton.SetActive(false);
			}

			if (allyTower.inUse)
			{
				gobj_ArrowUp.SetActive(false);
				gobj_Cancel.SetActive(true);
				gobj_InUseSprite.SetActive(true);
			}
			else
			{
				if (allyTower.Num > 0)
				{
					gobj_ArrowUp.SetActive(true);
				}
				else
				{
					gobj_ArrowUp.SetActive(false);
				}
				gobj_InUseSprite.SetActive(false);
				gobj_Cancel.SetActive(false);
			}
		}
		else
		{		
			gobj_Selected.SetActive(false);
			gobj_BuyButton.SetActive(false);
			gobj_ArrowUp.SetActive(false);
			gobj_Cancel.SetActive(false);	
			gobj_InUseSprite.SetActive(allyTower.inUse);
		}
	}

}
