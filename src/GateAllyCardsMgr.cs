using UnityEngine;
using System.Collections.Generic;

public class GateAllyCardsMgr : MonoBehaviour 
{
    // copy 6 cards to this from inpanel
    public GameObject allyCardTemplate;
    // this game object contains 6 cards to rearrange
    public UIGrid gridCards;

    [HideInInspector]
    public List<GateAllyTowerScript> allyCardList = new List<GateAllyTowerScript>();


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Init the specified allyList.
    /// </summary>
    /// <returns>The init.</returns>
	/// <param name="allyList">Ally list.</param>
    public void InitCards( List<AllyTower> allyList )
    {

        // add new card base on the allytower object
        // attach to allycard components
        foreach( AllyTower each in allyList )
        {
            GameObject card = (GameObject)Instantiate(allyCardTemplate);
            Transform cardTF = card.transform;
            GateAllyTowerScript cardScrip = card.GetComponent<GateAllyTowerScript>();

            // Reparenting keeps the world transform. Scale and position are reset so the grid lays
            // out full-size cards.
            cardTF.parent = gridCards.transform;
            cardTF.localScale = Vector3.one;
            cardTF.localPosition = Vector3.zero;

            cardScrip.allyCard.SetAllyTower( each );
            // save card data to refer when later update data
            allyCardList.Add( cardScrip );
        }

        // rearrange 
        gridCards.Reposition();
    }





    /// <summary>
    /// Every card with a matching towerID is refreshed, not just the first one.
    /// </summary>
    public void RefreshCard( AllyTower ally )
    {
        foreach( GateAllyTowerScript eachCard in allyCardList )
        {
            if( ally.towerID == eachCard.allyCard.towerID )
            {
                eachCard.allyCard.RefreshCard();
            }

        }

    }

    /// <summary>
    /// Gets the card T.
    /// </summary>
    /// <returns>The card T.</returns>
    /// <param name="at">At.</param>
    public Transform GetCardTF( AllyTower at )
    {
        foreach( GateAllyTowerScript eachCard in allyCardList )
        {
            if( at.towerID == eachCard.allyCard.towerID )
            {
                return eachCard.transform;
            }
        }
        // Null when no card has this towerID.
        return null;
    }



}
