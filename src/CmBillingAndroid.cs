using UnityEngine;

/// <summary>
/// China Mobile carrier billing, done by the Android activity like the other carrier billings
/// (DxBillingAndroid, UniPayBillingAndroid). The activity answers by sending
/// "payCode|result" to the named method of the named GameObject; result "1" is paid. Where there
/// is no Android activity, there is no carrier billing, and the answer is "not paid" at once.
/// </summary>
public class CmBillingAndroid
{
    /// <summary>
    /// The carrier SDK's result for a billing that failed.
    /// </summary>
    const string ResultFailed = "2";

    private static CmBillingAndroid _instance;

    public static CmBillingAndroid Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CmBillingAndroid();
            }
            return _instance;
        }
    }

    public void InitializeApp()
    {
        CurrentActivity().Call("CmInitializeApp");
    }

    /// <summary>
    /// Buys the item of the pay code; useSms and isRepeated are passed to the carrier SDK as they
    /// are, cpParam is the game's own tag for the payment.
    /// </summary>
    public void DoBilling(bool useSms, bool isRepeated, string payCode, string cpParam, string gameObject, string runtimeScript)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            GameObject receiver = GameObject.Find(gameObject);
            if (receiver != null)
            {
                receiver.SendMessage(runtimeScript, payCode + "|" + ResultFailed, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        CurrentActivity().Call("CmpayPage", useSms, isRepeated, payCode, cpParam, gameObject, runtimeScript);
    }

    static AndroidJavaObject CurrentActivity()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
