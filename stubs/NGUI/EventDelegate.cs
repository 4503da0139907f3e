// Stand-in for NGUI: EventDelegate, a callback that a button, toggle, slider or tween calls from its list
// (onClick, onChange, onFinished). It keeps its target script and method name, so a copied object calls the copy.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Wraps a parameterless callback so it can be rebuilt: Resolve reuses the live delegate while its
/// target is the stored script, and otherwise finds the stored method name (instance, public or
/// not, no parameters) on that script by reflection, as after deserialization, which leaves
/// mCallback empty. A delegate whose target is no MonoBehaviour works only while its live delegate
/// exists. The list helpers match entries by target reference and method name, so adding a callback
/// twice keeps one entry.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCallback;
    public bool oneShot;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    void Set(Callback call)
    {
        mCallback = call;
        mTarget = call == null ? null : call.Target as MonoBehaviour;
        mMethodName = call == null ? null : call.Method.Name;
    }

    Callback Resolve()
    {
        if (mCallback != null && (mTarget == null || ReferenceEquals(mCallback.Target, mTarget))) return mCallback;
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return mCallback;
        MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
            null, Type.EmptyTypes, null);
        mCallback = m == null ? null : (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
        return mCallback;
    }

    public bool isValid
    {
        get
        {
            if (mCallback != null && mCallback.Target == null) return true;
            if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
            return Resolve() != null;
        }
    }

    public bool Execute()
    {
        if (!isValid) return false;
        Callback call = Resolve();
        if (call == null) return false;
        call();
        return true;
    }

    bool Matches(Callback call)
    {
        if (call == null) return false;
        if (mCallback != null && mCallback.Equals(call)) return true;
        return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    public override bool Equals(object obj)
    {
        Callback call = obj as Callback;
        if (call != null) return Matches(call);
        EventDelegate other = obj as EventDelegate;
        if (other == null) return false;
        return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName
            && (mTarget != null || Equals(mCallback, other.mCallback));
    }

    public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

    // Calls each valid delegate of the list in turn; one-shot delegates leave the list once called.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null) { i++; continue; }
            try { del.Execute(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
            if (i >= list.Count || list[i] != del) continue;
            if (del.oneShot) { list.RemoveAt(i); continue; }
            i++;
        }
    }

    // Empties the list and puts the callback in it.
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    // Adds the callback unless the list holds it already.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate del in list)
            if (del != null && del.Matches(callback)) return del;
        EventDelegate added = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(added);
        return added;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate del in list)
            if (del != null && del.Equals(ev)) return;
        EventDelegate copy = new EventDelegate { mTarget = ev.mTarget, mMethodName = ev.mMethodName, mCallback = ev.mCallback, oneShot = oneShot };
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
