/*
 * Static bridge to Java: each method gets UnityPlayer.currentActivity and calls a named method on
 * it with its arguments. Both Java references are disposed through using blocks.
 */
using UnityEngine;

public class MiKitManager : MonoBehaviour {
	
	public static void mi_Init( string appId,string appKey ){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				jo.Call("mi_init",appId,appKey);
			}
		}
	}
	public static void mi_Login( string m_str ){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				jo.Call("mi_login",m_str);
			}
		}
		
	}
	
	/// <summary>
	/// m_int0 defaults to 1 and goes to the Java method unchanged, after orderId and productId.
	/// </summary>
	public static void mi_Buy( string orderId,string productId,int m_int0 = 1 ){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				jo.Call("mi_buy",orderId,productId,m_int0);
			}
		}
	}

}
