/*
 * Manages the row of ally slots for the selection screen and answers the main controller's queries
 * about them. Filling, finding a free fly target, index lookup, fullness and the full-slot effect
 * look only at the first csMainCtrl.slotsNum slots. Counting, removal and the matching-ally search
 * walk the whole array. Allies are matched by towerID in removal and position lookup, but by
 * reference in GetAllySlotIndex. Adding and removing also set the tower's inUse flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllySelect_AllySlotsMgr : MonoBehaviour {

    /// <summary>
    /// 所有的格子
    /// </summary>
    [SerializeField]
    AllySelect_AllySlotCtrl[] csSlotCtrls;

    /// <summary>
    /// 主控
    /// </summary>
    [SerializeField]
    AllySelect_MainCtrl csMainCtrl;
	
	void Start () {
	
	}
	
    void Update() {
	
	}

    /// <summary>
    /// 点击了某个位置
    /// </summary>
    /// <param name="slotIndex"></param>
    public void OnSlotClick(int slotIndex)
    {
        csMainCtrl.OnMonsterSlotClick(slotIndex);
    }

    /// <summary>
    /// 初始化格子信息
    /// </summary>
    /// <param name="atList"></param>
    public void InitAllySlots(List<AllyTower> atList)
    {
        // Null entries are skipped, and each remaining ally takes the next free slot, so list
        // order decides slot order.
        foreach (AllyTower at in atList)
        {
            if (at != null) this.AddAlly(at);
        }
    }
    /// <summary>
    /// 添加替身信息
    /// </summary>
    /// <param name="at"></param>
    public void AddAlly(AllyTower at)
    {
        // Places the ally in the first empty slot among the first slotsNum. For example, with
        // three slots where 0 and 2 are filled, it goes to slot 1. If every slot is taken, nothing
        // is placed and inUse is not set.
        for (int i = 0; i < this.csMainCtrl.slotsNum; i++)
        {
            if (this.csSlotCtrls[i].IsEmpty())
            {
                this.csSlotCtrls[i].SetAlly(at);
                at.inUse = true;
                break;
            }
        }
    }
    /// <summary>
    /// 移除当前替身
    /// </summary>
    /// <param name="at"></param>
    public void RemoveAlly(AllyTower at)
    {
        // Only the first slot holding the same towerID is cleared, and then the given tower is
        // marked unused.
        if (at != null)
        {
            foreach (AllySelect_AllySlotCtrl ctrl in this.csSlotCtrls)
            {
                if (ctrl.IsEmpty()) continue;
                if (ctrl.allyTower.towerID == at.towerID)
                {
                    ctrl.SetAlly(null);
                    at.inUse = false;
                    break;
                }
            }
        }
    }

    public int GetAlliesNum()
    {
        int nCount = 0;

        // Walks every slot in the array, not only the first slotsNum.
        foreach (AllySelect_AllySlotCtrl ctrl in this.csSlotCtrls)
        {
            if (ctrl.IsEmpty() == false) nCount += 1;
        }

        return nCount;
    }
    
    /// <summary>
    /// 指定槽位是否为空
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public bool IsSlotEmpty(int slotIndex)
    {
        return this.csSlotCtrls[slotIndex].IsEmpty();
    }
    /// <summary>
    /// 获取指定槽位中的替身
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public AllyTower GetAllyInSlot(int slotIndex)
    {
        return this.csSlotCtrls[slotIndex].allyTower;
    }
    /// <summary>
    /// 根据当前替身的情况，返回可插入替身的位置（或者对应动画的聚集位置）
    /// </summary>
    /// <param name="at"></param>
    /// <returns></returns>
    public Transform GetSlotPosition(AllyTower at)
    {
        // A null argument asks where a new ally would fly, which is the first empty slot among the
        // first slotsNum. A non-null argument asks for the slot already holding the same towerID.
        // Null is returned when no slot fits.
        if (at == null)  // 没有与当前相同的替身
        {
            for (int i = 0; i < this.csMainCtrl.slotsNum; i++)
            {
                if (this.csSlotCtrls[i].IsEmpty())
                {
                    return this.csSlotCtrls[i].tf_FlyPosition;
                }
            }

            return null;
        }
        else
        {
            foreach (AllySelect_AllySlotCtrl ctrl in this.csSlotCtrls)
            {
                if (ctrl.IsEmpty()) continue;
                if (ctrl.allyTower.towerID == at.towerID) return ctrl.tf_FlyPosition;
            }
            
            return null;
        }
    }

    /// <summary>
    /// 获取格子是否集齐
    /// </summary>
    /// <returns></returns>
    public bool IsSlotsFull()
    {
        for (int i = 0; i < this.csMainCtrl.slotsNum; i++)
        {
            if (this.csSlotCtrls[i].IsEmpty()) return false;
        }
        return true;
    }

    /// <summary>
    /// 播放使用替身后的特效
    /// </summary>
    /// <param name="slotIndex"></param>
    public void PlayEffect_UseAlly(int slotIndex)
    {
        this.csSlotCtrls[slotIndex].PlayEffect_UseAlly();
    }

    /// <summary>
    /// A null argument returns the first empty index. Otherwise the result is the slot holding this
    /// exact instance, compared by reference, or -1 if there is none. With slots [A, empty, B],
    /// null gives 1 and B gives 2.
    /// </summary>
    public int GetAllySlotIndex(AllyTower at)
    {
        for (int i = 0; i < this.csMainCtrl.slotsNum; i++)
        {
            if (csSlotCtrls[i].IsEmpty())
            {
                if (at == null) return i;
            }
            else if (at == this.csSlotCtrls[i].allyTower) return i;
        }

        return -1;
    }

    public void PlayEffect_SlotsFull()
    {
        // Only occupied slots play the flash.
        for (int i = 0; i < this.csMainCtrl.slotsNum; i++)
        {
            if (!this.csSlotCtrls[i].IsEmpty())
            {
                this.csSlotCtrls[i].PlayEffect_SlotFull();
            }
        }
    }
}
