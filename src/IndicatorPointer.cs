/*
 * Keeps this marker at the indicator's offset from the UI camera, clamped to a box just inside the
 * view, and returns it to its start position when no UI camera exists. IsInUIScreen tests whether
 * a point lies within ±aspect horizontally and ±1 vertically around that camera.
 */
using UnityEngine;

public class IndicatorPointer : MonoBehaviour
{    
    public Transform indicator;
    Vector3 oriPos = Vector3.zero;
    
    void Start()
    {
        oriPos = transform.position;
    }
    
    void Update()
    {           
        if (UICamera.currentCamera != null)
        {
            Vector3 pos = indicator.position - UICamera.currentCamera.transform.position;
            Vector3 screenPos = pos;
            // Clamped to ±0.87 vertically and ±0.89 × aspect horizontally; at 16:9 the horizontal
            // limit is about ±1.58.
            screenPos.y = Mathf.Clamp(screenPos.y, -0.87f, .87f);
            screenPos.x = Mathf.Clamp(screenPos.x, -0.89f * Screen.width / Screen.height, 0.89f * Screen.width / Screen.height);
            
            transform.position = UICamera.currentCamera.transform.position + screenPos;
        }
        else
        {
            transform.position = oriPos;
        }
    }
    
    /// <summary>
    /// 是否在UI区域内.
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool IsInUIScreen(Vector3 pos)
    {
        if (UICamera.currentCamera == null)
            return false;
        pos -= UICamera.currentCamera.transform.position;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        if (pos.x > screenRatio || pos.x < -1 * screenRatio)
            return false;
        if (pos.y > 1 || pos.y < -1)
            return false;
        return true;
    }
}
