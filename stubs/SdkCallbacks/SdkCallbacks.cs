// Part of the platform SDK stand-ins (Facebook, Prime31 billing, SponsorPay): hands an SDK's answer back on a later
// frame, from a GameObject kept across scenes, as the SDKs' native sides answer.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SdkCallbacks : MonoBehaviour
{
    static SdkCallbacks instance;
    readonly List<Action> pending = new List<Action>();

    internal static void Later(Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("SdkCallbacks");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<SdkCallbacks>();
        }
        instance.pending.Add(answer);
    }

    void Update()
    {
        Action[] due = pending.ToArray();
        pending.Clear();
        foreach (Action answer in due)
        {
            try { answer(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
