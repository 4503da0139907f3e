using UnityEngine;

/// <summary>
/// Sits on an effect and removes it once it has played out: when none of its particle systems
/// loops any more and the longest of them has run its duration. A looping effect (or one with no
/// particle systems, which has nothing to time) stays until StopLooping, after which its current
/// cycle runs out.
/// </summary>
public class ParticleAutoDestroy : MonoBehaviour
{
    private float endTime = float.PositiveInfinity;
    private bool stopped;

    void Start()
    {
        if (stopped)
            return;
        bool looping;
        float duration = LongestDuration(out looping);
        if (!looping && GetComponentsInChildren<ParticleSystem>(true).Length > 0)
            endTime = Time.time + duration;
    }

    void Update()
    {
        if (Time.time >= endTime)
            Destroy(gameObject);
    }

    /// <summary>
    /// Lets the effect finish the cycle it is in and go.
    /// </summary>
    public void StopLooping()
    {
        if (stopped)
            return;
        stopped = true;
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            system.loop = false;
        bool looping;
        endTime = Time.time + LongestDuration(out looping);
    }

    float LongestDuration(out bool looping)
    {
        looping = false;
        float longest = 0f;
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
        {
            looping |= system.loop;
            longest = Mathf.Max(longest, system.duration);
        }
        return longest;
    }
}
