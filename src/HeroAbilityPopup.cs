/*
 * Popup for finishing the current training early with gems. While TrainingManager has a training,
 * Update recomputes the price each frame from the remaining seconds through FinishTimeCostTable,
 * and shows the free label when it is 0. The popup hides itself once no training remains.
 * FinishedByPopUpView runs twice for one purchase. The first call opens a gem confirmation dialog,
 * whose OK answer sets isPopupFinishConfirmed and calls it again to charge the gems and report the
 * ability id through onSpeedUpFinishCallback.
 */
using UnityEngine;

public class HeroAbilityPopup : MonoBehaviour {

    public delegate void SpeedUpFinishDelegate(int abilityID);


    public UISprite icon;
    public UILabel fastLabel;
    /// <summary>
    /// Receives the finished ability's id after a successful charge; it is null unless another
    /// component assigns it.
    /// </summary>
    public SpeedUpFinishDelegate onSpeedUpFinishCallback;
    public UILabel freeLabel;

    int cost = 0;

    /// <summary>
    /// Set only by an OK from the confirmation dialog and cleared after a successful charge.
    /// </summary>
    bool isPopupFinishConfirmed = false;


    void Start()
    {
        if(!TrainingManager.Instance.hasTraining)
        {
            CloseView();
        }
    }

    void Update()
    {
        if(TrainingManager.Instance.hasTraining)
        {
            HeroAbilityTable heroAbilityTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);

            int level = Mathf.Max(0, TrainingManager.Instance.trainingAbility.level - 1);

            HeroAbility heroAbility = heroAbilityTable.GetHeroAbilityByIDandLevel(TrainingManager.Instance.trainingAbility.AbilityID, level);

            TrainingAbility trainAbility = TrainingManager.Instance.getTrainingByID(TrainingManager.Instance.trainingAbility.AbilityID);

            // The price follows the whole remaining seconds, truncated from TotalSeconds, and
            // replaces whatever InitByAbilityID set.
            cost =  FinishTimeCostTable.CalcGemValue((int)trainAbility.remainingTime.TotalSeconds);
            fastLabel.text = cost.ToString();
            if (cost == 0)
            {
                fastLabel.enabled = false;
                freeLabel.enabled = true;
            }
            else
            {
                fastLabel.enabled = true;
                freeLabel.enabled = false;
            }
        }
        else
        {
            CloseView();
        }
    }

    public void InitByAbilityID(TrainingAbility trainAbility)
    {
        HeroAbilityTable heroAbilityTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);

        HeroAbility heroAbility = heroAbilityTable.GetHeroAbilityByIDandLevel(trainAbility.AbilityID, trainAbility.level);

        icon.atlas = Resources.Load(Const.AtlasPath + heroAbility.UiatlasName, typeof(UIAtlas)) as UIAtlas;
        icon.spriteName = heroAbility.SpriteName; ;

        // Starting price from bostCost scaled by the part not yet done, truncated: bostCost 40 at
        // progress 0.25 gives 30. Update overwrites it on the next frame while the training lasts.
        cost = (int)(heroAbility.bostCost * (1 - TrainingManager.Instance.trainingAbility.process));
        fastLabel.text = cost.ToString();
    }


    void CloseView()
    {
        this.gameObject.SetActive(false);
    }

    void FinishedByPopUpView()
    {
        // The gem check runs on both the first call and the confirmed second call.
        if (TempleData.Instance.IsEnoughResource(StoreType.Gem, cost))
        {
            if (isPopupFinishConfirmed)
            {
                // The gems are taken before the callback check, so they are charged even when no
                // callback is set.
                if (TempleData.Instance.CostResource(StoreType.Gem, cost))
                {
                    isPopupFinishConfirmed = false;
                    if (onSpeedUpFinishCallback != null)
                    {
                        AudioManager.Instance.Play("UI_HeroPage_SpeedUp");
                        onSpeedUpFinishCallback(TrainingManager.Instance.trainingAbility.AbilityID);
                    }



                    CloseView();
                }
            }
            else
            {
                // First pass: ask for confirmation; nothing is charged until
                // OnPopupFinishConfirmed answers OK.
                Popup_UseGemConfirmDlg.PopupDialog(cost, "finish it", OnPopupFinishConfirmed);
            }
        }
        else
        {
            try
            {
                System.Collections.Generic.Dictionary<string, string> _eventProperties = new System.Collections.Generic.Dictionary<string, string>();
                _eventProperties.Add("st1", "IAP");

                _eventProperties.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
                KontagentBinding.customEvent(this.GetType().Name, _eventProperties);

            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);

        }

    }

    /// <summary>
    /// A cancel leaves the flag false, so the next tap asks again.
    /// </summary>
    void OnPopupFinishConfirmed(bool isOK)
    {
        if (isOK)
        {
            isPopupFinishConfirmed = true;
            FinishedByPopUpView();
        }
    }
}
