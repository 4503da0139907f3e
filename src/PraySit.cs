/*
 * Shows a seat and who prays there. SitDown fills it with a name and disables its collider so it
 * can't be clicked. NoBoadyHere empties it and enables clicking again. Each public call first
 * makes sure the label and components have been looked up, so calls work even before Start.
 */
using UnityEngine;

public class PraySit : MonoBehaviour
{
	UILabel label;
	
	public UISprite icon;
	string UUID;
	bool isHasPrayer = false;
	UIButton sitButton;
	BoxCollider buttonCollider;
	
	bool isGetLink = false;
	
	public PraySit ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		GetLink();
	}

	void GetLink ()
	{
		if(!isGetLink)
		{
			label = GetComponentInChildren<UILabel> ();
			sitButton = GetComponent<UIButton>();
			buttonCollider = GetComponent<BoxCollider>();
			isGetLink = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SitDown(string uuid, string name)
	{
		GetLink();
		
		if(uuid.Equals(NetPlayer.Instance.GetPlayerUUID ()))
		{
			icon.spriteName = "addition04";
		}
		else
		{
			icon.spriteName = "addition04";
		}
		
		this.UUID = uuid;
		this.label.text = name;
		isHasPrayer = true;
		// With the collider off, an occupied seat receives no clicks.
		this.buttonCollider.enabled = false;
	}
	
	
	public void NoBoadyHere ()
	{
		GetLink();
		icon.spriteName = "metion-picture2";
		this.label.text = string.Empty;
		isHasPrayer = false;
		this.buttonCollider.enabled = true;
	}
	
	public bool IsHasPrayer ()
	{	
		GetLink();
		// Querying the seat also updates the button, which is enabled only while the seat is
		// empty.
		sitButton.enabled = !isHasPrayer;
		return isHasPrayer;
	}
	
	
	public string GetPrayerUUID ()
	{
		return this.UUID;
	}
}
