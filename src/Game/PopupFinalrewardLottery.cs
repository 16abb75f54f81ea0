/*
 * Eight-cell lottery popup. InitData turns the draw id into a deadline, starts a per-second
 * countdown that closes the popup at zero, and lays out the prize cells around a square. A click
 * asks Vendor.LuckyDraw for a result and picks a cell index that matches the reward type. A
 * coroutine then steps a pointer round the cells, speeding up and then slowing down before it
 * stops on that index. On stopping, it opens PopupFinalrewardAward with the result and closes.
 * _isRunning blocks repeat clicks and hides the close button while a spin runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LanvaTec;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PopupFinalrewardLottery : PopupBase
    {
        #region Variables

        private UIButton btnClose;
        private UIButton btnLottery;
        private RectTransform grid;
        private TextMeshProUGUI labelCountdown;
        private RectTransform pointer;
        private Image btnLotteryGray;
        /// <summary>
        /// Half spacing of the grid; _itemPosList places the eight cells clockwise from the
        /// top-left corner of a square built from these offsets.
        /// </summary>
        private static float _px = 300;
        private static float _py = 290;

        bool _isRunning;
        int _targetIndex;
        LuckyDrawVO _luckyDrawVo;
        LuckydrawResult _result;
        int _remainingTime;

        /// <summary>
        /// The index order runs clockwise: 0 top-left, 1 top-middle, 3 right-middle, 5
        /// bottom-middle, 7 left-middle.
        /// </summary>
        Vector3[] _itemPosList =
        {
            new Vector3(-_px, _py, 0),
            new Vector3(0, _py, 0),
            new Vector3(_px, _py, 0),
            new Vector3(_px, 0, 0),
            new Vector3(_px, -_py, 0),
            new Vector3(0, -_py, 0),
            new Vector3(-_px, -_py, 0),
            new Vector3(-_px, 0, 0)
        };

        #endregion

        #region  Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            btnClose = FindUI<UIButton>("btn_close");
            btnLottery = FindUI<UIButton>("btn_lottery");
            grid = FindUI<RectTransform>("grid");
            labelCountdown = FindUI<TextMeshProUGUI>("label_countdown");
            pointer = FindUI<RectTransform>("pointer");
            btnLotteryGray = FindUI<Image>("btn_lottery_gray");
        }

        #endregion

        #region Public Methods

        public override void Init()
        {
            base.Init();
            btnClose.onClick.AddListener(OnClose);
            btnLottery.onClick.AddListener(OnClickLottery);
        }

        public void InitData(LuckyDrawVO drawVo)
        {
            _luckyDrawVo = drawVo;

            // The id is read as a timestamp, so the remaining seconds are that moment minus server
            // time; zero or less skips the loop in OnCountingDown and times out at once.
            var date = GalroZa.TimeStampToDate(_luckyDrawVo.id);
            _remainingTime = (int)(date - GalroZa.GetServerTime()).TotalSeconds;

            this.StartCountDown(_remainingTime);
            this.InitLottery(_luckyDrawVo.datas);
            Vendor.ShowInterstitial("2", null);
        }

        private void InitLottery(LuckydrawData[] configs)
        {
            _isRunning = false;
            UpdateLotteryButton();
            // Maps each display slot to a config index, so slot i gets configs[indexList[i]];
            // configs is expected to hold eight entries, since the eight slots each read one.
            int[] indexList = { 0, 1, 2, 4, 7, 6, 5, 3 };

            for (int i = 0; i < configs.Length; i++)
            {
                var go = ResMan.Clone(G.Address.LotteryCell, grid);

                go.name = $"cell_{i + 1}";
                var cell = UI.AddSubUI<FinalRewardLotteryCell>(go);

                // Slots 3 and 7, the middles of the two sides, get the flag; these are also the
                // slots chosen for non-cash rewards.
                cell.InitWithData(configs[indexList[i]], i == 3 || i == 7);
                cell.LocalPosition = _itemPosList[i];
            }
        }

        private void UpdateLotteryButton()
        {
            btnLotteryGray.gameObject.SetActive(_isRunning);
            btnLottery.gameObject.SetActive(!_isRunning);
            btnClose.gameObject.SetActive(!_isRunning);
        }

        #endregion

        #region Private Methods

        private void OnClickLottery()
        {
            if (_isRunning)
            {
                return;
            }

            // Locked before the request is sent, so a second click during the network wait is
            // ignored.
            _isRunning = true;
            UpdateLotteryButton();

            Vendor.LuckyDraw(_luckyDrawVo.id, (result) =>
            {
                if (result.Success)
                {
                    // The UseLottery task counts only on success; on failure the popup closes
                    // instead of spinning.
                    User.AddActionNumber(ActionType.UseLottery, 1);
                    _result = result;

                    if (_result.rewardType == 1)
                    {
                        // rewardType 1 lands on a top or bottom middle cell (1 or 5), and other
                        // types on a side middle cell (3 or 7), each at even odds.
                        _targetIndex = UnityEngine.Random.value > 0.5f ? 1 : 5;
                    }
                    else
                    {
                        _targetIndex = UnityEngine.Random.value > 0.5f ? 3 : 7;
                    }

                    StartCoroutine(OnLotteryRunning(_targetIndex));
                }
                else
                {
                    this.OnClose();
                }
            });
        }

        /// <summary>
        /// Pointer pacing depends on elapsed time. Under 2 s, the wait shrinks by 0.05 per step
        /// from 0.5 down to a floor of 0.1. From 2 to 4 s it holds at 0.1, and from 4 to 6 s it
        /// grows back toward 0.5. After that it keeps its last pace until the pointer sits on
        /// targetIndex. The check runs after the wait, so the pointer rests visibly on the target
        /// before OnLotteryEnd.
        /// </summary>
        IEnumerator OnLotteryRunning(int targetIndex)
        {
            Debug.Log($"Lottery index: {targetIndex}");
            var interval = 0.5f;
            var speed = 0.05f;
            var duration = 0f;

            var index = 0;

            while (_isRunning)
            {
                pointer.localPosition = _itemPosList[index];

                yield return new WaitForSeconds(interval);
                duration += interval;

                if (duration < 2)
                {
                    interval -= speed;

                    if (interval < 0.1f)
                    {
                        interval = 0.1f;
                    }
                }
                else if (duration < 4)
                {
                    interval = 0.1f;
                }
                else if (duration < 6)
                {
                    interval += speed;

                    if (interval > 0.5f)
                    {
                        interval = 0.5f;
                    }
                }
                else if (index == targetIndex)
                {
                    _isRunning = false;
                    OnLotteryEnd();
                    yield break;
                }

                // Wraps from the last cell back to 0 so the pointer keeps circling.
                if (index < _itemPosList.Length - 1)
                {
                    index++;
                }
                else
                {
                    index = 0;
                }
            }
        }

        private void OnLotteryEnd()
        {
            if (_luckyDrawVo != null)
            {
                UI.OpenPopup<PopupFinalrewardAward>(G.Address.PopupFinalAward, true).InitData(_result);
            }

            OnClose();
        }

        public void StartCountDown(int remaining)
        {
            StartCoroutine(OnCountingDown(remaining));
        }

        private IEnumerator OnCountingDown(int remaining)
        {
            // Each value is shown before it is decremented: a start of 3 shows 3, 2 and 1 a second
            // apart, then 0, then the timeout.
            while (remaining > 0)
            {
                UpdateCountDownInfo(remaining);

                remaining--;
                yield return new WaitForSeconds(1);
            }

            UpdateCountDownInfo(0);
            this.OnTimeout();
        }

        private void UpdateCountDownInfo(int time)
        {
            var timeSpan = new TimeSpan(0, 0, time);
            // TimeSpan prints hh:mm:ss, and Substring(3) drops the hours: 299 gives 04:59, while
            // 3700 would show 01:40.
            labelCountdown.text = timeSpan.ToString().Substring(3);
        }

        private void OnTimeout()
        {
            Debug.Log($": Lottery is timeout closed");
            this.OnClose();
        }

        #endregion
    }
}
