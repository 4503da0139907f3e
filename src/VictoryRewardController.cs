/*
 * Clones the template item once per reward under the grid, fills each clone through
 * FeedBackItemCtrl, and asks the grid to reposition.
 */
using UnityEngine;
using System.Collections.Generic ;

public class VictoryRewardController : MonoBehaviour 
{
	[SerializeField]
	private GameObject 	rewardItem_Source ;
	
	[SerializeField]
	private UIGrid	rewardGrid ;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void ShowRewards ( List< RewardItem > items ) 
	{
		Transform tfGrid = rewardGrid.transform ;
		
		for ( int i = 0; i < items.Count; i ++ )
		{
			GameObject goRewardItem = Instantiate( rewardItem_Source ) as GameObject ;
			// Names start at reward_10001, so they share a digit count and their string order
			// matches list order, e.g. 10001 comes before 10010.
			goRewardItem.name = "reward_" + ( i + 10001 ).ToString() ;
			Transform tfRewardItem = goRewardItem.transform ;
			
			goRewardItem.SetActive( true ) ;
			tfRewardItem.parent = tfGrid ;
			tfRewardItem.localScale = Vector3.one ;
			
			FeedBackItemCtrl ctrl = goRewardItem.GetComponent<FeedBackItemCtrl>() ;
			ctrl.SetItem( items[ i ] ) ;
		}
		
		rewardGrid.repositionNow = true ;
	}
}
