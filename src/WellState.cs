using UnityEngine;

public class WellState : MonoBehaviour {

	public WellController wellCs;
	// Use this for initialization
	void Start () {


	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Disabling and enabling both set clickState to true, so the well can be clicked again.
	/// </summary>
	void OnDisable(){
		wellCs.clickState = true;
	}
	void OnEnable(){
		wellCs.clickState = true;
	}
 

}
