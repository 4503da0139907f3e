// Stand-in for the Unity engine: Component and Behaviour, the parts a GameObject holds.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject attachedTo;

        public GameObject gameObject { get { return attachedTo; } }

        // A component's name is its GameObject's, as in the engine.
        public override string name
        {
            get { return attachedTo == null ? base.name : attachedTo.name; }
            set { if (attachedTo == null) base.name = value; else attachedTo.name = value; }
        }
        public Transform transform { get { return attachedTo == null ? null : attachedTo.transform; } }

        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
        public Component GetComponent(string type) { return attachedTo.GetComponent(type); }
        public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }
        public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return attachedTo.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return attachedTo.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return attachedTo.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return attachedTo.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return attachedTo.CompareTag(tag); }

        public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { attachedTo.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { attachedTo.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { attachedTo.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { attachedTo.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { attachedTo.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { attachedTo.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { attachedTo.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (attachedTo != null && attachedTo.inScene) EngineLoop.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && attachedTo != null && attachedTo.activeInHierarchy; } }
    }
}
