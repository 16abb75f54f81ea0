/*
 * Plays a win animation for a target ball. PlaySuccess stores the top-bubble position, config and
 * callback, places and sizes the ball and number sprites, then starts a sequence that moves the
 * ball to its anchor and pulses its scale, with OnPlayEffect handed to Delay at 0.8. When the
 * effect's animator reports the Over frame event, the ball flies back to the top bubble, both
 * bounce, and after a pause the callback runs and OnClose is called.
 */
using System;
using DG.Tweening;
using LanvaTec;
using UnityEngine;
using UnityEngine.UI;



namespace Game
{
    /// <summary>
    /// 胜利
    /// </summary>
    public class WindowSuccess : PopupBase
    {
        protected RectTransform root;
        protected RectTransform topBubble;
        protected RectTransform targetBall;
        protected AnimatorHelper effectRoot;
        protected Image imageTargetBall;
        protected Image ballNum;

        private Action _callBack;
        private Vector3 _topBubblePos;
        private BallConfig _ballConfig;
        private Vector2 _targetSize;
        /// <summary>
        /// Size delta that targetBall ends at after the Over sequence, unlike the config-based size
        /// given to imageTargetBall.
        /// </summary>
        private Vector2 _targetDefault = new Vector2(164, 164);
    
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            topBubble = FindUI<RectTransform>("top_bubble");
            targetBall = FindUI<RectTransform>("target_ball");
            effectRoot = FindUI<AnimatorHelper>("effect_root");
            imageTargetBall = FindUI<Image>("image_target_ball");
            ballNum = FindUI<Image>("ball_num");
        }

        public override void Init()
        {
            base.Init();
            effectRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// 播放胜利的动画
        /// </summary>
        /// <param name="topBubblePos">目标气泡的位置</param>
        /// <param name="config">当前目标气泡的球配置</param>
        /// <param name="ballPos">胜利弹框中目标气泡的初始位置</param>
        /// <param name="callBack">回调</param>
        public void PlaySuccess(Vector3 topBubblePos, BallConfig config, Vector3 ballPos, Action callBack = null)
        {
            _callBack = callBack;
            _topBubblePos = topBubblePos;
            _ballConfig = config;
            // Diameter from the config radius: a radius of 40 gives an 80 by 80 image.
            _targetSize = Vector2.one * (config.radius * 2);
            topBubble.position = topBubblePos;
            targetBall.position = ballPos;
            imageTargetBall.sprite = GameController.Instance.GetBallSprite(config.value);
            ballNum.sprite = GameController.Instance.GetNumberSprite(config.value);
            imageTargetBall.rectTransform.sizeDelta = _targetSize;
            // The native size is set first so that TopBubbleAnimation can later scale it to a
            // height of 50.
            ballNum.SetNativeSize();
            OnAnimation();
        }

        private void OnAnimation()
        {
            Delay(0.8f, OnPlayEffect);
            var sequence = DOTween.Sequence();
            // The steps run in turn for 0.6 + 0.4 + 1 = 2 seconds: move to anchored position zero,
            // shrink to 0.2, then grow to 1.4.
            sequence.Append(targetBall.DOAnchorPos(Vector2.zero, 0.6f));
            sequence.Append(targetBall.DOScale(Vector3.one * 0.2f, 0.4f));
            sequence.Append(targetBall.DOScale(Vector3.one * 1.4f, 1f));
        }

        private void OnPlayEffect()
        {
            effectRoot.gameObject.SetActive(true);
            // The handler is set before the Open trigger so that frame events from that animation
            // reach OnFrameEvent.
            effectRoot.OnFrameEvent = OnFrameEvent;
            effectRoot.SetTrigger("Open");
        }

        private void OnFrameEvent(string key)
        {
            if (key != "Over") return;
            var sequence = DOTween.Sequence();
            sequence.Append(targetBall.DOMove(_topBubblePos, 0.3f));
            sequence.Append(targetBall.DOScale(Vector3.one, 0.2f));
            sequence.Append(targetBall.DOSizeDelta(_targetDefault, 0.1f));
            // Both bounce sequences start together after the 0.6 seconds of move, scale and
            // resize. The 0.7 second interval covers the longer one, 0.2 + 0.3 + 0.2, before the
            // callback runs and the popup closes.
            sequence.AppendCallback(TopBubbleAnimation);
            sequence.AppendCallback(TargetBallAnimation);
            sequence.AppendInterval(0.7f);
            sequence.AppendCallback(() =>
            {
                _callBack?.Invoke();
                OnClose();
            });
        }

        /// <summary>
        /// 气泡动画
        /// </summary>
        private void TopBubbleAnimation()
        {
            // Keeps the aspect ratio while setting the height to 50: a 40 by 100 image becomes 20
            // by 50.
            ballNum.rectTransform.DOSizeDelta(ballNum.rectTransform.sizeDelta * (50 / ballNum.rectTransform.sizeDelta.y), 0.2f);
            var sequence = DOTween.Sequence();
            sequence.Append(topBubble.DOScale(Vector3.one * 1.2f, 0.2f));
            sequence.Append(topBubble.DOScale(Vector3.one, 0.1f));
        }

        /// <summary>
        /// 小球动画
        /// </summary>
        private void TargetBallAnimation()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(targetBall.DOScale(Vector3.one * 0.8f, 0.2f));
            sequence.Append(targetBall.DOScale(Vector3.one * 1.2f, 0.3f));
            sequence.Append(targetBall.DOScale(Vector3.one, 0.2f));
        }
    }
}
