using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the level's effects. An effect is the prefab of that name under Resources/VFX, drawn by
/// an IsoRenderer standing at the given 3D position and rotation, and it removes itself once
/// played out (every effect gets a ParticleAutoDestroy if its prefab has none). The returned
/// renderer lets the caller move, stop or remove a looping effect.
/// </summary>
public static class VFXPlayer
{
    const string VFXPath = "VFX/";

    /// <summary>
    /// The effects played as single ones, by name.
    /// </summary>
    static Dictionary<string, IsoRenderer> singles = new Dictionary<string, IsoRenderer>();

    /// <summary>
    /// With single, only one effect of this name is in play: it takes the place of the last one
    /// played so (the markers of the player's taps).
    /// </summary>
    public static IsoRenderer Play(string name, Vector3 position, Quaternion rotation, bool single = false)
    {
        GameObject holder = new GameObject(name);
        holder.transform.position = position;
        holder.transform.rotation = rotation;
        IsoRenderer renderer = holder.AddComponent<IsoRenderer>();

        GameObject prefab = Resources.Load(VFXPath + name, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            OutLog.Instance.LogError("Can't find the effect " + name);
            return renderer;
        }
        renderer.RenderPrefab = prefab.transform;
        if (renderer.RenderObj.GetComponent<ParticleAutoDestroy>() == null)
            renderer.RenderObj.gameObject.AddComponent<ParticleAutoDestroy>();

        if (single)
        {
            IsoRenderer last;
            if (singles.TryGetValue(name, out last) && last != null)
                Object.Destroy(last.gameObject);
            singles[name] = renderer;
        }
        return renderer;
    }
}
