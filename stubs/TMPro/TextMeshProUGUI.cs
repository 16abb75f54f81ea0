// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI: a text Graphic holding its string.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
