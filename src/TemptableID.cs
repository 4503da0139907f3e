using UnityEngine;

public class TemptableID : MonoBehaviour {

	/// <summary>
	/// The temple id that TempleEnterController copies into TempleData.
	/// </summary>
	public int buttomId;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
