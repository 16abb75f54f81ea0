/*
 * Runs a prize wheel. InitWithData clones one reward template per configured entry onto the wheel,
 * 60 degrees apart, and shows the remaining draw count. A start click must pass network, spin,
 * cooldown and count checks before it asks Vendor for a result. The callback spins the wheel to
 * the won slot and, when the tween ends, opens a money reward popup. _isOnRolling keeps spins from
 * overlapping and _clickLock adds a fixed cooldown between requests. Init must run before
 * InitWithData, because the template dictionary is built there.
 */
using DG.Tweening;
using LanvaTec;
using LanvaTec.Data;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PopupLuckyDraw : PopupBase
    {
        protected RectTransform root;
        protected RectTransform wheel;
        protected Button btnClose;
        protected Button btnStart;
        protected TextMeshProUGUI labelNum;
        protected RectTransform type1;
        protected RectTransform type2;
        protected RectTransform type3;
        protected RectTransform type4;
        protected RectTransform type5;
        protected RectTransform prefabNode;

        private bool _isOnRolling = false;
        private int _restCount = 0;
        /// <summary>
        /// Maps a config rewardType (1 to 5) to the template object that is cloned for it.
        /// </summary>
        private Dictionary<int, GameObject> _prefabDict;
        private bool _clickLock = false;
        private float _clickLockTime;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            wheel = this.FindUI<RectTransform>("wheel");
            btnClose = this.FindUI<Button>("btn_close");
            btnStart = this.FindUI<Button>("btn_start");
            labelNum = this.FindUI<TextMeshProUGUI>("label_num");
            type1 = this.FindUI<RectTransform>("type_1");
            type2 = this.FindUI<RectTransform>("type_2");
            type3 = this.FindUI<RectTransform>("type_3");
            type4 = this.FindUI<RectTransform>("type_4");
            type5 = this.FindUI<RectTransform>("type_5");
            prefabNode = this.FindUI<RectTransform>("prefab_node");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(Close);
            btnStart.onClick.AddListener(OnClickStart);
            _prefabDict = new Dictionary<int, GameObject>()
            {
                { 1, type1.gameObject },
                { 2, type2.gameObject },
                { 3, type3.gameObject },
                { 4, type4.gameObject },
                { 5, type5.gameObject },
            };
        }

        public void InitWithData()
        {
            _isOnRolling = false;
            // This value is replaced by UpdateRestCount at the end of this method, which reads the
            // count from Vendor.
            _restCount = 10;
            // Cooldown in seconds between accepted start clicks.
            _clickLockTime = 5f;
            RotaryTableConfigVO rotaryData = Vendor.GetRotaryTableConfig();

            for (int i = 0; i < rotaryData.luckyDrawList.Length; i++)
            {
                var item = rotaryData.luckyDrawList[i];
                GameObject itemGo = null;
                // Entries whose rewardType has no template are skipped, but i still advances, so
                // their 60-degree slot stays empty and later items keep their positions.
                if (_prefabDict.ContainsKey(item.rewardType))
                {
                    itemGo = Instantiate(_prefabDict[item.rewardType], wheel);
                }

                if (itemGo != null)
                {
                    // Slot i sits at -60*i degrees: item_1 at 0, item_2 at -60, item_4 at -180.
                    itemGo.transform.eulerAngles = new Vector3(0f, 0f, -60 * i);
                    itemGo.name = string.Format("item_{0}", i + 1);
                }
            }
            prefabNode.gameObject.SetActive(false);
            UpdateRestCount();
        }

        private void UpdateRestCount()
        {
            _restCount = Vendor.CanRotaryLuckyCount;
            labelNum.text = string.Format("{0}", _restCount);
        }

        private void OnClickStart()
        {
            if (!Vendor.NetworkEnabled)
            {
                UI.Toast("当前网络异常，无法抽奖。");
                return;
            }

            if (_isOnRolling)
            {
                return;
            }

            if (_clickLock)
            {
                UI.Toast("抽奖冷却中...");
                return;
            }

            // The lock is taken as soon as the request is sent, whatever the server answers, and
            // is released _clickLockTime seconds later.
            if (_restCount > 0)
            {
                StartLuckyDraw();
                _clickLock = true;
                Delay(_clickLockTime, delegate ()
                {
                    _clickLock = false;
                });
            }
            else
            {
                UI.Toast("当日次数已不足，请明日再来");
            }
        }

        private void StartLuckyDraw()
        {
            if (_isOnRolling) return;

            // The result arrives in OnGetLuckyDrawResult. The action counter is bumped right after
            // the request, before the result is known.
            Vendor.StartRotaryTableLucky(OnGetLuckyDrawResult);

            User.AddActionNumber(ActionType.UseLottery);
        }

        private void OnGetLuckyDrawResult(RotaryRewardData data)
        {
            // On failure the wheel does not move and _isOnRolling stays false, so another click
            // can try again once the cooldown ends.
            if (!data.Success)
            {
                UI.Toast(data.msg);
                return;
            }

            // rewardType is 1-based while slots are 0-based, and out-of-range values are clamped
            // to 0..5.
            var slotIndex = data.rewardType - 1;
            if (slotIndex < 0)
            {
                slotIndex = 0;
            } else if (slotIndex > 5)
            {
                slotIndex = 5;
            }

            // Turning the wheel by +60*slot cancels the item's -60*slot placement, which brings
            // that slot to 0 degrees. Example: rewardType 3 gives slot 2 and a target of 120. The
            // tween goes to 1560, which is four extra full turns, and FastBeyond360 makes the
            // wheel actually spin through them.
            float eulerAnglesZ = 60 * slotIndex;

            Vector3 euler = new Vector3(0f, 0f, eulerAnglesZ + 360 * 4);
            float duration = 2f;

            wheel.DOLocalRotate(euler, duration, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).OnComplete(delegate ()
            {
                // Snaps the wheel to the plain angle, which is the same orientation as 1560, so
                // the next spin starts from a value below 360.
                wheel.eulerAngles = new Vector3(0f, 0f, eulerAnglesZ);
                _isOnRolling = false;
                // 抽奖结果
                ShowReward(data.rewardValue);
            });

            // Set after the tween starts, so it stays true for the whole two-second spin until
            // OnComplete clears it.
            _isOnRolling = true;
            // Reads the new count from Vendor right away, before the spin finishes.
            UpdateRestCount();
        }

        private void OnEditorGetReward()
        {
            // Random.Range with ints excludes the upper bound, so rewardType is 0 to 5. A value of
            // 0 maps to slot -1, which is clamped to 0.
            OnGetLuckyDrawResult(new RotaryRewardData()
            {
                rewardType = UnityEngine.Random.Range(0, 6),
                rewardValue = "1.33",
            });
        }

        private void ShowReward(string value)
        {
            // Parsing uses the invariant culture, so "1.33" reads as 1.33 on any device locale,
            // and thousands separators such as "1,000.5" are accepted.
            float amount = 0;
            // If the value can't be parsed, amount stays 0 and a zero reward is shown.
            float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out amount);
            UI.OpenPopupReward(RewardType.Money, amount);
        }
    }
}
