using UnityEngine;

/// <summary>
/// Keeps a scroll list from going below a fixed height by easing it back each frame.
/// </summary>
public class FixedScrollPosition : MonoBehaviour {
    private Vector3 startPosition;  
    private Vector3 FixedPosition;      
    public float FixedPositonY = -372.7848f;      
    public float damp = 15f;      

    //let the scrool view locate the fixed position like this    
    //   0,-372.7848,0| 

    // Update is called once per frame  
    void Update () {      
        Vector3 currPosition = transform.localPosition;      
        // Only the downward side is corrected; positions at or above the limit are left alone.
        if(currPosition.y<FixedPositonY)      
        {          
            startPosition = transform.localPosition;      
            FixedPosition = new Vector3(transform.localPosition.x, FixedPositonY,transform.localPosition.z);  
            // Moves a part of the way each frame, e.g. damp 15 at 60 fps covers a quarter of the
            // gap, so the return is smooth and depends on frame rate.
            transform.localPosition = Vector3.Lerp(startPosition,FixedPosition,damp*Time.deltaTime);      
        }  
        }  
}
