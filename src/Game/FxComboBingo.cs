/*
 * Plays the combo banner for a BingoType. PlayAnimation shows the banner, loads the Chinese and
 * English title sprites named after the enum value, resizes both to their sprites and fires
 * "open". The animator's "hide" frame event hides the banner again. Init starts the banner hidden
 * with that handler attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FxComboBingo : ViewBase
    {
        protected Image txtComboEn;
        protected Image txtComboCn;
        protected AnimatorHelper fxComboText;
        protected GameObject fxComboBingo;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            txtComboEn = this.FindUI<Image>("txt_combo_en");
            txtComboCn = this.FindUI<Image>("txt_combo_cn");
            fxComboText = this.FindUI<AnimatorHelper>("fx_combo_text");
            fxComboBingo = this.FindObj<GameObject>("fx_combo_bingo");
        }

        public override void Init()
        {
            fxComboBingo.gameObject.SetActive(false);
            fxComboText.OnFrameEvent = OnFrameEvent;
        }
        
        public void PlayAnimation(BingoType type = BingoType.Bingo)
        {
            fxComboBingo.gameObject.SetActive(true);
            // Names are built in lower case, so BingoType.Bingo loads "txt_bingo_cn" and
            // "txt_bingo_en" from the common atlas.
            txtComboCn.SetSprite($"txt_{type.ToString().ToLower()}_cn", SpritesType.CommonAtlas);
            txtComboEn.SetSprite($"txt_{type.ToString().ToLower()}_en", SpritesType.CommonAtlas);
            txtComboCn.SetNativeSize();
            txtComboEn.SetNativeSize();
            fxComboText.SetTrigger("open");
        }

        private void OnFrameEvent(string key)
        {
            if (string.Equals(key,"hide"))
            {
                fxComboBingo.gameObject.SetActive(false);
            }
        }
    }
}
