/*
 * Floating score label. Init hides it and routes animator frame events to OnFrameEvent.
 * PlayAnimation places it, sets the number and fires the "open" trigger, and a later "hide" frame
 * event switches it off, so one instance can be replayed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class ScoreItem : ViewBase {
        private AnimatorHelper root;
        private UITextMeshPro txtScore;
        private GameObject scoreItem;
        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<AnimatorHelper>("root");
            txtScore = FindUI<UITextMeshPro>("txt_score");
            scoreItem = FindObj<GameObject>("score_item");
        }

        public override void Init() {
            base.Init();
            Active = false;
            root.OnFrameEvent = OnFrameEvent;
        }

        public void PlayAnimation(int score, Vector3 pos) {
            Active = true;
            Position = pos;
            txtScore.text = score.ToString();
            root.SetTrigger("open");
        }

        private void OnFrameEvent(string key) {
            // Exact, case-sensitive match; any other key is ignored.
            if (string.Equals(key, "hide")) {
                Active = false;
            }
        }
    }
}
