// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimationClip and AnimationEvent: plays the clips its layout names and sends their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] _clips;

        public AnimationClip[] animationClips => _clips ?? new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        // Layout members: the clips (a trigger starts the clip of its name) and the clip played on enable (none when empty).
        public AnimationClip[] clips = new AnimationClip[0];
        public string defaultClip;

        private static readonly List<Animator> _playing = new List<Animator>();
        private static bool _registered;
        private RuntimeAnimatorController _controller;
        private AnimationClip _clip;
        private float _time;
        private bool _fresh;
        private int _plays;
        // Absorbs float drift of the summed frame times, so an event lands on its frame.
        private const float Eps = 1e-4f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                _controller ??= new RuntimeAnimatorController { name = name };
                _controller._clips = clips;
                return _controller;
            }
        }

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(defaultClip))
            {
                PlayClip(defaultClip);
            }
        }

        // Like Unity, a disabled Animator forgets its state; enabling it starts over from the default clip.
        private void OnDisable()
        {
            _clip = null;
            _plays++;
        }

        public void SetTrigger(string name)
        {
            PlayClip(name);
        }

        // Triggers start their clip at once, so there is nothing left to reset.
        public void ResetTrigger(string name)
        {
        }

        // Advances the playing clip by deltaTime seconds, as the player loop does each frame.
        public void Update(float deltaTime)
        {
            AnimationClip clip = _clip;
            int plays = _plays;
            if (clip == null || deltaTime < 0)
            {
                return;
            }
            float len = Math.Max(0f, clip.length);
            float from = _time;
            float to = _time + deltaTime;
            while (true)
            {
                bool end = to >= len;
                Fire(from, end ? float.MaxValue : to);
                if (_plays != plays)
                {
                    // An event started another clip (or the object was disabled).
                    return;
                }
                if (!end)
                {
                    _time = to;
                    return;
                }
                if (!clip.isLooping || len <= 0)
                {
                    _clip = null;
                    return;
                }
                to -= len;
                from = 0;
                _fresh = true;
            }
        }

        private void PlayClip(string clipName)
        {
            AnimationClip c = Array.Find(clips ?? new AnimationClip[0], k => k != null && k.name == clipName)
                ?? Array.Find(clips ?? new AnimationClip[0], k => k != null && string.Equals(k.name, clipName, StringComparison.OrdinalIgnoreCase));
            if (c == null)
            {
                return;
            }
            _clip = c;
            _plays++;
            _time = 0;
            _fresh = true;
            if (!_registered)
            {
                _registered = true;
                Player.Register(200, Tick);
                Player.Resetting += () => _playing.Clear();
            }
            if (!_playing.Contains(this))
            {
                _playing.Add(this);
            }
        }

        // Sends the events with from < time <= to (from itself too at the clip's start).
        private void Fire(float from, float to)
        {
            AnimationClip clip = _clip;
            int plays = _plays;
            bool fresh = _fresh;
            _fresh = false;
            var due = new List<AnimationEvent>();
            foreach (AnimationEvent e in clip.events ?? new AnimationEvent[0])
            {
                if (e != null && (e.time > from + Eps || fresh && e.time >= from) && e.time <= to + Eps)
                {
                    due.Add(e);
                }
            }
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (AnimationEvent e in due)
            {
                if (_plays != plays || _destroyed || string.IsNullOrEmpty(e.functionName))
                {
                    continue;
                }
                gameObject.SendMessage(e.functionName, e.stringParameter);
            }
        }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Animator a in _playing.ToArray())
            {
                if (a._destroyed || a._clip == null)
                {
                    _playing.Remove(a);
                }
                else if (a.isActiveAndEnabled)
                {
                    a.Update(dt);
                }
            }
        }
    }
}
