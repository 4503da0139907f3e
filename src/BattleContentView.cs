/*
 * Holds references to the battle panel parts and opens a card-selection popup filled with the
 * player's cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleContentView : MonoBehaviour {
	public GameObject gemsPanel;

	public GameObject selectCardPanel;

	public CandidateView candidateView;

	public SelectedCardView selectedCardView;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Instantiates the select-card popup from Resources, resets its position and scale, then fills
	/// its candidate view with myCardList and initializes its selected-card view.
	/// </summary>
	public void SelectCardForBattle(){
        List<int> candidateCardsIds = Tables.Instance.myCardList;
		GameObject selectCardPanelGO = Instantiate(Resources.Load(Const.TemplePopUpPath + Const.BattleSelectCardPanelName)) as GameObject;
		selectCardPanelGO.transform.localScale = new Vector3(1,1,1);
		selectCardPanelGO.transform.localPosition = new Vector3(0,0,0);
		selectCardPanelGO.GetComponentInChildren<CandidateView>().InitCandidateViewByids(candidateCardsIds);
		selectCardPanelGO.GetComponentInChildren<SelectedCardView>().InitSelectedCardView();
	}

	private void PopUpSelectCardPanel(){
	}

}
