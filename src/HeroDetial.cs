using UnityEngine;

/// <summary>
/// Detail view that removes itself when closed.
/// </summary>
public class HeroDetial : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Destroys the whole detail object, not just hiding it.
	/// </summary>
	void CloseButton(){
		Destroy(gameObject);
	}
}
