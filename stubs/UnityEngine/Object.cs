// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceID = 1;
        [NonSerialized] internal int instanceID;
        string objectName = "";
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool keepOnLoad;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            if (instanceID == 0) instanceID = nextInstanceID++;
            return instanceID;
        }

        /// <summary>
        /// Unity shows the full type name with its namespace, as in "Cube
        /// (UnityEngine.GameObject)", while this stub prints only the short name.
        /// </summary>
        public override string ToString() { return objectName + " (" + GetType().Name + ")"; }

        public override int GetHashCode() { return GetInstanceID(); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null) return false;
            return this == o;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Objects go at the end of the frame (or once t seconds have passed).
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null)
            {
                // Unity applies DontDestroyOnLoad only to root objects and warns otherwise, while
                // this stub marks the root of whatever hierarchy holds the target.
                go.transform.root.gameObject.keepOnLoad = true;
                return;
            }
            target.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.SceneObjectsOfType(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>(EngineLoop.SceneObjectsOfType(type));
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return result as Object[] ?? found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in EngineLoop.SceneObjectsOfType(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        internal virtual void OnDestroyed() { }
    }

    // Thrown when a destroyed object is used, as the engine does.
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSave = 52,
        HideAndDontSave = 61
    }

    // Instantiate: copies a game object and its children with their components, pointing
    // references inside the copied hierarchy at the copies, as the engine does.
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject;
            Component sourceComp = original as Component;
            if (sourceGo == null && sourceComp == null)
            {
                // Copies every field as it is, so nested serializable class instances end up
                // shared by source and copy, while Unity duplicates them through serialization.
                Object copy = (Object)CopyFields(original, new Dictionary<object, object>(), false);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (sourceGo == null) sourceGo = sourceComp.gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject cloneGo = CloneHierarchy(sourceGo, map);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyInto(pair.Key, pair.Value, map);
            }
            Transform t = cloneGo.transform;
            t.SetParentInternal(parent);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            EngineLoop.RegisterHierarchy(cloneGo);
            if (sourceComp != null) return (Object)map[sourceComp];
            return cloneGo;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.activeSelfField = source.activeSelfField;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.name = c.name;
                map[c] = cc;
                copy.AttachComponent(cc);
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneHierarchy(st.GetChild(i).gameObject, map);
                child.transform.SetParentInternal(ct);
            }
            return copy;
        }

        static void CopyInto(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            // Delegates are handed over as the same reference here, as are values of
            // non-serializable classes and multi-dimensional arrays below. Unity serializes none
            // of these, so its clones keep what their own initializers set.
            if (value is Object || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate) return value;
            if (value is Array)
            {
                Array a = (Array)value;
                if (a.Rank != 1) return a.Clone();
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            if (vt.IsValueType || !vt.IsSerializable) return value;
            return CopyFields(value, map, true);
        }

        static object CopyFields(object source, Dictionary<object, object> map, bool remap)
        {
            object copy = RuntimeHelpers.GetUninitializedObject(source.GetType());
            for (Type t = source.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, remap ? Remap(f.GetValue(source), map) : f.GetValue(source));
            if (copy is Object) { ((Object)copy).destroyed = false; ((Object)copy).instanceID = 0; ((Object)copy).keepOnLoad = false; }
            return copy;
        }
    }
}
