/*
 * While its popup is visible, polls EnergyManager each frame. It shows either the times until the
 * next point and until full, formatted by UISupport.GetTimeString, or an energy-full label once no
 * time remains. ShowPopup only toggles the popup object, and EnergyProgressBar drives it.
 */
using UnityEngine;

public class EnergyDetailPopupCtrl : MonoBehaviour {

	[SerializeField]
	private UILabel label_NextRefillTime;

	[SerializeField]
	private UILabel label_AllRefillTime;

	[SerializeField]
	private GameObject gobj_ContentLabels;

	[SerializeField]
	private GameObject gobj_LabelEnergyFull;

	[SerializeField]
	private GameObject gobj_Popup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (gobj_Popup.activeSelf)
		{
			// Zero seconds to full is the value LateUpdate in EnergyManager sets when energy is
			// full.
			if (EnergyManager.Instance.SecondsRemainAll == 0)
			{
				gobj_ContentLabels.SetActive(false);
				gobj_LabelEnergyFull.SetActive(true);
			}
			else
			{
				gobj_ContentLabels.SetActive(true);
				gobj_LabelEnergyFull.SetActive(false);
				SetValues(EnergyManager.Instance.SecondsRemain, EnergyManager.Instance.SecondsRemainAll);
			}
		}
	}

	public void ShowPopup(bool show)
	{
		gobj_Popup.SetActive(show);		
	}

	public void SetValues(int curTimeRemain, int totalTimeRemain)
	{
		label_NextRefillTime.text = UISupport.GetTimeString(curTimeRemain);
		label_AllRefillTime.text = UISupport.GetTimeString (totalTimeRemain);
	}
}
