using UnityEngine;
using System.Collections;

public class UpBottomTimeControl : MonoBehaviour {


	public bool btDown;
	// Use this for initialization
	void Start () {

		btDown = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Re-enables the button after the given delay and turns off its click sound.
	/// </summary>
	public IEnumerator UpBtTimeControl(float time){
		yield return new WaitForSeconds(time);
		btDown = true;
		gameObject.GetComponent<BoxCollider>().enabled = true;		
		gameObject.GetComponent<UIPlaySound>().enabled = false;
	}
}
