/*
 * Popup that shows a red packet's value and offers a plain or a doubled claim. Both claims go to
 * RedPacket along with OnClose as the finish callback. Init wires the buttons and embeds a
 * MoneyProgress bar. InitData must be called before any claim, since both claims pass the stored
 * Data.
 */
using DG.Tweening;
using LanvaTec.DataUtils;
using LanvaTec.SystemUtils;
using Spine.Unity.AttachmentTools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    ///  连续领取翻倍
    /// </summary>
    public class PopupComboMoney : PopupBase
    {
        #region UI Variables

        RectTransform root;
        UIButton btnClose;
        UIButton btnReceive;
        UIButton btnReward;
        UITextMeshPro txtMoney;
        RectTransform moneyProgress;

        #endregion

        #region Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            btnClose = FindUI<UIButton>("btn_close");
            btnReceive = FindUI<UIButton>("btn_receive");
            btnReward = FindUI<UIButton>("btn_reward");
            txtMoney = FindUI<UITextMeshPro>("txt_money");
            moneyProgress = FindUI<RectTransform>("money_progress");
        }

        public override void Init()
        {
            base.Init();
            btnClose.onClick.AddListener(OnClose);
            btnReceive.onClick.AddListener(OnReceiveEvent);
            btnReward.onClick.AddListener(OnRewardEvent);
            // Attaches a MoneyProgress view to the money_progress node, so the bar shows or hides
            // according to the balance at this moment.
            UI.AddSubUI<MoneyProgress>(moneyProgress);
        }

        public RedpacketData Data;

        public void InitData(RedpacketData data)
        {
            Data = data;
            // F formats with two decimals, so a value of 1.5 shows as 1.50元.
            txtMoney.text = data.Config.value.ToString("F") + "元";
        }

        private void OnReceiveEvent()
        {
            RedPacket.OnComboReceive(Data, OnClose);
        }

        private void OnRewardEvent()
        {
            RedPacket.OnComboDoubleReceive(Data, OnClose);
        }

        #endregion
    }
}
