/*
 * Builds a card list from card table ids, placing one card prefab per id under the child grid. It
 * forwards each selected card to the enclosing SelectCardPanel and then lets the base class re-lay
 * out the grid. InitCandidateViewByids looks up the grid itself, so it works even if it runs
 * before Start.
 */
using UnityEngine;
using System.Collections.Generic;

//候选列表view
public class CandidateView : CardListViewBase 
{
    public CandidateView()
    {
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
    
    }
 
    //通过现有卡片id列表进行初始化
    public void InitCandidateViewByids(List<int> idList)
    {
        // Fetched here instead of relying on the value cached in Start, so a call made before
        // Start still finds the grid.
        GridGO = GetComponentInChildren<UIGrid>().gameObject;

        // Old cards are destroyed first, so a repeated call replaces the list instead of appending
        // to it.
        foreach (Transform childe in GridGO.transform)
        {
            Destroy(childe.gameObject);
        }

        CardTable table = (CardTable)Configurations.Instance.GetTabelByTabelType(ConfigType.CardTable);

        foreach (int id in idList)
        {
            Card card = table.GetCardByTableID(id);
            NetCard netCard = new NetCard(card);

            GameObject cardGo = Instantiate(Resources.Load("Profabs/Card/Card")) as GameObject;
            cardGo.name = netCard.CardName;
            Transform cardTrans = cardGo.transform;
            // Parenting is done first and scale and position are reset after it, so every card
            // starts at the grid origin with unit scale until the grid arranges it.
            cardTrans.parent = GridGO.transform;
            cardTrans.localScale = new Vector3(1, 1, 1);
            cardTrans.localPosition = new Vector3(0, 0, 0);

            NetCardView netCardView = cardGo.GetComponent<NetCardView>();
            netCardView.InitCard(netCard);
        }

        // The grid re-lays out on its next update and spreads the cards that were all placed at
        // the origin.
        GridGO.GetComponent<UIGrid>().repositionNow = true;
    }



    /// <summary>
    /// Passes the selected card to the panel with true, then the base call requests a grid
    /// re-layout.
    /// </summary>
    public override void OnSelect(GameObject go)
    {
        OutLog.Instance.Log("CandidateView");
        selectCardPanel.SelectAndDeSelectCard(go, true);
        
        base.OnSelect(go);
    }
}
