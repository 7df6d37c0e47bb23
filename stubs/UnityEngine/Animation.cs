// Stand-in for Unity's Animation: a clip plays for a set length then stops, so in/out animations end.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal string name;
        internal float time;
        internal bool playing;
        public float speed = 1f;
        internal float length = Animation.ClipLength;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Every clip lasts this fixed half second here, whatever its AnimationClip holds, whereas
        /// Unity uses the length of the clip itself.
        /// </summary>
        internal const float ClipLength = 0.5f;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly Queue<string> queued = new Queue<string>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.playing; }

        public void AddClip(AnimationClip clip, string newName) { this[newName].playing = false; }
        public void RemoveClip(string clipName) { states.Remove(clipName); }

        public bool Play(string name)
        {
            Stop();
            AnimationState s = this[name];
            s.playing = true;
            s.time = 0;
            return true;
        }

        /// <summary>
        /// The fade length is ignored and the clip starts at once, unlike Unity, which blends into
        /// it over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void PlayQueued(string name) { if (isPlaying) queued.Enqueue(name); else Play(name); }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) s.playing = false;
            queued.Clear();
        }

        internal override void EngineUpdate()
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing).ToList())
            {
                s.time += Time.deltaTime * System.Math.Abs(s.speed);
                if (s.time >= s.length) s.playing = false;
            }
            if (!isPlaying && queued.Count > 0) Play(queued.Dequeue());
        }
    }
}
