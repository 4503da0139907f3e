/*
 * Drives the gem panel and the choice of an opponent to rob a gem fragment from. Start and
 * GemsList refresh the synthesis view in the grid. WantRobGem stores the fragment ID and passes a
 * fixed JSON player list to SearchPlayerDelegate, which parses it into NetFriend entries and opens
 * a friend list. Picking a friend calls SelectFriend, which writes the target into TempleData and
 * moves on to card selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class GemsController : MonoBehaviour {
	
	private Battle battle;
	
	private BattleContentView battleContentView;
	
	private List<NetFriend> playerListForBattle;
	
	public GameObject GridGameObject;
	
	private GameObject friendListGameObject;
	
	// Use this for initialization
	void Start () {
	    this.RefreshGems();
		
		this.battleContentView = NGUITools.FindInParents<BattleContentView>(this.gameObject);
		
		// The list exists only after Start, so the rob flow needs Start to have run.
		this.playerListForBattle = new List<NetFriend>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	
	public void GemsList()
	{   
		this.RefreshGems();
		this.gameObject.transform.localPosition = new Vector3(0,0,0);
	}
	
	
	private void RefreshGems()
	{	 
		SynthesisEquipmentView netGemsGo = GridGameObject.GetComponentInChildren<SynthesisEquipmentView>();
		netGemsGo.InitSynthesisEquipmentViewByEid(1);
	}
	
	
	
	
	private bool HasGem(string gemName)
	{
		bool hasKey = PlayerPrefs.HasKey(gemName);
			// A missing key and a stored 0 both count as not owned.
			if(hasKey && PlayerPrefs.GetInt(gemName) != 0)
			{	
				
				return true;
			}
		return false;
	}
	
	
	private int wantToRobFragmentID;
	//找到拥有该宝石的玩家
	public void WantRobGem(int fragmentID)
	{
		wantToRobFragmentID = fragmentID;
		
		this.SearchPlayerDelegate(null,"[{\"nickname\":\"tester1\",\"level\":\"0\",\"star\":\"0\",\"gems\":{\"gem1\":\"1\",\"gem2\":\"3\",\"gem3\":\"0\",\"gem4\":\"3\",\"gem5\":\"7\",\"udid\":\"tester1\"},\"cards\":\"2,3,6,13,17\"},{\"nickname\":\"tester2\",\"level\":\"0\",\"star\":\"0\",\"gems\":{\"gem1\":\"1\",\"gem2\":\"3\",\"gem3\":\"0\",\"gem4\":\"3\",\"gem5\":\"7\",\"udid\":\"tester2\"},\"cards\":\"2,3,6,13,17\"}]");
	}
	
	private void SearchPlayerDelegate(string status, string text)
	{   
		// A non-null status skips parsing, so the list from the previous call is shown again if it
		// was not empty.
		if(status == null){
		this.playerListForBattle.Clear();
		JsonData jd= JsonMapper.ToObject (text);
		for(int i = 0 ; i < jd.Count ; i++) 
		{
			NetFriend npv = new NetFriend();
			npv.nickname = ""+jd[i]["nickname"];
			npv.cards = ""+jd[i]["cards"];
			JsonData jdd = jd[i]["gems"];
			// uuid comes from udid inside the gems object; int.Parse throws if a gem value is not
			// numeric.
			npv.gems1 = int.Parse(jdd["gem1"].ToString());
			npv.gems2 = int.Parse(jdd["gem2"].ToString());
			npv.gems3 = int.Parse(jdd["gem3"].ToString());
			npv.uuid = jdd["udid"].ToString();
			this.playerListForBattle.Add(npv);
		}
		}
		
		if(this.playerListForBattle.Count > 0)
		{
			friendListGameObject = Instantiate(Resources.Load(Const.FriendProfabsPath+Const.FriendListProfabName)) as GameObject;
		
			friendListGameObject.transform.parent = this.transform;
			friendListGameObject.transform.localScale = new Vector3(1, 1, 1);
			friendListGameObject.transform.localPosition = new Vector3(0, 150,-50);
			FriendViewController friendViewController = friendListGameObject.GetComponent<FriendViewController>();
			friendViewController.InitFriendView(this.playerListForBattle, FriendTypeEnume.ForRob);
			friendViewController.selectDelegate = this.SelectFriend;
		}else{
			   OutLog.Instance.Log("no one have this fragment");
		}
	}
	
	
	private void SelectFriend(NetFriend friend)
	{
		OutLog.Instance.Log("SelectFriend" + friend.nickname);
		// TempleData is filled before SelectCardForBattle is called.
		Destroy(friendListGameObject);
		TempleData.Instance.wantRomFragmentID = this.wantToRobFragmentID;
		TempleData.Instance.targetUUID = friend.uuid;
		TempleData.Instance.targetCards = friend.cards;
		this.battleContentView.SelectCardForBattle();
	}
	
	
	//发送挑衅
	private void BattleIt(GameObject go)
	{	
		Debug.LogWarning(" if it used???");   
		string opponent = go.GetComponentInChildren<UILabel>().text;
		
		foreach(NetFriend npv in playerListForBattle)
		{
			if(npv.nickname.Equals(opponent))
			{
				// A matching nickname moves this panel to x = -2000; GemsList puts it back at the
				// origin.
				this.gameObject.transform.localPosition = new Vector3(-2000,0,0);
				break;
			}
		}
	}
}
