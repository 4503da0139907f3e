using UnityEngine;

/// <summary>
/// Holds the cost, title and free labels for one ability button.
/// </summary>
public class AbilityButton : MonoBehaviour {
	public UILabel cost;
	public UILabel title;
	public UILabel free;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
