/*
 * Forwards trigger set and reset calls to the Animator found on this GameObject in Awake, and
 * re-raises each key passed to OnEvent, such as an animation event's, through OnFrameEvent.
 */
using System;
using UnityEngine;

namespace Game
{
    public class AnimatorHelper : MonoBehaviour
    {
        private Animator _animator;

        public Action<string> OnFrameEvent;

        void Awake()
        {
            transform.TryGetComponent<Animator>(out _animator);
        }

        public void SetTrigger(string key)
        {
            _animator.SetTrigger(key);
        }

        public void ResetTrigger(string key)
        {
            _animator.ResetTrigger(key);
        }

        public void OnEvent(string key)
        {
            OnFrameEvent?.Invoke(key);
        }
    }
}
