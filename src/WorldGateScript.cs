using UnityEngine;

/// <summary>
/// Holds only the gate ID for the world map.
/// </summary>
public class WorldGateScript : MonoBehaviour {

    public int gateID;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
