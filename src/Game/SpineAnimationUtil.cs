/*
 * SkeletonGraphic extensions that play a named Spine animation on a track, with an optional
 * callback on completion, and clear a track by mixing to an empty animation.
 */
using Spine.Unity;
using UnityEngine;

namespace Game
{
    public static class SpineAnimationUtil
    {
        public static void PlayAnim(this SkeletonGraphic target, string animName, System.Action callback = null,
            bool isLoop = false, int trackIndex = 0)
        {
            if (target == null)
            {
                return;
            }

            var trackEntry = target.AnimationState.SetAnimation(trackIndex, animName, isLoop);
            Spine.AnimationState.TrackEntryDelegate handler = null;
            // The handler removes itself on its first Complete, so a looping animation fires the
            // callback only once.
            handler = e =>
            {
                callback?.Invoke();
                e.Complete -= handler;
            };
            trackEntry.Complete += handler;
        }

        public static void StopAnim(this SkeletonGraphic target, int trackIndex = 0, float mixDuration = 0)
        {
            target.AnimationState.SetEmptyAnimation(trackIndex, mixDuration);
        }
    }
}
