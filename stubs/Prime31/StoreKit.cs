// Stand-in for Prime31's StoreKit (App Store billing) plugin: StoreKitManager and
// StoreKitEventListener (their Instance and PrintLog), StoreKitProduct and StoreKitTransaction.
// There is no App Store here: nothing is ever bought through it.
using UnityEngine;

public class StoreKitProduct
{
    public string price;
    public string currencySymbol;
    public string currencyCode;
}

public class StoreKitTransaction
{
}

public class StoreKitManager : MonoBehaviour
{
    static StoreKitManager instance;

    public static StoreKitManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("StoreKitManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreKitManager>();
            }
            return instance;
        }
    }

    public void PrintLog()
    {
        Debug.Log("StoreKitManager: no App Store on this platform, nothing can be bought");
    }
}

public class StoreKitEventListener : MonoBehaviour
{
    static StoreKitEventListener instance;

    public static StoreKitEventListener Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("StoreKitEventListener");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreKitEventListener>();
            }
            return instance;
        }
    }

    public void PrintLog()
    {
        Debug.Log("StoreKitEventListener: listening, no App Store events will come");
    }
}
