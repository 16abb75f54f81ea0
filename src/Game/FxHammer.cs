/*
 * Drives the hammer effect's three Spine layers. OnEnabled shows the hammer, hides the second
 * effect and restarts "loop_02" and "loop_01". RestartSpine shows the second effect and replays
 * all three layers. It passes onHit to the "start_01" layer and callBack to the "loop_02" layer,
 * so each fires with its own animation.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FxHammer : ViewBase
    {
        protected SkeletonGraphic spineFx;
        protected SkeletonGraphic spintHammer;
        protected SkeletonGraphic spineFx2;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            spineFx = this.FindUI<SkeletonGraphic>("spine_fx");
            spintHammer = this.FindUI<SkeletonGraphic>("spint_hammer");
            spineFx2 = this.FindUI<SkeletonGraphic>("spine_fx2");
        }

        public override void Init()
        {
            base.Init();
            spineFx2.gameObject.SetActive(false);
        }

        public override void OnEnabled()
        {
            base.OnEnabled();
            spintHammer.gameObject.SetActive(true);
            // This is hidden here as well as in Init, so a re-enabled hammer starts without the
            // strike effect left over from RestartSpine.
            spineFx2.gameObject.SetActive(false);
            SpineAnimationUtil.PlayAnim(spineFx, "loop_02");
            SpineAnimationUtil.PlayAnim(spintHammer, "loop_01");
        }

        public void RestartSpine(System.Action onHit, System.Action callBack)
        {
            spineFx2.gameObject.SetActive(true);
            SpineAnimationUtil.PlayAnim(spintHammer, "loop_01", null, false);
            SpineAnimationUtil.PlayAnim(spineFx, "loop_02", callBack, false);
            SpineAnimationUtil.PlayAnim(spineFx2, "start_01", onHit,false);
        }
        
    }
}
