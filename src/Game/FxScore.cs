/*
 * Shows floating score numbers from a reusable set of ScoreItem copies. Init hides the template
 * and makes ten copies under this view. ShowScore hands the score and position to the first copy
 * whose Active is false. When all copies are busy it makes and keeps a new one, so the set only
 * grows.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class FxScore : ViewBase
    {
        protected RectTransform scoreItem;
        const int scoreItemNum = 10;
        List<ScoreItem> _scoreItems;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            scoreItem = this.FindUI<RectTransform>("score_item");
        }

        public override void Init()
        {
            scoreItem.gameObject.SetActive(false);
            _scoreItems = new List<ScoreItem>();
            for (int i = 0; i < scoreItemNum; i++)
            {
                _scoreItems.Add(UI.AddSubUI<ScoreItem>(GameObject.Instantiate<RectTransform>(scoreItem, Transform)));
            }
        }

        public void ShowScore(int score, Vector3 pos)
        {
            ScoreItem scoreItem = _scoreItems.Find(p => !p.Active);
            if (scoreItem == null)
            {
                // This uses the template field, since the local scoreItem shadows it here.
                scoreItem = UI.AddSubUI<ScoreItem>(GameObject.Instantiate<RectTransform>(this.scoreItem, Transform));
                _scoreItems.Add(scoreItem);
            }
            scoreItem.PlayAnimation(score,pos);
        }
    }
}
