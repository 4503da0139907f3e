/*
 * Passes a billing code, a GameObject name and a script name from Unity to the current Android
 * activity's Java method DxpayPage, using one lazily created shared instance.
 */
using UnityEngine;
public class DxBillingAndroid
{
	private static DxBillingAndroid _instance;
	public class BillingResult{
		public const string SUCCESS = "1";
		public const string CANCELLED = "0";
	}
	public DxBillingAndroid()
	{
	}
	
	public static DxBillingAndroid Instance {
		get {
			// Created on first access; later calls return the same object.
			if	(_instance ==null ) {
                _instance = new DxBillingAndroid();
			}
			return _instance; 
		}
	}
	
	public void DoBilling(string code, string gameObject, string runtimeScript)
	{
		Debug.Log("SDK Ready~~~~~");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// Gets the activity that the Unity player runs in; DxpayPage is called on that object.
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("DxpayPage",code, gameObject, runtimeScript);
	}
}
