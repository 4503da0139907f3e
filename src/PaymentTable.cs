/*
 * Loads price entries from a tab-separated table into a dictionary keyed by ID. It serves lookups
 * by PaymentType (cast to its integer value), by store item ID and by currency kind.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PaymentContent
{
	public int ID;
	public string type;
	public float price;
	public int storeItemID;
	public int count;
}

public class PaymentTable : TableBase
{
	private Dictionary<int,PaymentContent> paymentDict = new Dictionary<int, PaymentContent>();
	public PaymentTable()
	{
	}
	
	/// <summary>
	/// Example: a price of 6 gives "￥6".
	/// </summary>
	public string RMBPriceFormat(PaymentType type)
	{	
		return "￥" + getPaymentPrice(type);
	}
	
	/// <summary>
	/// Scans all entries and returns the first whose storeItemID matches, in dictionary enumeration
	/// order, or null if none does.
	/// </summary>
	public PaymentContent getGemPaymentContent(int itemID)
	{
		foreach(PaymentContent paymentContent in paymentDict.Values)
		{
			if(paymentContent.storeItemID == itemID)
			{
				return paymentContent;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Keeps entries tied to a store item (storeItemID not 0) whose type contains "gem" in any
	/// letter case, e.g. "Gems".
	/// </summary>
	public List<PaymentContent> getPaymentGemsList()
	{
		List<PaymentContent> paymentList = new List<PaymentContent>();
		foreach(PaymentContent paymentContent in paymentDict.Values)
		{
			if(paymentContent.storeItemID!=0 && paymentContent.type.ToLower().Contains("gem"))
			{
				paymentList.Add(paymentContent);
			}
		}
		
		return paymentList;
	}
	
	public List<PaymentContent> getPaymentCoinsList()
	{
		List<PaymentContent> paymentList = new List<PaymentContent>();
		foreach(PaymentContent paymentContent in paymentDict.Values)
		{
			if(paymentContent.storeItemID!=0 && paymentContent.type.ToLower().Contains("coin"))
			{
				paymentList.Add(paymentContent);
			}
		}
		
		return paymentList;
	}
	
	/// <summary>
	/// Expects the type's ID to be loaded; getPaymentContent returns null otherwise.
	/// </summary>
	public float getPaymentPrice(PaymentType type)
	{
		PaymentContent paymentContent = getPaymentContent(type);
		return paymentContent.price;
	}
	
	public PaymentContent getPaymentContent(PaymentType type)
	{
		return getPaymentContent((int)type);
	}
	
	public PaymentContent getPaymentContent(int obsaliaID)
	{	
		if(paymentDict.ContainsKey(obsaliaID))
		{
			return paymentDict[obsaliaID];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Skips the header line. A row that fails to parse, or repeats an ID, is logged and dropped.
	/// </summary>
	public override void LoadTable()
	{		
		tableName = "ObsaLia_Price";
		string filePath = Const.TextTableConfigPath + tableName;
		TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
		string textString = textAsset.text;
		UserDataUpdater.instance.JumpTableMD5Error(tableName,textString);
		using (StringReader textReader = new StringReader(textString))
		{
			string text;
			bool firstLine = true;
			while ((text = textReader.ReadLine()) != null) {
			
				if (firstLine) {
					firstLine = false;
					continue;
				}
				
				PaymentContent paymentContent = new PaymentContent();
				try{
					Debug.LogWarning("line " + text);
					string[] columns =text.Split(new string[]{"\t"},System.StringSplitOptions.None);
					paymentContent.ID = int.Parse(columns[0]);
					paymentContent.type = columns[1];
					paymentContent.price = float.Parse(columns[2]);
					// Columns 3 and 4 are optional, and an empty cell leaves 0. A storeItemID of 0
					// keeps the entry out of the gem and coin lists.
					if(!string.IsNullOrEmpty(columns[3]))
						paymentContent.storeItemID = int.Parse(columns[3]);
					if(!string.IsNullOrEmpty(columns[4]))
						paymentContent.count = int.Parse(columns[4]);		
					paymentDict.Add(paymentContent.ID,paymentContent);
				}
				catch{
					Debug.LogError("read payment data fail");
				}
			}
		}
	}
}
