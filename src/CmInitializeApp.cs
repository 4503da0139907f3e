/*
 * On Android, when the server manager's cooperator ID is "7", initializes the Android billing
 * component at Awake.
 */
using UnityEngine;

public class CmInitializeApp : MonoBehaviour
{
	void Awake ()
	{
        if (Application.platform == RuntimePlatform.Android && ServerManager.cooperatorID == "7")
        {
            CmBillingAndroid.Instance.InitializeApp();
        }
    }
}

/*这个script用于在CM移动MM的初始化，有此script才会调用CmBillingAndroid的相应代码*/
