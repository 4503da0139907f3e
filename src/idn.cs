/*
 * Debug screen that builds a purchase record from a fixed JSON string and sends it for receipt
 * validation from an on-screen button.
 */
using UnityEngine;
using System;
public class idn : MonoBehaviour {
	
	public class purchaseDatas_js{
		public string orderId;
		public string packageName;
		
		public string productId;
		public string purchaseTime;
		public int purchaseState;
		public string developerPayload;
		public string purchaseToken;
	}
	public purchaseDatas_js purchaseData_js_data;
	public string purchase_jsonData;

	
	public string a;
	void Start () {

	
	}
	


	void Update () {
	
	}

	
	public void newin(){
		
	
		a = "{\"orderId\":\"00000000000000000000.0000000000000000\",\"packageName\":\"com.lanvara.monkeykingtdd\",\"productId\":\"com.lanvara.monkeykingtd.pile_gems\",\"purchaseTime\":1410841503052,\"purchaseState\":0,\"developerPayload\":\"DEVELOPER_PAYLOAD_PLACEHOLDER\",\"purchaseToken\":\"PURCHASE_TOKEN_PLACEHOLDER\"}";
		
		// DeJson parses the string into purchaseDatas_js and then serializes it back, so
		// purchase_jsonData holds the re-encoded form rather than a.
		purchaseData_js_data = new DeJson.Deserializer().Deserialize<purchaseDatas_js>(a);
		purchase_jsonData = DeJson.Serializer.Serialize(purchaseData_js_data, false);
		
	}
	void OnGUI(){
		
		if(GUI.Button(new Rect(0,0,100,100),"执行")){
			newin();
			// The re-encoded JSON is turned into UTF-8 bytes and then Base64 before
			// ValidatingReceipts. That call also takes the payload and product id from the parsed
			// record.
			string receipt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchase_jsonData));
			
			ServerManager.Instance.ValidatingReceipts(receipt,purchaseData_js_data.developerPayload,
			                                          purchaseData_js_data.productId, "APP_ID_PLACEHOLDER", false);
		}
	}
}
