/*
 * Runs the energy refill popup, which holds purchase, confirmation and not-enough-gems panels
 * inside the modal view opened by EnergyManager.ShowEnergyRefill. Every button leads to
 * OnButtonClick, which tells them apart by GameObject identity. Buying either starts an external
 * billing call for certain cooperator IDs, with the outcome returning through OnBillingResult, or
 * pays in gems and refills through EnergyManager. Each closing path closes the modal view before
 * invoking onDlalogClose.
 */
using UnityEngine;

public class EnergyRefillDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject obj_PurchaseDlg = null;

    [SerializeField]
    private GameObject obj_ConfirmDlg = null;

    [SerializeField]
    private GameObject obj_GemNotEnough = null;

    [SerializeField]
    private GameObject obj_CloseBtn = null;

    [SerializeField]
    private GameObject obj_BuyBtn = null;

    [SerializeField]
    private GameObject obj_ConfirmButton = null;

    [SerializeField]
    private GameObject obj_GemOkButton = null;

    [SerializeField]
    private GameObject obj_GemCancelButton = null;

    [SerializeField]
    private UILabel label_GemsNeed = null;

    [SerializeField]
    private UILabel label_GemsHave = null;

    [SerializeField]
    private UILabel label_Description = null;

    public voidDelegate onDlalogClose;

    // Use this for initialization
    void Start()
    {
        // All five buttons share one handler, and OnButtonClick compares the sender against these
        // fields.
        UIEventListener.Get(obj_BuyBtn).onClick += OnButtonClick;
        UIEventListener.Get(obj_CloseBtn).onClick += OnButtonClick;
        UIEventListener.Get(obj_ConfirmButton).onClick += OnButtonClick;
        UIEventListener.Get(obj_GemOkButton).onClick += OnButtonClick;
        UIEventListener.Get(obj_GemCancelButton).onClick += OnButtonClick;
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame so prices follow the current energy count and gem balance.
        // Cooperator "7" shows a formatted price from PaymentTable and hides the gem icon and the
        // owned-gems panel.
        if (ServerManager.cooperatorID == "7")
        {
            PaymentTable table = Configurations.getTableByTableType<PaymentTable>();
            label_GemsNeed.text = table.RMBPriceFormat(PaymentType.Energy);

            obj_BuyBtn.transform.Find("UI_Img_Gem").GetComponent<UISprite>().enabled = false; //不能顯示鑽石圖
            label_GemsHave.transform.parent.gameObject.SetActive(false);  //不能顯示當前擁有的鑽石    
        }
        else
        {
            label_GemsNeed.text = EnergyManager.Instance.GetGemsNeed().ToString();
            // Indexes the resource dictionary directly, so a missing gem entry throws
            // KeyNotFoundException.
            label_GemsHave.text = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName].ToString();
        }       
    }

    private void OnButtonClick(GameObject go)
    {
        if (go == obj_BuyBtn)
        {
            if (PayCode.SwitchOnPay)
            {
                // Cooperators "7", "8" and "9" each start their own billing call and return at
                // once, naming this GameObject and "OnBillingResult" to receive the outcome. Any
                // other cooperator ID falls through to the gem check below.
                if (ServerManager.cooperatorID == "7")
                {                   
                    CmBillingAndroid.Instance.DoBilling(true, true, PayCode.EnergyRefillDialog_Y, string.Empty, this.gameObject.name, "OnBillingResult");
                    return;
                }
                else if (ServerManager.cooperatorID == "8") 
                {
                    UniPayBillingAndroid.Instance.DoBilling(PayCode.EnergyRefillDialog_L, this.gameObject.name, "OnBillingResult");
                    return;
                }
                else if (ServerManager.cooperatorID == "9")
                {
                    DxBillingAndroid.Instance.DoBilling(PayCode.EnergyRefillDialog_D, this.gameObject.name, "OnBillingResult");
                    return;
                }
            }
            else
            {
                EnergyRefill();
            }

            // The gem cost and purchase count are read from num, which still holds the pre-refill
            // count during this call. With max 5, num 2 and price 10, this charges 30 gems and
            // reports 3 units of "Energy".
            if (EnergyManager.Instance.GetGemsNeed() <= TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName])
            {
                obj_ConfirmDlg.SetActive(true);
                obj_PurchaseDlg.SetActive(false);
                TempleData.Instance.CostResource(StoreType.Gem, EnergyManager.Instance.GetGemsNeed());
                DataAnalysisManager.Instance.OnItemPurchase("Energy", EnergyManager.Instance.max - EnergyManager.Instance.num, EnergyManager.Instance.price);
                EnergyManager.Instance.Refill();
            }
            else
            {
                // With too few gems, the purchase panel is replaced by the not-enough-gems panel,
                // whose OK button leads to the gem store.
                obj_GemNotEnough.SetActive(true);
                obj_PurchaseDlg.SetActive(false);
            }
        }
        else if (go == obj_CloseBtn)
        {
            PopupLayer.Instance.ClosePopupModelView();

            if (onDlalogClose != null)
            {
                onDlalogClose();
            }
        }
        else if (go == obj_ConfirmButton)
        {
            PopupLayer.Instance.ClosePopupModelView();

            if (onDlalogClose != null)
            {
                onDlalogClose();
            }
        }
        else if (go == obj_GemOkButton)
        {
            PopupLayer.Instance.ClosePopupModelView();
            // The modal closes before the store dialog opens on its gem tab.
            StoreManager.Instance.ShowDialog(null, null, StoreDialogMgr.StoreTabEnum.Gem);

            if (onDlalogClose != null)
            {
                onDlalogClose();
            }
        }
        else if (go == obj_GemCancelButton)
        {
            PopupLayer.Instance.ClosePopupModelView();

            if (onDlalogClose != null)
            {
                onDlalogClose();
            }
        }
    }

    private void EnergyRefill()
    {
        // Refills without charging gems, then closes the dialog.
        EnergyManager.Instance.Refill();
        PopupLayer.Instance.ClosePopupModelView();

        if (onDlalogClose != null)
        {
            onDlalogClose();
        }
    }

	public void SetDlgState(bool isPlayerOpen)
	{
		if (isPlayerOpen)
		{
			label_Description.text = TextLocalization.GetText("UI_Energy_Desc_1_String");
		}
		else
		{
			label_Description.text = TextLocalization.GetText("UI_Energy_Desc_2_String");
		}
	}

    private void OnBillingResult(string result)
    {
        if (ServerManager.cooperatorID == "7")
        {
            string[] s = result.Split('|');
            // Cooperator "7" results carry '|'-separated fields, and only the second is kept, so
            // "x|1" becomes "1".
            result = s[1];
        }
        Debug.Log(ServerManager.cooperatorID + "  BillingResult:" + result);
        switch (result)  //result : 1 - 成功
        {
            // Only "1" refills; any other result leaves the dialog open.
            case "1":
                EnergyRefill();
                break;
            default:
                break;
        }

    }
}
