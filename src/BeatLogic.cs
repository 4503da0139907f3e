/*
 * Runs one automatic card battle between the local player and a chosen opponent, then shows the
 * result. Start finds the two FightCardsController children by object name and passes the card-ID
 * lists from TempleData to SetCardsAndPlaying. SetCardsAndPlaying builds a FighterModel for each
 * side, sets up the hero views and starts the BeatStart coroutine. BeatStart alternates BeatRound
 * turns with the local side first: the acting side draws and plays a card, its assault cards
 * strike the opposite controller, and the defender's board is tidied. BattleEnd stops the
 * coroutines, records the loser and spawns the reward view, whose button loads the Temple scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeatLogic : MonoBehaviour
{   
    /// <summary>
    /// Parent for the reward view that BattleEnd creates; the view is recentred on it.
    /// </summary>
    public Transform uiCenterAnchor;
    
    public UILabel roundNumLabel;
    
    /// <summary>
    /// Model for the local player's side; GetCardsControllerByModel compares against this reference
    /// to pick a controller.
    /// </summary>
    FighterModel selfFighter;
    
    FighterModel otherFighter;
    
    FightCardsController myFightCardController;
    
    FightCardsController otherFightCardsController;
    
    /// <summary>
    /// UUID of the losing side, set by BattleEnd and compared with the local player's UUID to
    /// decide the reward.
    /// </summary>
    private string losterUUID;
    // Use this for initialization
    void Start()
    {   
    
        // Controllers are matched by GameObject name only; SetCardsAndPlaying uses both at once,
        // so both named children must exist below this object or the call throws on a null
        // reference.
        FightCardsController[] fightControllers = this.GetComponentsInChildren<FightCardsController>();
        foreach(FightCardsController fightController in fightControllers)
        {   
            if(fightController.gameObject.name.Equals("EnemyCardController"))
            {   
                this.otherFightCardsController = fightController;
                continue;
            }
            
            if(fightController.gameObject.name.Equals("SelfCardController"))
            {   
                this.myFightCardController = fightController;
                continue;
            }
        }
        
        
        
        SetCardsAndPlaying(TempleData.Instance.myCardList, TempleData.Instance.targetCardList,
            NetPlayer.Instance.GetPlayerUUID(), TempleData.Instance.targetUUID);
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    private FightCardsController GetCardsControllerByModel(FighterModel fightermodel)
    {   
        // Any model other than selfFighter, null included, maps to the enemy controller.
        return fightermodel != selfFighter?otherFightCardsController:myFightCardController; 
    }
    
    private FightCardsController GetTargetControllerByModel(FighterModel fightermodel)
    {
        return fightermodel == selfFighter?myFightCardController:otherFightCardsController; 
    }
    
    /// <summary>
    /// Can run again on the same component: both controllers' played cards are cleared, and
    /// StopAllCoroutines cancels any earlier round loop before a new BeatStart begins.
    /// </summary>
    public void SetCardsAndPlaying(List<int> selfCardIDs, List<int> oPlayerCards, string selfUUID, string otherUUID)
    {   
        OutLog.Instance.Log("selfCardIDs"+selfCardIDs.Count);
        //init card
        myFightCardController.ClearCards();
        myFightCardController.SetUUID(selfUUID);
        otherFightCardsController.ClearCards();
        otherFightCardsController.SetUUID(otherUUID);
        
        selfFighter = new FighterModel();
        Queue selfCardQueue = new Queue();
        // Cards are shuffled before queueing, so the queue order handed to the model is the
        // shuffled order.
        foreach (int cardID in RandomSort(selfCardIDs))
        {   
            NetCard card = Tables.Instance.GetNetCardByID(cardID);
            selfCardQueue.Enqueue(card);
        }
        selfFighter.InitFighterModel(selfUUID, selfCardQueue);
        
        
        otherFighter = new FighterModel();
        Queue otherCardQueue = new Queue();
        foreach(int cardID in RandomSort(oPlayerCards))
        {   
            NetCard card = Tables.Instance.GetNetCardByID(cardID);
            otherCardQueue.Enqueue(card);
        }
        otherFighter.InitFighterModel(otherUUID, otherCardQueue);
        
        this.InitViews();
        
        StopAllCoroutines();
        StartCoroutine(BeatStart());
        
        
    }
    
    private void InitViews()
    {   
        myFightCardController.InitView(selfFighter.GetHeroCard());
        otherFightCardsController.InitView(otherFighter.GetHeroCard());
    }
    
    private IEnumerator BeatStart()
    {   
        int roundNum = 0;
        while(true)
        {   
            // The guard is checked before the increment, so rounds 1 through 41 are played; at the
            // top of the next pass roundNum is 41 and the local side is recorded as the loser.
            if(roundNum > 40)
            { 
                BattleEnd(selfFighter.GetUUID());
                //死循环防护
                break;
            }
            roundNum++;
            OutLog.Instance.Log("##################round begain:" + roundNum + "##################");
            roundNumLabel.text = "Round "+roundNum;
            
            // Each round is two turns: the local side acts against the enemy controller, then the
            // roles swap, and each turn is followed by a 0.1 s pause.
            yield return StartCoroutine(BeatRound(selfFighter, 
                                                  GetCardsControllerByModel(selfFighter), 
                                                  GetCardsControllerByModel(otherFighter)));
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(BeatRound(otherFighter, 
                                                  GetCardsControllerByModel(otherFighter), 
                                                  GetCardsControllerByModel(selfFighter)));
            yield return new WaitForSeconds(0.1f); 
        }
    }
    
    private IEnumerator BeatRound(FighterModel fighter, FightCardsController fighterCardController, FightCardsController attackedCardController)
    {   
        OutLog.Instance.Log("round begain uuid:" + fighter.GetUUID());
        
        UpdateTimers(fighterCardController);
        yield return new WaitForSeconds(0.2f);
        
        // Started without yield, so BeatRound moves on after its own 0.2 s wait while
        // PlayerACard's 2 s pause runs alongside; only the assault and refresh steps are waited on
        // in full.
        StartCoroutine(PlayerACard(fighter, fighterCardController));
        yield return new WaitForSeconds(0.2f);
        
        CommanderCard();
        
        yield return StartCoroutine(AssaultCards(fighterCardController, attackedCardController));
        yield return new WaitForSeconds(0.5f);
        
        
        // Only the defending controller is refreshed, which clears its assault cards killed in
        // this turn before it acts next.
        yield return StartCoroutine(Refresh(attackedCardController));
        
        
    }
    
    private void UpdateTimers(FightCardsController  fighter)
    {  
        fighter.UpdateTimer();
    }
    
    
    private IEnumerator PlayerACard(FighterModel fighter, FightCardsController fightCardController){
        NetCard acard = fighter.DrawCard();
        // When DrawCard returns null, nothing is played and the coroutine ends after a zero-length
        // wait.
        if(acard != null)
        {
            fightCardController.PlayerACard(acard);
            yield return new WaitForSeconds(2f);
        }
        yield return new WaitForSeconds(0f);
    }
    
    private void CommanderCard()
    {   
        
    }
    
    private IEnumerator StructureCards(FightCardsController fighterCardController, FightCardsController attackedCardController){
        OutLog.Instance.Log("StructureCards!!!!");
        yield return StartCoroutine(
        fighterCardController.structureCards(attackedCardController)
        );
        yield return new WaitForSeconds(1f);
    }
    
    private IEnumerator AssaultCards(FightCardsController fighterCardController, FightCardsController attackedCardController){
        OutLog.Instance.Log("AssaultCards!!!!");
        
        yield return StartCoroutine(
        fighterCardController.AssaultCards(attackedCardController)
        );
        yield return new WaitForSeconds(1f);
    }
    
    private IEnumerator Refresh(FightCardsController fighterCardController)
    {   
        yield return StartCoroutine(
        fighterCardController.Refrush()
        );
        OutLog.Instance.Log("Refresh");
        yield return new WaitForSeconds(0.5f);
    }
    
    
    /// <summary>
    /// Shuffles by drawing indices with Random.Range(0, count), whose upper bound is exclusive, and
    /// keeping only indices not yet used until every index is taken. For [a, b, c], the draws 2, 2,
    /// 0, 1 give the table [2, 0, 1] and the result [c, a, b]. An empty list returns an empty array
    /// without drawing, and the input list is not changed.
    /// </summary>
    static public T[] RandomSort<T>(List<T> array)
    {
        int count = array.Count;
        List<int> randomTable = new List<int>();
        T[] reault = new T[count]; 
         
        int i=0;
        while(randomTable.Count < count)
        {  
           int temp = Random.Range(0,count);  
           if(!randomTable.Contains(temp))
           {
             randomTable.Add(temp);
             reault[i] = array[temp];
             i++;
           }
        }
        
        return reault;
    }
    
     /// <summary>
     /// Records the local player as the loser, so the reward view shows a loss.
     /// </summary>
     private void EndButtonPressed()
    {
        this.BattleEnd(NetPlayer.Instance.GetPlayerUUID());
    }
    
    public void BattleEnd(string lostUUID)
    {   
        this.losterUUID = lostUUID;
        // Halts the round loop and every coroutine started on this component, so no further turns
        // run once a result exists.
        StopAllCoroutines();
        
        GameObject prefabGO = Instantiate(Resources.Load(Const.CardViewsProfabPath+Const.CardRewardViewName)) as GameObject;
        prefabGO.GetComponent<CardRewardView>().rewardButtonDelegate = this.RewardViewEvent;
        CardRewardView rewardView = prefabGO.GetComponent<CardRewardView>();
        Reward reward = new Reward();
        if(this.losterUUID.Equals(NetPlayer.Instance.GetPlayerUUID()))
            reward.isWin = false;
        else
            reward.isWin = true;
        
        rewardView.InitRewardView(reward);
        
        // Setting transform.parent keeps the world transform, so the local position, scale and
        // rotation are reset afterwards to centre the view at unit size on the anchor.
        prefabGO.transform.parent = this.uiCenterAnchor;
        
        prefabGO.transform.localPosition = new Vector3(0,0,0);
            
        prefabGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            
        prefabGO.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    
    
    
    /// <summary>
    /// Hooked to the reward view's button; leaves the battle by loading the Temple scene.
    /// </summary>
    private void RewardViewEvent()
    {
        Application.LoadLevel("Temple");
    }
                                              
                                                  
}
