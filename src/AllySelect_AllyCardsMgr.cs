/*
 * Creates and tracks the ally cards in a grid, and relays card clicks and buy requests to
 * AllySelect_MainCtrl.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllySelect_AllyCardsMgr : MonoBehaviour {
	
	[SerializeField] UIGrid gridCards;
	[SerializeField]GameObject allyCardTemplate;
	[SerializeField]AllySelect_MainCtrl csMain;
	[SerializeField] UIScrollBar csScrollBar;

    List<AllySelect_AllyCard> csCardList = new List<AllySelect_AllyCard>();
	Transform gridTF;
	
	// Use this for initialization
	void Awake () 
	{		
		gridTF = gridCards.transform;
	}
	
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OnCardClick(AllyTower at)
	{
		csMain.OnAllyCardClick(at);
	}
	
	public void InitCards(List<AllyTower> allyList)
	{
		
		GameObject go;
		Transform tf;
		AllySelect_AllyCard aliscard;
		
		int i = 0;
		foreach (var at in allyList)
		{
            

            // Each card gets a tutorial key ending in its list index, so the first card is
            // "Popup_SelectAllyDialog_AllyCard_Button_0".
            go = GameObject.Instantiate(allyCardTemplate) as GameObject;
			tf = go.transform;
			aliscard = go.GetComponent<AllySelect_AllyCard>();
            GOInfoForTutorial guideInfo = go.GetComponent<GOInfoForTutorial>();
            guideInfo.goInfoForTutorialKey = "Popup_SelectAllyDialog_AllyCard_Button_" + i;
            guideInfo.AddManually();
			i++;
			
			tf.parent = gridTF;
			tf.localScale = Vector3.one;
			tf.localPosition = Vector3.zero;
			
			aliscard.SetAllyTower(at);
			// This is assigned after SetAllyTower, so a card can forward clicks only once this
			// line has run.
			aliscard.csCardsMgr = this;
			csCardList.Add(aliscard);
		}

		gridCards.Reposition();
		// The scroll bar is reset to 0 after the grid is repositioned.
		csScrollBar.value = 0;
	}
	
	public void RefreshCard(AllyTower ally)
	{
		foreach (var card in csCardList)
		{
            // Every card with a matching towerID is refreshed, not just the first.
            if (ally.towerID == card.towerID)
            {
                card.RefreshCard();
            }
		}
	}
	
	public void OnAllyBuyRequest(AllyTower at)
	{
		csMain.OnAllyCardBuyRequest(at);
	}
	
	/// <summary>
	/// Returns the transform of the first card whose towerID matches, or null when none does.
	/// </summary>
	public Transform GetCardTF(AllyTower at)
	{
		foreach (var card in csCardList)
		{
			if (at.towerID == card.towerID)
			{
				return card.transform;
			}
		}
		return null;
	}
}
