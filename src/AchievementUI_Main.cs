/*
 * Builds the achievement panel with one row per achievement type, and keeps each row bound to the
 * single achievement of that type to show. Start groups the static achievementList by type,
 * creates a row per type, and calls RefreshItems. RefreshItems picks one achievement per type,
 * orders the picks, and binds them to the rows by index. Rows call back through the static
 * Instance when a reward is claimed, and ReceiveReward pays it, saves the received flags, and
 * refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementUI_Main : MonoBehaviour {

    #region Memeber
    #region References
    [SerializeField]
    UIGrid grid_ItemParent;
    [SerializeField]
    GameObject gobj_ItemTemplate;
    [SerializeField]
    GameObject gobj_BtnClose;
    [SerializeField]
    UIScrollBar scrollBar_Items;
    #endregion

    #region Event
    /// <summary>
    /// Raised with true after the close button has closed all popup views.
    /// </summary>
    public boolDelegate onClose;
    #endregion

    #region Private
    List<AchievementData> dataListInProgress = new List<AchievementData>();
    List<AchievementData> dataListCompleted = new List<AchievementData>();
    List<AchievementData> dataListReceived = new List<AchievementData>();

    List<AchievementUI_Item> itemListInProgress = new List<AchievementUI_Item>();
    List<AchievementUI_Item> itemListCompleted = new List<AchievementUI_Item>();
    List<AchievementUI_Item> itemListReceived = new List<AchievementUI_Item>();

    List<string> achievementTypeList = new List<string>();
    List<AchievementData> displayAchievementList = new List<AchievementData>();

    /// <summary>
    /// Maps each type to its number of achievements. GetDisplayAchievementList uses this count to
    /// tell when every achievement of a type has been received.
    /// </summary>
    Dictionary<string, int> completeAllAchievement = new Dictionary<string, int>();
    #endregion

     List<AchievementUI_Item> itemComponentList = new List<AchievementUI_Item>();

     public static AchievementUI_Main Instance;

     #endregion
     #region Unity Event
    void Awake()
    {
        // Set in Awake so rows can reach the panel through AchievementUI_Main.Instance.
        Instance = this;
    }

	// Use this for initialization
	void Start () {
       
        InitItems();
        

        UIEventListener.Get(gobj_BtnClose).onClick = OnCloseButtonClick;


    }
	
	// Update is called once per frame
	void Update () {
	
	}
    #endregion

    #region UI_Invoke

     public void OnCloseButtonClick(GameObject go)
     {
        PopupLayer.Instance.CloseAllModelViews();
        if (onClose != null)
        {
            onClose(true);
        }

     }
    #endregion
     #region Private Function

     /// <summary>
     /// Creates a row from the template, parents it under the grid at unit scale, and records it in
     /// itemComponentList. Rows are bound in the order of that list.
     /// </summary>
     AchievementUI_Item CreateItemInstance()
     {
         GameObject go = GameObject.Instantiate(gobj_ItemTemplate) as GameObject;
         AchievementUI_Item item = go.GetComponent<AchievementUI_Item>();
         itemComponentList.Add(item);
         item.TF.parent = grid_ItemParent.transform;
         item.TF.localScale = Vector3.one;
         return item;
     }

     void GetachievementType()
     {
         // The counter restarts at 1 on each new type and grows on each repeat. A count matches
         // the number of rows of a type only when those rows are contiguous in the list: types 01,
         // 01, 02, 02, 02 give {01: 2, 02: 3}.
         int completeNum = 0;
         
         foreach (AchievementData ad in AchievementTable.achievementList)
         {
            
             if (!achievementTypeList.Contains(ad.type))
             {
                 completeNum = 1;
                 achievementTypeList.Add(ad.type);
                 completeAllAchievement.Add(ad.type, completeNum);

              
             }
             else
             {
                 
                 completeAllAchievement[ad.type] = ++completeNum;

             }

             
         }
     }
     void InitItems()
     {
        
         GetachievementType();

         itemComponentList.Clear();

         
         // Creates one row per distinct type, so itemComponentList has as many rows as
         // RefreshItems will have achievements to bind.
         for (int i = 0; i < achievementTypeList.Count; i++)
         {
             AchievementUI_Item item = CreateItemInstance();
             item.Show = true;
             item.name = achievementTypeList[i];
         }

         RefreshItems();
     }




     void GetDisplayAchievementList()
     {
         
         displayAchievementList.Clear();
         int receiveCount =0;

         for (int i = 0; i < achievementTypeList.Count; i++)
         {
             receiveCount = 0;
             // Picks the first achievement of the type, in list order, that is not received. When
             // every one is received, the count reaches the type's total on the last one, which is
             // shown. With A received, B completed and C in progress, B is shown; with all three
             // received, C is shown.
             foreach(AchievementData ad in AchievementTable.achievementList)
             {
                 if (achievementTypeList[i] == ad.type)
                 {
                     if (ad.isReceived)
                     {
                         receiveCount++;
                         if (receiveCount == completeAllAchievement[ad.type])
                         {
                             displayAchievementList.Add(ad);
                             break;
                         }
                     }
                     else
                     {
                         if (ad.isCompleted)
                         {
                             displayAchievementList.Add(ad);
                             break;
                         }
                         else
                         {
                             displayAchievementList.Add(ad);
                             break;
                         }
                    
                       
                     }
                 }
             }

             



         }

     }

     void RefreshItems()
     {
         GetDisplayAchievementList();

         int receiveNum = 0;
         for (int i = 0; i < displayAchievementList.Count; i++)
         {
             if (displayAchievementList[i].isReceived)
             {
                 receiveNum++;
             }
         }

         // When every shown achievement is received, the rows are bound in type order without
         // reordering.
         if (receiveNum == displayAchievementList.Count)
         {
             for (int i = 0; i < itemComponentList.Count; i++)
             {
                 itemComponentList[i].SetData(displayAchievementList[i]);
             }
             return;
         }
         
         AchievementData tmp = new AchievementData();

         // Each completed but unreceived achievement is moved to the front, shifting the earlier
         // ones down by one, so later ones end up ahead: [X, C1, Y, C2] becomes [C2, C1, X, Y].
         for(int i= 0; i< displayAchievementList.Count; i++)
         {
             if (displayAchievementList[i].isReceived == false && displayAchievementList[i].isCompleted)
             {
                 tmp = displayAchievementList[i];
                 for (int k = i; k > 0; k--)
                 {
                     displayAchievementList[k] = displayAchievementList[k - 1];
                 }
                 displayAchievementList[0] = tmp;
             }
         }

         for (int i = 0; i < displayAchievementList.Count; i++)
         {

             // A received achievement is moved just past the last following achievement that is
             // neither received nor completed. i is then decreased so the entry shifted into
             // position i is examined too: [R, P1, P2] becomes [P1, P2, R]. If no such achievement
             // follows, it stays where it is.
             if (displayAchievementList[i].isReceived)
             {
                 tmp = displayAchievementList[i];
                 int isShift = i;
                 bool havITem = false;
                 for (int j = i + 1; j < displayAchievementList.Count; j++)
                 {
                     if (displayAchievementList[j].isReceived)
                     {
                         continue;
                     }
                     if (displayAchievementList[j].isCompleted)
                     {
                         continue;
                     }
                     isShift = j;
                 }

                 for (int k = i; k < isShift; k++)
                 {
                     if (k + 1 > isShift)
                     {
                         break;
                     }
                     displayAchievementList[k] = displayAchievementList[k + 1];
                     havITem = true;
                     
                 }
                
                 if (havITem == true)
                 {
                     displayAchievementList[isShift] = tmp;
                     i--;
                 }

                 
             }
         }

         // Rows are bound by index, so row i shows the i-th achievement of the sorted list,
         // whatever name InitItems gave it.
         for (int i = 0; i < itemComponentList.Count;i++ )
         {
             itemComponentList[i].SetData(displayAchievementList[i]);
         }

         grid_ItemParent.Reposition();
     }


     /// <summary>
     /// Lays out one row per achievement instead of one per type. Each row is named by a state
     /// digit and the id padded to five digits: "1" for completed, "2" for in progress and "3" for
     /// received, so completed id 42 becomes "100042".
     /// </summary>
     void ResortItems()
     {
         AchievementUI_Item item;
         foreach (AchievementData ad in AchievementTable.achievementList)
         {
             if (ad.isReceived)
             {
                 // Instantiate
                 dataListReceived.Add(ad);
                 item = CreateItemInstance();
                 item.Show = true;
                 item.SetData(ad);
                 item.TF.name = "3" + ad.id.ToString("D5");
             }
             else if (ad.isCompleted)
             {
                 // Instantiate
                 dataListCompleted.Add(ad);
                 item = CreateItemInstance();
                 item.SetData(ad);
                 item.TF.name = "1" + ad.id.ToString("D5");
             }
             else
             {
                 // Instantiate
                 dataListInProgress.Add(ad);
                 item = CreateItemInstance();
                 item.SetData(ad);
                 item.TF.name = "2" + ad.id.ToString("D5");
             }
         }

         grid_ItemParent.Reposition();
     }
    #endregion

     #region Public Function

     /// <summary>
     /// Amounts are read from rewardQuantity with int.Parse. Reward types other than "Coin" and
     /// "Gem" pay nothing, but the received flags are still saved.
     /// </summary>
     public void ReceiveReward(AchievementUI_Item item)
     {
         if (item.achievementData.rewardType == "Coin")
         {
             TempleData.Instance.AddResource(StoreType.Coin, int.Parse(item.achievementData.rewardQuantity), true);
         }
         else if (item.achievementData.rewardType == "Gem")
         {
             TempleData.Instance.RewardGem(int.Parse(item.achievementData.rewardQuantity), "Achievement_" + item.achievementData.id);
         }
         item.achievementData.SaveRewardReceive();

         RefreshItems();
         // The scroll bar is reset to 0 after the rows are rebound.
         scrollBar_Items.value = 0.0f;
     }
     #endregion
}
