/*
 * Builds reward items, then reveals them. SetRewards clones the source object into the grid for
 * each item, fills it through SetItem, lays the grid out, then hides every item. ShowRewards
 * stores the callback and reactivates the items 0.2 s apart before calling it, so SetRewards must
 * run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinRewardController : MonoBehaviour 
{
	[SerializeField] private GameObject rewardItem_Source;
	[SerializeField] private UIGrid rewardGrid;
	private voidDelegate onFinish;
	private List<GameObject> goRewardList = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetRewards(List<RewardItem> items)
	{
		Transform tfGrid = rewardGrid.transform;
		
		// 固定生傢個item，然後漸次顯示
		for( int i = 0; i < items.Count; i ++ )
		{
			GameObject go = Instantiate( rewardItem_Source ) as GameObject;
			// Names run reward_10001, reward_10002 and on, restarting at 10001 on each call.
			go.name = "reward_" + (10001 + i);
			Transform tf = go.transform;
			go.SetActive( true );
			tf.parent = tfGrid;
			tf.localScale = Vector3.one;
			
			FeedBackItemCtrl csReward = go.GetComponent<FeedBackItemCtrl>();
			csReward.SetItem( items[i] );
			
			// The list is never cleared, so repeated SetRewards calls append, and ShowRewards
			// reveals all of them.
			goRewardList.Add( go );	// 存起來，之後顯示的時候用
		}
		
		// Layout is computed while the items are still active, before the loop below hides them.
		rewardGrid.Reposition();
		
		// 隱藏所有的獎勵
		foreach( GameObject go in goRewardList )
		{
			go.SetActive( false );
		}
	}
	
	public void ShowRewards(voidDelegate finishCallBack)
	{
		onFinish = finishCallBack;

		StartCoroutine( DoShowRewards( goRewardList ) );
	}
	
	IEnumerator DoShowRewards(List<GameObject> rewards)
	{
		foreach( GameObject reward in rewards )
		{
			reward.SetActive( true );
			yield return new WaitForSeconds( 0.2f );
		}
		
		if( onFinish != null )
			onFinish();
	}
}
