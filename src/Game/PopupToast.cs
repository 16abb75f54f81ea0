using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Game {
    public class PopupToast : PopupBase {
        protected RectTransform root;
        protected RectTransform content;
        protected TextMeshProUGUI label;
        protected CanvasGroup canvasGroup;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            content = FindUI<RectTransform>("content");
            label = FindUI<TextMeshProUGUI>("label");
            canvasGroup = FindUI<CanvasGroup>("canvas_group");
        }

        /// <summary>
        /// Rises 100 units while fading in over 1 s. It fades out from 1.5 s (plus delay) for 0.5 s
        /// and closes when that fade ends.
        /// </summary>
        public void Show(string content, float startY, Action callback = null, float delay = 0) {
            Active = true;
            float endPosy = startY + 100;

            canvasGroup.alpha = 0;
            canvasGroup.transform.localPosition = new Vector3(0, startY, 0);
            label.text = content;

            float motionTime = 1f;
            canvasGroup.transform.DOLocalMoveY(endPosy, motionTime);
            canvasGroup.DOFade(1f, motionTime);

            // The fade-out starts 0.5 s plus delay after the fade-in ends, so the text stays fully
            // visible for that time.
            canvasGroup.DOFade(0f, motionTime * 0.5f)
                // 变白时间 + 延时时间
                .SetDelay(motionTime + motionTime * 0.5f + delay)
                .OnStepComplete(() => {
                    Close();
                });
        }
    }
}
