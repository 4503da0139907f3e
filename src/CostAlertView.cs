/*
 * Shows a modal gem-cost confirmation and reports the player's choice through a callback. Either
 * static ShowDialog overload packs its values into a Transaction, instantiates the prefab, binds
 * it, pushes it as a modal on UICamera.current and sends an open event. ClickOK invokes the
 * callback with true and then closes. CloseView closes first, invokes the callback with false and
 * sends a close event.
 */
using UnityEngine;

/// <summary>
/// Plain data handed back to the callback as given; getCoins is set only by the five-argument
/// overload and is never displayed.
/// </summary>
public class Transaction
{
    public string title;
    public string discription;
    public int costGems;
    public int getCoins;
}


public class CostAlertView : MonoBehaviour
{

    public UILabel titleLable;
    public UILabel discriptionLable;
    public UILabel costLabel;


    private Transaction transaction;

    /// <summary>
    /// The bool is true when OK was pressed and false when the view was closed; the transaction is
    /// the one the dialog was opened with.
    /// </summary>
    public delegate void BoolTransactionDelegate(bool a, Transaction trans);
    public BoolTransactionDelegate actionDelegate = null;

    public static void ShowDialog(string title, string discription, int costGems, BoolTransactionDelegate del)
    {
        Transaction trans = new Transaction();
        trans.title = title;
        trans.discription = discription;
        trans.costGems = costGems;
        GameObject CAV = (GameObject)GameObject.Instantiate(Resources.Load(Const.popUplayerCellPath + Const.popupCostAlertView));
        CostAlertView costAlertviewPanel = CAV.GetComponent<CostAlertView>();
        costAlertviewPanel.setTransactionAndDelegate(trans, del);
        PopupLayer.Instance.PopupModelView(UICamera.current, CAV.transform, true);
        EventManager.Instance.dispatchEvent("Message_onOpenPopupPanel", "CostAlertPanel");
    }

    public static void ShowDialog(string title, string discription, int costGems, int getCoins, BoolTransactionDelegate del)
    {
        Transaction trans = new Transaction();
        trans.title = title;
        trans.discription = discription;
        trans.costGems = costGems;
        trans.getCoins = getCoins;
        GameObject CAV = (GameObject)GameObject.Instantiate(Resources.Load(Const.popUplayerCellPath + Const.popupCostAlertView));
        CostAlertView costAlertviewPanel = CAV.GetComponent<CostAlertView>();
        costAlertviewPanel.setTransactionAndDelegate(trans, del);
        PopupLayer.Instance.PopupModelView(UICamera.current, CAV.transform, true);
        EventManager.Instance.dispatchEvent("Message_onOpenPopupPanel", "CostAlertPanel");
    }


    /// <summary>
    /// Only the title, description and gem cost are shown; the delegate may be null, in which case
    /// both buttons simply close the popup.
    /// </summary>
    private void setTransactionAndDelegate(Transaction atransaction, BoolTransactionDelegate del)
    {
        actionDelegate = del;
        transaction = atransaction;
        titleLable.text = atransaction.title;
        discriptionLable.text = atransaction.discription;
        costLabel.text = atransaction.costGems.ToString();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// The callback runs before the popup closes, and unlike CloseView no close event is sent.
    /// </summary>
    void ClickOK()
    {
        if (actionDelegate != null)
        {
            actionDelegate(true, transaction);
        }
        PopupLayer.Instance.ClosePopupModelView();
    }

    /// <summary>
    /// The order is reversed from ClickOK: the popup closes before the callback receives false,
    /// then the close event is sent.
    /// </summary>
    void CloseView()
    {
        PopupLayer.Instance.ClosePopupModelView();

        if (actionDelegate != null)
        {
            actionDelegate(false, transaction);
        }

        EventManager.Instance.dispatchEvent("Message_onClosePopup", null);
    }
}
