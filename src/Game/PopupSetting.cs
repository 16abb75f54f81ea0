/*
 * Settings popup that toggles music and sound and opens the terms and privacy pages through
 * Vendor. When User.IsOpenBusiness is set, it also shows the bound WX account with an option to
 * unbind it. Init wires the buttons and syncs the two toggle icons with Sound's current flags, and
 * each toggle handler flips its flag and refreshes its icon.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace Game
{
    public class PopupSetting : PopupBase
    {
        private UIButton btnClose;
        private UIButton btnUser;
        private UIButton btnPrivacy;
        private UIButton btnCancel;

        private UIButton btnSound;
        private UIButton btnMusic;

        private TextMeshProUGUI txtName;
        private TextMeshProUGUI txtGameid;
        private UnityEngine.UI.Image icon;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            btnClose = this.FindUI<UIButton>("btn_close");
            btnUser = this.FindUI<UIButton>("btn_user");
            btnPrivacy = this.FindUI<UIButton>("btn_privacy");
            btnCancel = this.FindUI<UIButton>("btn_cancel");
            btnSound = this.FindUI<UIButton>("btn_sound");
            btnMusic = this.FindUI<UIButton>("btn_music");
            txtName = this.FindUI<TextMeshProUGUI>("txt_name");
            txtGameid = this.FindUI<TextMeshProUGUI>("txt_gameid");
            icon = this.FindUI<UnityEngine.UI.Image>("icon");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnUser.onClick.AddListener(OnUserEvent);
            btnPrivacy.onClick.AddListener(OnPrivacyEvent);
            btnCancel.onClick.AddListener(OnCancelEvent);
            btnSound.onClick.AddListener(OnSoundEvent);
            btnMusic.onClick.AddListener(OnMusicEvent);

            UpdateSoundIcon();
            UpdateMusicIcon();

            // The cancel-account button is visible only when IsOpenBusiness is true. Account
            // details are filled in only if a WX binding also exists; otherwise the prefab's
            // default text and icon stay.
            btnCancel.gameObject.SetActive(User.IsOpenBusiness);
            if (User.IsOpenBusiness && Vendor.IsWXBind)
            {      
                WXUserInfo wxUserInfo = Vendor.GetWxUserInfo();
                txtGameid.text = string.Format("phoneid: {0}", wxUserInfo.userId);
                txtName.text = wxUserInfo.wx_uname;
                SpritesUtill.SetSprite(icon, wxUserInfo.wx_uavatar);
            }
        }

        private void OnMusicEvent()
        {
            // Music is started or stopped at once so the audio matches the flag, and bgm_1 is the
            // track played when music is turned back on.
            Sound.MusicEnabled = !Sound.MusicEnabled;
            if (Sound.MusicEnabled)
            {
                Sound.PlayMusic(Sound.GetBGMKey("bgm_1"), 0);
            }
            else
            {
                Sound.StopMusic();
            }
            UpdateMusicIcon();
        }

        private void OnPrivacyEvent()
        {
            Vendor.OpenPrivacyURL();
        }
        private void OnSoundEvent()
        {
            // This handler only flips the sound flag; nothing is stopped or played here.
            Sound.SoundEnabled = !Sound.SoundEnabled;
            UpdateSoundIcon();
        }

        private void OnUserEvent()
        {
            Vendor.OpenTermsURL();
        }

        private void OnCancelEvent()
        {            
            // After unbinding, the id text is cleared and the name and avatar are reset to
            // defaults from the setting atlas. Without a binding, only a toast is shown.
            if (Vendor.IsWXBind)
            {
                Vendor.WXUnbind();
                UI.Toast("账号已成功注销，将在7日内审核");
                txtGameid.text = "";
                txtName.text = "球球对对碰";
                SpritesUtill.SetSprite(icon, "npc_a03", SpritesType.SettingAtlas);
            }
            else
            {
                UI.Toast("账号尚未登录，请先绑定微信");
            }
        }
        private void UpdateMusicIcon()
        {
            // Sprite names follow the current flag, so these methods must run after every change
            // to Sound's flags.
            SpritesUtill.SetSprite(btnMusic.image, Sound.MusicEnabled ? "btn_music_on_01" : "btn_music_off_01", SpritesType.SettingAtlas);
        }
        private void UpdateSoundIcon()
        {
            SpritesUtill.SetSprite(btnSound.image, Sound.SoundEnabled ? "btn_voice_on_01" : "btn_voice_off_01", SpritesType.SettingAtlas);
        }
    }
}
