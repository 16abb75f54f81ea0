/*
 * Guide popup that shows the level's target ball large, then flies it to a screen position and
 * closes. InitData sets the sprites and the target position, and Init registers PlayGuideBall as
 * FinishOpenHandle. PlayGuideBall runs a DOTween sequence: the ball rises and shrinks, drops past
 * the target, bounces and settles. It then tells GameController to refresh the target icon and
 * show a bubble. When User.IsOpenBusiness is set, a withdrawal-progress prompt is also shown, with
 * wording chosen by the guide data's phase.
 */
using DG.Tweening;
using LanvaTec.DataUtils/*CollectExcludeNamespace*/;
using TMPro/*CollectExcludeNamespace*/;
using UnityEngine/*CollectExcludeNamespace*/;
using UnityEngine.UI/*CollectExcludeNamespace*/;

namespace Game
{
    public class PopupGuideBall : PopupBase
    {
        #region UI Variables

        protected Image targetBall;
        protected Image ballNum;
        protected RectTransform iconBg;
        protected TextMeshProUGUI txtTitle;

        #endregion

        #region Private Variables

        /// <summary>
        /// Size of the ball after shrinking; _initialSize is its size when first shown.
        /// </summary>
        readonly Vector2 _targetSize = new Vector2(164f, 164f);
        readonly Vector2 _initialSize = new Vector2(268f, 268f);

        private Vector3 _targetPos;
        private LevelConfig _levelConfig;
        private Transform _targetTransform;

        #endregion

        #region Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            targetBall = FindUI<Image>("target_ball");
            ballNum = FindUI<Image>("ball_num");
            iconBg = FindUI<RectTransform>("icon_bg");
            txtTitle = FindUI<TextMeshProUGUI>("txt_title");
        }

        #endregion

        #region Public Methods

        public override void Init()
        {
            base.Init();
            FinishOpenHandle = PlayGuideBall;
            _targetTransform = targetBall.transform;
            iconBg.gameObject.SetActive(false);
        }

        public void InitData(LevelConfig config, Vector3 pos)
        {
            _levelConfig = config;
            _targetPos = pos;
            // The stored position is raised 0.4 units before any tween uses it.
            _targetPos += Vector3.up * 0.4f;
            targetBall.sprite = GameController.Instance.GetBallSprite(config.targetValue);
            ballNum.sprite = GameController.Instance.GetNumberSprite(config.targetValue);
            targetBall.rectTransform.sizeDelta =_initialSize;
            ballNum.SetNativeSize();
            var size = ballNum.rectTransform.sizeDelta;
            // Scales the number sprite to 50 units high while keeping its aspect: a native 80 by
            // 100 gives a scale of 0.5 and ends at 40 by 50.
            var scale = 50 / size.y;
            size *= scale;
            ballNum.rectTransform.sizeDelta = size;
        }

        private void PlayGuideBall()
        {
            if (User.IsOpenBusiness)
            {
                ShowWithdrawPrompt(Vendor.GetGuideTextData());
            }
            var sequence = DOTween.Sequence();
            // StartMove's own 0.5 s tweens are not part of the sequence; the 0.5 s interval waits
            // for them to finish before the drop.
            sequence.AppendCallback(StartMove);
            sequence.AppendInterval(0.5f);
            // The ball drops to 3 below the target, overshoots to 2 above, dips to 1 below and
            // then lands on it, taking 0.5 s in total.
            sequence.Append(_targetTransform.DOMoveY(_targetPos.y + -3, 0.2f));
            sequence.Append(_targetTransform.DOMoveY(_targetPos.y + 2, 0.1f));
            sequence.Append(_targetTransform.DOMoveY(_targetPos.y + -1, 0.1f));
            sequence.Append(_targetTransform.DOMove(_targetPos, 0.1f));
            sequence.AppendCallback(FinishMove);
        }

        #endregion

        #region Private Methods

        private void FinishMove()
        {
            GameController.Instance.UpdateTargetIcon();
            GameController.Instance.ShowBubble(_targetPos);
            OnClose();
        }

        private void StartMove()
        {
            _targetTransform.DOMove(new Vector3(_targetPos.x, _targetPos.y + 5, _targetPos.z), 0.5f);
            targetBall.rectTransform.DOSizeDelta(_targetSize, 0.5f);

        }

        private void ShowWithdrawPrompt(GUIInfoData info)
        {
            // Phase -1 hides the prompt. Phases 1, 2, 3 and 5 each set a text, and any other
            // phase, 4 included, also hides the icon background.
            int phase = info.phase;
            if (User.IsOpenBusiness == false)
            {
                phase = -1;
            }
            iconBg.gameObject.SetActive(phase != -1);
            switch (phase)
            {
                case 1:
                    txtTitle.text = $"合成球球再赚<#DC7A14>{info.firstValue:N}</color>元\r\n即可提现<#DC7A14>{info.secondValue}</color>元";
                    break;
                case 2:
                    txtTitle.text = $"今日再领<#DC7A14>{info.firstValue:N}</color>次红包\r\n即可提现";
                    break;
                case 3:
                    txtTitle.text = $"再领取<#DC7A14>{info.firstValue:N}</color>个红包\r\n即可升级<#DC7A14>{info.secondValue}</color>级";
                    break;
                case 5:
                    txtTitle.text = $"合成球球获得<#DC7A14>现金奖励</color>\r\n满足条件后可以<#DC7A14>提现</color>";
                    break;
                default:
                    iconBg.gameObject.SetActive(false);
                    break;
            }
        }

        #endregion
    }
}
