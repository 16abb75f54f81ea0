/*
 * Throws a bomb along an arc and then plays its blast. JumpTo moves X linearly and Y along the
 * configured BombCurve over the same time, turning the body each step to face the target. At the
 * end it runs the caller's callback and swaps the body for the Spine blast. Active is cleared only
 * after "start_01" ends.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    public class FxBomb: ViewBase
    {
        protected GameObject root;
        protected SkeletonGraphic spineBomb;

        AnimationCurve _curve = GameConfig.Instance.BombCurve;
        private Action OnComplete;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = this.FindObj<GameObject>("root");
            spineBomb = this.FindUI<SkeletonGraphic>("spine_bomb");
        }
        
        
        
        public void JumpTo(Vector3 from, Vector3 to, Action onComplete)
        {
            OnComplete = onComplete;
            Active = true;
            Transform.position = from;
            root.gameObject.SetActive(true);
            spineBomb.gameObject.SetActive(false);
            Transform.localRotation = Quaternion.identity;
            // Duration grows with distance at 0.01 s per unit, so a 200-unit throw lasts 2 s.
            float time = 0.01f * Vector3.Distance(from, to);
            Transform.DOMoveY(to.y, time).SetEase(_curve).OnUpdate(() =>
            {
                Vector3 upVec = to - root.transform.position;
                // z is zeroed so the angle is measured in the screen plane around the forward
                // axis.
                upVec.z = 0;
                float upAngle = Vector3.SignedAngle(Vector3.up, upVec, Vector3.forward);
                root.transform.rotation = Quaternion.Euler(0, 0, upAngle);
            }).OnComplete(() =>
            {
                OnComplete?.Invoke();
                root.gameObject.SetActive(false);
                spineBomb.gameObject.SetActive(true);
                SpineAnimationUtil.PlayAnim(spineBomb, "start_01", () =>
                {
                    Active = false;
                }, false);
            });;
            Transform.DOMoveX(to.x, time).SetEase(Ease.Linear);
        }
    }
}
