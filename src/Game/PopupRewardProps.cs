/*
 * Shows a single reward, with its atlas icon and amount, and grants it when either the close or
 * the reward button is pressed. InitData sets the type and amount and must run before any click,
 * because OnRewardEvent branches on the stored type.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Game
{
    public class PopupRewardProps : PopupBase
    {
        private UIButton btnClose;
        private Image icon;
        private TextMeshProUGUI txtNum;
        private UIButton btnReward;

        private RewardType _rewardType;
        private float _rewardNum;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            btnClose = this.FindUI<UIButton>("btn_close");
            icon = this.FindUI<Image>("icon");
            txtNum = this.FindUI<TextMeshProUGUI>("txt_num");
            btnReward = this.FindUI<UIButton>("btn_reward");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnRewardEvent);
            btnReward.onClick.AddListener(OnRewardEvent);
        }

        public void InitData(RewardType type, float num)
        {
            _rewardType = type;
            _rewardNum = num;

            // The icon is taken from the common atlas and resized to the sprite's native size.
            SpritesUtill.SetSprite(icon, GetIconName(), SpritesType.CommonAtlas);
            icon.SetNativeSize();

            switch (_rewardType)
            {
                case RewardType.Cash:
                    // Cash shows the bare number, Money adds a plus sign and the 元 suffix, and
                    // items add only a plus sign. CashOut leaves the text as the prefab has it.
                    txtNum.text = _rewardNum.ToString();
                    break;
                case RewardType.Money:
                    txtNum.text = string.Format("+{0}元", _rewardNum.ToString());
                    break;
                case RewardType.Hammer:
                case RewardType.Bomb:
                    txtNum.text = string.Format("+{0}", _rewardNum.ToString());
                    break;
                case RewardType.CashOut:
                    break;
            }
        }

        private string GetIconName()
        {
            switch (_rewardType)
            {
                case RewardType.Hammer:
                case RewardType.Bomb:
                    // Enum names are lowercased to form sprite keys, so Hammer becomes "hammer".
                    // All three cash types share the "money" sprite, and any other type gets an
                    // empty name.
                    return _rewardType.ToString().ToLower();
                case RewardType.Cash:
                case RewardType.Money:
                case RewardType.CashOut:
                    return RewardType.Money.ToString().ToLower();
            }
            return "";
        }

        private void OnRewardEvent()
        {
            // Hammer and Bomb each add one item via User, whatever _rewardNum holds. Cash and
            // Money open the red packet, and other types only close the popup.
            switch (_rewardType)
            {
                case RewardType.Hammer:
                    User.AddHammmerNum(1);
                    break;
                case RewardType.Bomb:
                    User.AddBombNum(1);
                    break;
                case RewardType.Cash:
                    GameController.Instance.ShowRedPacket();
                    break;
                case RewardType.Money:
                    GameController.Instance.ShowRedPacket();
                    break;
            }
            OnClose();
        }
    }
}
