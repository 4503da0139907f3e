// Stand-in for NGUI: UICamera, the script on a UI camera that sends touch events (OnPress, OnClick, OnDrag) to the
// object touched, by name through SendMessage. Tap and Drag are the touches on widgets, given the object under the
// finger; they say through current, currentCamera and hoveredObject who was touched. A touch handed to the device
// (Input) only makes the UI camera the camera of the last event.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public bool useMouse = true;
    public bool useTouch = true;

    // The UICamera sending the current event (null between events).
    public static UICamera current;
    // The camera of the last event.
    public static Camera currentCamera;
    // The object under the last touch.
    public static GameObject hoveredObject;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    // The camera of the first enabled UICamera of the scene.
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = FirstEnabled();
            return ui == null ? null : ui.cachedCamera;
        }
    }

    static UICamera FirstEnabled()
    {
        foreach (UICamera ui in FindObjectsOfType<UICamera>())
            if (ui.enabled) return ui;
        return null;
    }

    // Sends an event to an active object's scripts.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // The UICamera that takes touches on the object: the one above it, else one whose camera draws its layer.
    static UICamera CameraFor(GameObject go)
    {
        UICamera ui = NGUITools.FindInParents<UICamera>(go);
        if (ui != null) return ui;
        foreach (UICamera c in FindObjectsOfType<UICamera>())
            if ((c.cachedCamera.cullingMask & (1 << go.layer)) != 0) return c;
        return null;
    }

    // Whether a touch on the object reaches it: it is active, its collider (if any) is on, and its UICamera takes touches.
    static UICamera Touchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return null;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return null;
        UICamera ui = CameraFor(go);
        if (ui == null || !ui.enabled || !ui.gameObject.activeInHierarchy || !(ui.useTouch || ui.useMouse)) return null;
        return ui;
    }

    // A finger put down on the object and lifted: OnPress(true), OnPress(false), OnClick. False when it doesn't reach.
    public static bool Tap(GameObject go)
    {
        UICamera ui = Touchable(go);
        if (ui == null) return false;
        Begin(ui, go);
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        current = null;
        return true;
    }

    // A finger put down on the object, moved by delta and lifted: OnPress(true), OnDrag(delta), OnPress(false).
    public static bool Drag(GameObject go, Vector2 delta)
    {
        UICamera ui = Touchable(go);
        if (ui == null) return false;
        Begin(ui, go);
        Notify(go, "OnPress", true);
        Notify(go, "OnDrag", delta);
        Notify(go, "OnPress", false);
        current = null;
        return true;
    }

    static void Begin(UICamera ui, GameObject go)
    {
        current = ui;
        currentCamera = ui.cachedCamera;
        hoveredObject = go;
    }

    // A touch or click handed to the device goes through the UI cameras first: each one's raycast makes it the camera
    // of the last event, as NGUI's does, whether or not it hits a widget.
    void Update()
    {
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) currentCamera = cachedCamera;
    }

    void OnDestroy()
    {
        if (current == this) current = null;
    }
}
