// Stand-in for 2D Toolkit: tk2dSpriteAnimator, which plays a sprite's animation clips (it keeps which clip plays
// and whether it is paused; no frames are drawn), and tk2dSpriteCollectionData, a collection of sprites.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] string defaultClipName = "";
    string mClipName;
    bool mPaused;

    public bool Paused { get { return mPaused; } }

    // Plays the clip playing last (the default one at first); a paused animation plays again.
    public void Play() { Play(mClipName ?? defaultClipName); }

    public void Play(string name)
    {
        mClipName = name;
        mPaused = false;
    }

    public void Pause() { mPaused = true; }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
