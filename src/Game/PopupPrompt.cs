/*
 * Shows a titled prompt with no buttons. Init assigns OnClose to PopupBase's FinishOpenHandle, so
 * whenever the base class invokes that handler the popup closes itself.
 */
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupPrompt : PopupBase
    {
        private RectTransform root;
        private TextMeshProUGUI txtTitle;
        private RectTransform iconHammer;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            txtTitle = this.FindUI<TextMeshProUGUI>("txt_title");
            iconHammer = this.FindUI<RectTransform>("icon_hammer");
        }

        public override void Init()
        {
            base.Init();

            FinishOpenHandle = OnClose;
        }
    }
}
