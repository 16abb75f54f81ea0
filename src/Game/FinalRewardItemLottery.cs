/*
 * Runs a countdown for one lottery entry whose id is a server timestamp. InitWithData turns the
 * stamp into seconds left and starts a coroutine that relabels the item once a second. At zero the
 * item sets IsTimeout, hides itself and reports through OnTimeoutHandle. A button click reports
 * the item through OnLotteryHandle. Both handlers are plain fields, so the owner sets them before
 * calling InitWithData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvaTec;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game
{
    
    public class FinalRewardItemLottery : ViewBase
    {
        private UIButton btnLottery;
        private TextMeshProUGUI txtCountdown;
        public Action<FinalRewardItemLottery> OnTimeoutHandle;
        public Action<FinalRewardItemLottery> OnLotteryHandle;
        private long _id;
        public long ID => _id;
        public bool IsTimeout;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            btnLottery = this.FindUI<UIButton>("btn_lottery");
            txtCountdown = this.FindUI<TextMeshProUGUI>("txt_countdown");
        }

        public override void Init()
        {
            base.Init();
            btnLottery.onClick.AddListener(OnClickLottery);
        }

        public void InitWithData(long stamp)
        {
            _id = stamp;
            // The stamp is converted and compared with the server time, so a stamp already in the past
            // gives a negative count and the item times out at once.
            DateTime time = GalroZa.TimeStampToDate(stamp);
            StartCountDown((int)(time - GalroZa.GetServerTime()).TotalSeconds);
        }

        private void OnClickLottery()
        {
            OnLotteryHandle?.Invoke(this);
        }


        public void StartCountDown(int remaining)
        {
            // A remaining of zero or less reaches OnTimeout before the first yield, so the item
            // can time out inside this call.
            StartCoroutine(OnCountingDown(remaining));
        }

        IEnumerator OnCountingDown(int remaining)
        {
            while (remaining > 0)
            {
                UpdateCountDownInfo(remaining);
                remaining--;
                yield return new WaitForSeconds(1);
            }
    
            UpdateCountDownInfo(0);
            OnTimeout();
        }

        private void UpdateCountDownInfo(int time)
        {
            TimeSpan ts = TimeSpan.FromSeconds(time);
            // TimeSpan prints hh:mm:ss, and dropping the first three characters keeps mm:ss. So
            // 125 s shows "00:02:05", and any whole hours are left out.
            txtCountdown.text = "00:" + ts.ToString().Substring(3);
        }

        private  void OnTimeout()
        {
            IsTimeout = true;
            GameObject.SetActive(false);
            OnTimeoutHandle?.Invoke(this);
        }
        
        
    }
}
