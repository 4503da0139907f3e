/*
 * Copies EnergyManager's energy count into the label each frame while the label is active in the
 * hierarchy.
 */
using UnityEngine;

public class LoseUIManager : MonoBehaviour 
{
	public UILabel label_EnergyDetail;
	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(label_EnergyDetail.gameObject.activeInHierarchy)
		    label_EnergyDetail.text = EnergyManager.Instance.num.ToString();
	}
}
