/*
 * Runs the in-game potion bar. Start refreshes the potion table's unlock set with the database
 * open, binds each button to the potion at the same list position, and creates the unit that casts
 * skill potions. UsePotion sends a player with none in stock to a paused store, whose closing
 * rebuilds the buttons from the table. Otherwise it applies the effect, decrements the shared
 * count, restarts the cooldown, saves the count and records analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PotionManager : MonoBehaviour
{
    /// <summary>
    /// Button i is paired with potion i of the table list, so the table must hold at least as many
    /// potions as there are buttons.
    /// </summary>
    public PotionBtnController[] csPotions;
    List<Potion> potionList = new List<Potion>();

    Unit unitPotionMaster;
    /// <summary>
    /// The unit created from this ID casts skill potions through its skill caster.
    /// </summary>
    int PMUnitID = 12000;

    #region Orb Add Effect

    [SerializeField]
    private GameObject prefab_AddOrb;

    [SerializeField]
    private Transform tf_AddOrbAnchor;
    #endregion

    void Start()
    {
        PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
        // LoadIsPotionUnlock queries DataBaseManager, so the database is opened just around that
        // call.
        DataBaseManager.instance.OpenDB();
        potionTable.LoadIsPotionUnlock();
        DataBaseManager.instance.CloseDB();
        
        
        // The list holds the table's own Potion objects, so changing own here also changes what
        // PotionTable reports.
        foreach (Potion po in potionTable.GetPotionList())
            potionList.Add(po);


        for (int i = 0; i < csPotions.Length; i++)
        {
            csPotions[i].onPotionUse += UsePotion;
            csPotions[i].potionID = potionList[i].potionID;
            // A potion is unlocked only if its ID is in PotionTable's static unlock set, which
            // LoadIsPotionUnlock just refreshed.
            csPotions[i].potionLocked = !PotionTable.unlockPotionIDSet.Contains(csPotions[i].potionID);
            csPotions[i].SetupBtn(potionList[i].potionSpriteName
                                , potionList[i].own
                                , 0f//no need to calc cooldown when init
                                , potionList[i].cd);
        }

        unitPotionMaster = UnitManager.CreateUnit(PMUnitID);
        unitPotionMaster.Position = Vector3.zero;
    }

    public void UsePotion(int potionID)
    {
        Potion csPotion = null;
        PotionBtnController csPotionBtn = null;

        // Neither loop stops early, so with duplicate IDs the last match wins.
        for (int i = 0; i < potionList.Count; i++)
            if (potionList[i].potionID == potionID)
                csPotion = potionList[i];
        for (int j = 0; j < csPotions.Length; j++)
            if (csPotions[j].potionID == potionID)
                csPotionBtn = csPotions[j];
        if (csPotion == null || csPotionBtn == null)
        {
            OutLog.Instance.LogError("Potion Error : Cannot Get Potion Data !");
            return;
        }

        // With nothing in stock the store opens on its potion tab and the game pauses;
        // OnStoreClose resumes and refreshes the buttons.
        if (csPotion.own <= 0)
        {
            UICamera csUICamera = NGUITools.FindInParents<UICamera>(this.gameObject);
            StoreManager.Instance.ShowDialog(csUICamera, OnStoreClose, StoreDialogMgr.StoreTabEnum.Potion);
            GameManager.Instance.OnPause(true);
        }
        else
        {
            if (csPotion.skillType == 0)
            {
                Debug.LogWarning("Use skill potion - " + potionID);
                // Skill potions map to a skill slot on the potion-master unit by their order among
                // skill potions.
                int skillPotionIndex = GetSkillIndex(potionID);

                if (skillPotionIndex >= 0)
                {
                    unitPotionMaster.skillCaster.UseCmd(skillPotionIndex);
                }
                else
                {
                    OutLog.Instance.Log("Cannot match potion - " + csPotion.potionID );
                }
            }
            else
            {
                Debug.LogWarning("Use other potion - " + potionID);

                // Potion 1001 adds effectValue orbs and plays the orb effect at the anchor; other
                // non-skill potions only consume stock here.
                if (potionID == 1001)
                {
                    // orb charge potion
                    GameManager.Instance.AddOrb(csPotion.effectValue);

                    GameObject AddOrbObj = GameObject.Instantiate(prefab_AddOrb) as GameObject;
                    OrbAddEffect AddOrbEffect = AddOrbObj.GetComponent<OrbAddEffect>();
                    AddOrbEffect.PlayAddOrb(csPotion.effectValue, tf_AddOrbAnchor);
                }
            }

            // Stock is decremented only after the effect branch, and the button is updated through
            // potionNum so its label and add sprite follow.
            csPotion.own--;
            csPotionBtn.potionNum = csPotion.own;
            csPotionBtn.RestartCD();

            Debug.LogWarning("Should show the effect of potion " + csPotion.potionName);
            
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePotionData(csPotion.potionID, csPotion.own);
            DataBaseManager.instance.CloseDB();

            // 道具的使用
            DataAnalysisManager.Instance.OnItemUse("Item_" + potionID.ToString(), 1);
        }
    }

    /// <summary>
    /// Counts only potions with skillType 0, in list order. Example: [skill A, other B, skill C]
    /// gives C the index 1. Non-skill or unknown IDs give -1.
    /// </summary>
    int GetSkillIndex(int potionID)
    {
        int index = -1;
        for (int i = 0; i < potionList.Count; i++)
        {
            if (potionList[i].skillType == 0)
            {
                index++;
                if (potionList[i].potionID == potionID)
                {
                    return index;
                }
            }
        }
        return -1;
    }

    public void ShowPotions(bool show)
    {
        foreach (PotionBtnController btnCtrl in csPotions)
        {
            btnCtrl.ShowButton(show);
        }
    }

    /// <summary>
    /// Re-reads counts from the table so purchases show up, keeping the same position pairing;
    /// every cooldown restarts at zero.
    /// </summary>
    public void OnStoreClose()
    {
        GameManager.Instance.OnPause(false);
        PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
        List<Potion> potionsInTable = potionTable.GetPotionList();
        for (int i = 0; i < csPotions.Length; i++)
        {
            csPotions[i].SetupBtn(potionsInTable[i].potionSpriteName
                                , potionsInTable[i].own
                                , 0f//no need to calc cooldown when init
                                , potionsInTable[i].cd);
        }
    }


    private static PotionManager instance = null;
    /// <summary>
    /// Looks the manager up in the scene on first use and caches it; returns null, after logging,
    /// when none exists.
    /// </summary>
    public static PotionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (PotionManager)FindObjectOfType(typeof(PotionManager));
                if (instance == null)
                {
                    OutLog.Instance.LogError("Cannot find GameManager in current level.");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Unlocks the first button with a count of 1 and stores 1 for potion 10511.
    /// </summary>
    public void InitTutorialHp()
    {
        csPotions[0].potionLocked = false;
        csPotions[0].SetupBtn(potionList[0].potionSpriteName, 1, 0f, potionList[0].cd);

        DataBaseManager.instance.OpenDB();
        PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
        potionTable.SavePotion(10511,1,true);
        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// Locks the first button again, hides its add sprite and stores 3 for potion 10511.
    /// </summary>
    public void ReductionTutorialHp()
    {
        csPotions[0].potionLocked = true;
        csPotions[0].IsShowSprite_Add(false);
        
        DataBaseManager.instance.OpenDB();
        PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
        potionTable.SavePotion(10511,3,true);
        DataBaseManager.instance.CloseDB();
    }

}
