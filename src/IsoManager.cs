using UnityEngine;

/// <summary>
/// The level's isometric view: the camera that shows the battlefield, which the in-level bars
/// follow their units with. Without one set, it is the main camera.
/// </summary>
public class IsoManager : MonoBehaviour
{
    [SerializeField]
    private Camera isoCamera;

    static IsoManager instance;

    public static IsoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("IsoManager").AddComponent<IsoManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public Camera IsoCamera
    {
        get
        {
            if (isoCamera == null)
            {
                isoCamera = Camera.main;
            }
            return isoCamera;
        }
    }
}
