/*
 * When Onclick is called, it opens the GetGift window and its loading view, then requests the
 * player's pending rewards from the server. The decoded give list and gift are handed to
 * GetGift.InitInfo. GetOrderInfo and the nested classes give the shape of the reply.
 */
using UnityEngine;
using DeJson;
using msg.to;
using msg.from;

public class GetOrderInfo
{
	public string num;
	public string tips;
}

public class GetActiveReward : MonoBehaviour {
	
	public GameObject GetRewardButton;
	public GetGift getGiftInstance;
	private string json;
	
	public class ActiveRewardData
	{
		public GetOrderInfo[] givelist;
		public GiftInfo gift;
	}
	
	
	public class RewardData : BaseToMsg
	{
		
		public ActiveRewardData data;
	}

	// Use this for initialization
	void Start () {
	}
	
	public void Onclick(){
		GetActiveRewardFromMsg getActiveRewardFromMsg =new GetActiveRewardFromMsg();
		string jsonData = DeJson.Serializer.Serialize (getActiveRewardFromMsg,false);
		Debug.Log ("string jsonData = Serializer.Serialize(getActiveRewardFromMsg)---" + jsonData);
		getGiftInstance.OpenThisWindow ();
		getGiftInstance.OpenLoadingView ();

		ServerManager.Instance.GET(10016, jsonData, getActiveRewardInfoCallback);  
	}
	
	
	private void getActiveRewardInfoCallback( string status, string text )
	{
		Debug.Log ("void getActiveRewardInfoCallback(string status, string text)---status:" + status + "---text:" + text);
		// Success is a null or empty status. On failure nothing happens here, and the loading view
		// is hidden only by GetGift's ten-second timer.
		if (string.IsNullOrEmpty(status) ) {			
			getGiftInstance.LoadingViewManager(false);
			Deserializer deserializer = new Deserializer ();
			RewardData rewardData = deserializer.Deserialize<RewardData> (text);
			getGiftInstance.InitInfo(rewardData.data.givelist,rewardData.data.gift);
		}
	}
}
