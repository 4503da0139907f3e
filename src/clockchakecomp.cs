using UnityEngine;

/// <summary>
/// Locks the temple button while wuqiobj is active; this is checked once, at Start.
/// </summary>
public class clockchakecomp : MonoBehaviour {
    public GameObject wuqiobj;

    // Use this for initialization
    void Start () {

        if (wuqiobj != null)
        {

            if (wuqiobj.activeSelf)
            {
                gameObject.GetComponent<WorldMap_TempleBtnLock>().locked = true;
            }
        }
	}

    // Update is called once per frame
    void Update () {
    
    }
}
