/*
 * Fills a click bar in equal steps and reports progress. Init reads Vendor.ClickRewardCount and
 * works out the step. Each click adds the step, invokes OnGetMoney with the percentage and updates
 * the bar. Once the bar is full, clicks are ignored until a one-second delay empties it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameGetMoney : ViewBase
    {
        UIButton itemGetMoney;
        Image slider;

        public System.Action<float> OnGetMoney;

        float _progress;
        float _clickRewardCount;
        float _progressPerClick;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            itemGetMoney = this.FindUI<UIButton>("item_get_money");
            slider = this.FindUI<Image>("slider");
        }

        public override void Init()
        {
            base.Init();
            itemGetMoney.onClick.AddListener(OnClickGetMoney);
            slider.fillAmount = 0;
            _clickRewardCount = Vendor.ClickRewardCount;
            // The step is 1 / count as a fraction: a count of 4 gives 0.25, so the fourth click
            // reports 100.
            _progressPerClick = (100 / _clickRewardCount) / 100;
        }

        private void OnClickGetMoney()
        {
            if (_progress >= 1)
                return;
            _progress += _progressPerClick;
            OnGetMoney?.Invoke(_progress * 100);
            slider.fillAmount = _progress;
            if (_progress >= 1)
            {
                Delay(1, () =>
                {
                    _progress = 0;
                    slider.fillAmount = _progress;
                });
            }
        }
    }
}
