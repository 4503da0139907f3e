// Stand-in for the Unity engine: Animation, AnimationState, AnimationClip and Animator keep play state: a clip
// plays until its length has passed (for ever when it loops).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode { get; set; }
    }

    // Serializable so that a copied Animation (Instantiate) gets its own states of the same clips.
    [Serializable]
    public class AnimationState
    {
        internal float startedAt = float.NegativeInfinity;
        internal bool playing;

        public AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            speed = 1f;
            weight = 1f;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float speed { get; set; }
        public float weight { get; set; }
        public bool enabled { get { return playing; } set { playing = value; } }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 1f : clip.length; } }
        public int layer { get; set; }

        public float time
        {
            get { return playing ? (Time.time - startedAt) * speed : 0f; }
            set { startedAt = Time.time - (speed == 0f ? 0f : value / speed); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        internal bool IsRunning(WrapMode ownerWrap)
        {
            if (!playing) return false;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : ownerWrap;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            if (speed == 0f) return true;
            if (Mathf.Abs(time) < length) return true;
            playing = false;
            return false;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>(); // copied with the object, as its clips are
        readonly Queue<string> queued = new Queue<string>();

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                return null;
            }
        }

        AnimationState StateFor(string name)
        {
            AnimationState s = this[name];
            if (s == null)
            {
                s = new AnimationState(name, new AnimationClip { name = name });
                states.Add(s);
            }
            return s;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState(newName, clip));
        }

        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public int GetClipCount() { return states.Count; }

        public bool isPlaying
        {
            get
            {
                RunQueue();
                foreach (AnimationState s in states) if (s.IsRunning(wrapMode)) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            RunQueue();
            AnimationState s = this[name];
            return s != null && s.IsRunning(wrapMode);
        }

        public bool Play() { return clip != null ? Play(clip.name) : false; }
        /// <summary>
        /// The PlayMode is ignored: every other state stops, as with StopAll, where Unity by
        /// default stops only the states on the same layer.
        /// </summary>
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }

        /// <summary>
        /// Unlike Unity, a name with no clip still plays here, through a new one-second clip made
        /// for it by StateFor, and Play always returns true. Unity returns false for a name it has
        /// no clip for, and it does not rewind a clip that is already playing, where this always
        /// restarts it from time 0.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (AnimationState other in states) other.playing = false;
            queued.Clear();
            AnimationState s = StateFor(animation);
            s.playing = true;
            s.startedAt = Time.time;
            return true;
        }

        /// <summary>
        /// The fade length is ignored: the switch is at once, where Unity blends the clips over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

        // A queued clip starts once the clips now playing have finished.
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !AnyRunning()) Play(animation);
            else queued.Enqueue(animation);
            return StateFor(animation);
        }

        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

        bool AnyRunning()
        {
            foreach (AnimationState s in states) if (s.IsRunning(wrapMode)) return true;
            return false;
        }

        void RunQueue()
        {
            if (queued.Count == 0 || AnyRunning()) return;
            string next = queued.Dequeue();
            Queue<string> rest = new Queue<string>(queued);
            Play(next);
            foreach (string r in rest) queued.Enqueue(r);
        }

        public void Stop()
        {
            foreach (AnimationState s in states) s.playing = false;
            queued.Clear();
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.playing = false;
        }

        /// <summary>
        /// Does nothing here, where Unity applies the current state of each clip to the object.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        /// <summary>
        /// No state machine runs: the values are only stored, so a trigger stays set, where Unity
        /// resets a trigger when a transition uses it.
        /// </summary>
        public void Play(string stateName) { parameters["state"] = stateName; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        // Leaves the recorder's playback mode; nothing is recorded here, so there is none to leave.
        public void StopPlayback() { }
    }
}
