/*
 * Runs a timed coin well against the server. Start hides the well UI, wires the three buttons and
 * requests the well state; SelectWellCallback stores the period length, coin total and remaining
 * seconds, then either starts the CalculateRemainTime countdown or shows the well as full.
 * CollectButtonOnClick sends a collect request guarded by clickState. GetWellCallback grants the
 * coins, stops the countdown, shows a reward dialog and requests the state again, which restarts
 * the cycle.
 */
using DeJson;
using msg.from;
using msg.to;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WellController : MonoBehaviour {

    public UIButton openDialogButton;
    public GameObject newGo;
    public UISlider outSideCollectProgress;

    public GameObject dialog;
    public UIButton cancelButton;
    public UILabel collectTotalLabel;
    public UISlider inSideCollectProgress;
    public UILabel reaminTimeLabel;
    public UIButton collectButton;

    public GameObject okLabelGO;

    private int totalSecond = 0;//总共秒数
    /// <summary>
    /// Coins earned per second, fortune_gole / fortune_time; the collectable amount throughout is
    /// (int)(coinProportion * elapsed), where elapsed is totalSecond - remainSencond.
    /// </summary>
    private float coinProportion;// 金币比例
    private int remainSencond = 0;//剩余秒数
    private int totalCoin = 0;//总金币数

    [HideInInspector]
    public bool clickState = false;

    private UIButton uibt;

	// Use this for initialization
	void Start () {
        uibt = collectButton.GetComponent<UIButton>();
        // clickState blocks repeat collect requests and is set back to true when a collect reply arrives.
        clickState = true;

        openDialogButton.gameObject.SetActive(false);
        newGo.SetActive(false);
        outSideCollectProgress.gameObject.SetActive(false);
        dialog.SetActive(false);
        reaminTimeLabel.gameObject.SetActive(false);
        collectButton.isEnabled = false;
        okLabelGO.SetActive(false);
        EventDelegate.Add(openDialogButton.onClick, OpenDialogButtonOnClick);
        EventDelegate.Add(cancelButton.onClick, CancelButtonOnClick);
        EventDelegate.Add(collectButton.onClick, CollectButtonOnClick);
        OutLog.Instance.printf("WellController-------------Start-------------");
        SelectWellFromServer();
    }

    //请求数据
    private void SelectWellFromServer()
    {
        SelectWellFromMsg selectWellFromMsg = new SelectWellFromMsg();
        selectWellFromMsg.coop = "appstore";
        string jsonData = Serializer.Serialize(selectWellFromMsg);
        OutLog.Instance.printf("WellController-------------SelectWellFromServer-------------jsonData:" + jsonData);
        // The callback treats a null status as success; on any other status the well button stays
        // hidden.
        ServerManager.Instance.GET(10011, jsonData, SelectWellCallback);
    }

    //响应数据
    private void SelectWellCallback(string status, string text)
    {
        OutLog.Instance.printf("WellController-------------SelectWellCallback-------------text:" + text);
        if (status == null)
        {
            openDialogButton.gameObject.SetActive(true);
            Deserializer deserializer = new Deserializer();
            SelectWellToMsg selectWellToMsg = deserializer.Deserialize<SelectWellToMsg>(text);

            totalSecond = selectWellToMsg.data.vip.fortune_time;
            // Example: fortune_time 100 and fortune_gole 50 give 0.5 coins per second; with
            // last_time 40, elapsed is 60, so 30 coins are collectable and the label reads 30/50.
            coinProportion = (float)selectWellToMsg.data.vip.fortune_gole / (float)selectWellToMsg.data.vip.fortune_time;
            remainSencond = selectWellToMsg.data.last_time;
            totalCoin = selectWellToMsg.data.vip.fortune_gole;

            if (selectWellToMsg.data.last_time > 0)
            {
                // Started by name so that GetWellCallback can stop it with StopCoroutine(string).
                StartCoroutine("CalculateRemainTime");
            }
            else
            {
                // No time left means the full total is ready, so the label, ready marker and
                // collect button are shown at once.
                collectTotalLabel.text = totalCoin + "/" + totalCoin;
                newGo.SetActive(true);
                outSideCollectProgress.gameObject.SetActive(false);
                reaminTimeLabel.gameObject.SetActive(false);
                okLabelGO.SetActive(true);
                collectButton.isEnabled = true;
            }
        }
    }

    private IEnumerator CalculateRemainTime()
    {
        outSideCollectProgress.gameObject.SetActive(true);
        reaminTimeLabel.gameObject.SetActive(true);
        while (remainSencond > 0)
        {
            // Collect is enabled once the amount reaches one coin; before that the button only
            // gets the disabled colour, and CollectButtonOnClick ignores clicks.
            if ((int)(coinProportion * (totalSecond - remainSencond)) > 0)
            {
                collectButton.isEnabled = true;
                uibt.defaultColor = uibt.hover;
            }
            else
            {
                uibt.defaultColor = uibt.disabledColor;
            }
            outSideCollectProgress.value = (float)(totalSecond - remainSencond) / (float)totalSecond;
            inSideCollectProgress.value = (float)(totalSecond - remainSencond) / (float)totalSecond;
            collectTotalLabel.text = ((int)(coinProportion * (totalSecond - remainSencond))) + "/" + totalCoin;
            reaminTimeLabel.text = UISupport.GetTimeString(remainSencond);
            // Labels show the value before the decrement, and each tick waits one second, so the
            // countdown lasts about remainSencond seconds.
            remainSencond--;
            yield return new WaitForSeconds(1);
        }

        // When the countdown ends the well is full, so the same ready state is shown as for a zero
        // last_time.
        newGo.SetActive(true);
        outSideCollectProgress.gameObject.SetActive(false);
        reaminTimeLabel.gameObject.SetActive(false);
        okLabelGO.SetActive(true);
        collectButton.isEnabled = true;
    }

    private void OpenDialogButtonOnClick()
    {
        dialog.SetActive(true);
    }

    private void CancelButtonOnClick()
    {
        dialog.SetActive(false);
    }

    private void CollectButtonOnClick()
    {
        // The cast truncates, so at 0.5 coins per second the first second after a reset still
        // yields 0 and sends nothing.
        if ((int)(coinProportion * (totalSecond - remainSencond)) == 0)
        {
            return;//只做收金币为零时，的情况
        }
        if (clickState == true)
        {
            // clickState and the disabled button block repeat requests until GetWellCallback runs;
            // on failure that callback re-enables the button.
            clickState = false;
            collectButton.isEnabled = false;
            GetWellFromMsg getWellFromMsg = new GetWellFromMsg();
            getWellFromMsg.coop = "appstore";
            string jsonData = Serializer.Serialize(getWellFromMsg);
            OutLog.Instance.printf("WellController-------------CollectButtonOnClick-------------jsonData:" + jsonData);
            ServerManager.Instance.GET(10012, jsonData, GetWellCallback);
        }
    }

    private void GetWellCallback(string status, string text)
    {
        OutLog.Instance.printf("WellController-------------GetWellCallback-------------text:" + text);
        clickState = true;
        if (status == null)
        {
            Deserializer deserializer = new Deserializer();
            GetWellToMsg getWellToMsg = deserializer.Deserialize<GetWellToMsg>(text);
            int collectCoin = 0;
            if (getWellToMsg.data.last_time > 0)
            {
                // The granted amount comes from the reply's own times, not the local countdown;
                // this local coinProportion shadows the field.
                float coinProportion = (float)getWellToMsg.data.vip.fortune_gole / (float)getWellToMsg.data.vip.fortune_time;
                collectCoin = (int)(coinProportion * (getWellToMsg.data.vip.fortune_time - getWellToMsg.data.last_time));
            }
            else
            {
                collectCoin = getWellToMsg.data.vip.fortune_gole;
            }

            TempleData.Instance.AddResource(StoreType.Coin, collectCoin, true);

            // Stopping the running countdown before SelectWellFromServer keeps a second
            // CalculateRemainTime from running beside the new one.
            StopCoroutine("CalculateRemainTime");

            GameObject popUp = Resources.Load(Const.popUplayerCellPath + Const.NewSimpleDialogName) as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(popUp) as GameObject;
            UICamera uICamera = NGUITools.FindInParents<UICamera>(this.gameObject);
            PopupLayer.Instance.PopupModelView(uICamera, go.transform, true);
            NewSimpleDialog simpleDialog = go.GetComponent<NewSimpleDialog>();
            simpleDialog.SetNewSimpleDialogInfo(TextLocalization.GetText("UI_Social_Title_Collect_String"), "UI_Rim_Red", "Shopatlas", "item_coin01", null,
                collectCoin.ToString() + " " + TextLocalization.GetText("UI_Daily_Reward_Coin_String"), null);

            openDialogButton.gameObject.SetActive(false);
            newGo.SetActive(false);
            outSideCollectProgress.gameObject.SetActive(false);
            dialog.SetActive(false);
            // The UI returns to its hidden state, and the fresh SelectWellFromServer reply
            // restores the well button and either the countdown or the ready state.
            reaminTimeLabel.gameObject.SetActive(true);
            okLabelGO.SetActive(false);

            SelectWellFromServer();

            DataAnalysisManager.Instance.OnCollectCoin(collectCoin);
        }
        else
        {
            collectButton.isEnabled = true;
        }
    }
}
