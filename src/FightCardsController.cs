/*
 * Manages one side of the battle board: a hero card with an HP bar, a row of assault cards and a
 * row of structure cards, laid out left to right. BeatLogic clears it, gives it a UUID and builds
 * the hero through InitView. On each turn BeatLogic calls UpdateTimer, PlayerACard, AssaultCards
 * and Refrush. Attacks pick targets on the opposing controller with GetNetCardViewBeAttacked and
 * apply CalculateDemage through NetCardHurt. A killed hero is reported to the parent BeatLogic,
 * which ends the battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FightCardsController : MonoBehaviour {
		//Fight interface
	
		
		private const float delatX = 150.0f;
	
		//1 vs 1
		public UISlider heroHPBar;
		/// <summary>
		/// Hero card view; targeting falls back to it when no living card is hit, and killing it
		/// ends the battle.
		/// </summary>
		private NetCardView heroCardView; 
		private GameObject heroPosition;
		//7 vs 7
		private GameObject assaultPosition;
		/// <summary>
		/// Assault cards in slot order; the list index is both the horizontal slot and the lane
		/// that an opposing attacker with the same index aims at.
		/// </summary>
		private List<NetCardView> assaultCardList  = new List<NetCardView>();
		private GameObject structurePosition;
		private List<NetCardView> structurePositionList = new List<NetCardView>();
		//UUID
		private string fightUUID;
		private BeatLogic beatLogic;
		/// <summary>
		/// Set once InitLink has resolved the child anchors, so later calls return early.
		/// </summary>
		private bool isLink; 
		private float heroMax_Hp;
		
		// Use this for initialization
		void Start () {
			if(!isLink)
				this.InitLink();
			
		}
		
		public void SetUUID(string uuid)
		{
			this.fightUUID = uuid;
		}
		
		private void InitLink()
		{   
			if(isLink)
				return;
			
			// Only direct children are checked, by exact name; an anchor that is not found stays
			// null, and placing a card under it later throws.
			foreach(Transform trans in this.transform)
			{
				if(trans.gameObject.name.Equals("HeroCard"))
					this.heroPosition = trans.gameObject;
				else if(trans.gameObject.name.Equals("AssaultCards"))
					this.assaultPosition = trans.gameObject;
				else if(trans.gameObject.name.Equals("StructureCards"))
					this.structurePosition = trans.gameObject;
			
			}
			
			// The BeatLogic must sit on the direct parent; AssaultCards calls BattleEnd through
			// this reference.
			this.beatLogic = this.transform.parent.GetComponent<BeatLogic>();
			
			this.isLink = true;
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void InitView(NetCard heroCard)
		{   
			// Linking here as well means InitView works whether or not this component's Start has
			// run when BeatLogic sets up the views.
			this.InitLink();
			
			InitHeroCard(heroCard);
		}
		
		
		private void InitHeroCard(NetCard herocard)
		{	
			GameObject cardGO = Instantiate(Resources.Load("Profabs/Card/Card")) as GameObject;
			cardGO.transform.parent = this.heroPosition.transform;
			cardGO.name = "Hero";
			Transform trans =  cardGO.transform;
            trans.localScale = new Vector3(1, 1, 1);
            trans.localPosition = new Vector3(0, 0, 0);
			if(this.gameObject.name.Equals("EnemyCardController"))
			{
				trans.localRotation = Quaternion.Euler(0, 0,180);
				trans.GetComponent<NetCardView>().RotateContant(180);
			}
			else
			{
				trans.localRotation = Quaternion.Euler(0, 0, 0);
			}
			
			NetCardView netcardView = cardGO.GetComponent<NetCardView>();
			netcardView.InitCard(herocard);
			netcardView.Creat3DModel();
			BoxCollider collider = cardGO.GetComponent<BoxCollider>();
			this.heroCardView = netcardView;  
			collider.enabled = false;
			// The maximum HP is stored once so that NetCardHurt can set the bar to hp /
			// heroMax_Hp; the bar starts full.
			heroMax_Hp = herocard.hp; 
			heroHPBar.sliderValue = 1.0f;
		}
		
		public void PlayerACard(NetCard acard)
		{
			GameObject cardGO = Instantiate(Resources.Load("Profabs/Card/Card")) as GameObject;
			Transform trans = cardGO.transform;

			int index = 0;
			NetCardView netcardView = cardGO.GetComponent<NetCardView>();
			netcardView.InitCard(acard);
			 
			netcardView.Creat3DModel();
			// The card type picks the row, and the new card takes the next slot: a third assault
			// card gets index 2 and x = 2 × 150 = 300. A card of any other type goes into neither
			// list and stays at slot 0.
			if(acard.type == CardType.Assault)
			{
				trans.parent = this.assaultPosition.transform;
				index = this.assaultCardList.Count;
				this.assaultCardList.Add(netcardView);
     		}else if(acard.type == CardType.Structure)
			{
				trans.parent = this.structurePosition.transform;
				index = this.structurePositionList.Count;
				this.structurePositionList.Add(netcardView);
			}
			

			trans.localScale = new Vector3(1, 1, 1);
			trans.localPosition = new Vector3(0 + index * delatX, 0, 0);
		    if(this.gameObject.name.Equals("EnemyCardController"))
			{
				trans.localRotation = Quaternion.Euler(0, 0,180);
				trans.GetComponent<NetCardView>().RotateContant(180);
			}
			else
			{
				trans.localRotation = Quaternion.Euler(0, 0, 0);
			}
			
			Debug.Log("index "+index);
		}
		
		//更新时间 全部
		public void UpdateTimer()
		{
			foreach (NetCardView card in this.assaultCardList)
				card.UpdataTimer();
			foreach (NetCardView card in this.structurePositionList)
				card.UpdataTimer();
		}
		
		
		//删除所有卡片
		public void ClearCards()
		{
			foreach (NetCardView card in this.assaultCardList)
				Destroy(card.gameObject);
			this.assaultCardList.Clear();
			foreach (NetCardView card in this.structurePositionList)
				Destroy(card.gameObject);
			this.structurePositionList.Clear();
		}
		
		//进攻指令
		public IEnumerator AssaultCards(FightCardsController atteckedCardController)
		{  
			// Walks the assault list in order. Only cards with speed 0 and hp not 0 attack, each
			// striking the card in the same slot on the defending side, or that side's hero if the
			// slot is empty or dead.
			for(int i = 0; i < this.assaultCardList.Count; i++)
			{
					NetCardView ncv = this.assaultCardList[i];
					NetCard netCard = ncv.GetNetCard();
					if(netCard.speed == 0 && netCard.hp != 0){
						NetCardView netCardView = atteckedCardController.GetNetCardViewBeAttacked(i);
						this.Show3DModel(ncv);
						this.Show3DModel(netCardView);
						//出招动画开始
						yield return new WaitForSeconds(ncv.GetModelOutTime());
						
						ncv.PlayAttackAnimation();
						yield return new WaitForSeconds(netCard.animationEffectTime);
						int demage = CalculateDemage(netCard, netCardView.getNetCard());
						
						atteckedCardController.NetCardHurt(netCardView, demage);
						if(netCardView.getNetCard().hp <= 0)
						{   
							
							yield return new WaitForSeconds(4);
							
							// A killed hero ends the battle with the defending side's UUID as the
							// loser. BattleEnd stops the coroutines BeatLogic started, and this
							// one is among them.
							if(netCardView == atteckedCardController.heroCardView)
							{
								this.beatLogic.BattleEnd(atteckedCardController.fightUUID);
								
							}
							
						}
						else
						{
							yield return new WaitForSeconds(2);     
							
						}
						OutLog.Instance.Log("Show model");
						ncv.HideModel();
						netCardView.HideModel();
						yield return new WaitForSeconds(1); 
						////出招动画结束
					}
			}
			
		}
		
		public void NetCardHurt(NetCardView netCardView, int demage)
		{
			netCardView.Hurt(demage);
			if(netCardView == this.heroCardView)
			{
				// Example: hp 30 against a maximum of 120 sets the bar to 0.25.
				this.heroHPBar.sliderValue = this.heroCardView.getNetCard().hp / this.heroMax_Hp;
			}
		}
		
		//全部一起发动 结构指令
		public IEnumerator structureCards(FightCardsController atteckedCardController)
		{
			// Ready structure cards are handled one after another, and each is waited on before
			// the next.
			for(int i = 0; i < this.structurePositionList.Count; i++)
			{
				NetCardView ncv = this.structurePositionList[i];
				NetCard netCard = ncv.GetNetCard();
				if(netCard.speed == 0 && netCard.hp != 0)
				{    
					//状态触发
					yield return StartCoroutine(this.AbilityBeforeAttack(ncv, atteckedCardController));
					
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		private void Show3DModel(NetCardView cardView)
		{
			StartCoroutine(cardView.ShowModel());
		}
		
		private IEnumerator CardShake(NetCardView cardView)
		{   
			cardView.Attack();
			yield return null;
		}
		
		private IEnumerator AbilityBeforeAttack(NetCardView cardView, FightCardsController atteckedCardController)
		{   
			List<Ability> abilityList = new List<Ability>();
			int second = 0;
			foreach(Ability ability in abilityList)
			{   
				if(ability.type == AbilityType.Heal)
				{   
					OutLog.Instance.Log("Heal:"+ability.level);
					cardView.Healed(ability.level);
					second++;
				}
				if(ability.type == AbilityType.Strike)
				{   
					atteckedCardController.AttackByStrike(ability.level);
					second++;
					
				}
			}
			OutLog.Instance.Log("Ability time before attack, second"+second);
			yield return new WaitForSeconds(second);
		}
		
		private IEnumerator CardAttack(NetCard netCard, int Position, FightCardsController atteckedCardController)
		{   
			atteckedCardController.atteckedByNetCard(netCard, Position);
			yield return new WaitForSeconds(1); 
			////出招动画结束
		}
		
		public NetCardView GetNetCardViewBeAttacked(int pos)
		{
			NetCardView ncv = null;
					
			// A slot index past the end and a card with hp 0 or below both fall back to the hero;
			// pos 3 with two assault cards returns the hero.
			if(this.assaultCardList.Count > pos)
			{
				NetCardView tempNCV = this.assaultCardList[pos];
				//是否存活
				if(tempNCV.GetNetCard().hp > 0)
					ncv = tempNCV; 
			}
			
			if(ncv == null)
				ncv = this.heroCardView;
			
			return ncv;
		}
		
		//单攻指令 攻击对象计算
		public void atteckedByNetCard(NetCard netCard, int pos)
		{   
			NetCardView ncv = null;
			// Only a slot index past the end of the assault row searches the structures, from the
			// last one back, for a living card. A dead card in an existing slot sends the hit to
			// the hero.
			if(this.assaultCardList.Count > pos)
			{
				NetCardView tempNCV = this.assaultCardList[pos];
				//是否存活
				if(tempNCV.GetNetCard().hp > 0)
					ncv = tempNCV; 
			}
			else
			{
				for(int i = this.structurePositionList.Count-1 ; i >= 0 ; i--)
				{
					NetCardView tempNCV = this.structurePositionList[i];
					//是否存活
					if(tempNCV.GetNetCard().hp > 0)
					{   
						//存活
						ncv = tempNCV;
						break;
					} 
				} 
			}
			bool isHero = false;
			if(ncv == null)
			{   
			   isHero = true;
			   ncv = this.heroCardView;
			}

			int demage = CalculateDemage(netCard, ncv.GetNetCard());
				
			if(isHero)
			{
				HeroHurt(demage);
			}
			else
			{ 
				// Hurt reports whether the card may be hidden; if so, it is deactivated after 1.5
				// s but stays in its list.
				bool couldHide = ncv.Hurt(demage);
				if(couldHide)
				{
					StartCoroutine(this.HideAssetCard(1.5f, ncv)); 
				}
			}
			
		}
		/// <summary>
		/// 延迟效果
		/// </summary>
		private IEnumerator HideAssetCard(float delateTime, NetCardView netcardView)
		{
			yield return new WaitForSeconds(delateTime);
			netcardView.gameObject.SetActive(false);
		}
		
		//随机攻击
		public void AttackByStrike(int level)
		{   
			
			// num starts at 1 for the hero and adds one for each living card, and Random.Range(1,
			// num + 1) picks from 1 to num inclusive. With two living assault cards and one living
			// structure, num is 4: a roll of 1 hits the hero, 3 hits the second living assault
			// card and 4 hits the structure.
			int num = 1;
			//侧翼
			foreach(NetCardView tempNCV in this.assaultCardList)
			{
				if(tempNCV.getNetCard().hp > 0)
					num++;
			}
			//后排
			foreach(NetCardView tempNCV in this.structurePositionList)
			{
				if(tempNCV.getNetCard().hp > 0)
					num++;
			}
			//决定被攻击目标
			int randNum = Random.Range(1, num+1);;
			int testNum = 1;
			if(randNum == 1)
			{
				this.HeroHurt(level);
			}
			else
			{   
				foreach(NetCardView ncv in this.assaultCardList)
				{
					if(ncv.getNetCard().hp > 0)
					{
						testNum++;
						
						if(testNum == randNum)
						{
							//find the target
							ncv.Hurt(level);
							return;
						}
					}
				}
				//构造
				foreach(NetCardView ncv in this.structurePositionList)
				{
					if(ncv.getNetCard().hp > 0)
					{
						testNum++;
						
						if(testNum == randNum)
						{
							//find the target
							ncv.Hurt(level);
							return;
						}
					}
				}
				
				
				OutLog.Instance.LogError("not find the luckNum , who hurted by Strike"+randNum);
			}
				
		}
		
		private void HeroHurt(int blood)
		{   
			
		}
		
		public IEnumerator Refrush()
		{   
			List<NetCardView> deadCardViewList = new List<NetCardView>();
			deadCardViewList.Clear();
			// Dead cards are collected first and removed afterwards, because removing from a list
			// inside its own foreach throws.
			foreach(NetCardView netCardView in assaultCardList){
				if(netCardView.getNetCard().hp <= 0)
					deadCardViewList.Add(netCardView);
			}
			
			foreach(NetCardView netCardView in deadCardViewList)
			{	
				this.assaultCardList.Remove(netCardView);
				Destroy(netCardView.gameObject);
			}
			deadCardViewList.Clear();
			
			// Both rows are laid out again from slot 0 so gaps close: cards at 0, 150 and 300 with
			// the middle one removed end at 0 and 150. Only assault cards are removed above.
			for(int i = 0 ; i < this.assaultCardList.Count ; i++)
			{
				NetCardView ncv = this.assaultCardList[i];
				ncv.transform.localPosition = new Vector3(0 + i * delatX, 0, 0);
			}
			
			for(int i = 0 ; i < this.structurePositionList.Count ; i++)
			{
				NetCardView ncv = this.structurePositionList[i];
				ncv.transform.localPosition = new Vector3(0 + i * delatX, 0, 0);
			}
			
			
			yield return new WaitForSeconds(0.1f);
		}
		
		//计算伤害
		/*
		Demage = Atk - Def;
		如果攻击方携带贯穿 
		  Demage = Atk - （Def - 贯穿）；
		如果守方携带闪避
		 被攻击目标闪避判定
        */
		private int CalculateDemage(NetCard atteckCard, NetCard atteckedCard)
		{
			
				List<Ability> atteckAbilityList = atteckCard.abilityList;
			
				List<Ability> atteckedAbilityList = atteckedCard.abilityList;
			
				// Only the defender's first Dodge counts, reduced by the attacker's first
				// Marksman. With Dodge 5 and Marksman 2 the odds are 3, and Random.Range(0, 11)
				// yields 0 to 10, so rolls 0, 1 and 2 dodge (3 chances in 11) and the damage is 0.
				foreach(Ability ability in atteckedAbilityList)
				{
					if(ability.type == AbilityType.Dodge)
					{
						int odds = ability.level;
						OutLog.Instance.Log("Dodge:"+odds);
						foreach(Ability atteckAbility in atteckAbilityList)
						{
							if(atteckAbility.type == AbilityType.Marksman)
							{
								odds = odds - atteckAbility.level;
								OutLog.Instance.Log("Dodge after marksman:"+odds);
								break;
							}
						}
						
						if(odds > 0)
						{
							int lucyNum = Random.Range(0,11);
							if(odds > lucyNum){
								OutLog.Instance.Log("Dodge successful!");
							
								return 0;
							}else{
								OutLog.Instance.Log("Dodge false!");
							
							}
						}else{
							OutLog.Instance.Log("Full Marksman");
						}
						
						
						break;
					}//如果有闪避机能
				}
				
			
				// Armor works the same way: the first Armor level minus the first Piecing level is
				// subtracted from attack only while it is positive. Attack 10 against Armor 4 with
				// Piecing 1 gives 7. Nothing bounds the result below zero, so attack 2 against
				// Armor 5 returns -3.
				int netCardDemage = atteckCard.attack;
				foreach(Ability ability in atteckedAbilityList)
				{
					if(ability.type == AbilityType.Armor)
					{
						int armor = ability.level;
						OutLog.Instance.Log("Armor:"+armor);
						foreach(Ability atteckAbility in atteckAbilityList)
						{   
							//如果攻击方有贯穿 防御值减少
							if(atteckAbility.type == AbilityType.Piecing)
							{
								OutLog.Instance.Log("Piecing"+atteckAbility.level);
								armor = armor - atteckAbility.level;
								
								break;
							}
						}
						if(armor > 0)
						{
							OutLog.Instance.Log("Armor after piecing :"+armor);
							netCardDemage = netCardDemage - armor;
						}
						else
						{
							OutLog.Instance.Log("full Piecing");
						}
						
						break;
					}
				}
		
			
				return netCardDemage;
			
		}
		
		
	
	
	
}
