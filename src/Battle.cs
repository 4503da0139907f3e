/*
 * Runs a card-battle screen by moving three child panels into and out of view by position. Start
 * caches the panels and child views, and BattleStart must come after it: it stores the opponent's
 * id, the fragment id and a comma-separated card list, then shows card selection. The OK button
 * collects the chosen card ids and the parsed opponent cards and hands both to BeatLogic through
 * EnterBattle. BattleEndWithLoser saves the fragment as a gem unless the local player lost, then
 * moves the panels back and refreshes the gem list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle : MonoBehaviour {

  private GameObject[] panelObjects;

  private CandidateView candidateView;

  private SelectedCardView selectCardView;

  private GemsController gemsController;

  private Dictionary<BattlePanelEnum, Transform> panelDic;

  enum BattlePanelEnum {
    SelectCardPanel,BattlePanel,GemsPanel
  }

  string playerUUID;

  int fragmentId;

  string cards;

  void Start () {
    panelDic = new Dictionary<BattlePanelEnum, Transform>();
    panelDic.Add(BattlePanelEnum.BattlePanel, transform.FindChild("BattlePanel"));
    panelDic.Add(BattlePanelEnum.SelectCardPanel, transform.FindChild("SelectCards"));
    panelDic.Add(BattlePanelEnum.GemsPanel, transform.FindChild("GemsPanel"));
    candidateView = GetComponentInChildren<CandidateView>();
    selectCardView = GetComponentInChildren<SelectedCardView>();
    gemsController = GetComponentInChildren<GemsController>();
  }
  
  void Update () {
  }

  void RobGem(GameObject go) {
    OutLog.Instance.Log(" ????????? have a look !!! rob gem :");
  }

  public void BattleStart(string playerUUID, int fragmentID, string cards) {

    this.playerUUID = playerUUID;
    this.fragmentId = fragmentID;
    this.cards = cards;
    //show first sence - > select card
    Transform battlePanel = panelDic[BattlePanelEnum.BattlePanel];
    // The battle panel is pushed up to y 2100 and the selection panel brought to the origin, at z
    // -30.
    battlePanel.localPosition = new Vector3(0, 2100, 0);
    Transform selectCardsPanel = panelDic[BattlePanelEnum.SelectCardPanel];
    selectCardsPanel.localPosition = new Vector3(0, 0, -30);
    List<int> cardsIds = Tables.Instance.myCardList;
    candidateView.InitCandidateViewByids(cardsIds);
    selectCardView.InitSelectedCardView();
  }

  void InitCandidateCardsPanel(List<int> selfCards) {
    
  }

  void ButtonOnClick(GameObject go) {
    if(go.name.StartsWith("card")) {
      Debug.Log(go.name);
    } else if (go.name.Equals("OK")) {
      //to battle
      NetCardView[] views = selectCardView.GetComponentsInChildren<NetCardView>();
      List<int> selectCards = new List<int>();
      foreach(NetCardView card in views) {
        selectCards.Add(card.getNetCard().cardID);
      }

      // The cards string is parsed here, so it must hold only integers between commas: "3,7,12"
      // gives 3, 7 and 12, but an empty string or a trailing comma makes int.Parse throw.
      string[] ss = cards.Split(',');
      List<int> oPlayerCards = new List<int>();
      foreach (string s in ss) {
        oPlayerCards.Add(int.Parse(s));
      }
      EnterBattle(selectCards, oPlayerCards);
    } else if (go.name.Equals("Temple")) {
      Application.LoadLevel("Temple");
    } else if (go.name.Equals("UpLayer")) {
      Transform battlePanel = panelDic[BattlePanelEnum.BattlePanel];
      // Only the gems panel goes to the origin; the other two are parked at y 1100.
      battlePanel.localPosition = new Vector3(0, 1100, 0);
      Transform selectCardsPanel = panelDic[BattlePanelEnum.SelectCardPanel];
      selectCardsPanel.localPosition = new Vector3(0, 1100, 0);
      Transform gems = panelDic[BattlePanelEnum.GemsPanel];
      gems.localPosition = new Vector3(0, 0, 0);
    } else if(go.name.Equals("ReturnButton")) {
      Application.LoadLevel("Temple");
    }
  }

  public void SelectAndDeSelectCard(GameObject go, bool isSelect) {
    if(isSelect) {
      int selectCount = selectCardView.GetComponentsInChildren<NetCardView>().Length;
      // At most 10 cards can be selected, so the eleventh is ignored; deselecting has no limit.
      if(selectCount < 10) {
        Debug.Log(selectCardView.transform.childCount);
        selectCardView.AddCard(go);
      }
    } else {
      candidateView.AddCard(go);
    }
  }

  void EnterBattle(List<int> selfCardIDs, List<int> oPlayerCards) {
    Transform battlePanel = panelDic[BattlePanelEnum.BattlePanel];
    battlePanel.localPosition = new Vector3(0, 0, 100);
    OutLog.Instance.Log(@"new Vector31000,0,0");
    Transform selectCardsPanel = panelDic[BattlePanelEnum.SelectCardPanel];
    selectCardsPanel.localPosition = new Vector3(10000, 0, 0);
    // The local player's UUID goes first and the opponent UUID stored by BattleStart second.
    GameObject.Find("BattlePanel").GetComponent<BeatLogic>().SetCardsAndPlaying(selfCardIDs, oPlayerCards, NetPlayer.Instance.GetPlayerBaseInfo().playerUUID, playerUUID);
  }

  public void BattleEndWithLoser(string losterUUID) {
    // A loss awards nothing; in either case the panels are moved back afterwards.
    if(losterUUID.Equals(NetPlayer.Instance.GetPlayerBaseInfo().playerUUID)) {
      
    } else {
      //gain a gem
      NetPlayer.Instance.AddGem(fragmentId);
      // The gem is added locally before the save request, and the server's reply is only logged.
      ServerManager.Instance.PostSaveFragment(NetPlayer.Instance.GetPlayerUUID(), fragmentId, NetNormalDelegate);
    }
    ReturnToShowEquipment();
  }

  void ReturnToShowEquipment() {
    ReturnToShowEquipments();
    gemsController.GemsList();
  }

  void NetNormalDelegate(string status, string text) {
    OutLog.Instance.Log("status : " + status + ",test:" + text);
  }

  void ReturnToShowEquipments() {
    Transform battlePanel = panelDic[BattlePanelEnum.BattlePanel];
    // Same parking spot as the UpLayer button, but the gems panel is not moved here.
    battlePanel.localPosition = new Vector3(0, 1100, 0);
    Transform selectCardsPanel = panelDic[BattlePanelEnum.SelectCardPanel];
    selectCardsPanel.localPosition = new Vector3(0, 1100, 0);
  }
}
