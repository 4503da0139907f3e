/*
 * Runs one lucky-draw round for a key tube. It looks up the draw's cost row, then either opens the
 * not-enough popup or spends the keys, rolls rewards from mLDTable, writes them to storage, and
 * starts the 2D, 3D and reward-panel animations. drawRewards and mNeedChangeRewardsIndex are
 * filled during the draw and handed to the reward panel in OnShakeComplete, so that call must come
 * after OnDrawRequest. The popup's OK path buys the missing keys and re-enters OnDrawRequest
 * through OnDrawAgainRequest, using the stored mCostID and mDrawID.
 */
using UnityEngine;
using System.Collections.Generic;


public class LuckyDrawController : MonoBehaviour 
{
	/// <summary>
	/// Cached by the Instance getter on first access and null until a scene object is found.
	/// </summary>
	private static LuckyDrawController instance;
	
	#region member
	//lucky draw info table
	private LuckyDrawTable mLDTable;

	// data
	private int mCostID;
	/// <summary>
	/// mCostID and mDrawID keep the last request so that OnDrawAgainRequest and
	/// OnPopupNotEnoughClose can replay it.
	/// </summary>
	private int mDrawID;
	/// <summary>
	/// Raised only in the tutorial branch, so the scripted first reward fires once per controller
	/// lifetime while a TutorialManager exists.
	/// </summary>
	private int mDrawCount;
	/// <summary>
	/// Set by OnShakeComplete and not cleared in this class, so GetRewardMessage stays true after
	/// the first shown result.
	/// </summary>
	private bool IsGetReward;
	public LuckyDrawColor drawColor;

	//一次抽奖的结果
	private List<LuckyDrawInfo> drawRewards = new List<LuckyDrawInfo>();
	/// <summary>
	/// Indexes into drawRewards of ally rewards the player already owned. SaveRewards appends them,
	/// and the reward panel holds this same list object and removes entries as each conversion
	/// dialog closes.
	/// </summary>
	private List<int> mNeedChangeRewardsIndex = new List<int>();

	[SerializeField]
	private AudioSource audioSource_Shake;
	[SerializeField]
	private AudioSource audioSource_ShowItem;
	#endregion
	
	
	#region component
	[SerializeField]
	private LuckyDraw2DCtrl cs2DCtrl;
	[SerializeField]
	private LuckyDraw3DCtrl cs3DCtrl;
	[SerializeField]
	private LuckyDrawRewardCtrl csRewardCtrl;
	[SerializeField]
	private LuckyDrawPopupNotEnoughCtrl csPopupNotEnoughCtrl;
	#endregion
	
	#region tick
	/// <summary>
	/// mLDTable is set only here, so a draw requested before Start runs would find it null.
	/// </summary>
	void Start()
	{
		//数据初始化
		mLDTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LuckyDrawTable) as LuckyDrawTable;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
			PotionTable tablePotion = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
			tablePotion.AddPotion(2001, 11, true);
			tablePotion.AddPotion(2002, 11, true);
		}
	}
	#endregion
	
	#region communicate
	/// <summary>
	/// 发来的抽奖请求
	/// </summary>
	/// <param name="costID"> 消耗的道具ID </param>
	/// <param name="drawID">抽取的次数ID</param>
	public void OnDrawRequest(int costID, int drawID)
	{

		// Key tube 2001 maps to Silver; any other ID, 2002 included, maps to Gold.
		drawColor = (costID == 2001 ? LuckyDrawColor.Silver : LuckyDrawColor.Gold);

		mCostID = costID;
		mDrawID = drawID;
		//获取抽次消耗信息
		LuckyDrawCostTable ldCostTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LuckyDrawCostTable) as LuckyDrawCostTable;
		// Null when drawID has no row, so drawID must exist in the cost table. Rows whose costType
		// is not Potion fall through and do nothing.
		LuckyDrawCost ldCost = ldCostTable.GetLuckyDrawCostInfo(drawID);
		
		//签筒的Id是2001或者2002
		//签的Id是20011,20012,20013(或者20021,20022,20023)
		//2001和2002是签筒的id，抽签需要消耗相应的签
		//20011~20021是抽签次数的id，由签和次数决定权重及抽奖个数
		//20011为消耗一支2011签，抽取一个
		//20012为消耗十支2011签，抽取十个
		if (ldCost.costType == "Potion")//消耗药水（签）
		{
			PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
			Potion potionCost = potionTable.GetPotionByID(ldCost.costID);
			int potionNum = potionTable.GetPotionOwn(ldCost.costID);
			//签不够，弹出购买界面
			if (ldCost.costNum > potionNum)
			{
				// Shortfall path: no keys are spent. The popup shows the owned and needed counts
				// and a purchase price taken from the tube's DrawKey row.
				DrawKeyTable drawKeyTable = Configurations.Instance.GetTabelByTabelType(ConfigType.DrawKeyTable) as DrawKeyTable;
				DrawKey drawKey = drawKeyTable.GetDrawKeyByID(costID);
				
				csPopupNotEnoughCtrl.ShowDialog(true);
				csPopupNotEnoughCtrl.SetData(potionNum, ldCost.costNum, drawKey);
			}
			//签足够，进行抽奖
			else
			{
				// Cleared only after the key check passes, so a failed request leaves the previous
				// result untouched.
				drawRewards.Clear();
				//获取抽奖等级消耗信息【10连抽和单抽有权重差异】
				LuckyDrawCostTable _ldCostTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LuckyDrawCostTable) as LuckyDrawCostTable;
				// This row must match both the tube ID and the draw ID. Its rewardNum picks single
				// or ten-draw, and any other value adds no rewards.
				LuckyDrawCost _ldCost = _ldCostTable.GetCostInfo(costID, drawID);
				int rewardNum = _ldCost.rewardNum;
				
				//单抽
				bool tutorial_Luck = false;
				if (rewardNum == 1)
				{
					// With a tutorial running and no earlier tutorial draw, the first single draw
					// is fixed to table entry 11. It also sets tutorial_Luck, so that an ally
					// reward becomes the scripted hero in SaveRewards.
					if ((TutorialManager.Instance != null) && (mDrawCount == 0))
					{
						drawRewards.Add(mLDTable.GetClone(11));
						tutorial_Luck = true;
						mDrawCount++;
					}
					else
					{
						drawRewards.Add(mLDTable.GetClone(mLDTable.GetRandomID(costID)));
					}
				}
				//十连
				else if (rewardNum == 10)
				{
					// The ten-draw uses its own roll for the tube. The order of the returned IDs
					// becomes the slot order in the reward panel.
					List<int> drawRewardIDs = mLDTable.GetRandomID10(costID);
					foreach (int drawRewardID in drawRewardIDs)
					{
						drawRewards.Add(mLDTable.GetClone(drawRewardID));
					}
				}
				
				for (int i = 0; i < drawRewards.Count; i++)
				{
					Debug.LogWarning("Draw Reward " + (i+1).ToString("D2") + " : " + drawRewards[i].itemID);
				}
				
				//奖品中重复的道具清单
				mNeedChangeRewardsIndex.Clear();
				
				//更新药水（签）数据（永久化）
				DataBaseManager.instance.OpenDB();
				// Writes the new key count; for example, owning 12 keys against a 10-key cost
				// saves 2. mNeedChangeRewardsIndex is cleared before this because SaveRewards
				// appends to it.
				potionTable.SavePotion (ldCost.costID, potionNum - ldCost.costNum, false);
					
				//发放奖励（永久化）
				SaveRewards(drawRewards, tutorial_Luck);
			
				// The key deduction and every reward write happen between OpenDB and this CloseDB.
				DataBaseManager.instance.CloseDB();
				
				//[000009, 1608]界面需求：抽奖时扣除所需道具，然后刷新道具按钮的数字
				cs2DCtrl.UpdateKeyOwn(costID);
				
				//启动抽奖动画
				cs3DCtrl.StartShake(drawColor);

				DrawKeyTable drawKeyTable = Configurations.Instance.GetTabelByTabelType (ConfigType.DrawKeyTable) as DrawKeyTable;
				DrawKey drawKey = drawKeyTable.GetDrawKeyByID (costID);
				// The reward panel's draw-again button is set to this draw's key cost and the
				// tube's key sprite.
				csRewardCtrl.StartShake (_ldCost.costNum, drawKey.keySpriteName);
			}
		}
	}
	
	/// <summary>
	/// 签不够提示的回调，确认则跳转到商店
	/// </summary> 
	void OnKeyNotEnoughRecv(bool isOK)
	{
		if(isOK)
		{
			OutLog.Instance.LogError("We will enter store");
			//跳转到商店
			StoreManager.Instance.ShowDialog(null, null, StoreDialogMgr.StoreTabEnum.Potion);
		}
	}		
	
	public bool GetRewardMessage()
	{
		return IsGetReward;
	}
	
	/// <summary>
	/// Called when the shake animation ends. By now, ally entries in drawRewards hold monster data
	/// because SaveRewards rewrote them.
	/// </summary>
	public void OnShakeComplete()
	{
		//动画效果播放完成，需要我显示出奖励结果
		csRewardCtrl.ShowRewards(drawRewards, mNeedChangeRewardsIndex);
		//告诉主界面，请求[000009, 1606]
		IsGetReward = true;
	}

	#endregion

	/// <summary>
	/// 发放奖励（永久化）
	/// 永久化需要修改的数据为：药水sql，砲弹sql，神殿coin，神殿gem，傲娇英雄sql，掉兵sql
	/// key为：LuckyDrawInfo.itemType
	/// value为：case0,1,2,3,4
	/// 本方法应该按照轮数（10连抽的时候）反馈获得了什么
	/// </summary>
	/// <param name="drawRewards">Draw rewards.</param>
	private void SaveRewards(List<LuckyDrawInfo> drawRewards, bool tutorial_Luck)
	{
		// Each reward is dispatched on itemType, and unknown types are ignored. Ally entries are
		// both granted and rewritten in place, so afterwards the list describes what the panel
		// shows.
		for (int i = 0; i < drawRewards.Count; i++)
		{
			switch (drawRewards[i].itemType)
			{
			case "Potion":
				//百宝箱获得药水（无精灵id改变）
				PotionTable tablePotion = Configurations.Instance.GetTabelByTabelType (ConfigType.PotionTable) as PotionTable;
				tablePotion.AddPotion (drawRewards [i].itemID, drawRewards [i].itemQty, false);
				break;
			case "Bomb":
				//百宝箱获得炮弹（无精灵id改变）
				BombTable tableBomb = Configurations.Instance.GetTabelByTabelType (ConfigType.BombTable) as BombTable;
				tableBomb.AddBomb (drawRewards [i].itemID, drawRewards [i].itemQty, false);
				break;
			case "Coin":
				//百宝箱获得金币
				int _CollectedCoin = drawRewards[i].itemQty;
				TempleData.Instance.AddResource(StoreType.Coin, _CollectedCoin, false);
				break;
			case "Gem":
				//百宝箱获得宝石
				int _CollectedGem = drawRewards[i].itemQty;
				TempleData.Instance.RewardGem(_CollectedGem, "LuckyDraw");
				break;
			case "Ally":
				// Picks a random hero among those of the entry's rarity. In the tutorial case that
				// pick is replaced by GetOldMonkey(23600).
				AllyTowerTable tableAllyTower = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
				//获得所有该星级的英雄（包括1星，2星等）
				//利用权重在List中随机菜咯那个一个英雄
				AllyTower towerTemp = tableAllyTower.GetRandomAllyTower(
						tableAllyTower.GetTowersByRarity(drawRewards[i].rarity), false);
				if (tutorial_Luck)
				{
					towerTemp = tableAllyTower.GetOldMonkey(23600);
				}
				
				//如果这个英雄未曾获得，保存英雄的拥有
				if(!CollectedAllyManager.IsAllyCollectedByAllyId(towerTemp.towerID))
				{
					// A first copy is stored at level 1 with star equal to the hero's rarity, and
					// its level-up row is upgraded once.
					DBCollectedAllyData collectedAllyData = new DBCollectedAllyData();
					collectedAllyData.allyID = towerTemp.towerID;
					collectedAllyData.collectedNum = 1;
					collectedAllyData.level = 1;
					collectedAllyData.star = towerTemp.Rarity;
					collectedAllyData.monsterID = towerTemp.monsterID;
					CollectedAllyManager.SaveCollectedAlly(collectedAllyData);
					LevelUpAllyTable tabelLevelUpAlly = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable) as LevelUpAllyTable;
					tabelLevelUpAlly.allTableDic[towerTemp.towerID].Upgrade(1,towerTemp.Rarity);
				}
				//如果这个英雄已经获得，则转化为一颗将魂
				else
				{
					// A duplicate is granted as one potion 3002 instead, and its index is queued
					// so the panel can show the conversion dialog.
					PotionTable tablePotionSoulsoul = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
					tablePotionSoulsoul.AddPotion(3002, 1, false);
					mNeedChangeRewardsIndex.Add(i);
				}
				
				// Replace Template ID with Monster ID
				MonsterTable monsterTable = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
				Monster monsterTemp = monsterTable.GetMonsterByid(towerTemp.monsterID);
				// itemID becomes the monster ID, which the reward panel later passes to
				// GetAllyTowerByMonsterID to find the ally again.
				drawRewards[i].itemID = monsterTemp.monsterID;
				drawRewards[i].name = monsterTemp.name;
				drawRewards[i].atlasName = monsterTemp.atlasName;
				drawRewards[i].spriteName = monsterTemp.spriteName;
				drawRewards[i].description = monsterTemp.name;
				
				//目录添加发现兵种
				TempleData.Instance.IdentifyNewMonster(towerTemp.monsterID, false);
				break;
			default:
				break;
			}
		}
	}
	#region event recv
	

	// 抽次Update
	/// <summary>
	/// 数量发生变化，成功抽奖时因为签消耗扣除
	/// </summary>
	public void RefreshKeyNum()
	{
		// Refreshes both tube buttons, IDs 2001 and 2002.
		cs2DCtrl.UpdateKeyOwn(2001);
		cs2DCtrl.UpdateKeyOwn(2002);
	}
	/// <summary>
	/// 反馈窗口已经关闭
	/// </summary>
	public void OnFeedBackClose()
	{
		cs2DCtrl.ShowBoxes(true);
		// Hides only the tube of the last drawn color.
		cs3DCtrl.ShowQianTong(drawColor, false);
	}
	/// <summary>
	/// 关闭反馈简报（道具反馈窗口）
	/// </summary>
	public void OnCloseReward()
	{
		csRewardCtrl.ClearRewards();
		cs3DCtrl.Clear3D();
	}
	
	/// <summary>
	/// 反馈窗口【再抽一次】
	/// </summary>
	public void OnDrawAgainRequest()
	{
		csRewardCtrl.ClearRewards();
		cs3DCtrl.Clear3D();
		
		// Replays the stored request; if keys have run out, this opens the shortfall popup
		// instead.
		OnDrawRequest(mCostID, mDrawID);
	}
	
	/// <summary>
	/// 弹窗关闭（签筒不足而弹出商店界面）
	/// </summary>
	public void OnPopupNotEnoughClose(bool isOK)
	{
		csPopupNotEnoughCtrl.ShowDialog(false);
		if (isOK)
		{
			//获取抽次消耗
			LuckyDrawCostTable ldCostTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LuckyDrawCostTable) as LuckyDrawCostTable;
			LuckyDrawCost ldCost = ldCostTable.GetLuckyDrawCostInfo(mDrawID);
			
			if (ldCost.costType == "Potion")//消耗药水（签）
			{
				PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
				Potion potionCost = potionTable.GetPotionByID(ldCost.costID);
				int potionNum = potionTable.GetPotionOwn(ldCost.costID);
				
				DrawKeyTable drawKeyTable = Configurations.Instance.GetTabelByTabelType(ConfigType.DrawKeyTable) as DrawKeyTable;
				DrawKey drawKey = drawKeyTable.GetDrawKeyByID(mCostID);
				// The price is per missing key. For example, a need of 10 with 3 owned and a
				// DrawKey costNum of 20 gives 20 × 7 = 140.
				int costNum = drawKey.costNum * (ldCost.costNum - potionNum);
				
				// Any DrawKey costType other than Coin is paid in Gem.
				StoreType costType = (drawKey.costType == "Coin" ? StoreType.Coin : StoreType.Gem);
				
				if (TempleData.Instance.IsEnoughResource(costType, costNum))
				{
					TempleData.Instance.CostResource(costType, costNum);
					potionTable.AddPotion(ldCost.costID, ldCost.costNum - potionNum,true);
					DataAnalysisManager.Instance.OnItemPurchase("GoldenStick",ldCost.costNum - potionNum,(costNum * 1.0) / (ldCost.costNum - potionNum));
					// Once the keys are added, the draw is retried through OnDrawAgainRequest,
					// which also clears any open reward panel.
					OnDrawAgainRequest();
				}
				else
				{
					// Without enough currency, the store opens on the matching tab and no draw
					// happens.
					StoreManager.Instance.ShowDialog(null, null,  (costType == StoreType.Coin ? StoreDialogMgr.StoreTabEnum.Coin : StoreDialogMgr.StoreTabEnum.Gem));
				}	
			}
		}
		// Runs on every close, OK or cancel, so the tube button reflects any bought keys.
		cs2DCtrl.UpdateKeyOwn(mCostID);
	}
	#endregion
	
	#region util
	/// <summary>
	/// 隐藏2个签筒
	/// </summary>
	public void HideQianTong()
	{
		cs3DCtrl.ShowQianTong(LuckyDrawColor.Gold, false);
		cs3DCtrl.ShowQianTong(LuckyDrawColor.Silver, false);
	}
	public void PlayAudio(int audioIndex)
	{
		// Index 0 is the shake sound and 1 the item reveal; other values play nothing.
		switch (audioIndex)
		{
			case 0:
				audioSource_Shake.Play();
				break;
			case 1:
				audioSource_ShowItem.Play();
				break;
		}
	}
	#endregion
	
	public static LuckyDrawController Instance
	{
		get
		{
			// Searches the scene only while the cache is empty. If no object exists it logs and
			// returns null, and the next call searches again.
			if (instance == null)
			{
				instance = (LuckyDrawController)FindObjectOfType(typeof(LuckyDrawController));
				if (instance == null)
				{
					OutLog.Instance.LogError("Cannot find GameManager in current level.");
				}
			}
			return instance;
		}
	}
}
