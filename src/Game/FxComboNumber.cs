/*
 * Plays the combo count popup. PlayAnimation shows it, picks the sprite named after the
 * ComboNumberType value, sizes the image to that sprite and fires "open". The "hide" frame event
 * wired in Init hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FxComboNumber : ViewBase
    {
        protected Image txtNumber;
        protected GameObject fxComboNumberObj;
        protected AnimatorHelper fxComboNumber;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            txtNumber = this.FindUI<Image>("txt_number");
            fxComboNumberObj = this.FindObj<GameObject>("fx_combo_number_obj");
            fxComboNumber = this.FindUI<AnimatorHelper>("fx_combo_number");
        }

        public override void Init()
        {
            fxComboNumberObj.gameObject.SetActive(false);
            fxComboNumber.OnFrameEvent = OnFrameEvent;
        }
        
        public void PlayAnimation(ComboNumberType type = ComboNumberType.Two)
        {
            fxComboNumberObj.gameObject.SetActive(true);
            // ComboNumberType.Two becomes "txt_combo_two"; SetNativeSize follows because each
            // number sprite can have its own size.
            txtNumber.SetSprite($"txt_combo_{type.ToString().ToLower()}", SpritesType.CommonAtlas);
            txtNumber.SetNativeSize();
            fxComboNumber.SetTrigger("open");
        }

        private void OnFrameEvent(string key)
        {
            if (string.Equals(key,"hide"))
            {
                fxComboNumberObj.gameObject.SetActive(false);
            }
        }
    }
}
