/*
 * Shows a scrolling barrage line in an endless cycle. Init measures the text width and starts the
 * cycle. First the background hides, and after 10 s a random name and amount from the config are
 * written into the message. The line then fades in over 0.3 s at one width to the right and slides
 * to one width to the left over 8 s. It fades out and the cycle starts again.
 */
using DG.Tweening;
using LanvaTec;
using UnityEngine;
using TMPro;

namespace Game
{
    public class GameSubtitle : ViewBase
    {
        GameObject subtitleBg;
        TextMeshProUGUI txtBarrage;
        CanvasGroup subtitleCanvas;

        RectTransform _barrageRect;
        float _width;

        UserNameConfig _userName;

        /// <summary>
        /// One pass takes 10 + 0.3 + 8 + 0.3 = 18.6 s.
        /// </summary>
        const float _delayTime = 10f;
        const float _alphaTime = 0.3f;
        const float _moveTime = 8f;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            subtitleBg = this.FindObj<GameObject>("subtitle_bg");
            txtBarrage = this.FindUI<TextMeshProUGUI>("txt_barrage");
            subtitleCanvas = this.FindUI<CanvasGroup>("subtitle_canvas");
        }

        public override void Init()
        {
            base.Init();
            _barrageRect = txtBarrage.rectTransform;
            // The width is read once here, so later changes to the text's rect size do not change
            // how far the line travels.
            _width = _barrageRect.rect.width;
            OnSubtitleEvent();
        }

        private void OnSubtitleEvent()
        {
            subtitleBg.SetActive(false);
            Delay(_delayTime, ShowSubtitle);
        }

        void ShowSubtitle()
        {
            subtitleCanvas.alpha = 0;
            _barrageRect.anchoredPosition = Vector2.right * _width;
            _userName = GameConfig.Instance.names.GetRandomConfig;
            txtBarrage.text = $"恭喜玩家<color=green>{_userName.name}</color>成功提现<font=\"mht_default\" material=mht_default_outline_red><color=yellow><b>{_userName.money}</b></color></font>元";
            subtitleBg.SetActive(true);
            subtitleCanvas.DOFade(1, _alphaTime).OnComplete(MoveSubtitle);
            
        }

        void MoveSubtitle()
        {
            _barrageRect.DOAnchorPosX(-_width, _moveTime).OnComplete(() =>
            {
                subtitleCanvas.DOFade(0, _alphaTime).OnComplete(OnSubtitleEvent);
            }).SetEase(Ease.Linear);
        }
    }
}
