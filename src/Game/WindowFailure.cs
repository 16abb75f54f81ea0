/*
 * Failure window. Init rolls the score label from 0 up to GameController.Instance.Score over 0.5,
 * shows the stored best score and a fixed "x 0", and gives both buttons OnAgainEvent.
 */
using System;
using TMPro;
using UnityEngine;

namespace Game {
    public class WindowFailure : PopupBase {
        protected RectTransform root;
        protected UITextMeshPro txtScore;
        protected UITextMeshPro txtMaxscore;
        protected UITextMeshPro txtCumulative;
        protected UIButton btnClose;
        protected UIButton btnAgain;
        /// <summary>
        /// Set by whoever opens the window; OnAgainEvent invokes it, if set, before closing, so
        /// closing the window also triggers it.
        /// </summary>
        public Action CallBack;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            txtScore = FindUI<UITextMeshPro>("txt_score");
            txtMaxscore = FindUI<UITextMeshPro>("txt_maxscore");
            txtCumulative = FindUI<UITextMeshPro>("txt_cumulative");
            btnClose = FindUI<UIButton>("btn_close");
            btnAgain = FindUI<UIButton>("btn_again");
        }

        public override void Init() {
            base.Init();
            // The close button runs the same handler as the retry button.
            btnClose.onClick.AddListener(OnAgainEvent);
            btnAgain.onClick.AddListener(OnAgainEvent);
            txtScore.RollNum(0, GameController.Instance.Score, 0.5f);
            txtMaxscore.text = User.UserData.score.ToString();
            txtCumulative.text = $"x 0";
        }

        private void OnAgainEvent() {
            CallBack?.Invoke();
            OnClose();
        }
    }
}
