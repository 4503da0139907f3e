/*
 * Shows a redeemed gift's items and grants them. InitItems stores the gift and fills the grid with
 * one reward cell per item; the OK button's ButtonClick closes every popup, then grants the items
 * through AddRewards and records the redeem code inside one open/close database pair. InitItems
 * must run before OK is clicked, since ButtonClick reads the stored gift. AddRewards is static, so
 * callers without an open database can pass needOpenDB true.
 */
using System;
using UnityEngine;
using Template;

public class RedeemGiftPanel : MonoBehaviour
{

    public UIGrid grid;
    public GameObject OKButton;
    private RedeemGift redeemGift;


    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(OKButton).onClick = ButtonClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ButtonClick(GameObject go)
    {
        PopupLayer.Instance.CloseAllModelViews();

        // AddRewards gets needOpenDB false here because this method already brackets it and
        // recordRedeemCode with OpenDB and CloseDB.
        DataBaseManager.instance.OpenDB();
        AddRewards(redeemGift.redeemItems);
        DataBaseManager.instance.recordRedeemCode(redeemGift.redeemCode);
        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// Routes each item by type: Gem and Coin to TempleData, Bomb to the bomb table, Potion, Pray,
    /// Soul and Ruby to the potion table by id, and Ally to the collection; null items and any
    /// other type are skipped.
    /// </summary>
    public static void AddRewards(RedeemItem[] items, bool needOpenDB = false)
    {
        if (needOpenDB)
        {
            DataBaseManager.instance.OpenDB();
        }

        foreach (RedeemItem item in items)
        {
            if (item == null)
            {
                continue;
            }
            if (item.itemType == RedeemItemType.Gem)
            {
                TempleData.Instance.AddResource(StoreType.Gem, item.num, false);
            }
            else if (item.itemType == RedeemItemType.Coin)
            {
                TempleData.Instance.AddResource(StoreType.Coin, item.num, false);
            }
            else if (item.itemType == RedeemItemType.Bomb)
            {//炸弹
                BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
                bombTable.AddBomb(item.id, item.num, false);
            }
            else if (item.itemType == RedeemItemType.Ally)
            {//盟军
                // An Ally item grants a single ally whatever item.num is, and an id not found in
                // the ally table grants nothing.
                AllyTowerTable allyTowerTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
                AllyTower allyTower = allyTowerTable.GetAllyTowerByID(item.id);
                if (allyTower != null)
                {
                    if (!CollectedAllyManager.IsAllyCollectedByAllyId(item.id))
                    {//未拥有该盟军

                        DBCollectedAllyData collectedAlly = new DBCollectedAllyData();
                        collectedAlly.allyID = allyTower.towerID;
                        collectedAlly.monsterID = allyTower.monsterID;
                        // A new ally is saved at level 1 with star equal to the tower's Rarity,
                        // and its level table entry for towerID then gets Upgrade(1, Rarity).
                        collectedAlly.level = 1;
                        collectedAlly.star = allyTower.Rarity;
                        collectedAlly.collectedNum = 1;
                        CollectedAllyManager.SaveCollectedAlly(collectedAlly);

                        LevelUpAllyTable levelUpAllyTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable) as LevelUpAllyTable;
                        levelUpAllyTable.allTableDic[allyTower.towerID].Upgrade(1, allyTower.Rarity);
                    }
                    else {//已拥有该盟军
                        PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
                        // A duplicate ally instead adds one potion of id 3002 and opens a
                        // conversion popup for that ally with count 1, which closes through the
                        // popup layer.
                        potionTable.AddPotion(3002, 1, false);
                        GameObject popUp = Resources.Load("Profabs/InGame/UI_ConvertIntoSoulStone") as GameObject;
                        GameObject gb = UnityEngine.Object.Instantiate(popUp) as GameObject;
                        UIAllyToSoulStone_Manager controller = gb.GetComponent<UIAllyToSoulStone_Manager>();
                        controller.SetData(allyTower, 1);
                        controller.SetCloseCallback(() =>
                        {
                            PopupLayer.Instance.ClosePopupModelView();
                        });
                        PopupLayer.Instance.PopupModelView(controller.transform);
                    }
                }
            }
            else if (item.itemType == RedeemItemType.Potion || item.itemType == RedeemItemType.Pray || item.itemType == RedeemItemType.Soul || item.itemType == RedeemItemType.Ruby)
            {
                PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
                potionTable.AddPotion(item.id, item.num, false);

            }
        }

        if (needOpenDB)
        {
            DataBaseManager.instance.CloseDB();
        }
    }

    public void InitItems(RedeemGift gift)
    {

        redeemGift = gift;
        // The prefab is loaded once and cloned under the grid for each non-null item; Reposition
        // and ResetPosition then lay out the cells and scroll back to the start.
        GameObject feedBackItem = Resources.Load("Profabs/InGame/Reward_Item") as GameObject;
        foreach (RedeemItem item in gift.redeemItems)
        {
            if (item == null)
            {
                continue;
            }
            GameObject gb = NGUITools.AddChild(grid.gameObject, feedBackItem);
            FeedBackItemCtrl fbController = gb.GetComponent<FeedBackItemCtrl>();
            fbController.SetItem(item);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
    }
}
