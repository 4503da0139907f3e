/*
 * Runs a card-selection panel. Cards move between a candidate pool and a selected pool that holds
 * at most five. Confirming stores the selected card IDs and the parsed target card IDs in
 * TempleData, then loads the battle scene.
 */
using UnityEngine;

public class SelectCardPanel : MonoBehaviour {

	private SelectedCardView selectCardView;
	private CandidateView candidateView;
	void Start () {
		candidateView = GetComponentInChildren<CandidateView>();
		selectCardView = GetComponentInChildren<SelectedCardView>();
	}

	// Update is called once per frame
	void Update () {
	
	}
	public void SelectAndDeSelectCard(GameObject go,bool isSelect) {
		if(isSelect){
			//卡入池
			int numbers = selectCardView.GetComponentsInChildren<NetCardView>().Length ;
			// The cap counts the NetCardView components already under the selected view, so a
			// sixth card is not added and stays where it was.
			if(numbers < 5){
				selectCardView.AddCard(go);
			}
		}else{
			//卡出池
			candidateView.AddCard(go);
		}
		

	}
	public void ButtonOnClick (GameObject button) {
		if (button.name.Equals("OK")) {
			TempleData.Instance.myCardList.Clear();
			
			NetCardView[] netCardViewList = selectCardView.GetComponentsInChildren<NetCardView>();
			foreach( NetCardView ncv in netCardViewList){
				TempleData.Instance.myCardList.Add(ncv.getNetCard().cardID);
			}			
			
			{
				string[] targetCardids = TempleData.Instance.targetCards.Split(',');
				TempleData.Instance.targetCardList.Clear();
				foreach (string cardid in targetCardids){
					TempleData.Instance.targetCardList.Add(int.Parse(cardid));
				}
				Application.LoadLevel("CardBattle");
				
			}

			
		}else if (button.name.Equals("Close")) {
			Destroy(this.gameObject);
		}
	}
}
