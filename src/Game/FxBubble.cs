/*
 * Plays a one-shot bubble animation. PlayAnimation turns the object on if needed and fires the
 * "Open" trigger, and the frame event matched in OnFrameEvent turns it off again.
 */
using UnityEngine;

namespace Game
{
    public class FxBubble : ViewBase
    {
        protected AnimatorHelper targetFx;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            targetFx = this.FindUI<AnimatorHelper>("target_fx");
        }

        public override void Init()
        {
            base.Init();
            targetFx.OnFrameEvent = OnFrameEvent;
        }

        void OnFrameEvent(string key)
        {
            if (key == "")
            {
                GameObject.SetActive(false);
            }
        }

        public void PlayAnimation()
        {
            if(!GameObject.activeSelf) GameObject.SetActive(true);
            targetFx.SetTrigger("Open");
        }
    }
}
