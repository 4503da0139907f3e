using System;
using System.Collections;
using System.Text;
using UnityEngine;
using DeJson;
using msg.to;

/// <summary>
/// Talks to the game's server. The interface commands of msg.RemotingCommandType go out as
/// GET ?act=interface.call&cmd=N&data=Base64(JSON); the center server under center/ sets up the
/// session used for orders and checks purchase receipts. The server's address is the PlayerPrefs
/// key "ServerUrl" (http://127.0.0.1:8000/ when it is not set).
/// Every reply goes to the caller's delegate as (status, text): status is null on success and the
/// error text otherwise.
/// </summary>
public class ServerManager : MonoBehaviour
{
    public delegate void ServerResponseDelegete(string status, string text);
    public delegate void AdPlanDelegete();

    /// <summary>
    /// The ad and store screens listen here for a confirmed remove-ads or double-coins purchase.
    /// </summary>
    public static event AdPlanDelegete closeAdPlan;
    public static event AdPlanDelegete doubleCoinsPurchaseCallBack;

    /// <summary>
    /// The state of the server as the last reply showed it: Normal when it answered, Maintenance
    /// on 503, NoNetWork when it could not be reached.
    /// </summary>
    public static ServerStatus serverStatus;

    public static class CONNECTION_SERVER_STATUS
    {
        public const ServerStatus ON = ServerStatus.Normal;
    }

    /// <summary>
    /// The ServerCooperator value of this build, as a string.
    /// </summary>
    public static string cooperatorID = "2";

    public static bool isQualaNexPlatform
    {
        get { return cooperatorID == ((int)ServerCooperator.QualaNex_iOS).ToString() || cooperatorID == ((int)ServerCooperator.QualaNex_Android).ToString(); }
    }

    public static bool isObsaLiaPlatform
    {
        get
        {
            return cooperatorID == ((int)ServerCooperator.ObsaLia_Android_Mobile).ToString()
                || cooperatorID == ((int)ServerCooperator.ObsaLia_Android_Unicom).ToString()
                || cooperatorID == ((int)ServerCooperator.ObsaLia_Android_Telecom).ToString();
        }
    }

    /// <summary>
    /// 4 is the one cooperator number ServerCooperator leaves out.
    /// </summary>
    public static bool isFeiLiuPlatform
    {
        get { return cooperatorID == "4"; }
    }

    public static string serverUrl
    {
        get { return PlayerPrefs.GetString("ServerUrl", "http://127.0.0.1:8000/"); }
    }

    /// <summary>
    /// Format string: {0} version, {1} cooperator, {2} device id, {3} language.
    /// </summary>
    public static string updateVersionUrl
    {
        get { return serverUrl + "?act=version.check&version={0}&coop={1}&device_id={2}&language={3}"; }
    }

    public static string getIAPConfUrl
    {
        get { return serverUrl + "?act=iap.conf&coop=" + cooperatorID; }
    }

    public static string getUpdateConfigXmlUrl
    {
        get { return serverUrl + "?act=update.config&coop=" + cooperatorID; }
    }

    private static ServerManager ins;

    public static ServerManager Instance
    {
        get
        {
            if (ins == null)
            {
                GameObject obj = new GameObject("ServerManager");
                DontDestroyOnLoad(obj);
                ins = obj.AddComponent<ServerManager>();
            }
            return ins;
        }
    }

    /// <summary>
    /// Both stay null until InitCenterServer has a session; callers wait for initCenterServerToMsg.
    /// </summary>
    public InitCenterServerToMsg initCenterServerToMsg;
    public InitLoginSessionToMsg initLoginSessionToMsg;

    /// <summary>
    /// The server's answer to the last receipt sent by ValidatingReceipts.
    /// </summary>
    public ValidateOrderToMsg validateOrderToMsg;

    private bool isInitCenterServer = false;

    /// <summary>
    /// Sends an interface command with its JSON body.
    /// </summary>
    public void GET(int cmd, string jsonData, ServerResponseDelegete callback)
    {
        string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonData));
        GET(serverUrl + "?act=interface.call&cmd=" + cmd + "&data=" + WWW.EscapeURL(data), callback);
    }

    public void GET(string url, ServerResponseDelegete callback)
    {
        StartCoroutine(Send(url, null, callback));
    }

    public void GetFriendList(string uuid, ServerResponseDelegete callback)
    {
        GET(serverUrl + "?act=friend.list&udid=" + WWW.EscapeURL(uuid), callback);
    }

    public void GetInvitations(string uuid, ServerResponseDelegete callback)
    {
        GET(serverUrl + "?act=friend.invitations&udid=" + WWW.EscapeURL(uuid), callback);
    }

    public void POSTinvite(string inviterUUID, string inviteeName, ServerResponseDelegete callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("inviter_udid", inviterUUID);
        form.AddField("invitee_nickname", inviteeName);
        StartCoroutine(Send(serverUrl + "?act=friend.invite", form, callback));
    }

    /// <summary>
    /// result is 1 to accept the invitation and -1 to turn it down.
    /// </summary>
    public void POSTDisposeInvite(string id, string inviteeUUID, int result, ServerResponseDelegete callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("invitee_udid", inviteeUUID);
        form.AddField("result", result);
        StartCoroutine(Send(serverUrl + "?act=friend.dispose", form, callback));
    }

    public void POSTSaveCard(string uuid, string cardInfo, ServerResponseDelegete callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("udid", uuid);
        form.AddField("cards", cardInfo);
        StartCoroutine(Send(serverUrl + "?act=card.save", form, callback));
    }

    public void PostSaveFragment(string uuid, int fragmentId, ServerResponseDelegete callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("udid", uuid);
        form.AddField("fragment_id", fragmentId);
        StartCoroutine(Send(serverUrl + "?act=fragment.save", form, callback));
    }

    private IEnumerator Send(string url, WWWForm form, ServerResponseDelegete callback)
    {
        WWW www = form == null ? new WWW(url) : new WWW(url, form);
        yield return www;
        NoteServerStatus(www.error);
        if (callback != null)
        {
            callback(www.error, www.text);
        }
    }

    /// <summary>
    /// An HTTP error ("404 Not Found") still means the server answered; any other error means it
    /// was not reached.
    /// </summary>
    private static void NoteServerStatus(string error)
    {
        if (error == null)
            serverStatus = ServerStatus.Normal;
        else if (error.StartsWith("503"))
            serverStatus = ServerStatus.Maintenance;
        else if (error.Length >= 3 && char.IsDigit(error[0]) && char.IsDigit(error[1]) && char.IsDigit(error[2]))
            serverStatus = ServerStatus.Normal;
        else
            serverStatus = ServerStatus.NoNetWork;
    }

    /// <summary>
    /// Asks the center server for its URLs, then for a login session of this device. Calls made
    /// while one is under way do nothing.
    /// </summary>
    public void InitCenterServer()
    {
        if (!isInitCenterServer)
        {
            StartCoroutine(DoInitCenterServer());
        }
    }

    private IEnumerator DoInitCenterServer()
    {
        isInitCenterServer = true;
        WWW www = new WWW(serverUrl + "center/init?coop=" + cooperatorID);
        yield return www;
        NoteServerStatus(www.error);
        if (www.error != null)
        {
            Debug.LogWarning("ServerManager---InitCenterServer---error:" + www.error);
            isInitCenterServer = false;
            yield break;
        }
        InitCenterServerToMsg center = new Deserializer().Deserialize<InitCenterServerToMsg>(www.text);

        WWW session = new WWW(center.get_session_url + "?device_id=" + WWW.EscapeURL(UUID.getUUID()));
        yield return session;
        NoteServerStatus(session.error);
        if (session.error == null)
        {
            InitLoginSessionToMsg login = new Deserializer().Deserialize<InitLoginSessionToMsg>(session.text);
            // The URLs are kept only with a session, since the order request needs both.
            if (login.return_code == 1)
            {
                initLoginSessionToMsg = login;
                initCenterServerToMsg = center;
            }
        }
        else
        {
            Debug.LogWarning("ServerManager---InitCenterServer---session error:" + session.error);
        }
        isInitCenterServer = false;
    }

    /// <summary>
    /// Sends a purchase receipt to the center server for checking. receiptIdx is the local order
    /// row it belongs to. Nothing is granted unless the server confirms it with ret 1.
    /// </summary>
    public void ValidatingReceipts(string receipt, string orderId, string productId, string receiptIdx, bool isLimitedGiftBag = true)
    {
        StartCoroutine(DoValidatingReceipts(receipt, orderId, productId, receiptIdx, isLimitedGiftBag));
    }

    private IEnumerator DoValidatingReceipts(string receipt, string orderId, string productId, string receiptIdx, bool isLimitedGiftBag)
    {
        if (initCenterServerToMsg == null)
        {
            while (isInitCenterServer)
                yield return null;
            if (initCenterServerToMsg == null)
                yield return StartCoroutine(DoInitCenterServer());
            if (initCenterServerToMsg == null)
            {
                Debug.LogWarning("ServerManager---ValidatingReceipts---no center server, receipt kept:" + receiptIdx);
                yield break;
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("session_id", initLoginSessionToMsg.session_id);
        form.AddField("server_id", initLoginSessionToMsg.server_id);
        form.AddField("order_id", orderId);
        form.AddField("product_id", productId);
        form.AddField("receipt", receipt);
        form.AddField("idx", receiptIdx);
        form.AddField("limited_gift_bag", isLimitedGiftBag ? 1 : 0);
        WWW www = new WWW(initCenterServerToMsg.get_pay_call_url, form);
        yield return www;
        NoteServerStatus(www.error);
        if (www.error != null)
        {
            Debug.LogWarning("ServerManager---ValidatingReceipts---error:" + www.error + ", receipt kept:" + receiptIdx);
            yield break;
        }
        validateOrderToMsg = new Deserializer().Deserialize<ValidateOrderToMsg>(www.text);
        if (validateOrderToMsg.ret == 1)
        {
            Debug.Log("ServerManager---ValidatingReceipts---confirmed:" + validateOrderToMsg.product_id + " gems:" + validateOrderToMsg.gems);
        }
        else
        {
            Debug.Log("ServerManager---ValidatingReceipts---refused:" + productId + " idx:" + receiptIdx);
        }
    }
}
