/*
 * Keyboard test for PopupLayer: A and S pop up dlg1 or dlg2, Q closes the top popup, and W closes
 * every popup. Each key is checked separately, so several can act in one frame.
 */
using UnityEngine;

public class SimpleTest_Main : MonoBehaviour {

    public Transform dlg1;
    public Transform dlg2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            PopupLayer.Instance.PopupModelView(null, dlg1, true);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            PopupLayer.Instance.PopupModelView(null, dlg2, true);
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            PopupLayer.Instance.ClosePopupModelView();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            PopupLayer.Instance.CloseAllModelViews();
        }
	}
}
