using UnityEngine;

/// <summary>
/// The drawn object of a unit, a decal or an effect. The GameObject this sits on stands at the
/// unit's 3D pose; what the level camera sees is RenderObj, an instance of RenderPrefab kept on the
/// iso plane: each frame it is put at the projection of this object's position, turned as the iso
/// camera sees this object's rotation, scaled with it, and tinted with CurColor. It shows only
/// while this renderer is enabled and active. When this renderer goes, a model goes with it while
/// an effect (one with a ParticleAutoDestroy) is let finish its cycle; when the drawn object goes
/// by itself (an effect that has played out), this object goes too.
/// </summary>
public class IsoRenderer : MonoBehaviour
{
    [SerializeField]
    private Transform renderPrefab;

    [System.NonSerialized]
    public Transform RenderObj;

    private Color curColor = Color.white;
    private bool awoken;
    private bool drawn;

    /// <summary>
    /// Setting another prefab on a live renderer replaces its drawn object at once.
    /// </summary>
    public Transform RenderPrefab
    {
        get { return renderPrefab; }
        set
        {
            renderPrefab = value;
            if (awoken)
                Build();
        }
    }

    public Color CurColor
    {
        get { return curColor; }
        set
        {
            curColor = value;
            Tint();
        }
    }

    void Awake()
    {
        awoken = true;
        Build();
    }

    void OnEnable()
    {
        if (RenderObj != null)
        {
            Place();
            RenderObj.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (RenderObj != null)
            RenderObj.gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (drawn && RenderObj == null)
        {
            Destroy(gameObject);
            return;
        }
        Place();
    }

    void OnDestroy()
    {
        Release();
    }

    void Build()
    {
        Release();
        if (renderPrefab == null)
            return;
        RenderObj = (Transform)Object.Instantiate(renderPrefab);
        drawn = true;
        Place();
        Tint();
        RenderObj.gameObject.SetActive(enabled && gameObject.activeInHierarchy);
    }

    void Release()
    {
        if (RenderObj == null)
        {
            RenderObj = null;
            drawn = false;
            return;
        }
        ParticleAutoDestroy effect = RenderObj.GetComponent<ParticleAutoDestroy>();
        if (effect != null && RenderObj.gameObject.activeSelf)
            effect.StopLooping();
        else
            Destroy(RenderObj.gameObject);
        RenderObj = null;
        drawn = false;
    }

    void Place()
    {
        if (RenderObj == null)
            return;
        RenderObj.position = IsoUtility.Vec3DToIso(transform.position);
        RenderObj.rotation = Quaternion.Inverse(IsoUtility.ViewRotation) * transform.rotation;
        RenderObj.localScale = transform.lossyScale;
    }

    void Tint()
    {
        if (RenderObj == null)
            return;
        foreach (Renderer r in RenderObj.GetComponentsInChildren<Renderer>(true))
            r.material.color = curColor;
    }
}
