/*
 * Starts Android billing by calling a Java method on the current Unity activity, and defines
 * string codes for billing results.
 */
using UnityEngine;

public class UniPayBillingAndroid
{
	public class BillingResult
	{
		public const string SUCCESS =  "1";
		public const string FAILED =  "2";
		public const string CANCELLED =  "3";
	}
	private static UniPayBillingAndroid _instance;
	
	public static UniPayBillingAndroid Instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = new UniPayBillingAndroid();
			}
			
			return _instance; 
		}
	}
	
	/// <summary>
	/// 购买指定的Code
    /// </summary>
    /// <param name="code">Code票据.</param>
	/// <param name="gameObject">返回结果的 GameObject 对象.</param>
	/// <param name="runtimeScript">返回结果使用的 Runtime 脚本名.</param>
	public void DoBilling(string code, string gameObject, string runtimeScript)
	{
		AndroidJavaClass androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject androidJO = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
		// The activity is passed to its own UnipayPage method along with the code and the caller's
		// GameObject and script names.
		androidJO.Call("UnipayPage", new object[] { androidJO, code, gameObject, runtimeScript });
	}
}
