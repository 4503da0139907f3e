using UnityEngine;

/// <summary>
/// The sound clips of the "Audio" asset bundle, kept on the bundle's "SFXList" object.
/// </summary>
public class SFXList : MonoBehaviour
{
    public AudioClip[] clips;
}
