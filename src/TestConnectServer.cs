/*
 * A MonoBehaviour test harness draws an immediate-mode GUI of buttons. The buttons drive Facebook
 * login, install publishing and a Graph query, a Game Center identity check, and HTTP calls to
 * ServerManager.serverUrl. Identities flow from the Facebook and Social callbacks into the FB_ID
 * and GC_ID fields and then into SendInfoToServer, which wraps them with a device id in a Base64
 * JSON query parameter. Server replies are parsed with LitJson and written to NGUIDebug, and no
 * parsed value is kept in a field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;
using System;
using Facebook;
using LitJson;




public class TestConnectServer : MonoBehaviour {

	/// <summary>
	/// Mirrors the fields of a server reply envelope, the same keys that the hard-coded sample in
	/// OnGUI carries.
	/// </summary>
	public class DRYClass{
		public string ret;
		public string message;
		public string cmd;
		public Dictionary<string,object>data;
		public string server_time;


	}
	bool isInit = false;

	/// <summary>
	/// Both identities start as "Default". If the Game Center button is pressed without an
	/// authenticated local user, GC_ID keeps its current value and that value is still sent to the
	/// server.
	/// </summary>
	String FB_ID = "Default", GC_ID = "Default",UDID = "Default",systemVersion = "Default";
		
	void Start () {
		
	}
	
	void SelectPrayInfoCallBack(string status,string text)
	{
		OutLog.Instance.LogError(text);
	}


	private void OnInitComplete() {
		NGUIDebug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn );
		isInit = true;

	}

	private void OnHideUnity(bool isGameShown) {
		NGUIDebug.Log("Is game showing? " + isGameShown );
	}




	// This lets us handle the response from the publish
	void PublishComplete(FBResult result) {
		NGUIDebug.Log("publish response: " + result.Text);
	}


	/******* Handling Login  ********/
	// lets create a function for calling login
	private void CallFBLogin() {
		// The permissions go as one comma-separated string, and LoginCallback receives the
		// outcome.
		FB.Login("email,publish_actions,public_profile,user_friends" , LoginCallback);
	}

	void LoginCallback(FBResult result) {
		// Only failures are logged: either an error string, or no error while still not logged in,
		// which is treated as the player cancelling. A successful login logs nothing.
		if (result.Error != null)
		NGUIDebug.Log("Error Response:\n" + result.Error);
		else if (!FB.IsLoggedIn)
		{
			NGUIDebug.Log("Login cancelled by Player");
		}
	}

	// This is the delegate for handling responses
	void Callback(FBResult result)
	{
		if (result.Error != null)
		NGUIDebug.Log( "Error Response:" + result.Error);
		else
		{
			// result.Text is the Graph reply to "me?fields=id". Its id is stored in FB_ID so it
			// outlives this callback, then sent with cmd 10003 and user type facebook, the same
			// cmd the Game Center button uses.
			JsonData data = LitJson.JsonMapper.ToObject(result.Text);
			FB_ID = data["id"].ToString();
			NGUIDebug.Log( "FB_UserID:" + FB_ID);
			StartCoroutine(SendInfoToServer("10003",FB_ID,"facebook"));
		}
	}


	void OnGUI() {




		// Buttons are 100 by 50 and placed from the screen centre, with the left column at
		// Screen.width/2 and the right column 100 further right. Rows sit at centre −50, centre,
		// +70 and +140, so on a 1024×768 screen this button's corner is at (512, 384).
		if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2, 100, 50), "Init FB"))
		{
			string xx = "{\"ret\":1,\"message\":\"成功\",\"cmd\":10001,\"data\":{\"last_time\":-2798,\"login_day\":\"0\"},\"server_time\":1399454396}";

			// This button parses a fixed sample reply with MiniJSON2 and logs the top-level and
			// data keys. The casts expect JSON objects to come back as Dictionary<string, object>.
			object dict = MiniJSON2.Json.Deserialize(xx);
			var dict1 = (Dictionary<string, object>)dict;
			var dict2 = (Dictionary<string, object>)dict1["data"];

			foreach (string key in dict1.Keys)
			{
				NGUIDebug.Log(key + ","+ dict1[key]);
			}
			foreach (string key in dict2.Keys)
			{
				NGUIDebug.Log(key + ","+ dict2[key]);
			}
		}

		if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2, 100, 50), "Publish Install"))
		{
			FB.PublishInstall(PublishComplete);
		}

		if(GUI.Button(new Rect(Screen.width / 2, Screen.height / 2 - 50 , 100, 50), "Login FB")){
			CallFBLogin();
		}

		if(GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 - 50 , 100, 50), "Logout FB")){
			FB.Logout();
		}

		if(GUI.Button(new Rect(Screen.width / 2, Screen.height / 2 + 70 , 100, 50), "Test GC")){
			if(Social.localUser.authenticated)
			{
				GC_ID = Social.localUser.id;
			}

			StartCoroutine(SendInfoToServer("10003",GC_ID,"gamecenter"));


			
		}
		if(GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 70 , 100, 50), "Test FB")){
			String query = "me?fields=id";
			FB.API(query , Facebook.HttpMethod.GET, Callback);

		}
		if(GUI.Button(new Rect(Screen.width / 2, Screen.height / 2 + 140 , 100, 50), "Test Select")){
			TestServerManager();
		}
		if(GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 140 , 100, 50), "Test Get")){
			StartCoroutine(GetInfoFromServer("10002"));
			
		}
	}

	void TestServerManager (){
	}

	IEnumerator TestHttp(string httpRequest)
	{
		WWW www = new WWW(httpRequest);
		
		yield return www;
		
		try
		{
			NGUIDebug.Log("2------");
			NGUIDebug.Log(www.error + "------" +www.text);
			SelectDailyRewardCallback(www.error, www.text);
		}
		catch(Exception ex)
		{
			NGUIDebug.Log("2------" + ex.ToString());
		}
	}

	void SelectDailyRewardCallback(string status,string text){ //在这个地方判断Json包是否存在问题
		// A null status means the request reported no error; any error string skips all parsing.
		if(status == null){
			NGUIDebug.Log(text);
			JsonData mydata = null;
			JsonData mydata1 = null;
			int ret = 999;
			int cmd = 999;
			// Each stage has its own try, so a failure is logged under its numbered prefix and the
			// later stages still run; ret and cmd stay 999 when their parse fails. With the OnGUI
			// sample, last_time -2798 parses into ret and login_day "0" into cmd as 0.
			try{
				mydata = LitJson.JsonMapper.ToObject(text);
				NGUIDebug.Log("3------" + mydata.ToString());
			}
			catch(Exception ex){
				NGUIDebug.Log("3------" + ex.ToString());
			}
			try{
				mydata1 = mydata["data"];
				NGUIDebug.Log("4------" + mydata1.ToString());
			}
			catch(Exception ex){
				NGUIDebug.Log("4------" + ex.ToString());
			}
			try{
				ret =  int.Parse(mydata1["last_time"].ToString());
				NGUIDebug.Log("5------" + ret.ToString());
			}
			catch(Exception ex){
				NGUIDebug.Log("5------" + ex.ToString());
			}
			try{
				cmd = int.Parse(mydata1["login_day"].ToString());
				NGUIDebug.Log("6------" + cmd.ToString());
			}
			catch(Exception ex){
				NGUIDebug.Log("6------" + ex.ToString());
			}
			NGUIDebug.Log(mydata1["last_time"] + "-----------" +mydata1["login_day"]);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	IEnumerator SendInfoToServer(string cmd, string user_id, string user_type){
		// The JSON payload is built by string concatenation, encoded as UTF-8, then as Base64, and
		// sent as data alongside act and cmd. Base64 turns every 3 bytes into 4 characters, so a
		// 90-byte payload becomes 120.
		string info = "{\"user_id\":\"" + user_id + "\",\"user_type\":\"" + user_type + "\",\"coop\":\"appstore\",\"device_id\":\"" + UUID.getUUID() + "\"}";
		NGUIDebug.Log("www request:" + info);
		string info64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(info));
		WWW www = new WWW(ServerManager.serverUrl + "?act=interface.call&cmd=" + cmd + "&data=" + info64);
		yield return www;
		NGUIDebug.Log("www responses:" + www.text);
		// The reply must be a JSON object or ToObject throws and ends the coroutine. The loop logs
		// each top-level key and each key nested under data.
		JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
		NGUIDebug.Log("jsonData.Count:" + jsonData.Count);
		foreach(string key1 in jsonData.Keys){
			NGUIDebug.Log(key1 + ":" + jsonData[key1].ToString());
			if(key1 == "data"){
				JsonData jd = jsonData["data"];
				foreach(string key2 in jd.Keys){
					NGUIDebug.Log(key2 + ":" + jd[key2]);
				}
			}
		}
	}

	void gg<DailyRewardToMsg>(DailyRewardToMsg d){
		DailyRewardToMsg cd = d;
	}


	IEnumerator GetInfoFromServer(string cmd){
		// This request has the same shape as SendInfoToServer but carries no user fields, only
		// coop and the device id.
		string info = "{\"coop\":\"appstore\",\"device_id\":\"" + UUID.getUUID() + "\"}";
		string info64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(info));
		WWW www = new WWW(ServerManager.serverUrl + "?act=interface.call&cmd=" + cmd + "&data=" + info64);
		yield return www;
			NGUIDebug.Log("www responses:" + www.text);
		JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
		NGUIDebug.Log("jsonData.Count:" + jsonData.Count);
		// A reply without data, or without last_time, login_day or item_id inside it, makes the
		// LitJson indexer throw here before the loop runs.
		JsonData jd = jsonData["data"];
		NGUIDebug.Log(jd["last_time"] + "-----------" + jd["login_day"] + "---------" + jd["item_id"]);
		foreach(string key1 in jsonData.Keys){
			NGUIDebug.Log(key1 + ":" + jsonData[key1].ToString());
			if(key1 == "data"){
				NGUIDebug.Log(jd["last_time"] + ":" +jd["login_day"] + ":" + jd["item_id"]);
				foreach(string key2 in jd.Keys){
					NGUIDebug.Log(key2 + ":" + jd[key2]);
				}
			}
		}
	}
		


	/// <summary>
	/// Interfaces are walked in enumeration order. The loop stops at the first one described as
	/// en0, taking its address even if empty, or at the first one with a non-empty address.
	/// Otherwise the last address read is returned, which is string.Empty when there are no
	/// interfaces.
	/// </summary>
	public static string GetMacAddress()
	{
		string macAddress = string.Empty;
		NetworkInterface[] nice = NetworkInterface.GetAllNetworkInterfaces();
		foreach (NetworkInterface adaper in nice)
		{
			Debug.Log(adaper.Description);
			if (adaper.Description == "en0")
			{
				macAddress = adaper.GetPhysicalAddress().ToString();
				break;
			}
			else
			{
				macAddress = adaper.GetPhysicalAddress().ToString();
			}
			if (macAddress != string.Empty)
			{
				break;
			}
		}
		return macAddress;
	}

	
}
