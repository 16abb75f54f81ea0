/*
 * Holds a cashout reward's counts; Progress divides them as floats with no cap, so 3 of 2 gives
 * 1.5.
 */
using DG.Tweening;
using UnityEngine;

namespace Game {
    public class FinalRewardItemCashoutVO {
        public string id;
        public int currentNumber;
        public int totalNumber;
        public int watermelonNumber;
        public float Progress => (float)currentNumber / totalNumber;
    }
}
