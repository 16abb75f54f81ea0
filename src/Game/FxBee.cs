/*
 * Shows a clickable bee animation that starts partway into its clip. A click while the bee is
 * visible asks RedPacket for the lucky red packet. When that reports back, the bee hides for
 * _delayTime seconds and clicks are ignored until it returns.
 */
using UnityEngine;

namespace Game
{
    public class FxBee : ViewBase
    {
        int redpacketid;
        float redpackettime;
        UIButton btnBee;
        Animator root;
        AnimationClip[] _acInfo;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            redpacketid = this.FindObj<int>("redpacketId");
            redpackettime = this.FindObj<float>("redpacketTime");
            btnBee = this.FindUI<UIButton>("btn_bee");
            root = this.FindUI<Animator>("root");
        }

        public override void Init()
        {
            base.Init();
            _acInfo = root.runtimeAnimatorController.animationClips;
            // time * length works out to redpackettime / frameRate seconds, so redpacketTime is a
            // frame count in the first clip: 60 at 30 fps skips 2 s.
            float time = redpackettime / (_acInfo[0].length * _acInfo[0].frameRate);
            root.Update(time * _acInfo[0].length);
            btnBee.onClick.AddListener(OnClickMoneyItem);
        }

        public void OnClickMoneyItem()
        {
            if (!root.gameObject.activeSelf)
                return;
            RedPacket.OnLuckyRedPacketEvent(OnBeeEvent);
        }

        private float _delayTime = 5;
        void OnBeeEvent()
        {
            root.gameObject.SetActive(false);
            Delay(_delayTime, () =>
            {
                root.gameObject.SetActive(true);
            });
        }
    }
}
