/*
 * Asks the server how long the player has been logged in. While that is under 604800 seconds and
 * first-purchase bonus items remain unbought, it shows a button with a countdown to the offer's
 * end. The button opens a dialog whose go button opens the store on its Gem tab, and whose cancel
 * button only hides it. When the countdown reaches zero, both the button and the dialog are
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeJson;
using msg.from;
using msg.to;

public class FirstIAPController : MonoBehaviour
{
	public UIButton openDialogButton;
	public UILabel outsideRemainTimeLabel;
	
	public GameObject dialog;
	public UILabel dialogRemainTimeLabel;
	public UIButton cancelButton;
	public UIButton goButton;

	private int remainTime;

	void Start ()
	{
		EventDelegate.Add(openDialogButton.onClick, OpenDialogButtonOnClick);
		EventDelegate.Add(cancelButton.onClick, CancelButtonOnClick);
		EventDelegate.Add(goButton.onClick, GoButtonOnClick);
		
		FristIAPFromMsg fromMsg = new FristIAPFromMsg();
		string fromData = Serializer.Serialize(fromMsg, false);
		ServerManager.Instance.GET(10009,fromData,SelectFirstIAPRemainTimeCallback);
	}
	
	void SelectFirstIAPRemainTimeCallback(string status, string text)
	{
		if (status == null)
		{
			Deserializer deserializer = new Deserializer();
			FristIAPToMsg data = deserializer.Deserialize<FristIAPToMsg>(text);

			// With a login_time of 604800 or more, or a failed request, the button keeps whatever
			// state the scene gave it.
			if (data.data.login_time < 604800)
			{
				StoreItemListTable storeItemListTable = (StoreItemListTable)Configurations.Instance.GetTabelByTabelType(ConfigType.StoreItemListTable);
				List<StoreItem> storeItems = storeItemListTable.GetTabItems(3);
				DataBaseManager.instance.OpenDB();
				List<IAPData> iapDatas = DataBaseManager.instance.GetIAPDataList();
				DataBaseManager.instance.CloseDB();
				int count = 0;
				
				foreach (StoreItem storeItem in storeItems)
				{
					if (storeItem.isFirstIAPBonus)
					{
						count++;
					}
				}
				
				// The offer shows only when flagged bonus items outnumber the stored purchase
				// records. Each record whose id matches an item's positionID then clears that
				// item's bonus flag.
				if (count > iapDatas.Count)
				{
					foreach (IAPData iapData in iapDatas)
					{
						foreach (StoreItem storeItem in storeItems)
						{
							if (iapData.id == storeItem.positionID)
							{
								storeItem.isFirstIAPBonus = false;
							}
						}
					}
					
					openDialogButton.gameObject.SetActive(true);
					// Example: a login_time of 600000 gives a remainTime of 4800, counted down by
					// one each second.
					remainTime = 604800 - (int)data.data.login_time;
					StartCoroutine(CalculateTime(remainTime));
				}
			}
		}
	}

	/// <summary>
	/// The parameter shadows the remainTime field, so the field keeps its starting value while the
	/// local copy counts down. The labels are written before each wait, so the last value they show
	/// is 1.
	/// </summary>
	private IEnumerator CalculateTime(int remainTime)
	{
		while (remainTime > 0)
		{
			string sRemainTime = UISupport.GetTimeString(remainTime);
			outsideRemainTimeLabel.text = sRemainTime;
			dialogRemainTimeLabel.text = string.Format(TextLocalization.GetText("UI_1st_Purchase_Desc_Ends_String", sRemainTime));
			yield return new WaitForSeconds(1);
			remainTime--;
		}
		
		openDialogButton.gameObject.SetActive(false);
		dialog.SetActive(false);
	}
	
	private void OpenDialogButtonOnClick()
	{
		dialog.SetActive(true);
	}
	
	private void CancelButtonOnClick()
	{
		dialog.SetActive(false);
	}
	
	private void GoButtonOnClick()
	{
		dialog.SetActive(false);

		UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
		StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Gem);
	}
}
