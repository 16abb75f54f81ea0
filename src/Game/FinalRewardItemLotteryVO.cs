/*
 * Holds a lottery reward's counts; Progress is capped at 1, so 5 of 4 gives 1 rather than 1.25.
 */
using DG.Tweening;
using UnityEngine;

namespace Game {

    public class FinalRewardItemLotteryVO {
        public string id;
        public int currentNumber;
        public int totalNumber;
        public string timestamp;
        public float userMoney;
        public float Progress => Mathf.Min((float)currentNumber / totalNumber, 1f);

    }
}
