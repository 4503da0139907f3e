using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this does nothing at runtime.
/// </summary>
public class TempleGuanyin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
