/*
 * Applies a two-finger pinch gesture to uniformly scale a set of transforms. Each frame, Update
 * reads the first two touches and turns the change in their screen distance since the previous
 * frame into a scale step. It clamps the result to the configured range and writes it to all three
 * axes of every non-null target. The setter methods replace or edit the target list. SetTarget
 * with a list stores the caller's list itself, so later edits by either side affect both.
 */
using System.Collections.Generic;
using SYROTO;
using UnityEngine;

namespace Game
{
    public class TouchMan : GSingletonMono<TouchMan>
    {
        private float _minValue = 1f;

        private float _maxValue = 5f;

        private float _speed = 1f;

        /// <summary>
        /// Divisor that converts the pixel change in finger distance into a scale change; a larger
        /// value means slower scaling.
        /// </summary>
        private float _defaultSpeed = 800f;
        
        private List<Transform> _targets = new List<Transform>();
        
        private float _lastDistance;
        
        private float _twoTouchDistance;
        
        private Vector3 _firstTouch;
        
        private Vector3 _secondTouch;
        
        private void Update()
        {
            if (Input.touchCount <= 1 || _targets.Count == 0)
                return;
            
             _firstTouch = Input.touches[0].position;
            _secondTouch = Input.touches[1].position;

            _twoTouchDistance = Vector2.Distance(_firstTouch, _secondTouch);

            // When the second finger first lands, the baseline is reset to the current distance,
            // so this frame's step is zero instead of jumping from a stale distance.
            if (Input.GetTouch(1).phase == TouchPhase.Began)
                _lastDistance = _twoTouchDistance;
            
            foreach (var target in _targets)
            {
                if(target == null)
                    continue;
                
                // Example: fingers moving from 200 to 600 pixels apart at speed 1 add
                // (600-200)/800 = 0.5, so a scale of 1 becomes 1.5. Only x is read, so a
                // non-uniform scale becomes uniform.
                var curValue = Mathf.Clamp(target.localScale.x + ((_twoTouchDistance - _lastDistance) / _defaultSpeed)
                    * _speed, _minValue, _maxValue);
                target.localScale = new Vector3(curValue, curValue, curValue);
            }

            _lastDistance = _twoTouchDistance;
        }

        public void SetScaleRange(float min, float max)
        {
            _minValue = min;
            _maxValue = max;
        }

        public void SetScaleSpeed(float speed)
        {
            _speed = speed;
        }

        public void SetTarget(Transform target)
        {
            if (target == null)
                return;
            
            _targets = new List<Transform>() { target };
        }

        public void SetTarget(List<Transform> targets)
        {
            if (targets == null)
                return;

            _targets = targets;
        }

        public void AddTarget(Transform target)
        {
            if (target == null)
                return;

            if (_targets.Contains(target))
                return;
            
            _targets.Add(target);
        }

        public void AddTarget(List<Transform> targets)
        {
            if (targets == null)
                return;
            
            // Unlike the single-target overload, this adds nulls and duplicates as given; Update
            // skips the nulls.
            foreach (var target in targets)
                _targets.Add(target);
        }

        public void RemoveTarget(Transform target)
        {
            _targets.Remove(target);
        }

        public void ChangeTarget(Transform oldTarget, Transform newTarget)
        {
            if(oldTarget == null || newTarget == null)
                return;
            
            _targets.Remove(oldTarget);
            _targets.Add(newTarget);
        }

        public void ClearTarger()
        {
            _targets.Clear();
        }
    }
}
