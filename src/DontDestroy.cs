using UnityEngine;

public class DontDestroy : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
}
