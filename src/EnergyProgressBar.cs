/*
 * Draws the energy bar from EnergyManager's public fields every frame as a "num / max" label, a
 * slider fill and an mm:ss countdown to the next point. It disables the add-energy button while
 * energy is full and opens the refill dialog through EnergyManager.ShowEnergyRefill. It shows the
 * detail popup while the bar is held, or toggles it on each click.
 */
using UnityEngine;

public class EnergyProgressBar : MonoBehaviour 
{
	[SerializeField]
	private UISlider slider_Progress;

	[SerializeField]
	private UILabel label_EnergyNum;

	[SerializeField]
	private UILabel label_TimeRemain;

	[SerializeField]
	private EnergyDetailPopupCtrl csPopupCtrl;

	[SerializeField]
	private UIButton csBtnAddEnergy;

    private bool onClick;

	// Use this for initialization
	void Start () {

	  
	}
	
	// Update is called once per frame
	void Update () 
	{
		SetValue(EnergyManager.Instance.num, EnergyManager.Instance.max, EnergyManager.Instance.SecondsRemain);

        // The add button is enabled only while energy is below the limit.
        if (EnergyManager.Instance.num == EnergyManager.Instance.max)
		{
			if (csBtnAddEnergy != null)
			{
				csBtnAddEnergy.isEnabled = false;
			}
		}
		else
		{
			if (csBtnAddEnergy != null)
			{
				csBtnAddEnergy.isEnabled = true;
			}
		}

	}

	private void OnButtonClick(GameObject go)
	{
	    UICamera camera = NGUITools.FindInParents<UICamera>(gameObject);
        EnergyManager.Instance.ShowEnergyRefill(camera, true);
	}

	private void OnEnergyBarPress(GameObject go)
	{
		csPopupCtrl.ShowPopup(true);
	}

	private void OnEnergyBarRelease(GameObject go)
	{
		csPopupCtrl.ShowPopup(false);
	}

    public void OnClickBar()
    {
        // onClick remembers whether the last click opened the popup, so successive clicks
        // alternate between showing and hiding it.
        if (onClick)
        {
            csPopupCtrl.ShowPopup(false);
            onClick = false;
        }
        else
        {
            csPopupCtrl.ShowPopup(true);
            onClick = true;
        }
    }

	public void SetValue(int num, int max, int secRemain)
	{
		
		label_EnergyNum.text = num.ToString() + " / " + max.ToString();
		// Float division gives the fill fraction, so 2 of 5 is 0.4.
		slider_Progress.sliderValue = (float)num / max;

		if (num >= max)
		{
			label_TimeRemain.text = string.Empty;
		}
		else
		{
            // Minutes are not wrapped into hours: 99 s shows "01:39" and 3700 s shows "61:40".
            int minute = secRemain / 60;
            int second = secRemain % 60;

			label_TimeRemain.text  = minute.ToString("D2") + ":";
			label_TimeRemain.text += second.ToString("D2");
		}

	}
}
