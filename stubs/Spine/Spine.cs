// Stand-in for the Spine runtime (Spine, Spine.Unity, Spine.Unity.AttachmentTools): animations without data that complete at the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal bool loop;
        internal int startFrame;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private static readonly List<AnimationState> _playing = new List<AnimationState>();
        private static bool _registered;
        private static int _frame;
        private readonly SortedDictionary<int, TrackEntry> _tracks = new SortedDictionary<int, TrackEntry>();
        internal Component owner;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (!_registered)
            {
                _registered = true;
                Player.Register(200, Tick);
                Player.Resetting += () => _playing.Clear();
            }
            var entry = new TrackEntry { loop = loop, startFrame = _frame };
            _tracks[trackIndex] = entry;
            if (!_playing.Contains(this))
            {
                _playing.Add(this);
            }
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, "<empty>", false);

        // Each entry set before this frame completes: a looping one every frame, a single one once, then leaves its track.
        // All due entries are collected first, so a callback that hides another object doesn't hold back its completion.
        private static void Tick()
        {
            var due = new List<(AnimationState s, int key, TrackEntry e)>();
            foreach (AnimationState s in _playing.ToArray())
            {
                if (s.owner == null || s._tracks.Count == 0)
                {
                    _playing.Remove(s);
                    continue;
                }
                if (s.owner is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                foreach (var pair in s._tracks)
                {
                    if (pair.Value.startFrame < _frame)
                    {
                        due.Add((s, pair.Key, pair.Value));
                    }
                }
            }
            foreach (var (s, key, e) in due)
            {
                if (!s._tracks.TryGetValue(key, out TrackEntry cur) || cur != e)
                {
                    continue;
                }
                if (!e.loop)
                {
                    s._tracks.Remove(key);
                }
                try
                {
                    e.OnComplete();
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            _frame++;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private Spine.AnimationState _state;

        public float timeScale = 1f;

        public RectTransform rectTransform => transform as RectTransform;

        // A copy made by Instantiate gets its own state.
        public Spine.AnimationState AnimationState
        {
            get
            {
                if (_state == null || !ReferenceEquals(_state.owner, this))
                {
                    _state = new Spine.AnimationState { owner = this };
                }
                return _state;
            }
        }
    }
}

namespace Spine.Unity.AttachmentTools
{
    // The namespace is only imported by src; nothing in it is called.
    public static class AtlasUtilities
    {
    }
}
