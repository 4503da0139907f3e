/*
 * Drives the reward panel. StartShake opens it, and ShowRewards builds one item per reward and
 * starts DoShowRewards, which flies the items in one at a time, adds rarity shines, walks the
 * duplicate-ally list through the soul-stone dialog, and then fades in the buttons. DoRewardMove
 * reports each finished flight by incrementing mMoveCount, which DoShowRewards polls every frame.
 * The duplicate list is the controller's own list object, so removals in OnAllyChangeDlgClose
 * empty it there too. ClearRewards destroys the items and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 抽奖的道具反馈界面【该界面的ctrl】
/// </summary>
public class LuckyDrawRewardCtrl : MonoBehaviour 
{
	/// <summary>
	/// Set true by this panel's OK button and by the not-enough popup's Cancel, and not reset here.
	/// </summary>
	public static bool tutoendgivegift=false;
	#region member
	private int mMoveCount;// 已完成移动动画的道具数量
	/// <summary>
	/// Slot of the duplicate ally whose dialog is open; OnAllyChangeDlgClose rewrites that slot.
	/// </summary>
	private int mCurChangeRewardIndex;
	/// <summary>
	/// One shine per item slot, null where the rarity has no shine prefab.
	/// </summary>
	private GameObject[] rewardItemShines;
	#endregion
	
	
	#region component
	[SerializeField]
	private GameObject prefab_Reward;
	[SerializeField]
	private GameObject btn_OK;
	[SerializeField]
	private GameObject btn_ShakeAgain;
	[SerializeField]
	private UIFadeAnimation csButtonsFade;
	[SerializeField]
	private LuckyDrawButton csDrawButton;
	[SerializeField]
	private LuckyDrawController csLuckyDrawMainCtrl;
	[SerializeField]
	private Transform tf_Grid;
	/// <summary>
	/// Destination per item in a multi-item result, by index, so there must be at least as many
	/// points as rewards.
	/// </summary>
	[SerializeField]
	private Transform[] tf_GridPoints;
	[SerializeField]
	private Transform tf_SpawnPoint;
	[SerializeField]
	private UIAllyToSoulStone_Manager csAllyToSoulDlgMgr;
	//道具清单
	private List<RewardItem> csRewardItems = new List<RewardItem>();
	//反馈清单
	private List<FeedBackItemCtrl> csItemCtrls = new List<FeedBackItemCtrl>();
	private List<int> mNeedChangeRewards = new List<int>();
	#endregion
	
	#region tick
	void Start()
	{
		
	}
	void Update()
	{
		
	}
	#endregion
		
		
	#region button event recv
	public void OnButtonClick(GameObject go)
	{
		if (go == btn_OK)			//在反馈界面点ok，关闭反馈简报
		{
			tutoendgivegift=true;
			csLuckyDrawMainCtrl.OnCloseReward();
		}
		else if (go == btn_ShakeAgain)//【再扔一次】
		{
			csLuckyDrawMainCtrl.OnDrawAgainRequest();
		}
	}
	#endregion
	
	#region communicate
	public void ClearRewards()
	{
		OutLog.Instance.Log("Clear Rewards data");
		
		csButtonsFade.PlayAnim(false, true);
		
		//清空反馈数据
		foreach (FeedBackItemCtrl item in csItemCtrls)
		{
			// Destroys every item object before the list is cleared; the panel is then
			// deactivated.
			Destroy(item.gameObject);
		}
		csItemCtrls.Clear();
		
		//隐藏反馈框
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 开始摇晃签筒
	/// </summary>
	/// <param name="costNum">Cost number.</param>
	/// <param name="costSprite">Cost sprite.</param>
	public void StartShake(int costNum, string costSprite)
	{
		csDrawButton.SetButton(costNum, costSprite);
		gameObject.SetActive(true);
		csButtonsFade.PlayAnim(false, true);
	}
	
	/// <summary>
	/// 显示一轮抽奖【ldInfo，道具信息，UI--->数据层】要求csRewardItems有数据，开始显示
	/// 1	这个反馈框显示.
	///	2	准备道具清单.
	///	3	创建反馈清单.
	///	4	反馈清单不为空，执行DoShowRewards（本情景）.
	/// </summary>
	public void ShowRewards(List<LuckyDrawInfo> drawRewards, List<int> needChangeToSoulRewards)
	{
		//清空数据
		csItemCtrls.Clear();
		csRewardItems.Clear();
		// Keeps a reference to the controller's duplicate list, not a copy.
		mNeedChangeRewards = needChangeToSoulRewards;
		
		//此次参数为空（空轮时候），则显示功能被取消，本情景玩家不会看到他抽奖后的feedback
		if (drawRewards == null || drawRewards.Count == 0)
		{
			// Returning here skips DoShowRewards, so the buttons are not faded in for an empty
			// result.
			return;
		}
		
		List<RewardItem> tempRewardItems = new List<RewardItem>();
		foreach (LuckyDrawInfo ldInfo in drawRewards)
		{
			RewardItem rewardItem = new RewardItem();
			rewardItem.id = ldInfo.itemID;
			rewardItem.atlasName = ldInfo.atlasName;
			rewardItem.spriteName = ldInfo.spriteName;
			rewardItem.itemName = TextLocalization.GetText(ldInfo.name);
			rewardItem.itemDesc = ldInfo.description;
			rewardItem.num = ldInfo.itemQty;
			rewardItem.rarity = ldInfo.rarity;
			csRewardItems.Add(rewardItem);
		}
		
		//根据项目的数量创建
		GameObject go_Reward;
		Transform tf_Reward;
		FeedBackItemCtrl csFeedBackItem;
		//-----判断rewardItem数量<--->单抽10抽<--->不同位置出现-----
		//单抽
		if (csRewardItems.Count == 1)
		{
			// A single item starts at full scale at the spawn point and flies to the grid's
			// center.
			go_Reward = GameObject.Instantiate(prefab_Reward) as GameObject;
			tf_Reward = go_Reward.transform;
			tf_Reward.parent = tf_Grid;
			tf_Reward.localScale = Vector3.one;
			//出现的时候飞的目的地是中心
			tf_Reward.position = tf_SpawnPoint.position;
			csFeedBackItem = go_Reward.GetComponent<FeedBackItemCtrl>();
			csFeedBackItem.ShowNameLabel(false);
			csItemCtrls.Add(csFeedBackItem);
			csFeedBackItem.SetItem(csRewardItems[0]);
		}
		//10连
		else
		{
			for (int i = 0; i < csRewardItems.Count; i++)
			{
				go_Reward = GameObject.Instantiate(prefab_Reward) as GameObject;
				tf_Reward = go_Reward.transform;
				tf_Reward.parent = tf_Grid;
				// Multi-draw items start at zero scale, so each stays invisible until
				// DoShowRewards reaches it.
				tf_Reward.localScale = Vector3.zero;
				//出现时候的出现点
				tf_Reward.position = tf_SpawnPoint.position;
				csFeedBackItem = go_Reward.GetComponent<FeedBackItemCtrl>();
				csFeedBackItem.ShowNameLabel(false);
				csItemCtrls.Add(csFeedBackItem);
				csFeedBackItem.SetItem(csRewardItems[i]);
			}
		}
		
		
		//核心目的：显示反馈清单
		//开始反馈
		StartCoroutine(DoShowRewards());
	}
	
	/// <summary>
	/// Dos the show rewards.
	/// 核心功能：显示数据
	/// </summary>
	/// <returns>The show rewards.</returns>
	IEnumerator DoShowRewards()
	{
		// Reset before the first flight starts so that the counts below begin from zero.
		mMoveCount = 0;
		int moveCountPre = 0;
		rewardItemShines = new GameObject[csItemCtrls.Count];
		
		//单抽，奖享受道具出现的动态特效
		if (csItemCtrls.Count == 1)
		{
			csLuckyDrawMainCtrl.PlayAudio(1);
			//1	item放大为1
			csItemCtrls[0].transform.localScale = Vector3.one;
			//2	开启移动到指定位置0的动画.以立体到平面的方式，
			StartCoroutine(DoRewardMove(csItemCtrls[0].transform, Vector3.zero));//翻牌
			
			while (true)
			{
				//等待道具飞行动画结束
				if (mMoveCount == 1)
				{
					//出现稀有度光效
					rewardItemShines[0] = AddRarityShine(csItemCtrls[0].transform, csRewardItems[0].rarity);
					break;
				}
				yield return 0;
			}
		}
		//十连
		else
		{
			for (int i = 0; i < csItemCtrls.Count; i ++)
			{
				csLuckyDrawMainCtrl.PlayAudio(1);
				//翻牌动画
				csItemCtrls[i].transform.localScale = Vector3.one;
				// Items are revealed strictly in order: the next flight starts only after
				// mMoveCount rises past moveCountPre, so ten items take about ten flight times.
				StartCoroutine(DoRewardMove(csItemCtrls[i].transform, tf_GridPoints[i].localPosition));
				//10连的特效
				while (true)
				{
					//等待道具飞行动画结束
					if (mMoveCount > moveCountPre)
					{
						moveCountPre = mMoveCount;
						rewardItemShines[i] = AddRarityShine(csItemCtrls[i].transform, csRewardItems[i].rarity);
						break;
					}
					yield return 0;
				}
			}
		}
		
		csLuckyDrawMainCtrl.HideQianTong();
		
		//显示道具名称
		foreach (FeedBackItemCtrl item in csItemCtrls)
		{
			item.ShowNameLabel(true);
		}
		
		if (mNeedChangeRewards.Count > 0)
		{
			yield return new WaitForSeconds(0.3f);
			csAllyToSoulDlgMgr.SetCloseCallback(OnAllyChangeDlgClose);
			AllyTowerTable atTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
			mCurChangeRewardIndex = mNeedChangeRewards[0];
			// Works because SaveRewards replaced ally itemIDs with monster IDs and csRewardItems
			// keeps drawRewards' order.
			AllyTower at = atTable.GetAllyTowerByMonsterID(csRewardItems[mCurChangeRewardIndex].id);
			csAllyToSoulDlgMgr.SetData(at, at.Rarity);
			csAllyToSoulDlgMgr.ShowDialog(true);
			// alliesNum starts one above the pending count, so the first loop pass shows the first
			// entry again. After that, each close callback removes one index, the count drops
			// below alliesNum, and the next dialog opens. With two duplicates: 3, then 2 after the
			// first pass, 1 after the first close, and the loop ends when the count reaches 0.
			int alliesNum = mNeedChangeRewards.Count + 1;
			while(true)
			{
				if(mNeedChangeRewards.Count == 0)
				{
					break;
				}
				if(alliesNum > mNeedChangeRewards.Count)
				{
					mCurChangeRewardIndex = mNeedChangeRewards[0];
					at = atTable.GetAllyTowerByMonsterID(csRewardItems[mCurChangeRewardIndex].id);
					csAllyToSoulDlgMgr.SetCloseCallback(OnAllyChangeDlgClose);
					csAllyToSoulDlgMgr.SetData(at, at.Rarity);
					csAllyToSoulDlgMgr.ShowDialog(true);
					alliesNum--;
				}
				
				yield return 0;
			}
		}
	
		//播放界面动画
		csButtonsFade.PlayAnim(true, false);
	}
	
	
	/// <summary>
	/// 执行清单中反馈项目的移动动画
	/// </summary>
	/// <returns>The reward move.</returns>
	/// <param name="item">Item.</param>
	/// <param name="dest">Destination.</param>
	IEnumerator DoRewardMove(Transform item, Vector3 dest)
	{
		//1	起初设置
		float speedM = 2000f;
		Vector3 posSrc = item.localPosition;
		// Only x and y are interpolated; z keeps the source value until the final snap.
		Vector3 dirSrc =  dest - posSrc;
		dirSrc.z = 0;
		Vector3 scaleSrc = new Vector3(0.3f, 0.3f, 0.3f);
		item.localScale = scaleSrc;//起初的小大
		
		//2	移动与变大动画
		float timeAll = 0.3f;//动画总时间
		float timeAcc = 0;
		float rate = 0f;
		while (true)
		{
			yield return 0;
			timeAcc += Time.deltaTime;
			// Position updates after a yield, so the first frame shows the start state. rate can
			// pass 1 on the last step, which the snap below corrects; at 60 frames per second, 0.3
			// s is about 18 frames.
			rate = timeAcc / timeAll;
			item.localPosition = posSrc + dirSrc * rate;//动画到达位置
			item.localScale = scaleSrc + (Vector3.one - scaleSrc) * rate;
			
			if (rate > 1)
			{
				break;
			}
		}
		item.localPosition = dest;
		item.localScale = Vector3.one;
		
		//跳出循环的话呢==》特效播放
		mMoveCount ++;
	}
	
	private void ChangeAlliesItemToSouls()
	{
	}
	
	private GameObject AddRarityShine(Transform parent, int rarity)
	{
		GameObject go_Shine = UISupport.GetRarityShinePrefab(rarity);
		// Rarities without a shine prefab get none, and callers store the null.
		if(go_Shine == null)
			return null ;
		
		GameObject go_Add = GameObject.Instantiate(go_Shine) as GameObject;
		Transform tf_Add = go_Add.transform;
		tf_Add.parent = parent;
		tf_Add.localPosition = Vector3.zero;
		tf_Add.localScale = Vector3.one;
		UISprite sp_Add = go_Add.GetComponent<UISprite>();
		// The shine prefab must carry a UISprite, whose depth is set to 0.
		sp_Add.depth = 0;
		
		return go_Add;
	}

	
	void OnAllyChangeDlgClose()
	{
		// Must run once per opened dialog, because removing index 0 is what lets DoShowRewards
		// open the next dialog or finish.
		mNeedChangeRewards.RemoveAt(0);
		RewardItem item = new RewardItem();
		item.itemName = TextLocalization.GetText("Shop_Item_Item_SoulStone_Title");
		item.atlasName = "V2_UI_OutGameAtlas";
		item.spriteName = "UI_Img_Ally_Part";
		item.num = 1;
		// The slot now shows one soul stone of rarity 4, and its old shine is replaced by the
		// rarity-4 shine.
		item.rarity = 4;
		
		csItemCtrls[mCurChangeRewardIndex].SetItem(item);
		if(rewardItemShines[mCurChangeRewardIndex] != null)
		{
			Destroy(rewardItemShines[mCurChangeRewardIndex]);
		}
		rewardItemShines[mCurChangeRewardIndex] = AddRarityShine(csItemCtrls[mCurChangeRewardIndex].transform, item.rarity);
	}
	#endregion
}
