using UnityEngine;

public class SingletonParent : MonoBehaviour {

    private static SingletonParent _instance;
    private Transform mTF;

    /// <summary> Global access point to the Singletons game object. This object will be created if it doesn't already exist. </summary>
    public static SingletonParent Instance 
    { 
        get 
        {
            // This function will make sure we only have one parent object, no matter how things happen.
            if (_instance == null) 
            {
                GameObject go = new GameObject("Singletons");
                _instance = go.AddComponent<SingletonParent>(); 
                DontDestroyOnLoad(go);
            }
            return _instance;
        } 
    }

	void Awake()
    {
        // Only the first instance to wake claims the static slot and survives scene loads; later
        // ones still cache their own transform.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        mTF = transform;
    }

    /// <summary> Create a new instance of the specified script class. </summary>

    public Component CreateSingleton(System.Type type)
    {
        // Each call adds a new child named after the type, so calling twice with one type gives
        // two objects.
        GameObject child = new GameObject(type.Name);
        child.transform.parent = mTF;
        return child.AddComponent(type);
    }
}
