/*
 * Displays one ability level cell in training, in one of three states. On first use, GetLink
 * climbs nine parents to find the TrainingCntroller and picks the child sprites named "Icon",
 * "HadLearned" and "Level". InitAbilityAndLevelCell then sets the icons and collider for the
 * state. Clicking a learnable cell passes its ability and level to the controller's TrainAbility.
 */
using UnityEngine;

//用于显示新手村游戏中的 技能显示的cell
public class TrainSkillView : MonoBehaviour {

	//这个cell需要有几个参数,一个是能力图标,一个是等级图标,一个是已经学会的图标
	//这个cell需要有三种状态,有三种图标和背景来显示
	//这个cell需要有一个函数供外界调用来改变图标和背景

	private UISprite skillIcon;
	private UISprite levelIcon;
	private UISprite hadTrainedIcon;
	private AbilityAndLevel abilityAndLevel;


    private bool isLink = false;
	// Use this for initialization

    private TrainingCntroller trainningController;
	void Start () {
	
	}

    /// <summary>
    /// Runs its lookups only once; the cell must sit exactly nine levels below the object that
    /// holds the TrainingCntroller.
    /// </summary>
    private void GetLink()
    {
        if (!isLink) isLink = true;
        else return;
        GameObject tempController = base.transform.parent.parent.parent.parent.parent.parent.parent.parent.parent.gameObject;
        trainningController = tempController.GetComponent<TrainingCntroller>();

        UISprite[] icons = GetComponentsInChildren<UISprite>();
        foreach (UISprite tempSprite in icons)
        {
            if (tempSprite.gameObject.name.Equals("Icon"))
            {
                skillIcon = tempSprite;
            }else if (tempSprite.gameObject.name.Equals("HadLearned"))
            {
                hadTrainedIcon = tempSprite;
            }
            else if (tempSprite.gameObject.name.Equals("Level"))
            {
                levelIcon = tempSprite;
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stores the ability and level for OnClick, then applies the state. Learned and locked cells
	/// disable their BoxCollider so they cannot be clicked; the CanLearn branch leaves the collider
	/// as it is.
	/// </summary>
	public void InitAbilityAndLevelCell(AbilityAndLevel aal,AbilityCanLearnEnum abilityEnum)
	{
        abilityAndLevel = aal;
        GetLink();

        if (abilityEnum == AbilityCanLearnEnum.HadLearned)
        {
            //已经学会
            hadTrainedIcon.enabled = true;
            skillIcon.spriteName = "skills-upgrading1";
            GetComponent<BoxCollider>().enabled = false;
            levelIcon.spriteName = "grade" + aal.abilityLevel;
        }else if (abilityEnum == AbilityCanLearnEnum.CanLearn)
        {
            //可以学习
            hadTrainedIcon.enabled = false;
            skillIcon.spriteName = "skills-upgrading1";
            levelIcon.spriteName = "grade" + aal.abilityLevel;
        }else if (abilityEnum == AbilityCanLearnEnum.Lock)
        {
            hadTrainedIcon.enabled = false;
            skillIcon.spriteName = "skills-upgrading2";
            GetComponent<BoxCollider>().enabled = false;
            // Locked cells use the level sprite with an "a" suffix, for example "grade3a" for
            // level 3.
            levelIcon.spriteName = "grade" + aal.abilityLevel + "a";
        }
	}

    /// <summary>
    /// NGUI sends OnClick to the collider's object, so only cells whose collider is still enabled
    /// reach TrainAbility.
    /// </summary>
    private void OnClick()
    {
        trainningController.TrainAbility(abilityAndLevel);
    }
}
