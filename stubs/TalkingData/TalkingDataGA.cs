// Stand-in for the TalkingData game analytics SDK for Unity: TalkingDataGA (session, custom
// events), TDGAAccount, AccountType, TDGAVirtualCurrency, TDGAItem and TDGAMission. Each call is
// recorded in the log and nothing more.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AccountType
{
    ANONYMOUS
}

public static class TalkingDataGA
{
    /// <summary>
    /// The appId is neither used nor logged here, and no session starts; the SDK needs the app ID
    /// to start its session with TalkingData.
    /// </summary>
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingData.OnStart(channel " + channelId + ")");
    }

    public static void OnEnd()
    {
        Debug.Log("TalkingData.OnEnd()");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        string values = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("TalkingData.OnEvent(" + actionId + ", {" + values + "})");
    }
}

public class TDGAAccount
{
    readonly string accountId;

    TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TalkingData.SetAccount(" + accountId + ")");
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        Debug.Log("TalkingData.SetAccountType(" + accountId + ", " + type + ")");
    }

    public void SetGameServer(string gameServer)
    {
        Debug.Log("TalkingData.SetGameServer(" + accountId + ", " + gameServer + ")");
    }

    public void SetLevel(int level)
    {
        Debug.Log("TalkingData.SetLevel(" + accountId + ", " + level + ")");
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType,
        double virtualCurrencyAmount, string paymentType)
    {
        Debug.Log("TalkingData.OnChargeRequest(" + orderId + ", " + iapId + ", " + currencyAmount + " " + currencyType
            + ", " + virtualCurrencyAmount + ", " + paymentType + ")");
    }

    public static void OnChargeSuccess(string orderId)
    {
        Debug.Log("TalkingData.OnChargeSuccess(" + orderId + ")");
    }

    public static void OnReward(double virtualCurrencyAmount, string reason)
    {
        Debug.Log("TalkingData.OnReward(" + virtualCurrencyAmount + ", " + reason + ")");
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        Debug.Log("TalkingData.OnPurchase(" + item + ", " + itemNumber + ", " + priceInVirtualCurrency + ")");
    }

    public static void OnUse(string item, int itemNumber)
    {
        Debug.Log("TalkingData.OnUse(" + item + ", " + itemNumber + ")");
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        Debug.Log("TalkingData.OnBegin(" + missionId + ")");
    }

    public static void OnCompleted(string missionId)
    {
        Debug.Log("TalkingData.OnCompleted(" + missionId + ")");
    }

    public static void OnFailed(string missionId, string cause)
    {
        Debug.Log("TalkingData.OnFailed(" + missionId + ", " + cause + ")");
    }
}
