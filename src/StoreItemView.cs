/*
 * Fills one store item's labels from its inspector values when it starts.
 */
using UnityEngine;

public class StoreItemView : MonoBehaviour {

    public int costGemsNum;
    public float costDollar;
    public int getNum;
    public int moreRate;
    public UILabel getValueLabel;
    public UILabel costValueLabel;
    public UILabel giveMoreLabel;
    public GameObject moreSprite;

    public string itemID;

    // Use this for initialization
    void Start () {
        InitView();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void InitView()
    {
        getValueLabel.text = getNum.ToString();

        // A positive dollar price takes precedence over the gem cost, so 4.99 shows "$4.99";
        // otherwise the gem count is shown without a sign.
        if (costDollar > 0)
        {
            costValueLabel.text = "$"+ costDollar.ToString();
        }
        else
        {
            costValueLabel.text = costGemsNum.ToString();
        }

        // A moreRate of 20 shows "20%". Zero or less hides the bonus sprite and leaves its label
        // unchanged.
        if (moreRate > 0)
        {
            giveMoreLabel.text = string.Format("{0}%", moreRate);
        }
        else
        {
            moreSprite.SetActive(false);
        }
       
    }

}
