/*
 * On each left mouse press, logs the object UICamera reports as hovered. When nothing is hovered,
 * it casts a ray from cam through the cursor, up to 100 units, and logs the name of the collider
 * it hits.
 */
using UnityEngine;

public class SimpleTest_A : MonoBehaviour {

	public Camera cam;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetMouseButtonDown(0))
        {
            OutLog.Instance.Log(" Hover = " + UICamera.hoveredObject);
            if(UICamera.hoveredObject == null)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 100f))
                {
                    OutLog.Instance.Log(" Hit = " + hit.collider.name);
                }
            }
        }
	}

    public void RotateTarget()
    {
    }

    /// <summary>
    /// Logs the value 1 as a warning.
    /// </summary>
    public void OnClick()
    {
        Debug.LogWarning(1);
    }
}
