/*
 * A row of the achievement list that displays one AchievementData: its localized name and
 * description, its progress as text and slider, its reward icon and quantity, and one of three
 * state markers. Its reward button marks the data as received and hands the row to
 * AchievementUI_Main. AchievementUI_Main then pays the reward, saves, and rebinds every row.
 */
using UnityEngine;

public class AchievementUI_Item : MonoBehaviour
{
    #region Member
    #region References
    [SerializeField]
    UILabel label_ItemName;
    [SerializeField]
    UILabel label_ItemDesc;
    [SerializeField]
    UILabel label_RewardQuantity;
    [SerializeField]
    UILabel label_Progress;
    [SerializeField]
    UISlider slider_ProgressBar;
    [SerializeField]
    UISprite sprite_RewardIcon;
    [SerializeField]
    GameObject gobj_BtnReward;
    [SerializeField]
    GameObject gobj_InProgress;
    [SerializeField]
    GameObject gobj_Completed;
    [SerializeField]
    GameObject gobj_Received;
    #endregion



    [HideInInspector]
    public Transform TF;
    [HideInInspector]
    public GameObject GO;

    public AchievementData achievementData;
    
    #endregion
    #region Unity Function
    /// <summary>
    /// GO and TF are cached here, and Show and AchievementUI_Main use them right after the row is
    /// instantiated.
    /// </summary>
    void Awake()
    {
        GO = this.gameObject;
        TF = this.transform;
    }

	// Use this for initialization
	void Start () 
	{
        UIEventListener.Get(gobj_BtnReward).onClick = OnButtonClicked;
	}
	
	// Update is called once per frame
    void Update()
    {
 
    }
    #endregion

    #region Private Function
    #endregion
  
    #region Routine
    #endregion
    #region Property
    public bool Show
    {
        set
        {
            GO.SetActive(value);
        }
        get
        {
           return GO.activeSelf;
        }
    }
#endregion

    #region UIInvoke
    void OnButtonClicked(GameObject btn)
    {
        if (btn == gobj_BtnReward)
        {
            // This is set before ReceiveReward, which saves the received flags of all achievements
            // and reorders the list, so this row must already count as received.
            achievementData.isReceived = true;
     
            AchievementUI_Main.Instance.ReceiveReward(this);
            // ReceiveReward rebinds every row, so this re-applies whatever data the row holds
            // after that refresh.
            SetData(achievementData);

        }
    }


    #endregion

    #region Public Function
    public void SetData(AchievementData data)
    {
      

        achievementData = data;
        label_ItemName.text = TextLocalization.GetText(data.name);

        label_ItemDesc.text = TextLocalization.GetText(data.description);

        label_Progress.text = data.currentValue.ToString()+"/"+data.targetValue.ToString();
        // A value of 3 toward a target of 10 gives a slider value of 0.3.
        slider_ProgressBar.value = data.currentValue / data.targetValue;
        label_RewardQuantity.text = data.rewardQuantity;

        // Only "Coin" and "Gem" set an icon; any other reward type keeps the sprite already shown.
        if (data.rewardType == "Coin")
        {
            sprite_RewardIcon.spriteName = "UI_Icon_Coin";
        }
        else if (data.rewardType == "Gem")
        {
            sprite_RewardIcon.spriteName = "UI_Icon_Gem";
        }
       
        // Received takes priority over completed, so exactly one of the three markers is active.
        if (data.isReceived)
        {
            gobj_InProgress.SetActive(false);
            gobj_Completed.SetActive(false);
            gobj_Received.SetActive(true);
        }
        else if (data.isCompleted)
        {
            gobj_InProgress.SetActive(false);
            gobj_Completed.SetActive(true);
            gobj_Received.SetActive(false);
        }
        else
        {
            gobj_InProgress.SetActive(true);
            gobj_Completed.SetActive(false);
            gobj_Received.SetActive(false);
  
        }
    }

    #endregion
}
