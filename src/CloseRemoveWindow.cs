using UnityEngine;

/// <summary>
/// Hides the linked remove-ads window when clicked.
/// </summary>
public class CloseRemoveWindow : MonoBehaviour {
	
	public GameObject RemoveWindow;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		RemoveWindow.SetActive(false);

	}
}
