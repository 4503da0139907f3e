/*
 * Groups a fixed array of StoreItemMgr slots, assigned outside this code, into one store tab.
 * Start subscribes the tab to every slot's purchase and info events and re-raises them through its
 * own delegates, so listeners register once per tab instead of once per slot. Items fill the slots
 * in array order. ClearAllItems hides every slot and resets the fill counter, after which AddItem
 * or AddPackageItem each take the next free slot. Any call made after the last slot is filled is
 * logged as an error and dropped.
 */
using UnityEngine;

/// <summary>
/// 商店TAB 管理类
    /// </summary>
public class StoreTabMgr : MonoBehaviour {
    public intDelegate onPurchase;
    public intDelegate onShowInfo;
    public int tabID;   //TAB 编号

    public StoreItemMgr[] csItemMgrs; //所有的道具Manager

    /// <summary>
    /// Index of the next free slot in csItemMgrs, which is also the number of slots filled since
    /// the last ClearAllItems.
    /// </summary>
    private int enabledItemCount;   //已经被添加上的道具个数



    void Start()
    {

        // Slot events are forwarded only after Start has run, and the position ID the slot reports
        // is passed on unchanged.
        foreach (StoreItemMgr mgr in csItemMgrs)
        {
            mgr.onShowInfo += new intDelegate(OnShowInfo);
            mgr.onPurchase += new intDelegate(OnPurchase);
        }

    }

    void OnPurchase(int positionID)
    {

        if (onPurchase != null)
        {
            onPurchase(positionID);
        }
    }

    void OnShowInfo(int positionID)
    {

        if (onShowInfo != null)
        {
            onShowInfo(positionID);
        }
    }

    /// <summary>
    /// 是否处于显示状态
    /// </summary>
    public     void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    /// <summary>
    /// 通过道具的位置编号获得该道具
    /// </summary>
    public StoreItemMgr GetStoreItem(int positionID)
    {
        foreach (StoreItemMgr temp in csItemMgrs)
        {
            // Returns the first slot whose positionID matches, or null if none does.
            if (temp.positionID == positionID) return temp;
        }
        return null;
    }


    /// <summary>
    /// 返回所有的道具
    /// </summary>
    public StoreItemMgr[] GetStoreItems()
    {
        return csItemMgrs;
    }


    /// <summary>
    /// 清空这个页签上所有的道具
    /// </summary>
    public void ClearAllItems()
    {
        foreach (StoreItemMgr temp in csItemMgrs)
        {
            temp.Show(false);

        }
        enabledItemCount = 0;
    }

    /// <summary>
    /// 添加一个道具
    /// </summary>
    public void AddItem(StoreItem itemData)
    {
        // With 4 slots, counts 0 to 3 are accepted and a count of 4 is rejected.
        if (enabledItemCount > csItemMgrs.Length - 1)
        {
            OutLog.Instance.LogError("Tab " + tabID + " is full, cannot add new item !");
            return;
        }

        csItemMgrs[enabledItemCount].SetItemAppearance(itemData);
        csItemMgrs[enabledItemCount].Show(true);
        enabledItemCount++;
    }


    /// <summary>
    /// 添加一个组合道具
    /// </summary>
    /// <param name="itemData"></param>
    public void AddPackageItem(PackageItem itemData)
    {
        if (enabledItemCount > csItemMgrs.Length - 1)
        {
            OutLog.Instance.LogError("Tab " + tabID + " is full, cannot add new item !");
            return;
        }

        StoreItemMgr mgr = csItemMgrs[enabledItemCount];


       
        #region 按照新的显示需求修改
        
        
        //1. 设置数据展示
        mgr.SetItemAppearance(itemData.storeItem);

        // The purchase-state check runs only for packages that cannot be bought again.
        if (!itemData.isRepeatPurchase)
        {
        // 判断是否已经购买过
           
            mgr.checkPurchaseState();
            
        }

        // 隐藏数量显示
        mgr.label_ItemNum.enabled = false;
        
        #endregion


        
        #region 适用性修改


        // For cooperator ID "7", the cost icon is hidden and the cost label is moved to x 0 and
        // shown with a "￥" prefix.
        if (ServerManager.cooperatorID == "7")
        {
        	mgr.sprite_CostIcon.enabled = false;
       		mgr.label_CostNum.transform.localPosition = new Vector3(0f, 7.7f, 0f);
       		mgr.label_CostNum.text = "￥" + itemData.storeItem.costNum;
        }
        
        
        #endregion
        
        mgr.Show(true);
        enabledItemCount++;
    }
}
