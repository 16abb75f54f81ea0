/*
 * Runs the timed red packet button. A click asks RedPacket to handle the claim, and RedPacket's
 * callback swaps the button art for a countdown label driven by a 300-second TimerMan timer. When
 * the timer completes, the button art comes back. The active state of the time background marks
 * the cooldown, and clicks are ignored while it is shown.
 */
using System.Timers;
using DG.Tweening;
using LanvaTec.DataUtils;
using LanvaTec.SystemUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// 定时红包
    /// </summary>
    public class GameTimingMoney : ViewBase
    {
        #region Private Variables
        
        /// <summary>
        /// Cooldown length in seconds; 300 matches the 05:00 text set before the first timer tick.
        /// </summary>
        private int _moneyCD = 300;


        #endregion

        #region UI Variables

        protected UIButton itemMoney;
        protected GameObject btnBg;
        protected GameObject iconTimeBg;
        protected UITextMeshPro txtTime;

        #endregion

        #region Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            itemMoney = FindUI<UIButton>("item_money");
            btnBg = FindObj<GameObject>("btn_bg");
            iconTimeBg = FindObj<GameObject>("icon_time_bg");
            txtTime = FindUI<UITextMeshPro>("txt_time");
        }

        public override void Init()
        {
            base.Init();
            btnBg.SetActive(true);
            iconTimeBg.SetActive(false);
            itemMoney.onClick.AddListener(OnClickMoney);
        }

        #endregion

        #region Private Methods

        private void OnClickMoney()
        {
            //防报错
            if (iconTimeBg.activeSelf)
            {
                // The time background is visible only during the cooldown, so this blocks a second
                // claim while the timer runs.
                return;
            }
            RedPacket.OnTimingEvent(OnTimingCallBack);
        }

        private void OnTimingCallBack()
        {
            btnBg.SetActive(false);
            iconTimeBg.SetActive(true);
            txtTime.text = "05:00";
            // Each tick rewrites the remaining time as mm:ss, and completion restores the button.
            TimerMan.CreateTimer("timer_timing_Money", _moneyCD, UpdateTimingEvent, CompleteTimingEvent, TimerType.Default);
        }

        /// <summary>
        /// 倒计时逻辑
        /// </summary>
        /// <param name="timer"></param>
        private void UpdateTimingEvent(BaseTimer timer)
        {
            txtTime.text = timer.GetCountDownString(@"mm\:ss");
        }

        private void CompleteTimingEvent(BaseTimer timer)
        {
            btnBg.SetActive(true);
            iconTimeBg.SetActive(false);
        }

        #endregion
    }
}
