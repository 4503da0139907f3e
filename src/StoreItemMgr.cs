/*
 * Binds one store slot's widgets to a StoreItem and forwards its button clicks. SetItemAppearance
 * stores the item's positionID, and OnButtonClick passes that ID to onPurchase or onShowInfo
 * depending on which button was clicked. checkPurchaseState looks up a record keyed by the same
 * positionID, so it needs SetItemAppearance to have run first.
 */
using System;
using UnityEngine;

public class StoreItemMgr : MonoBehaviour
{
	public intDelegate onPurchase;

	public intDelegate onShowInfo;

	public int positionID;

	public GameObject obj_ItemBtn;

	public UISprite sprite_ItemIcon;

	public UILabel label_ItemNum;

	public UISprite sprite_CostIcon;

	public UILabel label_CostNum;

	public GameObject obj_InfoBtn;

	public GameObject obj_SaleTag;

	public UILabel itemname;

	public GameObject obj_FirstIAPTag;

	public GameObject obj_alreadyPurchase;

	private void Start()
	{
		// Both buttons share one handler, which tells them apart by comparing the clicked
		// GameObject.
		UIEventListener.Get(this.obj_ItemBtn).onClick += new UIEventListener.VoidDelegate(this.OnButtonClick);
		UIEventListener.Get(this.obj_InfoBtn).onClick += new UIEventListener.VoidDelegate(this.OnButtonClick);
	}

	public void Show(bool show)
	{
		base.gameObject.SetActive(show);
	}

	public void SetItemAppearance(StoreItem item)
	{
		// A null item hides the slot but keeps the previous positionID and label text.
		if (item == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		this.positionID = item.positionID;
		this.label_ItemNum.text = "x " + item.itemNum;
		UnityEngine.Debug.Log("---------SetItemAppearance item priceString is ---------------: " + item.priceString);
		// On tab 3 the price is priceString, except when cooperatorID is "7". On other tabs it is
		// the currency symbol plus costNum, except with cooperatorID "7" and a cost named RMB in
		// any case. Those exceptions show a yen amount, hide the cost icon and move the label.
		if (item.tab != 3)
		{
			if (ServerManager.cooperatorID == "7" && item.costName.ToUpper() == "RMB")
			{
				this.label_CostNum.text = "￥" + item.costNum;
				this.sprite_CostIcon.enabled = false;
				this.label_CostNum.transform.localPosition = new Vector3(0f, 7.7f, 0f);
			}
			else
			{
				this.label_CostNum.text = item.currencySymbol + " " + item.costNum;
			}
		}
		else if (ServerManager.cooperatorID == "7")
		{
			this.label_CostNum.text = "￥" + item.costNum;
			this.sprite_CostIcon.enabled = false;
			this.label_CostNum.transform.localPosition = new Vector3(0f, 7.7f, 0f);
		}
		else
		{
			this.label_CostNum.text = item.priceString;
		}
		this.itemname.text = TextLocalization.GetText(item.itemName, new object[0]);
		this.sprite_ItemIcon.spriteName = item.itemSpriteName;
		this.sprite_CostIcon.spriteName = item.costSpriteName;
		// The sale tag is shown for any saleLabel other than "0", and may be overridden further
		// down.
		this.obj_SaleTag.SetActive(item.saleLabel != "0");
		if (item.saleLabel != "0")
		{
			// Only the child named Label_Sale receives the localized sale text.
			foreach (Transform transform in this.obj_SaleTag.transform)
			{
				if (transform.name == "Label_Sale")
				{
					transform.GetComponent<UILabel>().text = TextLocalization.GetText(item.saleLabel, new object[0]);
				}
			}
		}
		if (this.obj_FirstIAPTag != null)
		{
			// When the first-purchase tag exists, a first-purchase bonus hides the sale tag in its
			// place.
			this.obj_SaleTag.gameObject.SetActive(!item.isFirstIAPBonus && item.saleLabel != "0");
			this.obj_FirstIAPTag.SetActive(item.isFirstIAPBonus);
		}
	}

	public void OnButtonClick(GameObject go)
	{
		if (go == this.obj_ItemBtn)
		{
			if (this.onPurchase != null)
			{
				this.onPurchase(this.positionID);
			}
		}
		else if (go == this.obj_InfoBtn && this.onShowInfo != null)
		{
			this.onShowInfo(this.positionID);
		}
	}

	public void checkPurchaseState()
	{
		if (this.obj_alreadyPurchase == null)
		{
			return;
		}
		DataBaseManager.instance.OpenDB();
		bool flag = DataBaseManager.instance.existRedeemCode(string.Format("Package_{0}_already_Purchase", this.positionID));
		DataBaseManager.instance.CloseDB();
		// If the record exists, the buy button is hidden and the already-purchased marker is shown
		// instead.
		this.obj_ItemBtn.SetActive(!flag);
		this.obj_alreadyPurchase.SetActive(flag);
	}
}
