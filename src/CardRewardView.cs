/*
 * Shows a victory or defeat sprite from a Reward. When its button is clicked, it invokes the
 * optional callback and then destroys itself.
 */
using UnityEngine;

public class CardRewardView : MonoBehaviour
{
    public delegate void RewardButtonDelegete();

    public UISprite contantSprite;    

    public RewardButtonDelegete rewardButtonDelegate;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitRewardView(Reward reward)
    {
        if (reward.isWin)
        {
            contantSprite.spriteName = "victory";
        }
        else
        {
            contantSprite.spriteName = "you-lose";
        }
    }

    void OnButtonClick(GameObject button)
    {
        OutLog.Instance.Log("OnButtonClick");

        // The delegate is optional, and the popup is destroyed whether or not one is set.
        if (rewardButtonDelegate != null)
        {
            rewardButtonDelegate();
            
        }

        Destroy(gameObject);
    }
}
