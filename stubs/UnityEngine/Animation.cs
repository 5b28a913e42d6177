// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState and AnimationClip (clips play for
// their length in game time; nothing moves), and AudioSource/AudioListener (no sound).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer, StopAll }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    [System.Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float normalizedTime;
        internal float startedAt;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip });
        }
        public AnimationClip GetClip(string clipName) { AnimationState s = this[clipName]; return s == null ? null : s.clip; }
        public AnimationState this[string clipName]
        {
            get { return states.Find(s => s.name == clipName); }
        }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        public bool Play(string clipName) { return Play(clipName, PlayMode.StopSameLayer); }
        /// <summary>
        /// The mode is ignored: the clip just replaces the playing one, whereas Unity's StopAll
        /// stops every state.
        /// </summary>
        public bool Play(string clipName, PlayMode mode)
        {
            AnimationState s = this[clipName];
            if (s == null) return false;
            playing = s;
            s.startedAt = Time.time - s.normalizedTime * s.length / System.Math.Max(s.speed, 0.0001f);
            s.normalizedTime = 0f;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend, unlike Unity, which fades over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string clipName) { if (playing == null || playing.name != clipName) Play(clipName); }
        public bool IsPlaying(string clipName)
        {
            return playing != null && playing.name == clipName && (Time.time - playing.startedAt) * playing.speed < playing.length;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
